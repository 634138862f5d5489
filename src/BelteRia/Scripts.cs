/*
 * Unity UI components that take string commands through ReceiveThisCommand, usually as "key:value"
 * pairs separated by ';', and update text, images and child objects from them. Their button
 * handlers send strings back through MessageExchanger or PELVITIXContainer. The report window is
 * the most involved. A command prefix picks the pause, victory, failed or endless layout, and the
 * data after '_' fills temp fields. An "animation" command then runs a coroutine chain that
 * reveals the stars, counts up the score and rolls gold and crystal from their original to their
 * final values. Every tween and the looping sound are tracked, so a cancel or a disable can stop
 * them. The spell button runs its own cooldown in Update and pulses its icon with a looping tween.
 * The generic window picks its icon and button layouts from which keys appear. DelayActive turns
 * objects on one by one after per-object delays.
 */
using UnityEngine;

using UnityEngine.EventSystems;

using UnityEngine.UI;

using Incoming.UIExtension;

using PelreVio;

using BelteRia.Effect;

using System.Collections.Generic;

using DG.Tweening;

using DarkTonic.MasterAudio;

using System.Collections;

using System;

using DG.Tweening.Core;



namespace BelteRia

{

    /// <summary>
    /// Send a layout command with its data before "animation" or "enable". PlayAnimation and
    /// EndAnimations read the temp fields that the data segment fills.
    /// </summary>
    public class UIComponent_ReportWindow : UIComponent

    {

        [SerializeField] GameObject cachedObject;

        [SerializeField] GameObject objInfoPause;

        [SerializeField] GameObject objInfoEnd;

        [SerializeField] GameObject objInfoStar;

        [SerializeField] GameObject objInfoTips;

        [SerializeField] Button buttonTapToCancel;

        [SerializeField] Text textScore;

        [SerializeField] Text textRecord; //记录最高成绩

        [SerializeField] Text textGold;

        [SerializeField] Text textCrystal;

        [SerializeField] Text textEvaluation;

        [SerializeField] Text TextTitle;

        [SerializeField] Text textTips;

        [SerializeField] Text textBenefit;

        [SerializeField] UIEffect_Alpha alpha;

        [SerializeField] UnityEngine.UI.Image[] imageStars;

        [SerializeField] GameObject objButtonContinue;

        [SerializeField] GameObject objButtonNextLevel;

        [SerializeField] GameObject objBreakRecordTag; //打破记录标识

        /// <summary>
        /// These hold the star count, score and balances parsed from the last win, fail or endless
        /// command. They are the end values the animation counts toward and that EndAnimations
        /// writes directly.
        /// </summary>
        int tempStarCount;

        int tempScore;

        int tempGold;

        /// <summary>
        /// Gold balance before the run. PlayAnimation shows it first, and _ShowScores counts from
        /// it up to tempGold.
        /// </summary>
        int tempOriginalGold;

        int tempCrystal;

        /// <summary>
        /// Same role as tempOriginalGold, for crystal.
        /// </summary>
        int tempOriginalCrystal;

        /// <summary>
        /// Previous record. Only a score strictly above it shows the break-record tag.
        /// </summary>
        int tempRecord;

        /// <summary>
        /// Holds the looping score sound so KillAnimations can stop it. It is set to null once the
        /// count-up finishes.
        /// </summary>
        PlaySoundResult scoreRollingLoop;

        /// <summary>
        /// Every tween the animation starts is added here so KillAnimations can kill it. Finished
        /// tweens stay in the set until it is cleared.
        /// </summary>
        HashSet<Tweener> curAnimatingTweens = new HashSet<Tweener>();

        /// <summary>
        /// PlayAnimation sets this, and only KillAnimations and OnDisable clear it. It therefore
        /// stays true after the animation ends on its own.
        /// </summary>
        bool isAnimating = false;

        public UIComponent_ReportWindow() {

        }

        /// <summary>
        /// The command is split on '_'. The first part picks the action, and the second part holds
        /// "key:value" pairs separated by ';'. For example, "win_score:1200;record:900;stars:2"
        /// sets the victory layout, then fills the score and record and lights two stars.
        /// </summary>
        public override void ReceiveThisCommand(string _command)

        {

            string[] com = _command.Split('_');

            switch (com[0])

            {

                case "enable":

                    {

                        // Writes the final stars, score, gold and crystal before fading in. A
                        // window opened without the animation therefore shows complete results.
                        this.EndAnimations();

                        this.alpha.FadeIn(true);

                    }

                    return;

                case "disable":

                    {

                        // Tweens, coroutines and the sound are stopped before the fade-out. The
                        // visuals stay where they were until the next enable or animation resets
                        // them.
                        if (isAnimating)

                        {

                            KillAnimations();

                        }

                        this.alpha.FadeOut(true);

                    }

                    return;

                case "animation":

                    {

                        // The fade-in starts first, and _PlayAnimation waits for it to finish
                        // before the stars appear.
                        this.alpha.FadeIn(true);

                        this.PlayAnimation();

                    }

                    return;

                case "cancelanimation":

                    {

                        // Kill followed by End jumps straight to the finished state. Without
                        // EndAnimations, the stars, score and balances would stay at their
                        // mid-animation values.
                        if (isAnimating)

                        {

                            this.KillAnimations();

                            this.EndAnimations();

                        }

                    }

                    return;

                case "pause":

                    {

                        // Pause returns before the data segment is parsed, so a pause command
                        // needs no '_' part. The tap-to-cancel button and Continue are made
                        // interactable only in this case.
                        this.buttonTapToCancel.interactable = true;

                        this.objInfoPause.SetActive(true);

                        this.objInfoEnd.SetActive(false);

                        this.objInfoTips.SetActive(true);

                        this.objInfoStar.SetActive(false);

                        this.objButtonContinue.SetActive(true);

                        this.objButtonNextLevel.SetActive(false);

                        objButtonContinue.GetComponent<Button>().interactable = true;

                        TextTitle.text = "PAUSE";

                    }

                    return;

                case "win":

                    {

                        this.buttonTapToCancel.interactable = false;

                        this.objInfoPause.SetActive(false);

                        this.objInfoEnd.SetActive(true);

                        this.objInfoTips.SetActive(false);

                        this.objInfoStar.SetActive(true);

                        this.objButtonContinue.SetActive(false);

                        this.objButtonNextLevel.SetActive(true);

                        this.TextTitle.text = "VICTORY";

                    }

                    // Win, loose and endless break out of the switch instead of returning, so they
                    // go on to parse com[1]. Their commands must contain a '_' segment.
                    break;

                case "loose":

                    {

                        this.buttonTapToCancel.interactable = false;

                        this.objInfoPause.SetActive(false);

                        this.objInfoEnd.SetActive(true);

                        this.objInfoTips.SetActive(true);

                        this.objInfoStar.SetActive(false);

                        this.objButtonContinue.SetActive(true);

                        this.objButtonNextLevel.SetActive(false);

                        // In the failed and endless layouts, Continue is visible but cannot be
                        // pressed.
                        this.objButtonContinue.GetComponent<Button>().interactable = false;

                        this.TextTitle.text = "FAILED";

                    }

                    break;

                case "endless":

                    {

                        this.buttonTapToCancel.interactable = false;

                        this.objInfoPause.SetActive(false);

                        this.objInfoEnd.SetActive(true);

                        this.objInfoTips.SetActive(true);

                        this.objInfoStar.SetActive(false);

                        this.objButtonContinue.SetActive(true);

                        this.objButtonNextLevel.SetActive(false);

                        this.objButtonContinue.GetComponent<Button>().interactable = false;

                        this.TextTitle.text = "ENDLESS";

                    }

                    break;

            }



            // Unknown first parts also reach this point. Only the segment after the first '_' is
            // read. Each value is the text between the first and second ':' of its pair, and
            // unknown keys are ignored.
            string[] specData = (com[1].Split(';'));

            int score = 0;

            int record = 0;

            for (int i = 0; i < specData.Length; ++i)

            {

                string[] kv = specData[i].Split(':');

                switch (kv[0])

                {

                    case "score":

                        {

                            // int.Parse throws on non-numeric text, which leaves the remaining
                            // pairs unparsed.
                            score = int.Parse(kv[1]);

                            this.textScore.text = kv[1];

                            this.tempScore = score;

                        }

                        break;

                    case "record":

                        {

                            record = int.Parse(kv[1]);

                            this.textRecord.text = kv[1];

                            this.tempRecord = record;

                        }

                        break;

                    case "gold":

                        {

                            this.textGold.text = kv[1];

                            this.tempGold = int.Parse(kv[1]);

                        }

                        break;

                    case "originalgold":

                        {

                            this.tempOriginalGold = int.Parse(kv[1]);

                        }

                        break;

                    case "crystal":

                        {

                            this.textCrystal.text = kv[1];

                            this.tempCrystal = int.Parse(kv[1]);

                        }

                        break;

                    case "originalcrystal":

                        {

                            this.tempOriginalCrystal = int.Parse(kv[1]);

                        }

                        break;

                    case "stars":

                        {

                            // Stars below the count are white, and the rest are white at alpha
                            // 50/255. For "stars:1", star 0 is white and stars 1 and 2 are dimmed.
                            // The count must be between 0 and 3, because imageStars is indexed up
                            // to 2.
                            int starCount = int.Parse(kv[1]);

                            this.tempStarCount = starCount;

                            for (int j = 0; j < starCount; ++j)

                            {

                                this.imageStars[j].color = Color.white;

                            }

                            Color grayColor = Color.white;

                            grayColor.a = 50 / 255f;

                            for (int j = starCount; j < 3; ++j)

                            {

                                this.imageStars[j].color = grayColor;

                            }

                        }

                        break;

                    case "evaluation":

                        {

                            this.textEvaluation.text = kv[1];

                        }

                        break;

                    case "tips":

                        {

                            this.textTips.text = kv[1];

                        }

                        break;

                    case "goldmult":

                        {

                            // The value is shown after a fixed prefix, with no parsing.
                            this.textBenefit.text = "ASTRAL GAIN + " + kv[1];

                        }

                        break;

                    case "lastlevel":

                        {

                            // Only the exact text "true" disables Next Level. Any other value
                            // leaves the button's interactable state unchanged, so this code never
                            // re-enables it.
                            if (kv[1] == "true")

                                this.objButtonNextLevel.GetComponent<Button>().interactable = false;

                        }

                        break;

                }

            }

        }



        void OnDisable() {

            // 每次开启新窗口之前，必须强制结束之前尚未结束的动画，让窗口状态回归初始状态

            if (isAnimating) {
                KillAnimations();
            }
            isAnimating = false;

        }

        /// <summary>
        /// Puts the window in its starting state: stars scaled to zero, score "0", and gold and
        /// crystal at their original balances. It then starts the coroutine chain that animates
        /// them to the parsed values.
        /// </summary>
        void PlayAnimation() {
            for (int i = 0; i < 3; ++i) {

                this.imageStars[i].rectTransform.localScale = Vector3.zero;

            }

            textCrystal.text = tempOriginalCrystal.ToString();
            textGold.text = tempOriginalGold.ToString();
            textScore.text = "0";

            isAnimating = true;
            StartCoroutine(_PlayAnimation());
        }

        /// <summary>
        /// Stops every coroutine on this component and stops the rolling sound at once. It kills
        /// each tracked tween that is still playing, then empties the set. Visual state is left as
        /// it is, so callers that need final values follow with EndAnimations.
        /// </summary>
        void KillAnimations() {

            isAnimating = false;
            StopAllCoroutines();

            if (scoreRollingLoop != null) {

                scoreRollingLoop.ActingVariation.Stop(false);
                scoreRollingLoop = null;

            }


            if (curAnimatingTweens != null && curAnimatingTweens.Count > 0) {

                foreach (var tweener in curAnimatingTweens) {

                    if (tweener != null && tweener.IsPlaying()) {

                        tweener.Kill();

                    }

                }

                curAnimatingTweens.Clear();

            }

        }

        /// <summary>
        /// Writes the end state directly: full-scale stars, the final score, gold and crystal, and
        /// the evaluation text at alpha 1. The break-record tag is shown with that same opaque
        /// color only when tempScore exceeds tempRecord. An equal score hides it.
        /// </summary>
        void EndAnimations() {
            for (int i = 0; i < 3; ++i) {

                this.imageStars[i].rectTransform.localScale = new Vector3(1, 1, 1);

            }

            textScore.text = tempScore.ToString();

            Color t = textEvaluation.color;
            t.a = 1;
            textEvaluation.color = t;

            if (tempScore > tempRecord) {

                this.objBreakRecordTag.SetActive(true);
                objBreakRecordTag.GetComponent<Text>().color = t;

            }

            else {

                objBreakRecordTag.SetActive(false);

            }

            this.textGold.text = tempGold.ToString();

            this.textCrystal.text = tempCrystal.ToString();

        }

        /// <summary>
        /// Runs the stages strictly in order. It waits frame by frame while the alpha effect is
        /// tweening, then shows the stars, then the scores.
        /// </summary>
        IEnumerator _PlayAnimation() {

            // wait alpha effect complete
            while (alpha.isTweening) yield return null;
            yield return StartCoroutine(_ShowStars());
            yield return StartCoroutine(_ShowScores());



        }

        /// <summary>
        /// Each star scales from zero to one over 0.5 seconds with a bounce ease. The tweens start
        /// 0.3 seconds apart through CoroutineUtil.WaitForRealSeconds, so they overlap. The appear
        /// sound plays only for earned stars: with tempStarCount 2, all three stars grow but only
        /// two sounds play.
        /// </summary>
        IEnumerator _ShowStars() {

            int        count = this.tempStarCount;

            for (int i = 0; i < 3; ++i) {

                Tweener tw = imageStars[i].rectTransform.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
                // SetUpdate(true) runs the tween on unscaled time, so it plays even when
                // Time.timeScale is zero.
                tw.SetUpdate(true);

                curAnimatingTweens.Add(tw);

                if (i < count) {

                    MasterAudio.PlaySoundAndForget("StarAppear");

                }

                yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.3f));

            }
        }

        /// <summary>
        /// The score counts up over one second of unscaled time. Each frame, time rises by
        /// Time.unscaledDeltaTime and is clamped at 1. With tempScore 1234, the text reads 617 at
        /// time 0.5.
        /// </summary>
        IEnumerator _ShowScores() {

            // 播放数字滚动----------------------------------------

            float time = 0;
            this.scoreRollingLoop = MasterAudio.PlaySound("ScoreRolling");

            while (time < 1f) {

                time += Time.unscaledDeltaTime;
                time = Mathf.Clamp(time, 0, 1);
                this.textScore.text = ((int)(tempScore * time)).ToString();
                yield return null;

            }

            // The loop sound fades over 0.1 seconds. The 0.5 second wait runs before the exact
            // score is written and the sound reference is released.
            scoreRollingLoop.ActingVariation.FadeOutNow(0.1f);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
            scoreRollingLoop = null;
            this.textScore.text = tempScore.ToString();

            if (tempScore > tempRecord) {

                // The break-record tag fades in over 0.2 seconds only when the score is strictly
                // higher than the record.
                Tweener tweener = this.objBreakRecordTag.GetComponent<Text>().DOFade(1, 0.2f);
                tweener.SetUpdate(true);
                tweener.SetEase(Ease.Linear);

                curAnimatingTweens.Add(tweener);

            }

            Tweener _tw = this.textEvaluation.DOFade(1, 0.2f);
            _tw.SetUpdate(true);
            _tw.SetEase(Ease.Linear);

            curAnimatingTweens.Add(_tw);


            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.2f));

            // 播放金币和水晶加算动画—————————————————————
            time = 0;

            // Gold and crystal roll three times faster, taking about a third of a second. With
            // original gold 100 and tempGold 160, at time 0.5 the text shows 100 + (int)(60 * 0.5)
            // = 130. A lower final balance counts down the same way.
            while (time < 1) {

                time += Time.unscaledDeltaTime * 3;
                time = Mathf.Clamp(time, 0, 1);
                this.textGold.text = (this.tempOriginalGold + (int)((this.tempGold - this.tempOriginalGold) * time)).ToString();
                this.textCrystal.text = (this.tempOriginalCrystal + (int)((this.tempCrystal - this.tempOriginalCrystal) * time)).ToString();
                yield return null;

            }

            MasterAudio.PlaySoundAndForget("CrystalCosume");
            this.textGold.text = this.tempGold.ToString();
            this.textCrystal.text = this.tempCrystal.ToString();

        }

    }

    /// <summary>
    /// Reads "key:value" pairs. curcrystal shows the current crystal count, and resurrectprice
    /// shows the price followed by a fixed label. enable shows or hides the panel through
    /// bool.Parse, which accepts only true or false in any letter case and throws otherwise.
    /// </summary>
    public class UIComponent_ResurrectionPanel : UIComponent

    {

        [SerializeField] Text textNumber;

        [SerializeField] Text textCrystalResurrection;

        public override void ReceiveThisCommand(string _command) {

            string[] specData = _command.Split(';');

            for (int i = 0; i < specData.Length; ++i)

            {

                string[] keyValue = specData[i].Split(':');

                switch (keyValue[0])

                {

                    case "curcrystal":

                        {

                            this.textNumber.text = keyValue[1];

                        }

                        break;

                    case "resurrectprice":

                        {

                            this.textCrystalResurrection.text = keyValue[1] + "水晶\n复活";

                        }

                        break;

                    case "enable":

                        {

                            this.gameObject.SetActive(bool.Parse(keyValue[1]));

                        }

                        break;

                }

            }

        }



        /// <summary>
        /// Both buttons only notify the system. The panel does not hide or change here.
        /// </summary>
        public void OnClickCrystal() {

            MessageExchanger.SendToSystem("resurrect=crystal");

        }

        public void OnClickAds() {

            MessageExchanger.SendToSystem("resurrect=ads");

        }

    }

    /// <summary>
    /// "hide" and "show" toggle the object. Any other command is read as "progress:&lt;number&gt;"
    /// and sets the slider, and other keys are ignored. float.Parse uses the current culture's
    /// number format.
    /// </summary>
    public sealed class UIComponent_RunningProgress : UIComponent

    {

        [SerializeField] Slider cachedSlider;

        [SerializeField] GameObject cachedObject;

        public override void ReceiveThisCommand(string _command) {

            if (_command == "hide") {

                this.cachedObject.SetActive(false);

            }

            else if (_command == "show") {

                this.cachedObject.SetActive(true);

            }

            else {

                string[] keyValue = _command.Split(':');
                if (keyValue[0] == "progress") {

                    this.cachedSlider.value = float.Parse(keyValue[1]);

                }

            }

        }

    }



    /// <summary>
    /// Shows the whole command string as the score, with no parsing.
    /// </summary>
    public class UIComponent_ScoreLabel : UIComponent {

        [SerializeField] Text textScore;

        public override void ReceiveThisCommand(string _command) {

            this.textScore.text = _command;

        }

    }

    public sealed class UIComponent_ShopButtonItem : UIComponent {

        [SerializeField] Image sprite;
        [SerializeField] Text remainCountText;
        /// <summary>
        /// Goods id from the "id" key. OnClick uses it to look up the goods in PELVITIXContainer.
        /// </summary>
        private int objID;

        public override void ReceiveThisCommand(string _command)
        {

            string[] specData = _command.Split(';');

            for (int i = 0; i < specData.Length; ++i)
            {

                string[] keyValue = specData[i].Split(':');

                switch (keyValue[0])
                {

                    case "id":
                        {
                            this.objID = int.Parse(keyValue[1]);
                            // Also renames the item's GameObject to the id text.
                            this.name = keyValue[1];
                        }
                        break;


                    // UI设置
                    case "sprite":
                        {
                            // The sprite is looked up only among registered sprites.
                            this.sprite.sprite = AdvancedSpriteContainer.GetSprite(keyValue[1]);
                        }
                        break;
                    case "count":
                        {
                            remainCountText.text = "x" + keyValue[1];
                        }
                        break;
                }

            }

        }

        /// <summary>
        /// Does nothing when the stocked count is zero. Otherwise it sends shop_click with the id,
        /// then reads curCount again. If the count is still positive, the label is refreshed. If it
        /// has reached zero, the UI is asked to remove this item by its
        /// indexInAdvancedScrollLayout.
        /// </summary>
        public void OnClick()
        {
            PELVITIXNode_Goods tempGoods = PELVITIXContainer.instance.goodsList.GetValueWithKey(objID);
            if (tempGoods.curCount > 0) {
                MessageExchanger.SendToSystem("shop_click=" + this.objID.ToString());
                if (tempGoods.curCount > 0)
                    remainCountText.text = "x" + tempGoods.curCount.ToString();
                else
                    MessageExchanger.SendToUI("remove_shopitem=" + this.indexInAdvancedScrollLayout.ToString());
            }
        }

    }

    /// <summary>
    /// Forwards every broadcast command unchanged to the system and has no UI of its own.
    /// </summary>
    public class UIComponent_Simple : UIComponent
    {

        public override void BroadCastCommand(string _command)
        {

            MessageExchanger.SendToSystem(_command);

        }

    }

    public sealed class UIComponent_SpellButton : UIComponent {

        /// <summary>
        /// Sent in spell_click messages so the system knows which button was pressed.
        /// </summary>
        [SerializeField] int index;
        [SerializeField] Image sprite;
        [SerializeField] Image cdBlackCover;
        [SerializeField] Image backGround;
        [SerializeField] GameObject totalObject;

        Tweener shineTween;

        /// <summary>
        /// Remaining cooldown in seconds. tarCdTime is the full length from the last cd command and
        /// serves as the divisor for the cover fill.
        /// </summary>
        float cdTime;
        float tarCdTime;

        /// <summary>
        /// Clears the cooldown, the cover and the shine tween, so a re-enabled button starts with
        /// no cooldown and no pulse.
        /// </summary>
        void OnDisable() {
            this.cdTime = 0;
            this.cdBlackCover.fillAmount = 0;
            if (this.shineTween != null) {
                if (this.shineTween.IsPlaying()) {
                    this.shineTween.Kill();
                }
                shineTween = null;
            }
        }

        void OnDestroy() {
            this.cdBlackCover = null;
            this.sprite = null;
        }

        /// <summary>
        /// The countdown uses scaled Time.deltaTime, so it freezes while Time.timeScale is zero.
        /// The cover fill is remaining divided by total: with cd:4, the fill is 0.75 after one
        /// second. Once cdTime reaches zero it is pinned there, and the completion hook runs.
        /// </summary>
        void Update()
        {
            if (cdTime > 0) {
                cdTime -= Time.deltaTime;
                this.OnSpellCDTicked(cdTime / tarCdTime);
                if (cdTime <= 0)
                {
                    cdTime = 0;
                    this.OnSpellCDTickedComplete();
                }
            }
        }

        /// <summary>
        /// Reads "key:value" pairs separated by ';'. The keys are enable, sprite, cd and active,
        /// and unknown keys are ignored.
        /// </summary>
        public override void ReceiveThisCommand(string _command)
        {

            string[] specData = _command.Split(';');
            for (int i = 0; i < specData.Length; ++i)
            {

                string[] keyValue = specData[i].Split(':');

                switch (keyValue[0])
                {

                    case "enable":
                        {
                            bool enabled = bool.Parse(keyValue[1]);
                            if (enabled)
                            {
                                this.totalObject.SetActive(true);
                            }
                            else {
                                this.totalObject.SetActive(false);
                            }
                        }
                        break;

                    case "sprite":
                        {
                            // An empty value clears the icon. Otherwise the lookup tries temporary
                            // sprites, then registered sprites, then registers
                            // "Sprites/Spells/<name>" and tries again. An exception there logs a
                            // warning and leaves the icon empty.
                            if (string.IsNullOrEmpty(keyValue[1]))
                            {
                                this.sprite.sprite = null;
                            }
                            else
                            {
                                Sprite spe = AdvancedSpriteContainer.GetTempSprite(keyValue[1]);
                                if (spe == null) {
                                    spe = AdvancedSpriteContainer.GetSprite(keyValue[1]);
                                    if (spe == null)
                                    {
                                        try
                                        {
                                            AdvancedSpriteContainer.RegistSprite("Sprites/Spells/" + keyValue[1]);
                                            spe = AdvancedSpriteContainer.GetSprite(keyValue[1]);
                                        }
                                        catch
                                        {
                                            Debug.LogWarning("没有在Spells文件夹中找到图标 " + keyValue[1]);
                                            spe = null;
                                        }
                                    }
                                }
                                this.sprite.sprite = spe;
                            }
                        }
                        break;

                    case "cd":
                        {
                            // A new cd restarts the countdown from a full cover. With cd:0 or a
                            // negative value, Update no longer counts down, and the cover keeps
                            // its current fill.
                            this.cdTime = float.Parse(keyValue[1]);
                            this.tarCdTime = this.cdTime;
                        }
                        break;

                    case "active":
                        {
                            // Only the exact text "true" starts the pulse. Any other value stops
                            // it and restores full alpha.
                            if (keyValue[1] == "true")
                            {
                                this.IconShineBegin();
                            }
                            else {
                                this.IconShineStop();
                            }
                        }
                        break;

                }

            }

        }

        public void OnPlayerClickSpell()
        {

            // Clicking is allowed only when the cooldown cover is fully empty. Because OnDisable
            // zeroes both cdTime and fillAmount, a button disabled mid-cooldown is clickable
            // again once it is enabled.
            if (cdBlackCover.fillAmount == 0)
            {

                MessageExchanger.SendToSystem("spell_click=" + this.index.ToString());

            }

            else {

                MasterAudio.PlaySound("InvildClick");

            }

        }

        void OnSpellCDTicked(float _fillAmount)
        {
            this.cdBlackCover.fillAmount = _fillAmount;
        }

        void OnSpellCDTickedComplete() {

        }

        /// <summary>
        /// Stops any running pulse and drops the icon to alpha 0.5. It then tweens alpha to 1 over
        /// one second, looping back and forth forever on unscaled time.
        /// </summary>
        void IconShineBegin() {

            IconShineStop();
            Color medColor = this.sprite.color;
            medColor.a = 0.5f;
            this.sprite.color = medColor;

            this.shineTween = DOTween.ToAlpha(
                () => { return sprite.color; },
                (x) => { sprite.color = x; },
                1f, 1f);
            this.shineTween.SetUpdate(true);
            this.shineTween.SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// Kills the pulse if it is playing and drops the reference, then sets the icon alpha to 1
        /// so the icon ends fully opaque.
        /// </summary>
        void IconShineStop() {

            if (this.shineTween != null) {
                if (this.shineTween.IsPlaying()) {
                    this.shineTween.Kill();
                }
                this.shineTween = null;
            }
            Color medColor = this.sprite.color;
            medColor.a = 1f;
            this.sprite.color = medColor;

        }



    }

    public class UIComponent_Window : UIComponent
    {

        [SerializeField] GameObject objPanel;
        [SerializeField] GameObject objPanelTwoButton;
        [SerializeField] GameObject objPanelOneButton;
        [SerializeField] GameObject objPanelIconMessage;
        [SerializeField] GameObject objPanelNoIconMessage;
        [SerializeField] Text textTitle;
        [SerializeField] Text textMessageOfIcon;
        [SerializeField] Text textMessageOfNoIcon;
        [SerializeField] Text textYesButtonOfOneButton; // YES按钮文本
        [SerializeField] Text textYesButtonOfTwoButton; // YES按钮文本
        [SerializeField] Text textNoButtonOfTwoButton;
        [SerializeField] Image imageIcon;

        /// <summary>
        /// "show" and "hide" only toggle the panel. Any other command configures the content and
        /// leaves visibility as it is.
        /// </summary>
        public override void ReceiveThisCommand(string _command)
        {

            if (_command == "show")
            {
                this.objPanel.SetActive(true);
            }

            else if (_command == "hide") {

                this.objPanel.SetActive(false);

            }

            else
            {
                // The layout is chosen from substrings of the whole command before parsing.
                // "icon:" anywhere selects the icon message panel, and "no:" anywhere selects the
                // two-button panel. This must happen first, because message and yes pick their
                // target text by which panel is active.
                if (_command.Contains("icon:"))
                {
                    this.objPanelIconMessage.SetActive(true);
                    this.objPanelNoIconMessage.SetActive(false);
                }
                else
                {
                    this.objPanelIconMessage.SetActive(false);
                    this.objPanelNoIconMessage.SetActive(true);
                }

                if (_command.Contains("no:"))
                {
                    this.objPanelTwoButton.SetActive(true);
                    this.objPanelOneButton.SetActive(false);
                }
                else
                {
                    this.objPanelTwoButton.SetActive(false);
                    this.objPanelOneButton.SetActive(true);
                }

                string[] specData = _command.Split(';');
                foreach (var msg in specData)
                {

                    string[] keyValue = msg.Split(':');

                    switch (keyValue[0])
                    {

                        case "title":
                            {
                                this.textTitle.text = keyValue[1];
                            }
                            break;

                        case "message":
                            {
                                // activeSelf reflects the SetActive call made just above, even
                                // while the window itself is hidden. Routing therefore works
                                // before "show" arrives.
                                if (this.objPanelIconMessage.activeSelf)
                                {
                                    this.textMessageOfIcon.text = keyValue[1];
                                }
                                else
                                {
                                    this.textMessageOfNoIcon.text = keyValue[1];
                                }
                            }
                            break;

                        case "icon":
                            {
                                this.imageIcon.sprite = AdvancedSpriteContainer.GetSprite(keyValue[1]);
                            }
                            break;

                        case "yes":
                            {
                                if (this.objPanelTwoButton.activeSelf)
                                {
                                    this.textYesButtonOfTwoButton.text = keyValue[1];
                                }
                                else
                                {
                                    this.textYesButtonOfOneButton.text = keyValue[1];
                                }
                            }
                            break;

                        case "no":
                            {
                                this.textNoButtonOfTwoButton.text = keyValue[1];
                            }
                            break;

                    }

                }

            }

        }



        /// <summary>
        /// Yes and No go straight to PELVITIXContainer as window_yes and window_no, not through
        /// MessageExchanger. The window does not hide itself here.
        /// </summary>
        public void OnClickYes()
        {

            PELVITIXContainer.instance.ReceiveThisCommand("window_yes");

        }

        public void OnClickNo()
        {

            PELVITIXContainer.instance.ReceiveThisCommand("window_no");

        }

    }

    /// <summary>
    /// Invokes the configured UnityEvent each time the object is enabled, including the first time.
    /// </summary>
    public sealed class UIEvents : MonoBehaviour
    {

        public UnityEngine.Events.UnityEvent EventOnEnable;

        void OnEnable()
        {

            this.EventOnEnable.Invoke();

        }

    }

    /// <summary>
    /// Reveals the objects one after another, waiting delays[j] before object j, either once at
    /// Start or on every enable.
    /// </summary>
    public class DelayActive : MonoBehaviour {

        public GameObject[] objects;

        public float[] delays;

        /// <summary>
        /// With Start, the sequence runs once at Start, and a disable sets all objects active. With
        /// OnEnable, the sequence runs on every enable, and a disable sets all objects inactive.
        /// </summary>
        public Type type = Type.Start;

        /// <summary>
        /// Maximum number of objects to reveal. The default, int.MaxValue, means no limit.
        /// </summary>
        private int clamp = 0x7fffffff;

        /// <summary>
        /// Setting Clamp starts a new sequence at once when the component is enabled. It does not
        /// stop a sequence that is already running.
        /// </summary>
        public int Clamp
        {
            set
            {
                this.clamp = value;
                if (this.enabled)
                {
                    StartCoroutine(this.Begin());
                }
            }
        }

        void Start()
        {
            if (this.type == Type.Start)
            {
                StartCoroutine(this.Begin());
            }
        }

        void OnEnable()
        {
            if (this.type == Type.OnEnable)
            {
                StartCoroutine(this.Begin());
            }   
        }

        /// <summary>
        /// Stops the sequence and resets every object: active for Type.Start, inactive for
        /// Type.OnEnable. After a disable, the OnEnable type therefore replays the whole reveal.
        /// SetActive is skipped when the state already matches.
        /// </summary>
        void OnDisable()
        {
            this.StopAllCoroutines();
            int iLength = this.objects.Length;
            bool to = (this.type == Type.Start ? true : false);
            for (int i = 0; i <= iLength - 1; i++)
            {
                if (this.objects[i].activeSelf != to)
                {
                    this.objects[i].SetActive(to);
                }
            }
        }

        /// <summary>
        /// Objects past the clamp are hidden at once. Then each object up to the clamp that is
        /// still inactive waits its delay before it is activated, and already-active objects are
        /// skipped without waiting. Example: three objects, delays {0.2, 0.5, 0.1}, clamp 2. Object
        /// 2 is hidden, object 0 appears after 0.2 s, and object 1 after another 0.5 s. delays
        /// needs an entry for each revealed object.
        /// </summary>
        IEnumerator Begin()
        {
            int length = Mathf.Min(this.clamp, this.objects.Length);
            for (int i = length; i < this.objects.Length; i++)
            {
                this.objects[i].SetActive(false);
            }
            for (int j = 0; j < length; j++)
            {
                if (!this.objects[j].activeSelf)
                {
                    yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(this.delays[j]));
                    this.objects[j].SetActive(true);
                }

            }
        }

        public enum Type
        {
            Start = 0,
            OnEnable = 1
        }

    }

}
