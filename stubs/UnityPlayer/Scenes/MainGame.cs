// Stands in for the Unity scene "1" (a run, story/epic/endless or the maker's test): the systems Init_MainGame reaches by
// their static instances, the camera rig, the sky, the spell collision template, a sun tagged "Light" and the run's UI.
using BelteRia;
using BelteRia.Effect;
using Incoming.UIExtension;
using PelreVio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UnityPlayer.Build;

namespace UnityPlayer
{
    internal static class MainGameScene
    {
        [Scene("1")]
        private static void Setup()
        {
            new GameObject("GroundController").AddComponent<GroundController>();
            new GameObject("EnemyContainer").AddComponent<EnemyContainer>();
            Set(new GameObject("CollectiveItemContainer").AddComponent<CollectiveItemContainer>(), "clip_collect", "Astral", "clip_burst", "Burst");
            new GameObject("FootStepContainer").AddComponent<FootStepContainer>();
            new GameObject("GameStateController").AddComponent<GameStateController>();
            new GameObject("TimeController").AddComponent<TimeController>();
            new GameObject("StatisticsController").AddComponent<StatisticsController>();
            new GameObject("InputController").AddComponent<InputController>();
            new GameObject("EasyTouch").AddComponent<EasyTouch>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("Sun").AddComponent<Light>().tag = "Light";

            // The rig follows the player; its animator plays the camera presets, the shaker carries the shake.
            GameObject rig = new GameObject("CameraRig");
            Transform shaker = new GameObject("Shaker").transform;
            shaker.SetParent(rig.transform, false);
            Camera main = new GameObject("Main Camera").AddComponent<Camera>();
            main.tag = "MainCamera";
            main.transform.SetParent(shaker, false);
            main.transform.localPosition = new Vector3(0f, 6f, -10f);
            Camera skyCamera = new GameObject("Sky Camera").AddComponent<Camera>();
            Set(rig.AddComponent<CameraController>(), "mainCamera", main, "skyCamera", skyCamera, "mainCameraAnimator", rig.AddComponent<Animator>(),
                "mainCameraParentTransform", rig.transform, "mainCameraShakerTransform", shaker, "mainCameraTransform", main.transform);
            SkyController sky = new GameObject("Sky").AddComponent<SkyController>();
            sky.skyCameraTransform = skyCamera.transform;

            // The template SpellConstantCollision pools: a kinematic trigger on the Spell layer.
            GameObject spell = new GameObject("SpellConstantCollision");
            spell.layer = LayerMask.NameToLayer("Spell");
            spell.AddComponent<Rigidbody>().isKinematic = true;
            BoxCollider box = spell.AddComponent<BoxCollider>();
            SphereCollider sphere = spell.AddComponent<SphereCollider>();
            box.isTrigger = sphere.isTrigger = true;
            Set(spell.AddComponent<SpellConstantCollision>(), "cacheObject", spell, "cacheTransform", spell.transform, "boxCollider", box, "sphereCollider", sphere);

            Canvas canvas = Add<Canvas>("Canvas", null);
            canvas.tag = "MainCanvas";
            Transform root = canvas.transform;
            UIController_MainGame ui = canvas.gameObject.AddComponent<UIController_MainGame>();
            ui.rayCaster = canvas.gameObject.AddComponent<BaseRaycaster>();
            Set(new GameObject("EducationInfo").AddComponent<EducationInfo>(), "rayCaster", ui.rayCaster);
            new GameObject("SpeacialEducation").AddComponent<SpeacialEducation>();

            Transform hud = Node("HUD", root).transform;
            Sender("Pause", hud, "pause");
            UIComponent_Head[] heads = { Add<UIComponent_Head>("PlayerHead", hud), Add<UIComponent_Head>("BossHead", hud) };
            Set(heads[0], "isHeadForPlayer", true);
            UIComponent_SpellButton[] spells = new UIComponent_SpellButton[2];
            for (int i = 0; i < spells.Length; i++)
            {
                UIComponent_SpellButton b = spells[i] = Add<UIComponent_SpellButton>("Spell" + i, hud);
                Image cover = Add<Image>("Cover", b.transform);
                cover.fillAmount = 0f;
                Set(b, "index", i, "totalObject", b.gameObject, "cdBlackCover", cover);
                b.gameObject.AddComponent<Button>().onClick.AddListener(b.OnPlayerClickSpell);
            }

            // The shop: the bag opens the list of owned goods, one row per goods.
            UIComponent_ShopButton shop = Add<UIComponent_ShopButton>("Shop", hud);
            Button bag = Button("Bag", shop.transform, shop.OnClick);
            GameObject items = Node("Items", shop.transform, false);
            AdvancedScrollLayout list = Add<AdvancedScrollLayout>("List", items.transform);
            list.content = Node("Content", list.transform);
            list.template = Node("Template", list.transform, false);
            UIComponent_ShopButtonItem row = list.template.AddComponent<UIComponent_ShopButtonItem>();
            list.template.AddComponent<Button>().onClick.AddListener(row.OnClick);
            Set(shop, "list", list, "items", items);
            UIComponent_Simple shopItems = items.AddComponent<UIComponent_Simple>(), shopBag = bag.gameObject.AddComponent<UIComponent_Simple>();
            shopItems.specificName = "SHOPITEMS";
            shopBag.specificName = "SHOPBAG";
            Set(canvas.gameObject.AddComponent<UIComponentSearcher>(), "toAdd", new UIComponent[] { shopItems, shopBag });

            UIComponent_BuffContainer buffs = Add<UIComponent_BuffContainer>("Buffs", hud), debuffs = Add<UIComponent_BuffContainer>("Debuffs", hud);
            foreach (UIComponent_BuffContainer c in new[] { buffs, debuffs })
                Set(c, "templateBuff", Add<UIComponent_Buff>("Template", c.transform, false), "gridLayout", c.gameObject.AddComponent<GridLayoutGroup>(),
                    "gridLayoutTransform", c.transform);
            UIComponent_AlertTag alert = Add<UIComponent_AlertTag>("AlertTags", hud);
            Set(alert, "alertParticle", Node("Tag", alert.transform, false), "parentRect", alert.transform);
            GameObject damageText = Node("DamageText", hud, false);
            Set(damageText.AddComponent<UIComponent_DamageText>(), "cachedTransform", damageText.transform, "parent", hud, "cachedObject", damageText,
                "text", damageText.AddComponent<Text>());

            // The report: pause, win, loss and endless results with their buttons; the resurrect panel shows again with each lost result's tips.
            UIComponent_ReportWindow report = Add<UIComponent_ReportWindow>("Report", root, false);
            UIEffect_Alpha reportFade = report.gameObject.AddComponent<UIEffect_Alpha>();
            reportFade.connectedObj = report.gameObject;
            reportFade.group = report.gameObject.AddComponent<CanvasGroup>();
            GameObject end = Node("End", report.transform), tips = Node("Tips", end.transform);
            UIComponent_ResurrectionPanel resurrect = Add<UIComponent_ResurrectionPanel>("Resurrect", tips.transform);
            Button("Crystal", resurrect.transform, resurrect.OnClickCrystal);
            Button("Ads", resurrect.transform, resurrect.OnClickAds);
            UIEvents showResurrect = tips.AddComponent<UIEvents>();
            showResurrect.EventOnEnable = new UnityEngine.Events.UnityEvent();
            showResurrect.EventOnEnable.AddListener(() => resurrect.gameObject.SetActive(true));
            Set(report, "cachedObject", report.gameObject, "objInfoEnd", end, "objInfoTips", tips, "alpha", reportFade,
                "imageStars", new[] { Add<Image>("Star1", end.transform), Add<Image>("Star2", end.transform), Add<Image>("Star3", end.transform) },
                "objButtonContinue", Sender("Continue", report.transform, "resume").gameObject, "objButtonNextLevel", Sender("Next", report.transform, "next").gameObject,
                "objBreakRecordTag", Add<Text>("NewRecord", end.transform).gameObject);
            Sender("Restart", report.transform, "restart");
            Sender("Back", report.transform, "back");

            UIComponent_Window window = Window(root);

            UIComponent_LoadingBG loading = Add<UIComponent_LoadingBG>("LoadingBG", root, false);
            UIEffect_Alpha fade = loading.gameObject.AddComponent<UIEffect_Alpha>();
            fade.connectedObj = loading.gameObject;
            fade.group = loading.gameObject.AddComponent<CanvasGroup>();
            Set(loading, "refresh", fade);
            UIComponent_DangerView danger = Add<UIComponent_DangerView>("DangerView", root);
            Set(danger, "totalPanel", Node("Panel", danger.transform, false), "appearAnimationDuration", 0.5f, "loopAnimationDuration", 0.5f);
            UIComponent_FocusBackGround focus = Add<UIComponent_FocusBackGround>("FocusBG", root, false);
            Set(focus, "cachedObject", focus.gameObject, "root", canvas, "rootTrans", root);

            Set(ui, "panelWindow", window, "panelHeads", heads, "panelScore", Add<UIComponent_ScoreLabel>("Score", hud), "panelReport", report,
                "sliderBloodLine", Add<UIComponent_BloodLine>("BloodLine", hud), "buttonSpell", spells, "buttonShop", shop,
                "alertTag", alert, "education", Add<UIComponent_Education>("Education", root, false), "buffContainer", buffs, "debuffContainer", debuffs,
                "focusBG", focus, "loadingBG", loading, "adsBar", Add<UIComponent_AdsBar>("AdsBar", root), "dangerView", danger,
                "resurrectPanel", resurrect, "damageTextTemplate", damageText);
        }
    }
}
