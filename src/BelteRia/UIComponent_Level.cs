using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
    /// <summary>
    /// One level button of UIComponent_LevelPanel, which fills it. Clicking an unlocked level
    /// starts it.
    /// </summary>
    public class UIComponent_Level : UIComponent
    {
        public GameObject cachedObj
        {
            get { return gameObject; }
        }

        [System.NonSerialized]
        public int levelIndex;

        [System.NonSerialized]
        public int chapterID;

        [System.NonSerialized]
        public bool isUnlocked;

        /// <summary>
        /// One image per star the level can give; the first starCount are shown.
        /// </summary>
        [SerializeField]
        private GameObject[] stars = new GameObject[0];

        [SerializeField]
        private Text textRecord;

        private int starCount;

        public void SetStars(int _count)
        {
            starCount = _count;
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(i < _count);
            }
        }

        /// <summary>
        /// Shows the stars won out of _sign, or LOCKED, as the chapter entries do.
        /// </summary>
        public void SetRecord(int _sign)
        {
            textRecord.text = isUnlocked ? starCount + " / " + _sign : "LOCKED";
        }

        public void OnClick()
        {
            if (isUnlocked)
            {
                MessageExchanger.SendToSystem("go_play=" + chapterID + "_" + levelIndex);
            }
        }
    }
}
