/*
 * Holds a hero's config, parsed from a table row, and the hero's saved progress (level,
 * experience, equipped armor), and builds the UI description string from both. Level 0 means the
 * hero is not owned: fullUICommand then shows price and buyability, and Buy moves the hero to
 * level 1. Buy, ChangeArmor and LevelUp each save id, level, curExp and armorID through the
 * container, in the order LoadSaveInfos reads them back from index 1. The constructor links the
 * hero to the tasks and achievements named in its unlock condition, and CanBuy later checks those.
 */
using UnityEngine;
using Incoming.UIExtension;
using Incoming.Tools;
using System.Collections.Generic;
using Incoming.Script;
using System.Text;

namespace PelreVio
{
    public class PELVITIXNode_Hero : Incoming.Script.PELVITIXNode //英雄数据
    {
        /// <summary>
        /// LevelUp stops at this level.
        /// </summary>
        public const int MaxLevel = 50;

        #region 静态数据

        /// <summary>
        /// 英雄名字.
        /// </summary>
        public string name;
        /// <summary>
        /// 英雄模型.
        /// </summary>
        public string prefab;
        /// <summary>
        /// 解锁货币类型.
        /// </summary>
        protected Currency currency;
        /// <summary>
        /// 解锁条件.
        /// </summary>
        protected string unlockCondition;
        /// <summary>
        /// 解锁价格.
        /// </summary>
        protected int price;
        /// <summary>
        /// 英雄图标.
        /// </summary>
        public string icon;
        /// <summary>
        /// 英雄的属性加成.
        /// </summary>
        protected int attributeId;
        /// <summary>
        /// 重量.
        /// </summary>
        protected string weight;

        //属性成长方式.
        public PELVITIXFormula phyDamage;
        /// <summary>
        /// The restore value is shown in the UI with a "/s" suffix.
        /// </summary>
        public PELVITIXFormula hpRestore;
        public PELVITIXFormula health;
        public PELVITIXFormula goldMult;
        public PELVITIXFormula exp;
        public PELVITIXFormula expMult;
        public PELVITIXFormula critical;
        
        public List<string> otherProperties = null;

        #endregion


        #region 存储
        
        /// <summary>
        /// 当前等级.
        /// </summary>
        public int level = 0;
        /// <summary>
        /// 当前的装备二级ID.
        /// </summary>
        public int armorID = 0;
        /// <summary>
        /// 角色的经验数量.
        /// </summary>
        public int curExp = 0;

        #endregion

        #region 构造
        public PELVITIXNode_Hero(string[] _params)
        {
            id = int.Parse(_params[0]);
            name = _params[1];
            prefab = _params[2];
            // "Crystal" maps to supergold. "Gold" and any other text map to gold.
            switch (_params[3])
            {
                case "Gold":
                    this.currency = Currency.gold;
                    break;
                case "Crystal":
                    this.currency = Currency.supergold;
                    break;
                default:
                    this.currency = Currency.gold;
                    break;
            }
            unlockCondition = _params[4];
            // The condition is a list of key=id pairs separated by ';', such as
            // "leveltask=12;achievement=3". Each pair adds a Hero relation carrying this id to
            // that task or achievement, so those container lists have to be filled before heroes
            // are parsed. Other keys and an empty condition add nothing.
            string[] _other = unlockCondition.Split(';');
            for (int i = 0; i < _other.Length; i++)
            {
                string[] _value = _other[i].Split('=');
                switch (_value[0])
                {
                    case "leveltask":
                        PELVITIXContainer.instance.levelTasks.GetValueWithKey(int.Parse(_value[1])).AppendRelation(
                            PELVITIXNode_Task.Relation.RelationType.Hero, id
                            );
                        break;
                    case "achievement":
                        PELVITIXContainer.instance.achievements.GetValueWithKey(int.Parse(_value[1])).AppendRelation(
                            PELVITIXNode_Task.Relation.RelationType.Hero, id
                            );
                        break;
                }
            }
            price = int.Parse(_params[5]);
            icon = _params[6];
            weight = _params[7];
            // The exp formula is used as the experience needed at a level, since it is the divisor
            // of exppercent. The stat formulas follow in fixed columns 9 to 14.
            exp = new PELVITIXFormula(_params[8]);
            health = new PELVITIXFormula(_params[9]);
            phyDamage = new PELVITIXFormula(_params[10]);
            hpRestore = new PELVITIXFormula(_params[11]);
            goldMult = new PELVITIXFormula(_params[12]);
            critical = new PELVITIXFormula(_params[13]);
            expMult = new PELVITIXFormula(_params[14]);
            otherProperties = new List<string>();
        }
        #endregion

        #region 读取数据时

        /// <summary>
        /// Index 0 is not read. The assignments run in order, so a parse failure keeps the values
        /// already set, leaves the rest unchanged and logs the three raw strings. For example, a
        /// bad curExp keeps the new level but leaves the old curExp and armorID.
        /// </summary>
        public override void LoadSaveInfos(string[] _params)
        {
            try
            {
                level = int.Parse(_params[1]);
                curExp = int.Parse(_params[2]);
                armorID = int.Parse(_params[3]);
            }
            catch
            {
                Debug.Log(_params[1]); Debug.Log(_params[2]); Debug.Log(_params[3]);
            }
        }
        #endregion

        #region 输出

        public override string fullUICommand
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("id:");
                sb.Append(id);
                sb.Append(";name:");
                sb.Append(this.name);
                sb.Append(";level:");
                sb.Append(level.ToString());
                sb.Append(";exppercent:");
                // Gives a fraction toward the next level, not a percent. curExp 30 with
                // exp.GetValue(2) = 120 gives 0.25. A formula value of 0 gives Infinity or NaN
                // from float division.
                sb.Append(((float)this.curExp / this.exp.GetValue(this.level)).ToString());
                sb.Append(";icon:");
                sb.Append(this.icon);
                // Unowned heroes show shop fields. CanBuy(true) checks the conditions without
                // opening popups and appends "True" or "False".
                if (level == 0)
                {
                    sb.Append(";weight:");
                    sb.Append(this.weight);
                    sb.Append(";currency:");
                    sb.Append(this.currency.ToString("g"));
                    sb.Append(";price:");
                    sb.Append(this.price.ToString());
                    sb.Append(";canbuy:");
                    sb.Append(this.CanBuy(true));
                }
                else
                {
                    // Base stats for the current level. Flat stats use the integer overloads and
                    // the three multipliers use the float overloads; armor buffs adjust all of
                    // them below.
                    int _phyDamage = phyDamage.GetValue(level);
                    int _health = health.GetValue(level);
                    int _hpRestore = hpRestore.GetValue(level);
                    float _expMult = expMult.GetValue((float)level);
                    float _critical = critical.GetValue((float)level);
                    float _goldMult = goldMult.GetValue((float)level);

                    // Looks up the equipped armor by armorID. A null result takes the no-armor
                    // branch further down.
                    PELVITIXNode_Armor _armorNode = PELVITIXContainer.instance.armorList.GetValueWithKey(this.armorID);

                    if (_armorNode != null)
                    {
                        sb.Append(";armoricon:");
                        sb.Append(_armorNode.icon);
                        // An armor with spellID 0 shows only its icon and changes no stats.
                        if (_armorNode.spellID != 0)
                        {
                            sb.Append(";armordescribe:");
                            for (int i = 0; i < _armorNode.effectBuffs.Length; i++)
                            {
                                PELVITIXNode_Buff _buffNode = PELVITIXContainer.instance.buffList[_armorNode.effectBuffs[i]];
                                // Each buff adds its description as a line at the armor's
                                // trueLevel, and its effect is applied in list order. An Override
                                // therefore discards whatever earlier buffs added to the same
                                // stat.
                                sb.AppendLine(_buffNode.GetDescribe(_armorNode.trueLevel));
                                #region 数值计算
                                // For flat stats, Add adds, Percentage multiplies by 1 plus the
                                // value and truncates, and Override replaces. Health 200 with a
                                // Percentage buff of 0.1 becomes (int)(200 * 1.1) = 220.
                                switch (_buffNode.type)
                                {
                                    case BuffType.Health:
                                        {
                                            if (_buffNode.effectType == BuffEffectType.Add)
                                            {
                                                _health += _buffNode.value.GetValue(_armorNode.trueLevel);
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Percentage)
                                            {
                                                // The float overload keeps a fraction such as 0.1
                                                // intact until the product is cast back to int.
                                                _health = (int)(_health * (1 + _buffNode.value.GetValue((float)_armorNode.trueLevel)));
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Override)
                                            {
                                                _health = _buffNode.value.GetValue(_armorNode.trueLevel);
                                            }
                                            break;
                                        }
                                    case BuffType.RestoreHP:
                                        {
                                            if (_buffNode.effectType == BuffEffectType.Add)
                                            {
                                                _hpRestore += _buffNode.value.GetValue(_armorNode.trueLevel);
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Percentage)
                                            {
                                                _hpRestore = (int)(_hpRestore * (1 + _buffNode.value.GetValue((float)_armorNode.trueLevel)));
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Override)
                                            {
                                                _hpRestore = _buffNode.value.GetValue(_armorNode.trueLevel);
                                            }
                                            break;
                                        }
                                    case BuffType.PhysicalDamage:
                                        {
                                            if (_buffNode.effectType == BuffEffectType.Add)
                                            {
                                                _phyDamage += _buffNode.value.GetValue(_armorNode.trueLevel);
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Percentage)
                                            {
                                                _phyDamage = (int)(_phyDamage * (1 + _buffNode.value.GetValue((float)_armorNode.trueLevel)));
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Override)
                                            {
                                                _phyDamage = _buffNode.value.GetValue(_armorNode.trueLevel);
                                            }
                                            break;
                                        }
                                    // The float stats are displayed minus 100, so 100 means no
                                    // bonus. Add and Override therefore scale the buff value by
                                    // 100, while Percentage multiplies. Critical 105 with Add 0.05
                                    // becomes 110 and shows as "10.0%"; with Percentage 0.1 it
                                    // becomes 115.5 and shows as "15.5%".
                                    case BuffType.Critical:
                                        {
                                            if (_buffNode.effectType == BuffEffectType.Add)
                                            {
                                                _critical += _buffNode.value.GetValue((float)_armorNode.trueLevel) * 100;
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Percentage)
                                            {
                                                _critical *= 1 + _buffNode.value.GetValue((float)_armorNode.trueLevel);
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Override)
                                            {
                                                _critical = _buffNode.value.GetValue((float)_armorNode.trueLevel) * 100;
                                            }
                                            break;
                                        }
                                    case BuffType.Exp:
                                        {
                                            if (_buffNode.effectType == BuffEffectType.Add)
                                            {
                                                _expMult += _buffNode.value.GetValue((float)_armorNode.trueLevel) * 100;
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Percentage)
                                            {
                                                _expMult *= 1 + _buffNode.value.GetValue((float)_armorNode.trueLevel);
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Override)
                                            {
                                                _expMult = _buffNode.value.GetValue((float)_armorNode.trueLevel) * 100;
                                            }
                                            break;
                                        }
                                    case BuffType.Benefit:
                                        {
                                            if (_buffNode.effectType == BuffEffectType.Add)
                                            {
                                                _goldMult += _buffNode.value.GetValue((float)_armorNode.trueLevel) * 100;
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Percentage)
                                            {
                                                _goldMult *= 1 + _buffNode.value.GetValue((float)_armorNode.trueLevel);
                                            }
                                            else if (_buffNode.effectType == BuffEffectType.Override)
                                            {
                                                _goldMult = _buffNode.value.GetValue((float)_armorNode.trueLevel) * 100;
                                            }
                                            break;
                                        }
                                }
                                
                                #endregion
                            }
                            // Removes the last character of the final description line's line
                            // break.
                            sb.Length--;
                        }
                    }
                    else
                    {
                        // Without a matching armor node the UI gets an empty icon and an equip
                        // prompt.
                        sb.Append(";armoricon:;armordescribe:Click to equip an armor");
                    }
                    sb.Append(";damage:");
                    sb.Append(_phyDamage);
                    sb.Append(";health:");
                    sb.Append(_health);
                    sb.Append(";hprestore:");
                    sb.Append(_hpRestore);
                    sb.Append("/s;expMult:");
                    // Each multiplier is printed minus 100 with one decimal, so 112.5 shows as
                    // "12.5%".
                    sb.Append((_expMult - 100).ToString("f1"));
                    sb.Append("%;critical:");
                    sb.Append((_critical - 100).ToString("f1"));
                    sb.Append("%;goldadd:");
                    sb.Append((_goldMult - 100).ToString("f1"));
                    sb.Append("%");
                }

                return sb.ToString();
            }
        }

        #endregion

        #region 功能

        /// <summary>
        /// 购买并解锁.
        /// </summary>
        public void Buy()
        {
            // Money is checked through the container. On success the cost is deducted first, then
            // level becomes 1 and experience starts at 0.
            if (PELVITIXContainer.instance.CheckMoney(this.currency, this.price))
            {
                PELVITIXContainer.instance.ChangeMoney(this.currency, -this.price);
                this.level = 1;
                this.curExp = 0;
                // The UI string is rebuilt after level becomes 1, so it switches from shop fields
                // to stats.
                this.updateUICommand = this.fullUICommand;
                // The saved order id, level, curExp, armorID matches the indices that
                // LoadSaveInfos reads.
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Hero, new object[] { 
                    this.id, this.level, this.curExp, this.armorID
                });
                CloudEvent.FireEvent("Hero_Level_Up", new object[]{
                    "ID",
                    this.id,
                    "Level",
                    this.level
                });
                // The redraw message uses the hero's index in heroList, not its id.
                MessageExchanger.SendToUI("redraw_dolls=index:" + PELVITIXContainer.instance.heroList.GetIndexOfKey(id) + ";enable:true");
                Dashboard.dirty = true;
            }
            else
            {
                // A failed purchase only opens an error window chosen by currency. No state
                // changes.
                if (currency == Currency.gold)
                {
                    MessageExchanger.SendToUI(@"show_window=title:Error;message:Astrals are insufficient.;yes:OK");
                }
                else {
                    MessageExchanger.SendToUI(@"show_window=title:Error;message:Star Crystals are insufficient.;yes:OK");
                }
            }
        }

        public void ChangeArmor(int _armorID)
        {
            // The id is stored without a lookup. fullUICommand shows the equip prompt when the
            // armor node comes back null.
            this.armorID = _armorID;
            this.updateUICommand = this.fullUICommand;
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Hero, new object[] { 
                this.id, this.level, this.curExp,this.armorID
            });
        }

        /// <summary>
        /// 角色等级提升1，当前经验清0.
        /// </summary>
        public void LevelUp()
        {
            // At MaxLevel nothing happens and nothing is saved. Otherwise experience resets to 0
            // rather than carrying over, and then the save and the level-up event follow.
            if (this.level >= MaxLevel)
            {
                return;
            }
            this.level++;
            this.curExp = 0;
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Hero, new object[] { 
                this.id, this.level, this.curExp,this.armorID
            });
            // Sends the same "ID" and "Level" pairs that Buy sends.
            CloudEvent.FireEvent("Hero_Level_Up", new object[]{
                "ID",
                this.id,
                "Level",
                this.level
            });
        }

        /// <summary>
        /// Checks the same key=id pairs that the constructor linked. The first unfinished task or
        /// achievement returns false, and a condition with no known keys returns true. With
        /// _checkValueOnly false it also opens a locked window for that entry.
        /// </summary>
        public bool CanBuy(bool _checkValueOnly = false)
        {
            string[] _other = this.unlockCondition.Split(';');
            for (int i = 0; i < _other.Length; i++)
            {
                string[] _value = _other[i].Split('=');
                switch (_value[0])
                {
                    case "leveltask":
                        {
                            PELVITIXNode_LevelTask _node = PELVITIXContainer.instance.levelTasks.GetValueWithKey(int.Parse(_value[1]));
                            if (_node.isFinished == false)
                            {
                                if (_checkValueOnly == false)
                                {
                                    MessageExchanger.SendToUI(@"show_window=title:Item Locked;icon:" + _node.icon + ";message:To unlock this armor you must first complete this mission - " + _node.name + ";yes:Check;no:Close");
                                    // The Yes handler, attached right after the window is sent,
                                    // navigates the Hero page to the blocking task's id.
                                    MessageExchanger.AttachWindowDelegateYes(delegate()
                                    {
                                        UINavigatePage _page = UINavigateBook.GetPage("Hero");
                                        _page.Navigate("Main/Tasks/LevelTasks/@LEVELTASKLIST/Content/" + _node.id);
                                    });
                                }
                                return false;
                            }
                        }
                        // A finished condition lets the loop move on to the next pair.
                        break;
                    case "achievement":
                        {
                            PELVITIXNode_Achievement _node = PELVITIXContainer.instance.achievements.GetValueWithKey(int.Parse(_value[1]));
                            if (_node.isFinished == false)
                            {
                                if (_checkValueOnly == false)
                                {
                                    MessageExchanger.SendToUI(@"show_window=title:Item Locked;icon:" + _node.icon + ";message:To unlock this armor you must first reach this achievement - " + _node.name + ";yes:Check;no:Close");
                                    MessageExchanger.AttachWindowDelegateYes(delegate()
                                    {
                                        UINavigatePage _page = UINavigateBook.GetPage("Hero");
                                        _page.Navigate("Main/Setting/Achievements/@ACHIEVEMENTLIST/Content/" + _node.id);
                                    });
                                }
                                return false;
                            }
                        }
                        break;
                }
            }
            return true;
        }
        #endregion
    }
}
