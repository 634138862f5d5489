/*
 * MonoBehaviour whose only data is a serialized int array, requiredAttributes.
 */
using UnityEngine;

namespace SpellNodeDetail
{
	public class SpellPrefab : MonoBehaviour
	{
		public int[] requiredAttributes;
	}
}
