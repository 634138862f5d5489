/*
 * Shows three "current / total" counts for stars, achievements and hero levels, as text and as
 * fill bars. It splits on both ':' and ';' and reads the parts as key and value in steps of two.
 * The counts persist between commands, so a command can update only some of them.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
    public class UIComponent_Record : UIComponent
    {
        [SerializeField]
        Image progress_star;

        [SerializeField]
        Image progress_achi;

        [SerializeField]
        Image progress_levels;

        [SerializeField]
        Text text_star;
        [SerializeField]
        Text text_achi;
        [SerializeField]
        Text text_levels;

        private int curStar;
        private int totalStar;
        private int curAchievementsFinished;
        private int totalAchievementsFinished;
        private int curHeroLevels;
        private int totalHeroLevels;

        public override void ReceiveThisCommand(string _command)
        {
            var info = _command.Split(new char[] { ':', ';' });

            for(int i=0;i<info.Length;i+=2)
            {
                switch(info[i])
                {
                    case "curstar":
                        // int.Parse throws on text that is not a whole number.
                        curStar = int.Parse(info[i+1]);
                        break;
                    case "totalstar":
                        totalStar = int.Parse(info[i + 1]);
                        break;
                    case "curachi":
                        curAchievementsFinished = int.Parse(info[i + 1]);
                        break;
                    case "totalachi":
                        totalAchievementsFinished = int.Parse(info[i + 1]);
                        break;
                    case "curhero":
                        curHeroLevels = int.Parse(info[i + 1]);
                        break;
                    case "totalhero":
                        totalHeroLevels = int.Parse(info[i + 1]);
                        break;
                }
            }

            text_star.text = curStar + " / " + totalStar;
            text_achi.text = curAchievementsFinished + " / " + totalAchievementsFinished;
            text_levels.text = curHeroLevels + " / " + totalHeroLevels;

            // With 12 of 40 stars, the bar fill is 0.3. Unity limits fillAmount to the range 0 to
            // 1.
            progress_star.fillAmount = (float)curStar / (float)totalStar;
            progress_achi.fillAmount = (float)curAchievementsFinished / (float)totalAchievementsFinished;
            progress_levels.fillAmount = (float)curHeroLevels / (float)totalHeroLevels;
        }
    }
}
