using System;
using System.Text;
using BelteRia;

namespace PelreVio
{
    /// <summary>
    /// Event mission loaded from one table row; unlike plain missions it carries an extra item
    /// reward and a start/end window, and only counts progress once realIndex has been set.
    /// </summary>
    public class PELVITIXNode_EventTask : PELVITIXNode_Task
    {
        public int rewardItemId;
        public int rewardItemCount;
        /// <summary>
        /// Stays -1 until the event is enabled; Progress ignores all input while it is -1, and
        /// otherwise uses it as the row index in the redraw_eventtask command.
        /// </summary>
        public int realIndex = -1;
        public DateTime startDate;
        public DateTime endDate;
        public PELVITIXNode_EventTask(string[] _params)
        {
            id = int.Parse(_params[0]);
            icon = _params[1];
            //_params[2] is not read here.
            name = _params[3];
            describe = _params[4];

            // Each entry has the form "type=value"; an entry without '=' makes temp[1] throw, and
            // an empty cell still yields one entry because Split never returns an empty array.
            string[] args = _params[5].Split(';');
            int count = args.Length;

            conditions = new Condition[count];
            conditionValues = new string[count];
            for (int i = 0; i < count; i++)
            {
                string[] temp = args[i].Split('=');
                conditions[i] = (Condition)int.Parse(temp[0]);
                conditionValues[i] = temp[1];
            }

            args = _params[6].Split(';');
            count = args.Length;
            // Sized by the event count so each registered delegate lines up with the event at the
            // same index.
            registedHandler = new Delegate[count];

            events = new Event[count];
            eventValues = new string[count];
            for (int i = 0; i < count; i++)
            {
                string[] temp = args[i].Split('=');
                events[i] = (Event)int.Parse(temp[0]);
                eventValues[i] = temp[1];
            }

            args = _params[7].Split(';');
            count = args.Length;

            handlers = new Handler[count];
            handlerValues = new string[count];
            for (int i = 0; i < count; i++)
            {
                string[] temp = args[i].Split('=');
                handlers[i] = (Handler)int.Parse(temp[0]);
                handlerValues[i] = temp[1];
            }

            targetCount = int.Parse(_params[8]);

            // Any other text leaves reward at its default value rather than failing.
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

            // Read item id and count as additional reward
            rewardItemId = int.Parse(_params[11]);
            rewardItemCount = int.Parse(_params[12]);

            // Read month and day
            startDate = DateTime.Parse(_params[13]);
            // Only month and day are shown to the interface, so a window written as December to
            // January parses with the end before the start.
            endDate = DateTime.Parse(_params[14]);
            // If the generated end date is earlier than the start date, the window spans the new
            // year: before the end date the start moves back a year, otherwise the end moves on one.
            if (endDate < startDate)
            {
                if (DateTime.Now <= endDate) { startDate = startDate.AddYears(-1); }
                else { endDate = endDate.AddYears(1); }
            }
        }

        public override string fullUICommand
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("id:");
                sb.Append(id);
                sb.Append(";name:");
                sb.Append(name);
                sb.Append(";describe:");
                sb.Append(describe);
                sb.Append(";icon:");
                sb.Append(icon);
                sb.Append(";max:");
                sb.Append(targetCount.ToString());
                sb.Append(";cur:");
                sb.Append(curProgressCount.ToString());
                sb.Append(";reward:");
                // A leading "@" tells the interface that this reward has already been claimed.
                if (rewarded)
                {
                    sb.Append("@");
                }
                sb.Append(reward);
                sb.Append(";rewardcount:");
                sb.Append(rewardCount);
                sb.Append(";rewarditem:");
                sb.Append(PELVITIXContainer.instance.GetItemIcon(rewardItemId));
                sb.Append(";rewarditemcount:");
                sb.Append(rewardItemCount.ToString());
                sb.Append(";start:");
                sb.Append(startDate.Month.ToString());
                sb.Append(".");
                sb.Append(startDate.Day.ToString());
                sb.Append(";end:");
                sb.Append(endDate.Month.ToString());
                sb.Append(".");
                sb.Append(endDate.Day.ToString());
                return sb.ToString();
            }
        }
        /// <summary>
        /// The Event Task are only avalitible with specific dates. So a check should be made to determin of it's avaliable.
        /// </summary>
        public bool isAvalible(DateTime _date)
        {
            // Both bounds are inclusive, so a task is still available at the exact end time.
            if (startDate <= _date && _date <= endDate) { return true; }
            return false;
        }
        /// <summary>
        /// Both the common reward (e.g. Crystal for extra products) and item reward would be given.
        /// </summary>
        public override void GetReward()
        {
            // Mark as Rewarded
            rewarded = true;
            // Award currency
            PELVITIXContainer.instance.ChangeMoney(reward, rewardCount);
            // Save Progressing
            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.EventTask, new object[] { id, '@' });

            // Armor is checked before goods, so an id that exists in both lists unlocks only the
            // armor. An id found in neither list still gets the currency, but updateUICommand is
            // left unchanged.
            if (PELVITIXContainer.instance.armorList.ContainsKey(rewardItemId))
            {
                PELVITIXNode_Armor _temp = PELVITIXContainer.instance.armorList.GetValueWithKey(rewardItemId);
                _temp.UnLock();

                StringBuilder _sbuilder = new StringBuilder();
                _sbuilder.Append("redraw_armor=");
                _sbuilder.Append(PELVITIXContainer.instance.armorList.GetIndexOfKey(rewardItemId));
                _sbuilder.Append("_");
                _sbuilder.Append(_temp.updateUICommand);
                UIController.instance.RecieveThisCommand(_sbuilder.ToString());
                // Set after the item redraw so the task row also shows the claimed marker.
                updateUICommand = "reward:@" + reward.ToString("g");
            }
            else if (PELVITIXContainer.instance.goodsList.ContainsKey(rewardItemId))
            {
                PELVITIXNode_Goods _temp = PELVITIXContainer.instance.goodsList.GetValueWithKey(rewardItemId);
                // Goods rewards add rewardItemCount to the stack, while an armor reward only
                // unlocks the armor.
                _temp.UnLock(rewardItemCount);

                StringBuilder _sbuilder = new StringBuilder();
                _sbuilder.Append("redraw_goods=");
                _sbuilder.Append(PELVITIXContainer.instance.goodsList.GetIndexOfKey(rewardItemId));
                _sbuilder.Append("_");
                _sbuilder.Append(_temp.updateUICommand);
                UIController.instance.RecieveThisCommand(_sbuilder.ToString());
                updateUICommand = "reward:@" + reward.ToString("g");
            }
        }
        /// <summary>
        /// Progress
        /// </summary>
        public override void Progress(int _progress)
        {
            // If this task should be listen to
            // Because event task needs to be activated by calling EnableEvent
            // So extra check needs to be done here
            if (realIndex != -1)
            {
                // The base handles counting; the redraw and save that follow use the count as it
                // stands after this call.
                base.Progress(_progress);
                // Refreash UI
                MessageExchanger.SendToUI("redraw_eventtask=" + realIndex + "_cur:" + curProgressCount.ToString());
                // Save
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.EventTask, new object[] { id, curProgressCount });
            }
        }
        public override void Save()
        {
            if (!rewarded)
            {
                PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.EventTask, new object[] { id, curProgressCount });
            }
        }
        /// <summary>
        /// Should Broadcast HUD message
        /// </summary>
        public override void BroadcastCompleteMessage()
        {
            MessageExchanger.SendToUI("show_ads=Mission Completed - " + name + ";1.5");
        }
        public override void ShowNewTag()
        {
            base.ShowNewTag();
            MessageExchanger.SendToUI("newtag=Task/EventTasks");
        }
        /// <summary>
        /// Check if the task should be listened
        /// Check the task is legal by checking the date and enabled state.
        /// </summary>
        public override bool CheckIfShouldListen()
        {
            // A non-short-circuit & is used, so the base check always runs even outside the date
            // window.
            return isAvalible(DateTime.Now) & base.CheckIfShouldListen();
        }
        /// <summary>
        /// Change Date
        /// </summary>
        public void ChangeDate(DateTime _start, DateTime _end)
        {
            startDate = _start;
            endDate = _end;
        }
    }
}
