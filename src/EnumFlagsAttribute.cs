/*
 * Marker property attribute with no data, applied to TrailToggle's serialized action array.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
    public EnumFlagsAttribute() { }
}
