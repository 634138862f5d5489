/*
 * Drives a file browser over *.bytes files and subdirectories for saving, reading, deleting and
 * multi-selecting levels. Show sets the static curOperation that UIComponent_MakerSaveNode also
 * reads and adjusts the panel's widgets. On first use it roots curPath at MakerUtility's
 * PELVITIXFilePath. OpenDirectory and Back move curPath within that root and call Refresh, which
 * reuses, adds or destroys entry objects to match the listing. The confirm button dispatches by
 * curOperation, and Save and Delete relist the folder afterwards.
 */
using Incoming.UIExtension;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
    public sealed class UIComponent_MakerSaveWindow : UIComponent
    {
        public enum FileWindowOperation
        {
            Saving,
            Opening,
            Deleting,
            Renaming,
            MuiltSelecting,
        }
        [SerializeField]
        private GameObject tempFile;
        [SerializeField]
        private GameObject tempToggle;
        [SerializeField]
        private RectTransform newButtonTrans;
        [SerializeField]
        private RectTransform contentTrans;
        [SerializeField]
        private Text path;
        [SerializeField]
        private GameObject saveFilePanel;
        [SerializeField]
        private InputField input;
        [SerializeField]
        private GameObject askNameWindow;
        [SerializeField]
        private GameObject muiltTestSelectionPanel;
        [SerializeField]
        private Text title;
        [SerializeField]
        private InputField saveFileName;
        [SerializeField]
        private GameObject confirmButton;

        [SerializeField]
        private GameObject tempMulttestIconTemp;
        [SerializeField]
        private RectTransform tempMulttestContent;


        /// <summary>
        /// Entry objects currently shown, in listing order. Refresh resizes this list to the entry
        /// count and reuses the objects that remain.
        /// </summary>
        private List<GameObject> curPresentingObjects = new List<GameObject>();

        /// <summary>
        /// Absolute folder being listed, without a trailing '/'. It persists between Show and Hide,
        /// so a reopened window starts in the last folder.
        /// </summary>
        [System.NonSerialized]
        public string curPath = string.Empty;
        /// <summary>
        /// Static, so entry objects can read the current mode without a reference to this window.
        /// </summary>
        public static FileWindowOperation curOperation;
        /// <summary>
        /// Root folder. Back does not move above it, and the path label shows it as '~'.
        /// </summary>
        private string leastPath = string.Empty;
        public static bool isSaving = true;

        private void OnDisable()
        {
            // Disabling the window while multi-selecting empties MakerUtility's multi-test list.
            if (curOperation == FileWindowOperation.MuiltSelecting)
            {
                MakerUtility.instance.RemoveAllMulTestList();
            }

        }

        public void Show(FileWindowOperation _operation)
        {
            curOperation = _operation;
            switch (_operation)
            {
                case FileWindowOperation.Saving: // show a space for input
                    title.text = "保存";
                    saveFileName.gameObject.SetActive(true);
                    confirmButton.SetActive(true);
                    muiltTestSelectionPanel.SetActive(false);
                    break;
                case FileWindowOperation.MuiltSelecting: // for mulittest, allow selecting muilt files
                    title.text = "多选";
                    saveFileName.gameObject.SetActive(false);
                    confirmButton.SetActive(true);
                    muiltTestSelectionPanel.SetActive(true);
                    break;
                case FileWindowOperation.Deleting: // allow selecting muilt files
                    title.text = "删除";
                    saveFileName.gameObject.SetActive(false);
                    confirmButton.SetActive(true);
                    muiltTestSelectionPanel.SetActive(false);
                    break;
                case FileWindowOperation.Renaming:
                    title.text = "重命名";
                    saveFileName.gameObject.SetActive(false);
                    confirmButton.SetActive(false);
                    muiltTestSelectionPanel.SetActive(false);
                    break;
                case FileWindowOperation.Opening: // allow only 1 file which will be opened
                    title.text = "读取";
                    saveFileName.gameObject.SetActive(false);
                    confirmButton.SetActive(false);
                    muiltTestSelectionPanel.SetActive(false);
                    break;
            }
            saveFilePanel.SetActive(true);
            // Only the first Show sets the root. Later calls keep browsing from curPath.
            if (string.IsNullOrEmpty(curPath))
            {
                curPath = MakerUtility.instance.PELVITIXFilePath;
                // remove the last '/'
                curPath = curPath.Remove(curPath.Length - 1, 1);
                leastPath = curPath;
            }
            // An empty name lists curPath itself without descending.
            OpenDirectory(string.Empty);
        }

        public void Hide()
        {
            input.text = string.Empty;
            saveFileName.text = string.Empty;
            saveFilePanel.SetActive(false);
        }

        public void OpenDirectory(string _dirName)
        {
            // For example, curPath 'C:/Levels' with 'a' becomes 'C:/Levels/a'.
            if (!string.IsNullOrEmpty(_dirName))
                curPath += '/' + _dirName;
            string[] dirs = Directory.GetDirectories(curPath);
            string[] files = Directory.GetFiles(curPath, "*.bytes");
            // Shows the path relative to the root, so 'C:/Levels/a' is displayed as '~/a/'.
            path.text = curPath.Replace(leastPath, "~") + '/';
            Refresh(dirs, files);
        }

        public void Back()
        {
            // this function means we want to step back 1 step
            // so find and remove the most right '/'
            int lastSymbolIndex = curPath.LastIndexOf('/');
            string afterPath = string.Empty;
            // With no '/', afterPath stays empty, which is shorter than a non-empty root, so the
            // method returns below.
            if (lastSymbolIndex != -1)
                afterPath = curPath.Remove(lastSymbolIndex, curPath.Length - lastSymbolIndex);
            // Stepping up from the root gives a shorter string and stops here. For example,
            // 'C:/Levels/a' goes back to 'C:/Levels', but 'C:/Levels' would become 'C:' and is
            // refused.
            if (afterPath.Length < leastPath.Length)
                return;
            curPath = afterPath;
            string[] dirs = Directory.GetDirectories(curPath);
            string[] files = Directory.GetFiles(curPath, "*.bytes");
            path.text = curPath.Replace(leastPath, "~") + '/';
            Refresh(dirs, files);
        }

        #region  internal and access
        public void Refresh(string[] _dirNames, string[] _fileNames)
        {
            string curAbsoluePath = null;
            // Listings come back as curPath joined to each name with the platform separator, so
            // this prefix is stripped to leave bare names. For example, on Windows 'C:/Levels\a'
            // becomes 'a'.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
                curAbsoluePath = curPath + '\\';
            else
                curAbsoluePath = curPath + '/';
            // Only Deleting uses toggle entries, so several entries can be marked before
            // confirming.
            bool shouldByToggle = false;
            switch (curOperation)
            {
                case FileWindowOperation.Deleting:
                    shouldByToggle = true;
                    break;
                default:
                    shouldByToggle = false;
                    break;
            }
            if (curPresentingObjects.Count > 0)
            {
                // Entries built from the other template are destroyed. This relies on the toggle
                // template's name containing 'Toggle' and the plain one's name not containing it,
                // since copies keep the template name.
                if ((!shouldByToggle && curPresentingObjects[0].name.Contains("Toggle"))
                    || (shouldByToggle && !curPresentingObjects[0].name.Contains("Toggle")))
                {
                    for (int i = 0; i < curPresentingObjects.Count; ++i)
                    {
                        GameObject.Destroy(curPresentingObjects[i]);
                    }
                    curPresentingObjects.Clear();
                }
            }

            // A null array counts as zero entries.
            int fileNumber = (_dirNames != null ? _dirNames.Length : 0) + (_fileNames != null ? _fileNames.Length : 0);
            // The list is grown or shrunk to exactly fileNumber objects. For example, 5 shown and
            // 3 needed destroys the last two.
            if (curPresentingObjects.Count < fileNumber)
            {
                // increase the list size
                for (int i = curPresentingObjects.Count; i < fileNumber; ++i)
                {
                    GameObject tempToInstance = GameObject.Instantiate(shouldByToggle ? tempToggle : tempFile) as GameObject;
                    tempToInstance.transform.SetParent(contentTrans, false);
                    tempToInstance.SetActive(true);
                    curPresentingObjects.Add(tempToInstance);
                }
            }
            else
            {
                // remove some objects
                for (int i = curPresentingObjects.Count - 1; i >= fileNumber; --i)
                {
                    GameObject.Destroy(curPresentingObjects[i]);
                    curPresentingObjects.RemoveAt(i);
                }
            }

            // Directories fill the first slots and files follow, so indexedNumber runs from 0 to
            // fileNumber - 1 across both loops.
            int indexedNumber = 0;
            if (_dirNames != null)
            {
                for (int i = 0; i < _dirNames.Length; ++i)
                {
                    curPresentingObjects[indexedNumber].GetComponent<UIComponent_MakerSaveNode>().Set(true, _dirNames[i].Replace(curAbsoluePath, string.Empty));
                    indexedNumber++;
                }
            }
            if (_fileNames != null)
            {
                for (int i = 0; i < _fileNames.Length; ++i)
                {
                    curPresentingObjects[indexedNumber].GetComponent<UIComponent_MakerSaveNode>().Set(false, _fileNames[i].Replace(curAbsoluePath, string.Empty));
                    indexedNumber++;
                }
            }
            // The new-folder button appears only while saving and is moved after the entries.
            if (curOperation == FileWindowOperation.Saving)
            {
                newButtonTrans.gameObject.SetActive(true);
                newButtonTrans.SetAsLastSibling();
            }
            else
                newButtonTrans.gameObject.SetActive(false);
        }

        public void CreateDirectory()
        {
            string dirName = input.text;
            // An empty name does nothing.
            if (string.IsNullOrEmpty(dirName))
                return;
            try
            {
                // On any failure the method returns with the name prompt still open. An existing
                // folder is not a failure and is simply entered.
                Directory.CreateDirectory(curPath + "/" + dirName);
            }
            catch
            {
                return;
            }
            // On success the browser descends into the new folder.
            OpenDirectory(dirName);
            askNameWindow.SetActive(false); // in anyway cancel the window


        }
        #endregion
        public void OnConfirmButtonClicked()
        {
            // Opening and Renaming have no confirm action, and Show hides the confirm button for
            // both.
            switch (curOperation)
            {
                case FileWindowOperation.Saving:
                    Save();
                    break;
                case FileWindowOperation.Deleting:
                    Delete();
                    break;
                case FileWindowOperation.MuiltSelecting:
                    GoMulitTest();
                    break;
            }

        }

        public void Save()
        {
            if (!string.IsNullOrEmpty(saveFileName.text))
            {
                string targetFileName = saveFileName.text;
                // Everything from the last '.' onward is dropped before '.bytes' is added. For
                // example, 'stage.old' and 'stage.bytes' both save as 'stage.bytes'.
                int suffixIndex = targetFileName.LastIndexOf('.');
                if (suffixIndex != -1)
                    targetFileName = targetFileName.Remove(suffixIndex, targetFileName.Length - suffixIndex);
                MakerUtility.instance.Save(curPath + '/' + targetFileName + ".bytes");

                // The folder is relisted so the new file appears.
                string[] dirs = Directory.GetDirectories(curPath);
                string[] files = Directory.GetFiles(curPath, "*.bytes");
                path.text = curPath.Replace(leastPath, "~") + '/';
                Refresh(dirs, files);
            }
        }

        public void Delete()
        {
            // Only selected entries are passed on. The second argument is true for files and false
            // for directories.
            for (int i = 0; i < curPresentingObjects.Count; ++i)
            {
                UIComponent_MakerSaveNode node = curPresentingObjects[i].GetComponent<UIComponent_MakerSaveNode>();
                if (node.isSelected)
                {
                    MakerUtility.instance.Delete(curPath + '/' + node.fileName, !node.isDirectory);
                }
            }
            // The folder is relisted so deleted entries disappear.
            string[] dirs = Directory.GetDirectories(curPath);
            string[] files = Directory.GetFiles(curPath, "*.bytes");
            path.text = curPath.Replace(leastPath, "~") + '/';
            Refresh(dirs, files);
        }

        public void AddIntoMultTestList(string _nameToShow)
        {
            // Each call adds a new entry, even for a name that is already listed.
            GameObject obj = Instantiate(tempMulttestIconTemp);
            obj.transform.SetParent(tempMulttestContent, false);
            obj.SetActive(true);
            obj.GetComponent<UIComponent_MakerSaveNode>().Set(false, _nameToShow);
        }

        public void RemoveAllMultSelection()
        {
            int childCounter = tempMulttestContent.childCount;
            // Starts at 1, so the first child is kept. childCount is read once, and Destroy takes
            // effect at the end of the frame, so the indices stay valid during the loop.
            for (int i = 1; i < childCounter; ++i)
            {
                Destroy(tempMulttestContent.GetChild(i).gameObject);
            }
        }

        public void GoMulitTest()
        {
            MakerUtility.instance.GoMuiltTest();
        }

        public void FillSavePanelInput(string _text)
        {
            saveFileName.text = _text;
        }
    }

}
