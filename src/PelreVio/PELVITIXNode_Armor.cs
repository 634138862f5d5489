/*
 * Builds an armor shop item from a row of string fields, keeps its level, stars and spell level,
 * and turns that state into semicolon-separated key:value strings for the UI. The constructor
 * parses prices and currencies and registers this armor's id as a relation on each level task or
 * achievement named in the requirement text. Buy checks the requirement with CanBuy and the money,
 * then UnLock resets progress and saves. Upgrade and UpgradeSpell charge a formula price for the
 * current level, raise that level, save and fire a record event. All the UI strings read
 * trueLevel, so the star and level fields must be set before a string is built.
 */
using Incoming.Script;
using Incoming.UIExtension;
using System.Text;

namespace PelreVio
{
    /// The class is a wrapper of armor configurations
    public class PELVITIXNode_Armor : PELVITIXNode_Item
    {
        /// <summary>
        /// Spell & Spell level can affect beahaviour of the
        /// whole game, there fore it should belong to Item node.
        /// </summary>
        public int spellID;
        /// <summary>
        /// The default star number of an armor,
        /// it could be upgrade by finding the clue scattered around the map or
        /// fiding easter egg
        /// </summary>
        public int defaultStarCount;
        /// <summary>
        /// Armor Level & Spell Level
        /// </summary>
        public int maxLevel, curSpellLevel, curLevel = 1, curStars;
        /// <summary>
        /// Upgrade Currency
        /// </summary>
        public Currency upgradeCurrency;
        /// <summary>
        /// Using function to calculate the price
        /// </summary>
        public PELVITIXFormula upgradePrice;
        /// <summary>
        /// Upgrade Spell Currency
        /// </summary>
        public Currency upgradeSpellCurrency;
        /// <summary>
        /// Using function to calculate the price
        /// </summary>
        public PELVITIXFormula upgradeSpellPrice;
        /// <summary>
        /// Unlock Immediately without buying if satisfied.
        /// </summary>
        public string requirement;
        /// <summary>
        /// Set only by LoadSaveInfos and UnLock in this class; fullUICommand picks between its two
        /// layouts by this flag.
        /// </summary>
        public bool isUnlocked;
        /// <summary>
        /// Default have only one effect, implied id
        /// But it could have more, so define it in an array
        /// </summary>
        public int[] effectBuffs;
        /// <summary>
        /// New
        /// </summary>
        public PELVITIXNode_Armor(string[] _params)
        {
            // Fields are read by fixed position; int.Parse throws on a non-numeric cell, and a row
            // with fewer than 17 fields throws at the first missing index.
            id = int.Parse(_params[0]);
            // _params[1] is PELVITIX Id, but there is already a way to get the info
            name = _params[2];
            icon = _params[3];
            describe = _params[4];
            // Read the Currency
            switch (_params[5])
            {
                // Only the exact texts Gold and Crystal are matched; any other text leaves
                // currency unchanged and raises no error.
                case "Gold":
                    currency = Currency.gold;
                    break;
                case "Crystal":
                    // Crystal maps to Currency.supergold, which the insufficient-money windows
                    // below report as Star Crystals.
                    currency = Currency.supergold;
                    break;
            }
            // The one-time purchase price that Buy checks and deducts.
            price = int.Parse(_params[6]);
            // Read The Currency
            switch (_params[7])
            {
                // Same mapping for the currency that Upgrade checks and charges.
                case "Gold":
                    upgradeCurrency = Currency.gold;
                    break;
                case "Crystal":
                    upgradeCurrency = Currency.supergold;
                    break;
            }
            // The upgrade cost is not stored; this formula is evaluated on trueLevel each time it
            // is shown or charged, so the price follows level and stars.
            upgradePrice = new PELVITIXFormula(_params[8]);
            // Read The Currency
            switch (_params[9])
            {
                // Same mapping for the currency that UpgradeSpell checks and charges.
                case "Gold":
                    upgradeSpellCurrency = Currency.gold;
                    break;
                case "Crystal":
                    upgradeSpellCurrency = Currency.supergold;
                    break;
            }
            // Evaluated on curSpellLevel, not trueLevel, so spell upgrades are priced apart from
            // the armor level.
            upgradeSpellPrice = new PELVITIXFormula(_params[10]);
            // Read Max Level
            // _params[11] is left blank as it's not used
            maxLevel = int.Parse(_params[12]);

            // The base from which extra stars are counted in trueLevel.
            defaultStarCount = int.Parse(_params[13]);
            // Starting at the default makes the star difference zero, so trueLevel starts equal to
            // curLevel, which is 1.
            curStars = defaultStarCount;

            // Looked up with GetSpellNode; a null result makes every UI builder leave out the
            // spell fields.
            spellID = int.Parse(_params[14]);
            // Read Buff Format is like "5;6"
            string[] _tempArray = _params[15].Split(';');
            // One int per semicolon-separated piece, so "5;6" gives {5, 6}. An empty cell splits
            // into one empty string and int.Parse throws, so at least one buff id is needed.
            effectBuffs = new int[_tempArray.Length];
            for (int i = 0; i < effectBuffs.Length; i++)
            {
                // Each value is an index into PELVITIXContainer.instance.buffList in the UI
                // builders.
                effectBuffs[i] = int.Parse(_tempArray[i]);
            }
            // Check Unlock
            /// Could be achievement or level task,
            requirement = _params[16];
            // Setup Relation
            string[] _relationArray = requirement.Split(';');
            // Each piece has the form key=id. An empty requirement gives one empty piece, which
            // matches no case and is skipped.
            for (int i = 0; i < _relationArray.Length; i++)
            {
                string[] tempParams = _relationArray[i].Split('=');
                // Keys other than leveltask and achievement are ignored here, in CanBuy and in
                // fullUICommand, so they never block unlocking.
                switch (tempParams[0])
                {
                    case "leveltask":
                        // The task is looked up while the armor is being constructed, so the level
                        // task with this id has to be reachable through
                        // PELVITIXContainer.instance.levelTasks at that point.
                        PELVITIXContainer.instance.levelTasks.GetValueWithKey(int.Parse(tempParams[1])).AppendRelation(PELVITIXNode_Task.Relation.RelationType.Armor, id);
                        break;
                    case "achievement":
                        // Same registration for achievements, which likewise have to be reachable
                        // when armors are built.
                        PELVITIXContainer.instance.achievements.GetValueWithKey(int.Parse(tempParams[1])).AppendRelation(PELVITIXNode_Task.Relation.RelationType.Armor, id);
                        break;
                }
            }
        }
        /// <summary>
        /// Calculate the true armor level
        /// Since the levels and stars are combined together.
        /// </summary>
        public int trueLevel
        {
            get
            {
                // Each star above the default adds a full maxLevel. With maxLevel 10,
                // defaultStarCount 1, curStars 3 and curLevel 4 this gives 10 * (3 - 1) + 4 = 24.
                // Buff descriptions and the upgrade price both use this value.
                return maxLevel * (curStars - defaultStarCount) + curLevel;
            }
        }

        /// <summary>
        /// Any save record marks the armor as unlocked. _params[0] is not read; positions 1 to 3
        /// hold stars, level and spell level, the same order these values take after id in the
        /// arrays this class passes to Save.
        /// </summary>
        public override void LoadSaveInfos(string[] _params)
        {
            isUnlocked = true;
            curStars = int.Parse(_params[1]);
            curLevel = int.Parse(_params[2]);
            curSpellLevel = int.Parse(_params[3]);
        }

        public override string fullUICommand
        {
            get
            {
                // The unlocked layout shows the upgrade price and current levels. The locked
                // layout shows the purchase price, the default stars and any unfinished
                // requirements.
                if (isUnlocked)
                {
                    StringBuilder sb = new StringBuilder(512);
                    // unlocked:1 lets the UI tell this layout apart from the locked one, which
                    // carries unlocked:0.
                    sb.Append("unlocked:1");
                    sb.Append(";id:"); sb.Append(id);
                    sb.Append(";name:"); sb.Append(name);
                    sb.Append(";describe:"); sb.Append(describe);

                    sb.Append(";requirement:");
                    // An owned armor always shows the Unlocked tag in place of its requirement
                    // list.
                    sb.Append("<color=#76d94fff>");
                    sb.Append("Unlocked");
                    sb.Append("</color>");

                    sb.Append(";effect:");
                    for (int i = 0; i < effectBuffs.Length; i++)
                    {
                        // AppendLine puts one buff description on each line, each computed for
                        // trueLevel.
                        sb.AppendLine(PELVITIXContainer.instance.buffList[effectBuffs[i]].GetDescribe(trueLevel));
                    }
                    // Remove Last Endl
                    sb.Remove(sb.Length - 1, 1);

                    // The text after the last buff line is removed just above, so the effect value
                    // ends without a line break before the icon field.
                    sb.Append(";icon:"); sb.Append(icon);
                    sb.Append(";upgradecurrency:"); sb.Append(upgradeCurrency.ToString("g"));
                    // This is the cost of the next upgrade from the current trueLevel, the same
                    // value Upgrade checks and charges.
                    sb.Append(";price:"); sb.Append(upgradePrice.GetValue(trueLevel).ToString());
                    sb.Append(";stars:"); sb.Append(curStars.ToString());
                    sb.Append(";max:"); sb.Append(maxLevel.ToString());
                    sb.Append(";cur:"); sb.Append(curLevel.ToString());
                    #region Spell
                    // The spell block is optional; with no spell node for spellID the string ends
                    // after the cur field.
                    PELVITIXNode_Spell _temp = PELVITIXContainer.instance.GetSpellNode(spellID);
                    if (_temp != null)
                    {
                        // Change price according to the spell's level
                        sb.Append(";spellupgradecurrency:");
                        sb.Append(upgradeSpellCurrency.ToString("g"));

                        sb.Append(";spellname:"); sb.Append(_temp.name);
                        // The spell is described at the player's current spell level.
                        sb.Append(";spelldescribe:"); sb.Append(_temp.GetDescribe(curSpellLevel));
                        sb.Append(";spellmax:"); sb.Append(_temp.maxLevel.ToString());
                        sb.Append(";spellcur:"); sb.Append(curSpellLevel.ToString());
                        // The next spell upgrade is priced from curSpellLevel, matching
                        // UpgradeSpell.
                        sb.Append(";spellprice:"); sb.Append(upgradeSpellPrice.GetValue(curSpellLevel).ToString());
                    }
                    #endregion

                    return sb.ToString();
                }
                else
                {
                    StringBuilder sb = new StringBuilder(512);
                    sb.Append("id:");
                    sb.Append(id); sb.Append(";name:"); sb.Append(name);
                    sb.Append(";describe:"); sb.Append(describe);

                    sb.Append(";requirement:");

                    // Starts true and is cleared by any unfinished requirement. The loop keeps
                    // going so that every unfinished one is listed.
                    bool _isUnlocked = true;

                    // Marks where the requirement value starts, so the text can be cut back to
                    // this point.
                    int _appendCount = sb.Length;   // Temporarily record the begining.
                    string[] _relationArray = requirement.Split(';');
                    for (int i = 0; i < _relationArray.Length; i++)
                    {
                        string[] tempParams = _relationArray[i].Split('=');
                        switch (tempParams[0])
                        {
                            case "leveltask":
                                PELVITIXNode_LevelTask leveltaskNode = PELVITIXContainer.instance.levelTasks.GetValueWithKey(int.Parse(tempParams[1]));
                                // Finished tasks add nothing. Each unfinished one appends its
                                // label and colored name and clears _isUnlocked.
                                if (!leveltaskNode.isFinished)
                                {
                                    sb.Append("Level Mission - ");
                                    sb.Append("<color=#618ef9ff>");
                                    sb.Append(leveltaskNode.name);
                                    sb.Append("</color>");
                                    _isUnlocked = false;
                                }
                                break;
                            case "achievement":
                                PELVITIXNode_Achievement achievement = PELVITIXContainer.instance.achievements.GetValueWithKey(int.Parse(tempParams[1]));
                                if (!achievement.isFinished)
                                {
                                    sb.Append("Achievement - ");
                                    sb.Append("<color=#618ef9ff>");
                                    sb.Append(achievement.name);
                                    sb.Append("</color>");
                                    _isUnlocked = false;
                                }
                                break;
                        }
                    }
                    // This means All requirements are unlocked.
                    if (_isUnlocked)
                    {
                        // Setting Length back to the mark drops anything appended since. When
                        // every requirement is finished nothing was appended, so the value becomes
                        // only the Unlocked tag, even though the armor is not bought yet.
                        sb.Length = _appendCount;
                        sb.Append("<color=#76d94fff>");
                        sb.Append("Unlocked");
                        sb.Append("</color>");
                    }

                    // Separator Ending.
                    sb.Append(";unlocked:0");

                    sb.Append(";effect:");
                    for (int i = 0; i < effectBuffs.Length; i++)
                    {
                        // The locked armor still previews its buffs at trueLevel. Without saved
                        // data that is 1, because curLevel starts at 1 and curStars equals
                        // defaultStarCount.
                        sb.AppendLine(PELVITIXContainer.instance.buffList[effectBuffs[i]].GetDescribe(trueLevel));
                    }
                    // Remove Last Endl
                    sb.Remove(sb.Length - 1, 1);

                    sb.Append(";icon:"); sb.Append(icon);
                    // The locked layout shows the purchase currency and price, not the upgrade
                    // ones.
                    sb.Append(";currency:"); sb.Append(currency.ToString("g"));
                    sb.Append(";price:"); sb.Append(price.ToString());
                    // Default stars are shown because curStars is only meaningful once owned.
                    sb.Append(";stars:"); sb.Append(defaultStarCount.ToString());
                    sb.Append(";max:"); sb.Append(maxLevel.ToString());

                    #region Spell
                    PELVITIXNode_Spell _temp = PELVITIXContainer.instance.GetSpellNode(spellID);
                    if (_temp != null)
                    {
                        // Change price according to the spell's level
                        sb.Append(";spellupgradecurrency:");
                        sb.Append(upgradeSpellCurrency.ToString("g"));

                        sb.Append(";spellname:"); sb.Append(_temp.name);
                        // No spell level is owned yet, so the spell is described at level 0 and
                        // its price is shown as 0.
                        sb.Append(";spelldescribe:"); sb.Append(_temp.GetDescribe(0));
                        sb.Append(";spellprice:0");
                    }
                    #endregion

                    return sb.ToString();
                }
            }
        }
        /// <summary>
        /// Buy Armor
        /// </summary>
        public void Buy()
        {
            // CanBuy with its default argument opens the locked window itself, so on failure Buy
            // returns without any further message.
            if (CanBuy())
            {
                // For gold the window reports Astrals; any other currency reports Star Crystals.
                if (!PELVITIXContainer.instance.CheckMoney(currency, price))
                {
                    if (currency == Currency.gold)
                    {
                        MessageExchanger.SendToUI("show_window=title:Error;message:Astrals are insufficient.;yes:OK");
                    }
                    else
                    {
                        MessageExchanger.SendToUI("show_window=title:Error;message:Star Crystals are insufficient.;yes:OK");
                    }
                    return;
                }
                // Money is deducted before UnLock, which resets progress, saves and builds the
                // update string.
                PELVITIXContainer.instance.ChangeMoney(currency, -price);
                UnLock();
            }
        }
        /// <summary>
        /// Directly UnLock
        /// </summary>
        public void UnLock()
        {
            // Also called directly with no price or requirement check, for example by
            // PELVITIXNode_EventTask.GetReward.
            isUnlocked = true;

            // Resets to level 1, spell level 1 and default stars, so trueLevel becomes 1 and any
            // earlier progress on this armor is replaced.
            curLevel = 1;
            curSpellLevel = 1;
            curStars = defaultStarCount;

            // Holds only the fields that change on unlock. The result goes into updateUICommand
            // for the caller to send; EventTask.GetReward prefixes it with redraw_armor and the
            // list index.
            StringBuilder sb = new StringBuilder(15);
            sb.Append("unlocked:1");
            sb.Append(";upgradecurrency:"); sb.Append(upgradeCurrency.ToString("g"));
            // After the reset this is the formula evaluated at trueLevel 1.
            sb.Append(";price:"); sb.Append(upgradePrice.GetValue(trueLevel).ToString());
            sb.Append(";stars:"); sb.Append(curStars.ToString());
            sb.Append(";max:"); sb.Append(maxLevel.ToString());
            sb.Append(";cur:"); sb.Append(curLevel.ToString());
            PELVITIXNode_Spell _temp = PELVITIXContainer.instance.GetSpellNode(spellID);
            if (_temp != null)
            {
                sb.Append(";spellmax:"); sb.Append(_temp.maxLevel.ToString());
                sb.Append(";spellcur:"); sb.Append(curSpellLevel.ToString());
                sb.Append(";spellprice:"); sb.Append(upgradeSpellPrice.GetValue(curSpellLevel).ToString());
                sb.Append(";spelldescribe:"); sb.Append(_temp.GetDescribe(curSpellLevel));
            }
            // Nothing is sent from here; callers read updateUICommand.
            updateUICommand = sb.ToString();
            // Persists id, stars, level and spell level, the values LoadSaveInfos reads back.
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Armor, new object[] { id, curStars, curLevel, curSpellLevel });

            // Record
            CloudEvent.FireEvent("Upgrade_Armor", "ID", id, "Level", curLevel);
            // Both record events report level 1 here, one for the armor and one for its spell.
            CloudEvent.FireEvent("Upgrade_Armor_Spell", "ID", id, "Level", curSpellLevel);
        }
        /// <summary>
        /// Upgrade
        /// </summary>
        public void Upgrade()
        {
            // The price is computed from trueLevel before the increment, and the same evaluation
            // is charged on the next line.
            if (!PELVITIXContainer.instance.CheckMoney(upgradeCurrency, upgradePrice.GetValue(trueLevel)))
            {
                if (upgradeCurrency == Currency.gold)
                {
                    MessageExchanger.SendToUI("show_window=title:Error;message:Astrals are insufficient.;yes:OK");
                }
                else
                {
                    MessageExchanger.SendToUI("show_window=title:Error;message:Star Crystals are insufficient.;yes:OK");
                }
                return;
            }
            PELVITIXContainer.instance.ChangeMoney(upgradeCurrency, -upgradePrice.GetValue(trueLevel));
            // The star rollover below checks the raised level.
            curLevel++;
            // Passing maxLevel turns into a star and restarts at level 1, which keeps trueLevel
            // rising by exactly one. With maxLevel 10, default 1, stars 1 and level 10, the level
            // becomes 11, then stars 2 and level 1, and trueLevel goes from 10 to 11. At 5 stars
            // no star is added and curLevel grows past maxLevel.
            if (curLevel > maxLevel && curStars < 5)
            {
                curStars++;
                curLevel = 1;
            }

            // API
            StringBuilder sb = new StringBuilder(48);
            // This price is for the next upgrade, evaluated after the increment.
            sb.Append("price:"); sb.Append(upgradePrice.GetValue(trueLevel).ToString());
            sb.Append(";cur:"); sb.Append(curLevel.ToString());
            sb.Append(";stars:"); sb.Append(curStars.ToString());
            // Add Effect
            sb.Append(";effect:");
            for (int i = 0; i < effectBuffs.Length; i++)
            {
                // Buff text is recomputed at the new trueLevel.
                sb.AppendLine(PELVITIXContainer.instance.buffList[effectBuffs[i]].GetDescribe(trueLevel));
            }
            // Remove Last Endl
            sb.Remove(sb.Length - 1, 1);

            // Only the changed fields are stored here; the caller sends them.
            updateUICommand = sb.ToString();
            // Saves the same four values in the same order as UnLock.
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Armor, new object[] { id, curStars, curLevel, curSpellLevel });
            // Record
            CloudEvent.FireEvent("Upgrade_Armor", "ID", id, "Level", curLevel);
            // Update if it's the one you are wearing currently.
            PELVITIXNode_Hero hero = PELVITIXContainer.instance.heroList.GetValueWithKey(PELVITIXContainer.instance.curSelectedHeroID);
            // Only the currently selected hero is redrawn, and only when it wears this armor. The
            // message carries the hero's list index and its full UI string.
            if (id == hero.armorID)
            {
                MessageExchanger.SendToUI("redraw_hero=" + PELVITIXContainer.instance.heroList.GetIndexOfKey(PELVITIXContainer.instance.curSelectedHeroID) + "_" + hero.fullUICommand);
            }
        }
        /// <summary>
        /// Upgrade Spell
        /// </summary>
        public void UpgradeSpell()
        {
            // Spell upgrades are checked and charged at curSpellLevel before it is raised.
            if (!PELVITIXContainer.instance.CheckMoney(upgradeSpellCurrency, upgradeSpellPrice.GetValue(curSpellLevel)))
            {
                if (upgradeSpellCurrency == Currency.gold)
                {
                    MessageExchanger.SendToUI("show_window=title:Error;message:Astrals are insufficient.;yes:OK");
                }
                else
                {
                    MessageExchanger.SendToUI("show_window=title:Error;message:Star Crystals are insufficient.;yes:OK");
                }
                return;
            }
            PELVITIXContainer.instance.ChangeMoney(upgradeSpellCurrency, -upgradeSpellPrice.GetValue(curSpellLevel));
            curSpellLevel++;

            // With no spell node, updateUICommand becomes an empty string.
            StringBuilder sb = new StringBuilder(6);
            PELVITIXNode_Spell _temp = PELVITIXContainer.instance.GetSpellNode(spellID);
            if (_temp != null)
            {
                sb.Append("spellmax:"); sb.Append(_temp.maxLevel.ToString());
                sb.Append(";spellcur:"); sb.Append(curSpellLevel.ToString());
                sb.Append(";spellprice:"); sb.Append(upgradeSpellPrice.GetValue(curSpellLevel).ToString());
                sb.Append(";spelldescribe:"); sb.Append(_temp.GetDescribe(curSpellLevel));
            }
            // Only the changed spell fields are stored; the caller sends them.
            updateUICommand = sb.ToString();
            // Save PlayerData
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Armor, new object[] { id, curStars, curLevel, curSpellLevel });
            // Record
            CloudEvent.FireEvent("Upgrade_Armor_Spell", "ID", id, "Level", curSpellLevel);
        }
        /// <summary>
        /// Can you buy this armor
        /// </summary>
        public bool CanBuy(bool _checkValueOnly = false)
        {
            // Walks the same key=id pieces as the constructor. It returns true when every level
            // task and achievement named is finished, and also when the requirement is empty. With
            // _checkValueOnly false it also opens a locked window whose Yes button navigates the
            // Armor page to the blocking entry.
            string[] _params = requirement.Split(';');

            for (int i = 0; i < _params.Length; i++)
            {
                string[] _relationArray = _params[i].Split('=');
                switch (_relationArray[0])
                {
                    case "leveltask":
                        PELVITIXNode_LevelTask node = PELVITIXContainer.instance.levelTasks.GetValueWithKey(int.Parse(_relationArray[1]));
                        if (!node.isFinished)
                        {
                            if (!_checkValueOnly)
                            {
                                // The window shows the task's icon and name, with Check and Close
                                // buttons.
                                MessageExchanger.SendToUI("show_window=title:Item Locked;icon:" + node.icon + ";message:To unlock this armor you must first complete this mission - " + node.name + ";yes:Check;no:Close");
                                // The lambda captures node, so Yes navigates to this task's entry
                                // by its id.
                                MessageExchanger.AttachWindowDelegateYes(() =>
                                {
                                    UINavigatePage _page = UINavigateBook.GetPage("Armor");
                                    _page.Navigate("Main/Tasks/LevelTasks/@LEVELTASKLIST/Content/" + node.id);
                                });
                            }
                            // Stops at the first unfinished requirement; later ones are neither
                            // checked nor shown.
                            return false;
                        }
                        break;
                    case "achievement":
                        PELVITIXNode_Achievement achievement = PELVITIXContainer.instance.achievements.GetValueWithKey(int.Parse(_relationArray[1]));
                        if (!achievement.isFinished)
                        {
                            if (!_checkValueOnly)
                            {
                                MessageExchanger.SendToUI("show_window=title:Item Locked;icon:" + achievement.icon + ";message:To unlock this armor you must first reach this achievement - " + achievement.name + ";yes:Check;no:Close");
                                MessageExchanger.AttachWindowDelegateYes(() =>
                                    {
                                        UINavigatePage _page = UINavigateBook.GetPage("Armor");
                                        // Same navigation as for level tasks, under the
                                        // achievements list.
                                        _page.Navigate("Main/Setting/Achievements/@ACHIEVEMENTLIST/Content/" + achievement.id);
                                    });
                            }
                            return false;
                        }
                        break;
                }
            }



            // Reached only when no named requirement is unfinished.
            return true;
        }
    }
}
