/*
 * Represents one chapter entry in a scroll list. ReceiveThisCommand fills its fields from a
 * semicolon-separated list of key:value pairs, and GetUpdateInfos turns those fields into three
 * display strings. OnClick either reports the chapter as locked or sends a level-window command
 * built from the same fields. A static index shared by every instance marks the entry whose
 * GetUpdateInfos ran last, and Update spins only that entry's image.
 */
using System.Text;
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;
namespace BelteRia
{
    public class UIComponent_Chapter : UIComponent
    {
        [SerializeField]
        private Image imageIcon;

        [SerializeField]
        private RectTransform cachedImageTransform;

        [System.NonSerialized]
        public int levelCount;

        [System.NonSerialized]
        public int starCount;

        [System.NonSerialized]
        public int epicStarCount;

        [System.NonSerialized]
        public string stars = string.Empty;

        [System.NonSerialized]
        public string epicStars = string.Empty;

        [System.NonSerialized]
        public string chapterName = string.Empty;

        [System.NonSerialized]
        public string describe = string.Empty;


        /// <summary>
        /// Each pair is split on ':' and only the text before a second colon becomes the value.
        /// Unknown keys are ignored, so pairs may arrive in any order or subset.
        /// </summary>
        public override void ReceiveThisCommand(string _command)
        {
            string[] commands = _command.Split(';');
            for (int i = 0; i < commands.Length; i++)
            {
                string[] cs = commands[i].Split(':');
                switch (cs[0])
                {
                    case "id":
                        this.gameObject.name = cs[1];
                        break;
                    case "name":
                        this.chapterName = cs[1];
                        break;
                    case "describe":
                        this.describe = cs[1];
                        break;
                    case "icon":
                        Sprite s = AdvancedSpriteContainer.GetSprite(cs[1]);
                        if (s != null) { this.imageIcon.sprite = s; }
                        break;
                    // A count of zero marks the chapter as locked: the icon turns gray,
                    // GetUpdateInfos shows LOCKED and OnClick refuses to open it.
                    case "count":
                        this.levelCount = System.Convert.ToInt32(cs[1]);
                        if (this.levelCount == 0)
                        { this.imageIcon.color = Color.gray; }
                        else
                        { this.imageIcon.color = Color.white; }
                        break;
                    // Each character is read as a single digit by subtracting 48, the character
                    // code of '0', so "312" gives a starCount of 3+1+2 = 6.
                    case "stars":
                        this.stars = cs[1];
                        this.starCount = 0;
                        for (int k = 0; k < this.stars.Length; k++) { this.starCount += (this.stars[k] - 48); }
                        break;
                    case "epicstars":
                        this.epicStars = cs[1];
                        this.epicStarCount = 0;
                        for (int j = 0; j < this.epicStars.Length; j++) { this.epicStarCount += (this.epicStars[j] - 48); }
                        break;
                }
            }
        }


        /// <summary>
        /// Static, so one value is shared by all chapter components; -1 means no entry has reported
        /// yet.
        /// </summary>
        private static int curSelectedIndex = -1;
        public override string[] GetUpdateInfos()
        {
            curSelectedIndex = this.indexInAdvancedScrollLayout;
            string[] s = new string[3];
            s[0] = this.chapterName;
            s[1] = this.describe;
            // The total counts 6 per level, so 5 levels with 4 stars and 2 epic stars give the
            // third string "6 / 30".
            if (this.levelCount == 0) { s[2] = "LOCKED"; }
            else { s[2] = (this.starCount + this.epicStarCount) + " / " + (this.levelCount*6); }
            return s;
        }

        public void OnClick()
        {
            if (this.levelCount == 0)
            {
                UIController.instance.RecieveThisCommand("show_window=title:Error;message:This chapter is locked.  You must finish previous levels to unlock it.;yes:OK");
            }
            else 
            {
                StringBuilder builder = new StringBuilder(64);
                // The chapter id is looked up by this entry's position in the scroll layout, so
                // the entry's index and the chapterList order go together.
                int id = PelreVio.PELVITIXContainer.instance.chapterList.GetValueWithIndex(indexInAdvancedScrollLayout).id;

                // For example, name Forest, id 2, 5 levels, stars "312" and empty epicStars give
                // "show_levelwindow=Forest_Story_2_5_312_". An id of 0 writes Endless_ instead of
                // Story_.
                builder.Append("show_levelwindow=");
                builder.Append(chapterName);
                builder.Append("_");
                builder.Append(id == 0 ? "Endless_":"Story_");
                builder.Append(id.ToString());
                builder.Append("_");
                builder.Append(this.levelCount.ToString());
                builder.Append("_");
                builder.Append(this.stars);
                builder.Append("_");
                builder.Append(this.epicStars);

                UIController.instance.RecieveThisCommand(builder.ToString()); 

            }
        }

        void Update()
        {
            // Rotates the image by 20 degrees per second around Z while this entry holds the
            // shared selected index.
            if(indexInAdvancedScrollLayout == curSelectedIndex)
            { this.cachedImageTransform.Rotate(new Vector3(0, 0, 20 * Time.deltaTime)); }
        }
    }
}
