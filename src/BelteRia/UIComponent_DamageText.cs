/*
 * Places a floating text at the screen position of a world point and styles it from key:value
 * pairs. ReceiveSpecialCommand positions, fills and shows the text, and a Close command hides it
 * again. OnDisable restores the font size recorded in Awake whenever a size pair had changed it.
 */
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
    public sealed class UIComponent_DamageText : UIComponent
    {
        [SerializeField]
        private RectTransform cachedTransform;
        [SerializeField]
        private RectTransform parent;
        [SerializeField]
        private GameObject cachedObject;
        [SerializeField]
        private Text text;

        private int originalSize;
        private bool sizeChanged;

        private string preColor = "white";     


        void Awake()
        {
            this.originalSize = this.text.fontSize;
            this.sizeChanged = false;
        }

        void OnDisable()
        {
            if(this.sizeChanged)
            {
                this.sizeChanged = false;
                this.text.fontSize = this.originalSize;
            }
        }

        public override void ReceiveSpecialCommand(string _command, object _obj)
        {
            // _obj must be a boxed Vector3 world position. It is projected to the screen with the
            // main camera and then mapped onto the plane of parent, so the text sits over the
            // world point.
            Vector3 cur = (Vector3)_obj;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(parent, Camera.main.WorldToScreenPoint(cur), Camera.main, out cur);
            this.cachedTransform.position = cur;

            var commands = _command.Split(';');
            // Cleared so the first key is never skipped.
            this.preColor = null;
            for (int i = 0; i < commands.Length; i++)
            {
                var cs = commands[i].Split(':');
                // preColor holds the last processed key. A key equal to the previous key is
                // skipped, and that state is reset at the start of each call.
                if (cs[0] == this.preColor) { continue; }

                this.preColor = cs[0];
                switch (cs[0])
                {
                    case "value":
                        this.text.text = cs[1];
                        break;
                    case "color":
                        // purple maps to magenta and blue maps to UIController.AstralBlue; any
                        // other name leaves the previous color.
                        switch (cs[1])
                        {
                            case "white":
                                this.text.color = Color.white; break;
                            case "red":
                                this.text.color = Color.red; break;
                            case "green":
                                this.text.color = Color.green; break;
                            case "purple":
                                this.text.color = Color.magenta; break;
                            case "yellow":
                                this.text.color = Color.yellow; break;
                            case "blue":
                                this.text.color = UIController.AstralBlue; break;
                        }
                        break;
                    case "size":
                        // Marking the change lets OnDisable put the font back, so the next showing
                        // does not inherit this size.
                        this.sizeChanged = true;
                        this.text.fontSize = int.Parse(cs[1]);
                        break;
                }
            }

            // Activated only after position, text and style are set, so it first appears already
            // configured.
            this.cachedObject.SetActive(true);
        }

        public override void ReceiveThisCommand(string _command)
        {
            if(_command == "Close")
            {
                this.cachedObject.SetActive(false);
            }
        }
    }
}
