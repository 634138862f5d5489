/*
 * Front for the maker scene's UI. It holds the loading panel, icon controller, editing window,
 * save window and alert window, and forwards calls to them. Text commands of the form
 * 'target=payload' are split on '=', and only 'loadingwindow' is handled. The alert window's
 * active state alone answers both view checks.
 */
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;
namespace BelteRia
{
    public sealed class UIController_Maker : UIController
    {
        [SerializeField]
        private UIComponent loadingPanel;
        [SerializeField]
        private UIComponent_IconController iconController;
        [SerializeField]
        private UIComponent_EditingWindow editingWindow;
        [SerializeField]
        private UIComponent_MakerSaveWindow saveWindow;
        [SerializeField]
        private GameObject alertWindow;
        [SerializeField]
        private Text alertWindowText;

        protected override void OnDisable()
        {
            // Serialized references are released before the base class's OnDisable runs.
            loadingPanel = null;
            iconController = null;
            editingWindow = null;
            saveWindow = null;
            alertWindow = null;
            alertWindowText = null;
            base.OnDisable();
        }

        #region overrides
        public override bool isInSyncingView()
        {
            // True while the alert window is active, the same test as isShowingAnyWindow.
            return alertWindow.activeSelf;
        }

        public override bool isShowingAnyWindow()
        {
            return alertWindow.activeSelf;
        }

        public override void RecieveSpecicalCommand(string _command, object _obj)
        {

        }

        public override void RecieveThisCommand(string _command)
        {
            // For example, 'loadingwindow=action:hide' sends 'action:hide' to loadingPanel. A
            // command without '=' matches no case, and a 'loadingwindow' command needs its '='
            // part.
            string[] strs = _command.Split('=');
            switch (strs[0])
            {
                case "loadingwindow":
                    loadingPanel.ReceiveThisCommand(strs[1]);
                    break;
            }
        }
        #endregion


        /// <summary>
        /// Same value as GetSaveAndLoadPath: the folder the save window is browsing.
        /// </summary>
        public string curPath
        {
            get
            {
                return saveWindow.curPath;
            }
        }

        public void LoadAllSprites(string[] sprites, string[] names, int[] ids, int itemCount)
        {
            editingWindow.LoadAllSprite(sprites, names, ids, itemCount);
        }

        public void SetDistanceSliderRange(int _totalRange)
        {
            editingWindow.SetDistanceRange(_totalRange);
        }

        /// <summary>
        /// Arguments are reordered for UIComponent_IconController.AddIcon, which takes the position
        /// first. That position is later replaced by the one the icon computes from the node.
        /// </summary>
        public void AddIcon(MakerObjectNode _node, Vector3 _pos)
        {
            iconController.AddIcon(_pos, _node);
        }

        public void RemoveIcon(GameObject _toRemove)
        {
            iconController.RemoveIcon(_toRemove);
        }

        public void RemoveAllIcons()
        {
            iconController.RemoveAllIcons();

        }
        public void BeginEditNode(GameObject _toEdit)
        {
            editingWindow.BeginEditNode(_toEdit);
        }

        public void RefreshIcon(GameObject _toRef)
        {
            iconController.Refresh(_toRef);
        }

        /// <summary>
        /// The three ChangeIconPosition methods pass values straight to the editing window's Y, X
        /// and D sliders.
        /// </summary>
        public void ChangeIconPositionY(int _value)
        {
            editingWindow.ChangeSliderY(_value);
        }
        public void ChangeIconPositionX(int _value)
        {
            editingWindow.ChangeSliderX(_value);
        }
        public void ChangeIconPositionD(int _value)
        {
            editingWindow.ChangeSliderD(_value);
        }
        public void StopEdit()
        {
            // Editing ends by deactivating the editing window's GameObject.
            editingWindow.gameObject.SetActive(false);
        }
        public void ShowSaveWindow(UIComponent_MakerSaveWindow.FileWindowOperation _operation)
        {
            saveWindow.Show(_operation);
        }
        public void HideSaveWindow()
        {
            saveWindow.Hide();
        }

        public void OpenDirectoryInSaveWindow(string _dName)
        {
            saveWindow.OpenDirectory(_dName);
        }

        public void CreateDirectoryInSavePanel()
        {
            saveWindow.CreateDirectory();
        }
        public void GoBackInSaveWindow()
        {
            saveWindow.Back();
        }

        public string GetSaveAndLoadPath()
        {
            return saveWindow.curPath;
        }

        public void AddIntoMultTestList(string _fileNameInSaveWindow)
        {
            saveWindow.AddIntoMultTestList(_fileNameInSaveWindow);
        }

        public void ShowAlertWindow(string _message)
        {
            // Once this runs, isInSyncingView and isShowingAnyWindow both report true.
            alertWindow.SetActive(true);
            alertWindowText.text = _message;
        }

        public void RemoveAllMultSelection()
        {
            saveWindow.RemoveAllMultSelection();
        }

        /// <summary>
        /// Called from a file entry in Saving mode to put the chosen name into the save field.
        /// </summary>
        public void FillSavePanelInput(string _text)
        {
            saveWindow.FillSavePanelInput(_text);
        }


    }
}
