/*
 * Fills one chapter entry of a fading-panel list from three strings, taken in the order name,
 * description, stars. Null input or any other length is logged as an error, and the texts keep
 * their old values.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIFadingPanel_Chapter : AdvancedFadingPanels
    {
        [SerializeField]
        private Text textName;
        [SerializeField]
        private Text textDescribe;
        [SerializeField]
        private Text textStars;

        public override void UpdateInfo(int _index, string[] _params)
        {
            // The index is stored before validation, so it changes even when the params are
            // rejected.
            indexInScrollLayout = _index;
            if (_params == null)
            {
                Debug.LogError("fadingpanel更新数据时出错，数据格式不正确");
                return;
            }
            if(_params.Length != 3)
            {
                Debug.LogError("fadingpanel更新数据时出错，数据格式不正确");
                return;
            }

            textName.text = _params[0];
            textDescribe.text = _params[1];
            textStars.text = _params[2];

        }
    }
}
