/*
 * Static wrappers that forward to a GameObject's SetActive flag and its activeInHierarchy state.
 */
using UnityEngine;

namespace IxdaRen.Internal.SwiftShadows
{
    public static class SS_Extensions
    {
        public static void SetActive(GameObject go, bool active)
        {
            go.SetActive(active);
        }

        public static bool IsActiveInHierarchy(GameObject gameObject)
        {
            return gameObject.activeInHierarchy;
        }
    }
}
