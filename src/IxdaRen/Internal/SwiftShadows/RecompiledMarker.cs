/*
 * Declares an empty class with no fields or methods.
 */
using UnityEngine;

namespace IxdaRen.Internal.SwiftShadows
{
    public class RecompiledMarker
    {
    }
}
