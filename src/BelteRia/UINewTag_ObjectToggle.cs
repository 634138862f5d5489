/*
 * A new-tag that also turns a target GameObject on or off. The target is set on every call, even
 * when the tag state was unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
    public class UINewTag_ObjectToggle : UINewTag
    {
        [SerializeField]
        protected GameObject targetObj;

        public override void ShowNewTag()
        {
            base.ShowNewTag();
            targetObj.SetActive(true);
        }
        public override void HideNewTag()
        {
            base.HideNewTag();
            targetObj.SetActive(false);
        }
    }
}
