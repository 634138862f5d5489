/*
 * Unloads unused Unity assets once when the component starts; its other methods do nothing.
 */
using UnityEngine;
using System.Collections;

public class AdvancedMemoryReleaser : MonoBehaviour
{
	private IEnumerator Start()
	{
		yield return Resources.UnloadUnusedAssets();
	}

	public static void Release()
	{

	}

	private void OnDisable()
	{

	}

}
