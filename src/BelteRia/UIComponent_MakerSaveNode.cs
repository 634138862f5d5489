/*
 * One entry in the file window. Set shows a directory or file icon with its name and clears the
 * selection. A click opens a directory, or acts on a file according to the window's static
 * curOperation: reading it, adding it to the multi-test list, or copying its name without '.bytes'
 * into the save field. In other modes a file click does nothing.
 */
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
    public class UIComponent_MakerSaveNode : UIComponent
    {
        [SerializeField]
        Image image;
        [SerializeField]
        Text textName;

        [System.NonSerialized]
        public bool isSelected;
        [System.NonSerialized]
        public bool isDirectory;
        float clickTime;

        /// <summary>
        /// The displayed text also serves as the entry name for building paths and list entries, so
        /// it must hold the bare name.
        /// </summary>
        public string fileName { get { return textName.text; } }

        public void Set(bool _isDirectory, string _name)
        {
            isDirectory = _isDirectory;
            image.sprite = AdvancedSpriteContainer.GetSprite(_isDirectory ? "directory" : "file");
            textName.text = _name;
            isSelected = false;
        }

        public void OnClick()
        {
            if (isDirectory)
            {
                MakerUtility.instance.OpenDirectoryInSavePanel(textName.text);
            }
            else
            {
                switch (UIComponent_MakerSaveWindow.curOperation)
                {
                    case UIComponent_MakerSaveWindow.FileWindowOperation.Opening:
                        MakerUtility.instance.ReadGRD(textName.text);
                        break;
                    case UIComponent_MakerSaveWindow.FileWindowOperation.MuiltSelecting:
                        MakerUtility.instance.AddIntoMulTestList(textName.text);
                        break;
                    case UIComponent_MakerSaveWindow.FileWindowOperation.Saving:
                        ((UIController_Maker)UIController.instance).FillSavePanelInput(textName.text.Replace(".bytes", string.Empty));
                        break;
                }
            }
        }

        public void OnWantToCancelMulSelect()
        {
            MakerUtility.instance.RemoveFromMulTestList(fileName);
            GameObject.Destroy(this.gameObject);
        }

        /// <summary>
        /// Records selection from the toggle. A second toggle of a directory within 0.35 s counts
        /// as a double click and opens it, leaving clickTime unchanged. Any other toggle restarts
        /// the timer.
        /// </summary>
        public void OnToggleSelected(bool _value)
        {
            isSelected = _value;
            if(isDirectory && (Time.time - clickTime) < 0.35f)
            {
                MakerUtility.instance.OpenDirectoryInSavePanel(textName.text);
            }
            else
                clickTime = Time.time;
        }
    }
}
