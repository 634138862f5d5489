/*
 * Holds references to a cut-scene's root object, camera and animator.
 */
using UnityEngine;

namespace PelreVio
{
	public sealed class CutSceneInfo : MonoBehaviour
	{
		public GameObject totalObject;
		public Camera cutSceneMainCamera;
		public Animator animator;
	}
}
