/*
 * When the centred entry changes, sends "select" to that hero icon, but only if the hero at that
 * index has a level above zero.
 */
using UnityEngine;
using Incoming.UIExtension;
using PelreVio;
using BelteRia;

namespace Incoming.UIExtension
{
    public class SelectWhenCenter : MonoBehaviour
    {
        public AdvancedScrollLayout heroIconsLayout;

        public void OnCenterChanged(int _index)
        {
            if(PELVITIXContainer.instance.heroList.GetValueWithIndex(_index).level > 0)
            {
                heroIconsLayout.CommandObjectToDo(_index, "select");
            }
        }
    }
}
