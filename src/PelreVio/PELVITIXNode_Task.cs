/*
 * Defines game objectives (daily tasks, level tasks and achievements) that are built from a text
 * row, restored from a save and moved forward by game events. The conditions, events and handlers
 * are parallel arrays. CheckIfShouldListen tests the conditions against the scene, the game mode,
 * the chapter, the level or another task. BeginListen turns each event entry into a delegate,
 * keeps it in registedHandler and subscribes it to a static game event, whose firing calls
 * Progress. When Progress reaches the target it unsubscribes through StopListen, announces
 * completion and raises OnTaskCompleted, and GetReward pays out later.
 */
using System.Text;
using UnityEngine;
using Incoming.Script;
using Incoming.Tools;

namespace PelreVio
{
    /// <summary>
    /// 游戏中的一个完成目标信息
    /// </summary>
    public abstract class PELVITIXNode_Task : PELVITIXNode
    {
        public string icon;
        public string name;
        public string describe;
        /// <summary>
        /// Progress is clamped to this value, and isFinished compares against it.
        /// </summary>
        public int targetCount;
        /// <summary>
        /// Currency paid by GetReward; its enum name from ToString("g") is what the UI strings
        /// carry.
        /// </summary>
        public Currency reward;
        public int rewardCount;

        /// <summary>
        /// Count so far; Progress caps it at targetCount, and a loaded '@' sets it straight to
        /// targetCount.
        /// </summary>
        public int curProgressCount;
        /// <summary>
        /// Set by GetReward or by a loaded '@'; while it is true the subclasses' Save writes
        /// nothing, so the saved '@' marker stays.
        /// </summary>
        public bool rewarded;
        
        /// <summary>
        /// Entry i of conditions pairs with entry i of conditionValues; both are filled by the
        /// subclass constructors from field 5 of the row.
        /// </summary>
        public Condition[] conditions;
        public string[] conditionValues;
        /// <summary>
        /// BeginListen reads events, eventValues, handlers and handlerValues with the same index,
        /// so handler i decides what event i does, and the handler arrays need at least as many
        /// entries as there are events.
        /// </summary>
        public Event[] events;
        public string[] eventValues;
        public Handler[] handlers;
        public string[] handlerValues;
        
        /// <summary>
        /// True from a BeginListen that found event arrays until the next StopListen; it stops a
        /// second subscription of the same delegates and a second removal.
        /// </summary>
        public bool isListening;
        
        /// <summary>
        /// Shop items tied to this task, which ShowNewTag checks once the task completes; the field
        /// stays null until AppendRelation is first called.
        /// </summary>
        protected Relation[] relations;

        /// <summary>
        /// 条件满足
        /// </summary>
        public enum Condition
        {
            /// <summary>
            /// The row stores these as integers, so "3=2" is read as ChapterIndex with the value
            /// "2".
            /// </summary>
            CurrentScene = 1,
            CurrentPattern = 2,
            ChapterIndex = 3,
            LevelID = 4,
            Task = 5
        }
        
        /// <summary>
        /// 事件
        /// </summary>
        public enum Event
        {
            /// <summary>
            /// Auto completes the task as soon as listening begins; each other member names the
            /// static game event that BeginListen subscribes to.
            /// </summary>
            Auto = 0,
            OnEnemyKilled = 1,
            OnGoldCollected = 2,
            OnGameEnd = 3,
            OnPlayerCastSpell = 4,
            OnAstralChanged = 5,
            OnCrystalChanged = 6,
            OnCharge = 7,
            OnNewStar = 8,
            OnRanDistance = 9
        };

        /// <summary>
        /// 回调
        /// </summary>
        public enum Handler
        {
            /// <summary>
            /// The only handler kind; its value is the amount added for each matching event.
            /// </summary>
            Progress = 1
        }

        /// <summary>
        /// 相关性质
        /// </summary>
        public struct Relation
        {
            public RelationType type;
            public int id;
            
            public Relation(RelationType _type, int _id)
            {
                this.type = _type;
                this.id = _id;
            }
            
            /// <summary>
            /// 相关性质
            /// </summary>
            public enum RelationType
            {
                /// <summary>
                /// Chooses the container list in which ShowNewTag looks up the relation's id.
                /// </summary>
                Hero = 0,
                Armor = 1
            }
        }
        
        /// <summary>
        /// 任务完成的时候，所有的监听者都能得到
        /// </summary>
        public static event System.Action<PELVITIXNode_Task> OnTaskCompleted;
        
        /// <summary>
        /// One slot per event entry, sized by the subclass constructors. It holds the exact
        /// delegate subscribed for that entry so StopListen can remove that same instance, and it
        /// is null for Auto entries and for cleared slots.
        /// </summary>
        protected System.Delegate[] registedHandler;

        protected PELVITIXNode_Task() : base() { }

        /// <summary>
        /// Builds the full UI line. For example, id 3 with target 10, progress 4 and unclaimed gold
        /// 50 gives "id:3;name:…;describe:…;icon:…;max:10;cur:4;reward:gold;rewardcount:50", and a
        /// claimed reward puts '@' before the currency name.
        /// </summary>
        public override string fullUICommand
        {
            get
            {
                StringBuilder _builder = new StringBuilder();
                _builder.Append("id:");
                _builder.Append(id);
                _builder.Append(";name:");
                _builder.Append(name);
                _builder.Append(";describe:");
                _builder.Append(describe);
                _builder.Append(";icon:");
                _builder.Append(icon);
                _builder.Append(";max:");
                _builder.Append(targetCount.ToString());
                _builder.Append(";cur:");
                _builder.Append(curProgressCount.ToString());
                _builder.Append(";reward:");
                if (rewarded) _builder.Append("@");
                _builder.Append(reward.ToString("g"));
                _builder.Append(";rewardcount:");
                _builder.Append(rewardCount);
                return _builder.ToString();
            }
        }

        /// <summary>
        /// Reads only _params[1]. An '@' means the reward was claimed, which also sets full
        /// progress; any other value is the saved count and must parse as an integer. This matches
        /// the '@' written after GetReward and the count written by Save.
        /// </summary>
        public override void LoadSaveInfos(string[] _params)
        {
            if (_params[1] == "@")
            {
                curProgressCount = targetCount;
                rewarded = true;
            }
            else
                curProgressCount = int.Parse(_params[1]);
        }

        /// <summary>
        /// 完成了
        /// </summary>
        public bool isFinished { get { return curProgressCount >= targetCount; } }

        /// <summary>
        /// The first call creates a one-element array; later calls replace the array with the
        /// ExpandList result built from the old array and the new relation.
        /// </summary>
        public void AppendRelation(Relation.RelationType _type, int _id)
        {
            if (relations == null)
            {
                relations = new Relation[1];
                relations[0] = new Relation(_type, _id);
            }
            else
            {
                relations = Incoming.Tools.Math.ExpandList<Relation>(relations, new Relation(_type, _id));
            }
        }

        /// <summary>
        /// Adds _progress and runs completion once the target is reached. For example, with target
        /// 10 and a current count of 8, Progress(5) gives 13, which is clamped to 10, and
        /// completion runs. Completion goes in this order: unsubscribe (which also saves), the
        /// subclass announcement, the cloud "Mission" event carrying the id, the static
        /// OnTaskCompleted listeners, and then the new-tag checks.
        /// </summary>
        public virtual void Progress(int _progress)
        {
            curProgressCount += _progress;
            if (curProgressCount >= targetCount)
            {
                curProgressCount = targetCount;
                // Handlers are removed before any completion callback runs, so later game events
                // no longer reach this task.
                StopListen();
                BroadcastCompleteMessage();
                // Only the task id is sent; the task category is not part of the event.
                CloudEvent.FireEvent("Mission", new object[] { "ID", id });
                
                // A static event with no subscribers is null, so it is checked before invoking.
                if (OnTaskCompleted != null)
                    OnTaskCompleted(this);

                // Runs last, after the listeners have seen the completion.
                ShowNewTag();
            }
        }
        /// <summary>
        /// 领取奖励时
        /// </summary>
        public virtual void GetReward()
        {
            // Marks the reward claimed and pays rewardCount of the reward currency through the
            // container. It then sends a partial UI update in the same "reward:@name" form that
            // fullUICommand uses for a claimed reward, for example "reward:@gold".
            rewarded = true;
            PELVITIXContainer.instance.ChangeMoney(reward, rewardCount);
            updateUICommand = "reward:@" + reward.ToString("g");
        }

        /// <summary>
        /// 保存信息
        /// </summary>
        public virtual void Save() { }

        /// <summary>
        /// 刚读档时
        /// </summary>
        public virtual bool CheckIfShouldListen()
        {
            // A task already at its target never listens again.
            if (curProgressCount == targetCount)
                return false;

            // Every condition must hold, and the first one that fails returns false. When either
            // condition array is null the code falls through to false, so such a task does not
            // listen.
            if (conditions != null && conditionValues != null)
            {
                for (int i = 0, size = conditions.Length; i < size; i++)
                {
                    switch (conditions[i])
                    {
                        case Condition.CurrentScene:
                            // Scenes are compared with the loaded level name, where "MainGame"
                            // means the level named "1". Any value not listed here passes.
                            switch (conditionValues[i])
                            {
                                case "Any":
                                    break;
                                case "MainGame":
                                    if (Application.loadedLevelName != "1")
                                        return false;
                                    break;
                                case "StartMenu":
                                    if (Application.loadedLevelName != "StartMenu")
                                        return false;
                                    break;
                            }
                            break;
                        case Condition.CurrentPattern:
                            switch (conditionValues[i])
                            {
                                case "Any":
                                    break;
                                // "Story" and "Normal" both require Story mode, and a value not
                                // listed passes.
                                case "Story":
                                case "Normal":
                                    if (PELVITIXContainer.instance.curGameMode != GameMode.Story)
                                        return false;
                                    break;
                                case "Epic":
                                    if (PELVITIXContainer.instance.curGameMode != GameMode.Epic)
                                        return false;
                                    break;
                                case "Endless":
                                    if (PELVITIXContainer.instance.curGameMode != GameMode.Endless)
                                        return false;
                                    break;
                            }
                            break;
                        case Condition.ChapterIndex:
                            switch (conditionValues[i])
                            {
                                case "Any":
                                    break;
                                default:
                                    // A numeric value must equal the container's curStarID; for
                                    // example, "2" holds only while curStarID is 2. Any other
                                    // non-numeric value besides "Any" throws when parsed.
                                    if (PELVITIXContainer.instance.curStarID != int.Parse(conditionValues[i]))
                                        return false;
                                    break;
                            }
                            break;
                        case Condition.LevelID:
                            switch (conditionValues[i])
                            {
                                case "Any":
                                    break;
                                default:
                                    // The same rule applied to curLevelID.
                                    if (PELVITIXContainer.instance.curLevelID != int.Parse(conditionValues[i]))
                                        return false;
                                    break;
                            }
                            break;
                        case Condition.Task:
                            // The first character picks the list (d daily, e event, a achievement,
                            // l level) and the rest is the key; for example, "a12" looks up
                            // achievement 12. The result is returned at once, so conditions after
                            // a Task condition are never evaluated, and an unknown prefix returns
                            // false.
                            switch (conditionValues[i][0])
                            {
                                case 'd':
                                    return PELVITIXContainer.instance.dailyTasks.GetValueWithKey(int.Parse(conditionValues[i].Remove(0, 1))).isFinished;
                                case 'e':
                                    return PELVITIXContainer.instance.eventTasks.GetValueWithKey(int.Parse(conditionValues[i].Remove(0, 1))).isFinished;
                                case 'a':
                                    return PELVITIXContainer.instance.achievements.GetValueWithKey(int.Parse(conditionValues[i].Remove(0, 1))).isFinished;
                                case 'l':
                                    return PELVITIXContainer.instance.levelTasks.GetValueWithKey(int.Parse(conditionValues[i].Remove(0, 1))).isFinished;
                            }
                            return false;
                    }
                }
                // Reached only when every condition passed or was not recognised.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 开始监听条件
        /// </summary>
        public void BeginListen()
        {
            // The guard keeps a second call from subscribing the same entries again.
            if (isListening) return;

            // With either event array null, nothing is subscribed and isListening stays false.
            if (eventValues != null && events != null)
            {
                for (int i = 0, size = events.Length; i < size; i++)
                {
                    switch (events[i])
                    {
                        // Adding targetCount reaches the target from any count of zero or more, so
                        // the task completes right away. The method returns before isListening is
                        // set, and entries after Auto are not processed.
                        case Event.Auto:
                            Progress(targetCount);
                            return;
                        case Event.OnEnemyKilled:
                            switch (eventValues[i])
                            {
                                // Counts every kill, whatever the enemy.
                                case "Any":
                                    switch (handlers[i])
                                    {
                                        case Handler.Progress:
                                            int progressCount = int.Parse(handlerValues[i]);
                                            registedHandler[i] = new System.Action<Enemy>((_obj) => Progress(progressCount));
                                            break;
                                    }
                                    break;
                                // The value names an enemy type, and the closure compares the
                                // killed enemy's type with it.
                                case "Normal":
                                case "Epic":
                                case "Boss":
                                    switch (handlers[i])
                                    {
                                        case Handler.Progress:
                                            EnemyType type = eventValues[i] == "Normal" ? EnemyType.Normal : (eventValues[i] == "Epic" ? EnemyType.Epic : EnemyType.Boss);
                                            int progressCount = int.Parse(handlerValues[i]);
                                            registedHandler[i] = new System.Action<Enemy>((_obj) =>
                                                    {
                                                        if (_obj.type == type)
                                                            Progress(progressCount);
                                                    });
                                            break;
                                    }
                                    break;
                                // Any other value is a list of enemy ids split on '&'; for
                                // example, "3&7" counts kills of enemy 3 or 7. The inner break
                                // makes one kill add progress once, even when an id is listed
                                // twice.
                                default:
                                    switch (handlers[i])
                                    {
                                        case Handler.Progress:
                                            string[] splits = eventValues[i].Split('&');
                                            int[] ids = new int[splits.Length];
                                            for (int j = 0; j < splits.Length; j++)
                                                ids[j] = int.Parse(splits[j]);

                                            int progressCount = int.Parse(handlerValues[i]);
                                            registedHandler[i] = new System.Action<Enemy>((_obj) =>
                                            {
                                                for (int j = 0; j < ids.Length; j++)
                                                {
                                                    if (_obj.id == ids[j])
                                                    {
                                                        Progress(progressCount);
                                                        break;
                                                    }
                                                }
                                            });
                                            break;
                                    }
                                    break;
                            }
                            // The delegate stored in the slot is the one subscribed, so StopListen
                            // can remove it; a fresh lambda would not match.
                            Enemy.onEnemyKilled += (System.Action<Enemy>)registedHandler[i];
                            break;
                        case Event.OnGoldCollected:
                            switch (eventValues[i])
                            {
                                case "Any":
                                    switch (handlers[i])
                                    {
                                        case Handler.Progress:
                                            int progressCount = int.Parse(handlerValues[i]);
                                            registedHandler[i] = new System.Action<CollectiveItem>((_obj) => Progress(progressCount));
                                            break;
                                    }
                                    break;
                                default:
                                    switch (handlers[i])
                                    {
                                        case Handler.Progress:
                                            // A leading '!' inverts the match. "!5" counts every
                                            // collected item except id 5, while "5" counts only id
                                            // 5.
                                            bool deny = eventValues[i][0] == '!';
                                            int progressCount = int.Parse(handlerValues[i]);
                                            if (deny)
                                            {
                                                int requiredId = int.Parse(eventValues[i].Remove(0, 1));
                                                registedHandler[i] = new System.Action<CollectiveItem>((_obj) => 
                                                {
                                                    if (_obj.id != requiredId)
                                                        Progress(progressCount);
                                                });
                                            }
                                            else
                                            {
                                                int requiredId = int.Parse(eventValues[i]);
                                                registedHandler[i] = new System.Action<CollectiveItem>((_obj) =>
                                                {
                                                    if (_obj.id == requiredId)
                                                        Progress(progressCount);
                                                });
                                            }
                                            break;
                                    }
                                    break;
                            }
                            CollectiveItem.OnItemCollected += (System.Action<CollectiveItem>)registedHandler[i];
                            break;
                        case Event.OnGameEnd:
                            // Only "Any" is recognised for the game-end event.
                            switch (eventValues[i])
                            {
                                case "Any":
                                    switch (handlers[i])
                                    {
                                        case Handler.Progress:
                                            int progressCount = int.Parse(handlerValues[i]);
                                            registedHandler[i] = new System.Action(() => Progress(progressCount));
                                            break;
                                    }
                                    break;
                            }
                            PELVITIXContainer.OnGameEnd += (System.Action)registedHandler[i];
                            break;
                        case Event.OnPlayerCastSpell:
                            switch (eventValues[i])
                            {
                                case "Any":
                                    switch (handlers[i])
                                    {
                                        case Handler.Progress:
                                            int progressCount = int.Parse(handlerValues[i]);
                                            registedHandler[i] = new System.Action<int>((_id) =>Progress(progressCount));
                                            break;
                                    }
                                    break;
                                default:
                                    // Spell ids split on '&' go into a set for lookup; for
                                    // example, "2&4" counts casts of spells 2 and 4.
                                    string[] splits = eventValues[i].Split('&');
                                    System.Collections.Generic.HashSet<int> requiredSpells = new System.Collections.Generic.HashSet<int>();
                                    for (int j = 0; j < splits.Length; j++)
                                        requiredSpells.Add(int.Parse(splits[j]));
                                    switch (handlers[i])
                                    {
                                        case Handler.Progress:
                                            int progressCount = int.Parse(handlerValues[i]);
                                            registedHandler[i] = new System.Action<int>((_id) =>
                                            {
                                                if (requiredSpells.Contains(_id))
                                                    Progress(progressCount);
                                            });
                                            break;
                                    }
                                    break;
                            }
                            Player.onPlayerCastSpell += (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnAstralChanged:
                            {
                                // The value must parse as a bool. With "true", gains count by
                                // their amount; with "false", losses count by their size, so a
                                // change of -3 adds 3. A change of zero adds nothing in either
                                // case.
                                bool isAdd = bool.Parse(eventValues[i]);
                                registedHandler[i] = new System.Action<int>((_value) =>
                                {
                                    if (isAdd && _value > 0)
                                        Progress(_value);
                                    else if (!isAdd && _value < 0)
                                        Progress(-_value);
                                });
                            }
                            PELVITIXContainer.OnAstralChanged += (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnCrystalChanged:
                            {
                                // The same rule as the astral case, applied to crystal changes.
                                bool isAdd = bool.Parse(eventValues[i]);
                                registedHandler[i] = new System.Action<int>((_value) =>
                                {
                                    if (isAdd && _value > 0)
                                        Progress(_value);
                                    else if (!isAdd && _value < 0)
                                        Progress(-_value);
                                });
                            }
                            PELVITIXContainer.OnCrystalChanged += (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnCharge:
                            // The event's argument is added directly as progress, and eventValues
                            // is not consulted; the star and distance entries below work the same
                            // way.
                            registedHandler[i] = new System.Action<int>((_value) => Progress(_value));
                            PELVITIXContainer.OnCharge += (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnNewStar:
                            registedHandler[i] = new System.Action<int>((_value) => Progress(_value));
                            PELVITIXContainer.OnNewStarCollected += (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnRanDistance:
                            registedHandler[i] = new System.Action<int>((_value) => Progress(_value));
                            PELVITIXContainer.OnRanDistance += (System.Action<int>)registedHandler[i];
                            break;
                    }
                }
                // Set only once every entry has been handled without an early return.
                isListening = true;
            }
        }

        /// <summary>
        /// 停止监听
        /// </summary>
        public void StopListen()
        {
            // Returns when nothing is subscribed, so repeated calls do nothing.
            if (!isListening) return;
            for (int i = 0; i < registedHandler.Length; i++)
            {
                if (registedHandler[i] != null)
                {
                    // events[i] tells which static event the stored delegate was added to, and the
                    // cast must match the delegate type BeginListen stored for that event.
                    switch (events[i])
                    {
                        case Event.OnEnemyKilled:
                            Enemy.onEnemyKilled -= (System.Action<Enemy>)registedHandler[i];
                            break;
                        case Event.OnGoldCollected:
                            CollectiveItem.OnItemCollected -= (System.Action<CollectiveItem>)registedHandler[i];
                            break;
                        case Event.OnGameEnd:
                            PELVITIXContainer.OnGameEnd -= (System.Action)registedHandler[i];
                            break;
                        case Event.OnPlayerCastSpell:
                            Player.onPlayerCastSpell -= (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnAstralChanged:
                            PELVITIXContainer.OnAstralChanged -= (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnCrystalChanged:
                            PELVITIXContainer.OnCrystalChanged -= (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnCharge:
                            PELVITIXContainer.OnCharge -= (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnNewStar:
                            PELVITIXContainer.OnNewStarCollected -= (System.Action<int>)registedHandler[i];
                            break;
                        case Event.OnRanDistance:
                            PELVITIXContainer.OnRanDistance -= (System.Action<int>)registedHandler[i];
                            break;
                    }
                    // Clearing the slot lets a later BeginListen fill it again.
                    registedHandler[i] = null;
                }
            }
            isListening = false;
            // Saving here keeps the progress reached when listening stops, including at
            // completion.
            Save();
        }

        /// <summary>
        /// Each subclass sends its own completion message.
        /// </summary>
        public abstract void BroadcastCompleteMessage();

        /// <summary>
        /// For each related hero or armor, the item is looked up by id and a new-tag message goes
        /// to the matching UI section when CanBuy(true) reports true.
        /// </summary>
        public virtual void ShowNewTag()
        {
            if (relations != null)
            {
                for (int i = 0; i < relations.Length; i++)
                {
                    switch (relations[i].type)
                    {
                        case Relation.RelationType.Armor:
                            if (PELVITIXContainer.instance.armorList.GetValueWithKey(relations[i].id).CanBuy(true))
                                MessageExchanger.SendToUI("newtag=Shop/Armor");
                            break;
                        case Relation.RelationType.Hero:
                            if (PELVITIXContainer.instance.heroList.GetValueWithKey(relations[i].id).CanBuy(true))
                                MessageExchanger.SendToUI("newtag=Hero");
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 每日任务信息
    /// </summary>
    public class PELVITIXNode_DailyTask : PELVITIXNode_Task
    {
        /// <summary>
        /// Parses one data row of at least 11 fields, skipping field 2. Field 5 holds
        /// "condition=value" pairs split on ';'; for example, "1=MainGame;3=2" gives CurrentScene
        /// "MainGame" and ChapterIndex "2". Fields 6 and 7 use the same form for events and
        /// handlers.
        /// </summary>
        public PELVITIXNode_DailyTask(string[] _params)
        {
            // params sample:
            // ID
            // icon
            // Chinese info
            // name
            // describe
            // condition1=0;condition2=1
            // enter part;stay 3min
            // enter full up;...
            // targetCount
            // Crystal/Gold/Exp
            // rewardCount
            id = int.Parse(_params[0]);
            icon = _params[1];
            name = _params[3];
            describe = _params[4];

            string[] s_1 = _params[5].Split(';');
            int amount1 = s_1.Length;
            conditions = new Condition[amount1];
            conditionValues = new string[amount1];
            for (int i = 0; i < amount1; i++)
            {
                string[] ss = s_1[i].Split('=');
                // The integer before '=' becomes the enum value, and the text between the first
                // '=' and any second '=' is kept as the entry's value.
                conditions[i] = (Condition)int.Parse(ss[0]);
                conditionValues[i] = ss[1];
            }
            string[] s_2 = _params[6].Split(';');
            int amount2 = s_2.Length;
            // Sized by the event count, so each event entry has a slot for its subscribed
            // delegate.
            registedHandler = new System.Delegate[amount2];
            events = new Event[amount2];
            eventValues = new string[amount2];
            for (int i = 0; i < amount2; i++)
            {
                string[] ss = s_2[i].Split('=');
                events[i] = (Event)int.Parse(ss[0]);
                eventValues[i] = ss[1];
            }

            string[] s_3 = _params[7].Split(';');
            int amount3 = s_3.Length;
            handlers = new Handler[amount3];
            handlerValues = new string[amount3];
            for (int i = 0; i < amount3; i++)
            {
                string[] ss = s_3[i].Split('=');
                handlers[i] = (Handler)int.Parse(ss[0]);
                handlerValues[i] = ss[1];
            }

            targetCount = int.Parse(_params[8]);
            // Maps the row's reward name to a currency; any other name leaves reward at its
            // default value.
            switch (_params[9])
            {
                case "Gold":
                    reward = Currency.gold;
                    break;
                case "Crystal":
                    reward = Currency.supergold;
                    break;
                case "Exp":
                    reward = Currency.playtime;
                    break;
            }
            rewardCount = int.Parse(_params[10]);
        }

        /// <summary>
        /// After the shared update, outside the main game the new count is saved at once and the
        /// list row is redrawn; for example, row 2 with count 5 sends "redraw_dailytask=2_cur:5".
        /// Inside the main game this step is skipped, and the count is saved when listening stops.
        /// </summary>
        public override void Progress(int _progress)
        {
            base.Progress(_progress);
            if (!PELVITIXContainer.isAtMainGame)
            {
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.DailyTask, id, curProgressCount);
                int index = PELVITIXContainer.instance.dailyTasks.GetIndexOfKey(id);
                MessageExchanger.SendToUI("redraw_daily" + "task=" + index + "_cur:" + curProgressCount);
            }
        }

        public override void GetReward()
        {
            base.GetReward();
            // Saves the '@' marker that LoadSaveInfos reads back as claimed.
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.DailyTask, id, '@');
        }

        public override void Save()
        {
            // Skipped once the reward is claimed, so the stored '@' is not overwritten by a plain
            // count.
            if (!rewarded)
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.DailyTask, id, curProgressCount);
        }

        /// <summary>
        /// Resets the task to unclaimed with zero progress and saves it. Listening is stopped first
        /// and is not restarted here.
        /// </summary>
        public void Refresh()
        {
            StopListen();
            curProgressCount = 0;
            rewarded = false;
            Save();
        }

        public override void BroadcastCompleteMessage()
        {
            // Announces the completed task by name through the UI message channel.
            MessageExchanger.SendToUI("show_ads=Mission Completed - " + name + ";1.5");
        }

        /// <summary>
        /// Adds the daily-tasks tag after any relation tags.
        /// </summary>
        public override void ShowNewTag()
        {
            base.ShowNewTag();
            MessageExchanger.SendToUI("newtag=Task/DailyTasks");
        }
    }

    /// <summary>
    /// 每关任务信息
    /// </summary>
    public class PELVITIXNode_LevelTask : PELVITIXNode_Task
    {
        /// <summary>
        /// Same row layout and parsing as the daily task constructor, with field 2 skipped.
        /// </summary>
        public PELVITIXNode_LevelTask(string[] _params)
        {
            // params sample:
            // ID
            // icon
            // Chinese info
            // name
            // describe
            // condition1=0;condition2=1
            // enter part;stay 3min
            // enter full up;...
            // targetCount
            // Crystal/Gold/Exp
            // rewardCount
            id = int.Parse(_params[0]);
            icon = _params[1];
            name = _params[3];
            describe = _params[4];

            string[] s_1 = _params[5].Split(';');
            int amount1 = s_1.Length;
            conditions = new Condition[amount1];
            conditionValues = new string[amount1];
            for (int i = 0; i < amount1; i++)
            {
                string[] ss = s_1[i].Split('=');
                conditions[i] = (Condition)int.Parse(ss[0]);
                conditionValues[i] = ss[1];
            }
            string[] s_2 = _params[6].Split(';');
            int amount2 = s_2.Length;
            registedHandler = new System.Delegate[amount2];
            events = new Event[amount2];
            eventValues = new string[amount2];
            for (int i = 0; i < amount2; i++)
            {
                string[] ss = s_2[i].Split('=');
                events[i] = (Event)int.Parse(ss[0]);
                eventValues[i] = ss[1];
            }

            string[] s_3 = _params[7].Split(';');
            int amount3 = s_3.Length;
            handlers = new Handler[amount3];
            handlerValues = new string[amount3];
            for (int i = 0; i < amount3; i++)
            {
                string[] ss = s_3[i].Split('=');
                handlers[i] = (Handler)int.Parse(ss[0]);
                handlerValues[i] = ss[1];
            }

            targetCount = int.Parse(_params[8]);

            // Same reward-name mapping; an unlisted name leaves the default currency.
            switch (_params[9])
            {
                case "Gold":
                    reward = Currency.gold;
                    break;
                case "Crystal":
                    reward = Currency.supergold;
                    break;
                case "Exp":
                    reward = Currency.playtime;
                    break;
            }
            rewardCount = int.Parse(_params[10]);
        }

        /// <summary>
        /// Same save-and-redraw step as daily tasks, using the level-task slot and message; for
        /// example, row 0 with count 3 sends "redraw_leveltask=0_cur:3".
        /// </summary>
        public override void Progress(int _progress)
        {
            base.Progress(_progress);
            if (!PELVITIXContainer.isAtMainGame)
            {
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.LevelTask, id, curProgressCount);
                int index = PELVITIXContainer.instance.levelTasks.GetIndexOfKey(id);
                MessageExchanger.SendToUI("redraw_level" + "task=" + index + "_cur:" + curProgressCount);
            }
        }

        public override void GetReward()
        {
            base.GetReward();
            // Saves the '@' claimed marker in the level-task slot.
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.LevelTask, id, '@');
        }

        public override void Save()
        {
            // Skipped once claimed, so the stored '@' is kept.
            if (!rewarded)
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.LevelTask, id, curProgressCount);
        }

        public override void BroadcastCompleteMessage()
        {
            // Announces the completed level task by name.
            MessageExchanger.SendToUI("show_ads=Mission Completed - " + name + ";1.5");
        }

        public override void ShowNewTag()
        {
            base.ShowNewTag();
            // Adds the level-tasks tag after any relation tags.
            MessageExchanger.SendToUI("newtag=Task/LevelTasks");
        }
    }

    /// <summary>
    /// 成就信息
    /// </summary>
    public class PELVITIXNode_Achievement : PELVITIXNode_Task
    {
        /// <summary>
        /// Same row layout and parsing as the other task constructors, with field 2 skipped.
        /// </summary>
        public PELVITIXNode_Achievement(string[] _params)
        {
            // params sample:
            // ID
            // icon
            // Chinese info
            // name
            // describe
            // condition1=0;condition2=1
            // enter part;stay 3min
            // enter full up;...
            // targetCount
            // Crystal/Gold/Exp
            // rewardCount
            id = int.Parse(_params[0]);
            icon = _params[1];
            name = _params[3];
            describe = _params[4];

            string[] s_1 = _params[5].Split(';');
            int amount1 = s_1.Length;
            conditions = new Condition[amount1];
            conditionValues = new string[amount1];
            for (int i = 0; i < amount1; i++)
            {
                string[] ss = s_1[i].Split('=');
                conditions[i] = (Condition)int.Parse(ss[0]);
                conditionValues[i] = ss[1];
            }
            string[] s_2 = _params[6].Split(';');
            int amount2 = s_2.Length;
            registedHandler = new System.Delegate[amount2];
            events = new Event[amount2];
            eventValues = new string[amount2];
            for (int i = 0; i < amount2; i++)
            {
                string[] ss = s_2[i].Split('=');
                events[i] = (Event)int.Parse(ss[0]);
                eventValues[i] = ss[1];
            }

            string[] s_3 = _params[7].Split(';');
            int amount3 = s_3.Length;
            handlers = new Handler[amount3];
            handlerValues = new string[amount3];
            for (int i = 0; i < amount3; i++)
            {
                string[] ss = s_3[i].Split('=');
                handlers[i] = (Handler)int.Parse(ss[0]);
                handlerValues[i] = ss[1];
            }

            targetCount = int.Parse(_params[8]);
            // Same reward-name mapping; an unlisted name leaves the default currency.
            switch (_params[9])
            {
                case "Gold":
                    reward = Currency.gold;
                    break;
                case "Crystal":
                    reward = Currency.supergold;
                    break;
                case "Exp":
                    reward = Currency.playtime;
                    break;
            }
            rewardCount = int.Parse(_params[10]);
        }

        /// <summary>
        /// Saves and redraws like the other tasks, using the achievement slot and message, and also
        /// sets Dashboard.dirty.
        /// </summary>
        public override void Progress(int _progress)
        {
            base.Progress(_progress);
            if (!PELVITIXContainer.isAtMainGame)
            {
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Achievement, id, curProgressCount);
                int index = PELVITIXContainer.instance.achievements.GetIndexOfKey(id);
                MessageExchanger.SendToUI("redraw_achievement=" + index + "_cur:" + curProgressCount);
                Dashboard.dirty = true;
            }
        }

        public override void GetReward()
        {
            base.GetReward();
            // Saves the '@' claimed marker in the achievement slot.
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Achievement, id, '@');
        }

        public override void Save()
        {
            // Skipped once claimed, so the stored '@' is kept.
            if (!rewarded)
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Achievement, id, curProgressCount);
        }

        public override void BroadcastCompleteMessage()
        {
            // Uses "Achievement Reached" in place of the mission wording.
            MessageExchanger.SendToUI("show_ads=Achievement Reached - " + name + ";1.5");
        }

        public override void ShowNewTag()
        {
            base.ShowNewTag();
            // Adds the achievements tag after any relation tags.
            MessageExchanger.SendToUI("newtag=Setting/Achievements");
        }
    }
}
