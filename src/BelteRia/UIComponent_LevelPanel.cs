/*
 * Draws up to nine level slots for one chapter, in story or epic mode. Four keywords show or hide
 * the panel or set the mode toggle. Any other command is an underscore-separated record whose star
 * strings hold one digit per passed level. ChangeMode redraws the slots from whichever star string
 * matches the toggle. OnModeToggleChanged redraws, plays the refresh effect and reports the new
 * mode to the system.
 */
using UnityEngine;
using Incoming.UIExtension;
using UnityEngine.UI;
using BelteRia.Effect;

namespace BelteRia
{
    public class UIComponent_LevelPanel : UIComponent
    {
        [SerializeField]
        GameObject cacheObject;
        [SerializeField]
        Text textName;
        [SerializeField]
        Text textMode;
        [SerializeField]
        private Toggle modeToggle;
        /// <summary>
        /// Holds exactly nine slots. Slots at index count and beyond are hidden.
        /// </summary>
        [SerializeField]
        private UIComponent_Level[] levels = new UIComponent_Level[9];
        [SerializeField]
        private UIEffect_Refresh refreshEffect;

        private string epicStarCount;
        private string starCount;
        private int count;
        private int chapter;

        public override void ReceiveThisCommand(string _command)
        {
            if (_command == "show")
            {
                cacheObject.SetActive(true);
                return;
            }
            else if(_command=="hide")
            {
                cacheObject.SetActive(false);
                return;
            }
            else if(_command=="switchtoepic")
            {
                modeToggle.isOn = true;
                return;
            }
            else if(_command=="switchtonormal")
            {
                modeToggle.isOn = false;
                return;
            }

            // "Forest_Story_2_5_321_1" gives name Forest, mode Story, chapter 2, five levels,
            // three story passes with 3, 2 and 1 stars, and one epic pass with 1 star. Fewer than
            // six parts throws, and any extra parts are ignored.
            string[] data = _command.Split('_');

            textName.text = data[0];

            textMode.text = data[1];

            chapter = int.Parse(data[2]);

            count = int.Parse(data[3]);

            starCount = data[4];

            epicStarCount = data[5];

            // The mode comes from the toggle's current state, not from the command.
            ChangeMode(modeToggle.isOn);
        }

        public void OnModeToggleChanged(bool _value)
        {
            ChangeMode(_value);
            refreshEffect.Refresh();
            if (_value)
            {
                MessageExchanger.SendToSystem("switchmode=epic");
            }
            else
            {
                MessageExchanger.SendToSystem("switchmode=story");
            }
        }

        public void ChangeMode(bool _isEpic)
        {
            // The number of passed levels is the length of the star string, one character per
            // level.
            string starSource = _isEpic ? epicStarCount : starCount;
            int sign = _isEpic ? 6 : 6;
            int hasPassedCount = starSource.Length;

            // These checks only log an error, and drawing goes on afterwards. One fires when there
            // are more than nine passes, the other when there are more passes than levels.
            if (hasPassedCount > 9)
            {
                Debug.LogError("暂时不支持9个以上的关卡");
            }
            else if (hasPassedCount > count)
            {
                Debug.LogError("星星分布比关卡数量多，检查存档");
            }

            for (int i = 0; i < count; i++)
            {
                levels[i].cachedObj.SetActive(true);

                if (i < hasPassedCount)
                {
                    // Subtracting '0' turns a digit character into its value, so '3' becomes 3
                    // stars.
                    levels[i].SetStars(starSource[i] - '0');
                    levels[i].levelIndex = i + 1;
                    levels[i].chapterID = chapter;
                    levels[i].isUnlocked = true;
                    levels[i].SetRecord(sign);
                }
                else
                {
                    levels[i].SetStars(0);
                    levels[i].levelIndex = i + 1;
                    levels[i].isUnlocked = false;
                    levels[i].SetRecord(sign);
                }
            }

            // Hides the unused slots up to the ninth.
            for (int i = count; i < 9; i++)
            {
                levels[i].cachedObj.SetActive(false);
            }
        }

    }
}
