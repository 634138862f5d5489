/*
 * Lists saved maker entries that match a chapter and level chosen on two sliders, as a window
 * shown or hidden by text commands. A refresh copies the slider values into static fields of
 * UIComponent_MakerLoadWindowButton and turns the chapter into a path prefix. It then destroys the
 * previous buttons and builds one button per matching name from MakerUtility, one per frame. The
 * slider callbacks only update the two labels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Incoming.UIExtension;

namespace BelteRia
{
    public sealed class UIComponent_MakerLoadWindow : UIComponent
    {
        public override void ReceiveSpecialCommand(string _command, object _obj)
        {
            base.ReceiveSpecialCommand(_command, _obj);
        }

        public override void ReceiveThisCommand(string _command)
        {
            // Parts are split on ';' and then on ':', and only "action" parts are acted on;
            // "action:show;action:refresh" shows the window and then starts a refresh.
            string[] _commandList = _command.Split(';');
            for (int i = 0; i < _commandList.Length; i++)
            {
                var _subCommands = _commandList[i].Split(':');

                switch (_subCommands[0])
                {
                    case "action":
                        {
                            switch (_subCommands[1])
                            {
                                case "show":
                                    {
                                        Show();
                                        break;
                                    }
                                case "refresh":
                                    {
                                        StartCoroutine(RefreshOptions());
                                        break;
                                    }
                                case "hide":
                                    {
                                        Hide();
                                        break;
                                    }
                            }

                            break;
                        }
                }
            }
        }

        private void Show()
        {
            gameObject.SetActive(true);
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }

        IEnumerator RefreshOptions()
        {
            // The casts truncate the slider floats, and because the fields are static every button
            // instance sees the same chapter and level.
            UIComponent_MakerLoadWindowButton.chapterID = (int)sliderChapter.value;
            UIComponent_MakerLoadWindowButton.levelID = (int)sliderLevel.value;
            string _forName;
            // Chapter 2 with level 5 gives "WaterStar/Level5/", and any chapter outside 1 to 3
            // gives "Empty/".
            switch (UIComponent_MakerLoadWindowButton.chapterID)
            {
                case 1:
                    _forName = "SunStar/Level" + UIComponent_MakerLoadWindowButton.levelID.ToString() + "/";
                    break;
                case 2:
                    _forName = "WaterStar/Level" + UIComponent_MakerLoadWindowButton.levelID.ToString() + "/";
                    break;
                case 3:
                    _forName = "CastleStar/Level" + UIComponent_MakerLoadWindowButton.levelID.ToString() + "/";
                    break;
                default:
                    _forName = "Empty/";
                    break;
            }

            // Clearing the old buttons first keeps repeated refreshes from stacking duplicate
            // entries.
            for (int i = 0; i < curCreatedButtons.Count; i++)
            {
                Destroy(curCreatedButtons[i]);
            }
            curCreatedButtons.Clear();

            string[] _names = MakerUtility.instance.FetchCubeNameList();
            if (_names != null)
            {
                GameObject temp = null;

                for (int i = 0; i < _names.Length; i++)
                {
                    // This is a substring match, and the trailing '/' in the prefix keeps
                    // "Level1/" from also matching "Level10/".
                    if (_names[i].Contains(_forName))
                    {
                        temp = Instantiate(loadingButtonTemplate);
                        // Passing false keeps the template's local layout instead of its world
                        // position under the new parent.
                        temp.transform.SetParent(loadingButtonsParent, false);
                        temp.transform.localScale = Vector3.one;
                        // The button receives the full entry name through the same command format
                        // this class parses.
                        temp.GetComponent<UIComponent>().ReceiveThisCommand("name:" + _names[i]);
                        curCreatedButtons.Add(temp);

                        temp.SetActive(true);

                        // Yielding after each created button spreads the instantiation over
                        // several frames.
                        yield return null;
                    }
                }
            }
        }

        public void Refresh()
        {
            // This starts the same coroutine as the "action:refresh" command.
            StartCoroutine(RefreshOptions());
        }

        public void OnSliderChapterChanged()
        {
            // This uses the same 1 to 3 chapter mapping as RefreshOptions, so the two must change
            // together.
            switch ((int)sliderChapter.value)
            {
                case 1:
                    textChapter.text = "Sun Star";
                    break;
                case 2:
                    textChapter.text = "Water Star";
                    break;
                case 3:
                    textChapter.text = "Castle Star";
                    break;
                default:
                    textChapter.text = "Empty";
                    break;
            }
        }

        public void OnSliderLevelChanged()
        {
            textLevel.text = ((int)sliderLevel.value).ToString();
        }

        [SerializeField]
        private GameObject loadingButtonTemplate;

        [SerializeField]
        private RectTransform loadingButtonsParent;

        [SerializeField]
        private Slider sliderChapter;

        [SerializeField]
        private Slider sliderLevel;

        [SerializeField]
        private Text textChapter;

        [SerializeField]
        private Text textLevel;

        /// <summary>
        /// Holds the buttons from the latest refresh, which this window destroys on the next
        /// refresh.
        /// </summary>
        private List<GameObject> curCreatedButtons = new List<GameObject>();
    }
}
