// Stands in for the Xft weapon trail: no trail is drawn.
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
        public void Show()
        {
        }

        public void Hide()
        {
        }
    }
}
