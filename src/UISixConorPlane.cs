/*
 * A component that holds a mesh filter reference; its Update does nothing.
 */
using UnityEngine;

public class UISixConorPlane : MonoBehaviour
{
    public MeshFilter meshRenderer;

    void Update()
    {
    }
}
