/*
 * Fills one hero entry of a fading-panel list, in one of two layouts chosen by how many strings it
 * gets. Four strings give the locked layout: currency icon, price, six radar-graph values and the
 * buy-button label. Ten strings give the unlocked layout: level, level slider, six stat texts,
 * armor icon and spell text. Any other count, or null, is logged and leaves the panel unchanged.
 * SetAlpha extends the base fade so the radar graph fades along with the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;
namespace BelteRia
{
    public class UIFadingPanel_Hero : AdvancedFadingPanels
    {
        [SerializeField]
        private GameObject objectLockedInfo;
        [SerializeField]
        private GameObject objectUnlockedInfo;

        [SerializeField]
        private UITextNumber textPrice;

        [SerializeField]
        private Text textLevel;
        [SerializeField]
        private Slider sliderLevel;
        [SerializeField]
        private Text textDamage;
        [SerializeField]
        private Text textRecover;
        [SerializeField]
        private Text textExpMult;
        [SerializeField]
        private Text textHealth;
        [SerializeField]
        private Text textGoldMult;
        [SerializeField]
        private Text textCritical;

        [SerializeField]
        private Image imageArmorIcon;
        [SerializeField]
        private Text textSpellDescribe;

        [SerializeField]
        private Image imageCurrency;
        [SerializeField]
        private Text textBuyButton;

        [SerializeField]
        private AdvancedPolygonStatsticGraph statsticGraph;

        public override void UpdateInfo(int _index,string[] _params)
        {
            indexInScrollLayout = _index;
            
            if (_params == null)
            {
                Debug.LogError("fadingpanel更新数据时出错，数据格式不正确");
                return;
            }
            if(_params.Length != 4 && _params.Length != 10)
            {
                Debug.LogError("fadingpanel更新数据时出错，数据格式不正确");
                return;
            }
            // Exactly one of the two info objects is active, so stale values in the hidden layout
            // stay out of view.
            if(_params.Length == 4)
            {
                objectUnlockedInfo.SetActive(false);
                objectLockedInfo.SetActive(true);

                // Any currency other than these two leaves the previous sprite in place.
                if (_params[0] == "gold")
                {
                    imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Money");
                }
                else if(_params[0] == "supergold")
                {
                    imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Star");
                }

                textPrice.text = _params[1];

                // _params[2] needs at least six characters, or indexing below throws.
                char[] populationString = _params[2].ToCharArray();
                for(int i = 0; i < 6; i++)
                {
                    // Each value is the character's code minus 47, so '0' gives 1 and '5' gives 6.
                    statsticGraph.SetValue(i,populationString[i] - 47);
                }

                // bool.Parse accepts only "True" or "False" (any case) and throws on anything
                // else, so a bad value aborts the update at this point.
                if(bool.Parse(_params[3]))
                {
                    textBuyButton.text = "BUY";
                }
                else
                {
                    textBuyButton.text = "LOCKED";
                }
            }
            else
            {
                objectUnlockedInfo.SetActive(true);
                objectLockedInfo.SetActive(false);

                // The level number is drawn as size-20 rich text, with "LEVEL" on the next line.
                textLevel.text = "<size=20>" + _params[0] + "</size>\r\nLEVEL";
                // Convert.ToSingle parses with the current culture, so a decimal separator that
                // differs from the culture's can throw or misparse.
                sliderLevel.value = System.Convert.ToSingle(_params[1]);
                textDamage.text = _params[2];
                textRecover.text = _params[3];
                textExpMult.text = _params[4];
                textHealth.text = _params[5];
                textGoldMult.text = _params[6];
                textCritical.text = _params[7];

                imageArmorIcon.sprite = AdvancedSpriteContainer.GetSprite(_params[8]);
                textSpellDescribe.text = _params[9];
            }
            
            
        }
        public override void SetAlpha(float _alphaOrigin)
        {
            base.SetAlpha(_alphaOrigin);
            //graph雷达图
            Color c = statsticGraph.cacheRenderer.color;
            // The graph keeps 80% of the panel alpha; a panel alpha of 0.5 gives the graph 0.4.
            c.a = _alphaOrigin * 0.8f;
            statsticGraph.cacheRenderer.color = c;
        }
    }
}
