// Stands in for the Unity scene "Maker": the level maker's camera rig, its tools, the ground picker, the editing, file and alert windows.
using BelteRia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UnityPlayer.Build;

namespace UnityPlayer
{
    internal static class MakerScene
    {
        [Scene("Maker")]
        private static void Setup()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            MakerMainCameraMove rig = new GameObject("MakerRig").AddComponent<MakerMainCameraMove>();
            Transform rotate = new GameObject("Rotate").transform;
            rotate.SetParent(rig.transform, false);
            Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.SetParent(rotate, false);
            camera.transform.localPosition = new Vector3(0f, 8f, -4f);
            camera.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
            rig.sceitive = 0.05f;
            rig.sceitiveRotateX = rig.sceitiveRotateY = 0.2f;
            rig.cachedParentTransform = rig.transform;
            rig.cachedRotateParentTransform = rotate;
            rig.cachedCameraTransform = camera.transform;
            MakerUtility maker = new GameObject("MakerUtility").AddComponent<MakerUtility>();
            maker.cameraMovement = rig;

            Canvas world = Add<Canvas>("WorldCanvas", null);
            world.renderMode = RenderMode.WorldSpace;
            UIComponent_IconController icons = world.gameObject.AddComponent<UIComponent_IconController>();
            UIComponent_IconButton icon = Add<UIComponent_IconButton>("Icon", world.transform, false);
            icon.gameObject.AddComponent<Button>().onClick.AddListener(icon.OnClick);
            Set(icon, "image", icon.gameObject.AddComponent<Image>(), "levelText", Add<Text>("Level", icon.transform));
            Set(icons, "templateIcons", icon.gameObject, "worldCanvas", world.transform);

            Canvas canvas = Add<Canvas>("Canvas", null);
            Transform root = canvas.transform;
            UIController_Maker ui = canvas.gameObject.AddComponent<UIController_Maker>();
            ui.rayCaster = canvas.gameObject.AddComponent<BaseRaycaster>();
            ui.tipText = Add<Text>("Tip", root);

            UIComponent_MakerLoadWindow load = Add<UIComponent_MakerLoadWindow>("LoadWindow", root, false);
            Slider chapter = Add<Slider>("Chapter", load.transform), level = Add<Slider>("Level", load.transform);
            chapter.wholeNumbers = level.wholeNumbers = true;
            chapter.maxValue = 3f;
            level.maxValue = 9f;
            chapter.value = level.minValue = 1f;
            chapter.onValueChanged.AddListener(v => { load.OnSliderChapterChanged(); load.Refresh(); });
            level.onValueChanged.AddListener(v => { load.OnSliderLevelChanged(); load.Refresh(); });
            UIComponent_MakerLoadWindowButton groundButton = Add<UIComponent_MakerLoadWindowButton>("GroundButton", load.transform, false);
            groundButton.gameObject.AddComponent<Button>().onClick.AddListener(groundButton.OnClick);
            Set(groundButton, "text", Add<Text>("Name", groundButton.transform));
            Set(load, "loadingButtonTemplate", groundButton.gameObject, "loadingButtonsParent", Node("Grounds", load.transform).transform,
                "sliderChapter", chapter, "sliderLevel", level, "textChapter", Add<Text>("ChapterName", load.transform), "textLevel", Add<Text>("LevelName", load.transform));
            load.OnSliderChapterChanged();
            load.OnSliderLevelChanged();
            Button("Close", load.transform, () => load.ReceiveThisCommand("action:hide"));

            UIComponent_EditingWindow editing = Add<UIComponent_EditingWindow>("EditingWindow", root, false);
            ToggleGroup palette = Add<ToggleGroup>("Palette", editing.transform);
            UIComponent_EditingWindowUnit unit = Add<UIComponent_EditingWindowUnit>("Unit", editing.transform, false);
            Toggle unitToggle = unit.gameObject.AddComponent<Toggle>();
            unitToggle.group = palette;
            unitToggle.onValueChanged.AddListener(unit.OnToggleValueChanged);
            Set(unit, "image", unit.gameObject.AddComponent<Image>(), "text", Add<Text>("Name", unit.transform));
            Slider distance = Add<Slider>("Distance", editing.transform), x = Add<Slider>("X", editing.transform), y = Add<Slider>("Y", editing.transform);
            x.minValue = -6f;
            x.maxValue = 6f;
            y.maxValue = 3f;
            foreach (Slider s in new Slider[] { distance, x, y })
                s.onValueChanged.AddListener(v => editing.OnOffsetSettingChanged());
            UIComponent_DragEventSlider drag = distance.gameObject.AddComponent<UIComponent_DragEventSlider>();
            drag.OnDragBegin = new UnityEngine.Events.UnityEvent();
            drag.OnDragBegin.AddListener(maker.BeginCameraFollowCurEditingObject);
            drag.OnDragEnd = new UnityEngine.Events.UnityEvent();
            drag.OnDragEnd.AddListener(maker.EndCameraFollowCurEditingObject);
            InputField levelInput = Add<InputField>("LevelInput", editing.transform);
            levelInput.onEndEdit.AddListener(editing.ChangeLevel);
            Set(editing, "panel", editing.gameObject, "templateButton", unit.gameObject, "contentTransform", palette.transform,
                "distanceSlider", distance, "xSlider", x, "ySlider", y, "textDistance", Add<Text>("DistanceValue", editing.transform),
                "textX", Add<Text>("XValue", editing.transform), "textY", Add<Text>("YValue", editing.transform), "inputLevel", levelInput);
            Button("FastX", editing.transform, maker.EditNodeInfoFastX);
            Button("FastY", editing.transform, maker.EditNodeInfoFastY);
            Button("Delete", editing.transform, maker.DeleteNode);
            Button("Done", editing.transform, maker.StopEdit);

            UIComponent_MakerSaveWindow files = Add<UIComponent_MakerSaveWindow>("FileWindow", root, false);
            Transform content = Node("Content", files.transform).transform;
            GameObject askName = Node("AskName", files.transform, false);
            InputField folderName = Add<InputField>("Input", askName.transform);
            Button("Create", askName.transform, maker.CreateDirectoryInSavePanel);
            Button newFolder = Button("NewFolder", content, () => askName.SetActive(true));
            InputField fileName = Add<InputField>("Name", files.transform);
            Button confirm = Button("Confirm", files.transform, files.OnConfirmButtonClicked);
            Button("Back", files.transform, maker.GoBackInSavePanel);
            Button("Close", files.transform, maker.HideSavePanel);
            UIComponent_MakerSaveNode file = Entry("File", files.transform);
            file.gameObject.AddComponent<Button>().onClick.AddListener(file.OnClick);
            UIComponent_MakerSaveNode fileToggle = Entry("FileToggle", files.transform);
            fileToggle.gameObject.AddComponent<Toggle>().onValueChanged.AddListener(fileToggle.OnToggleSelected);
            Set(files, "tempFile", file.gameObject, "tempToggle", fileToggle.gameObject, "newButtonTrans", newFolder.transform,
                "contentTrans", content, "path", Add<Text>("Path", files.transform), "saveFilePanel", files.gameObject, "input", folderName,
                "askNameWindow", askName, "title", Add<Text>("Title", files.transform), "saveFileName", fileName, "confirmButton", confirm.gameObject);

            GameObject alert = Node("Alert", root, false);
            Button("OK", alert.transform, () => alert.SetActive(false));
            Set(ui, "loadingPanel", load, "iconController", icons, "editingWindow", editing, "saveWindow", files, "alertWindow", alert,
                "alertWindowText", Add<Text>("Message", alert.transform));

            Transform tools = Node("Tools", root).transform;
            Button("Ground", tools, () => load.ReceiveThisCommand("action:show;action:refresh"));
            Button("Save", tools, maker.ShowSavePanel);
            Button("Load", tools, maker.ShowLoadPanel);
            Button("Delete", tools, maker.ShowDeletingPanel);
            Button("Test", tools, maker.GoTestSingle);
            Button("Quit", tools, maker.Quit);
        }

        // An inactive file browser entry template: its icon and the name it shows.
        private static UIComponent_MakerSaveNode Entry(string _name, Transform _parent)
        {
            UIComponent_MakerSaveNode node = Add<UIComponent_MakerSaveNode>(_name, _parent, false);
            return Set(node, "image", node.gameObject.AddComponent<Image>(), "textName", Add<Text>("Name", node.transform));
        }
    }
}
