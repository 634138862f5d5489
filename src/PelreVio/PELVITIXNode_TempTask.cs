/*
 * Holds a task built either from ready arrays or from a row of string fields, filling the
 * inherited condition, event and handler arrays. Both constructors size registedHandler to the
 * number of events. Progress adds to the count, clamps it at the target and stops listening there.
 * The complete message and new tag hooks do nothing, and the reward uses only the base behavior.
 */
using System;

namespace PelreVio
{
    /// <summary>
    /// Some Game hint is needed. Instead of setting an UI hint cause the data need to be loaded and saved.
    /// Create a temporary task to display a tutorial message
    /// </summary>
    public class PELVITIXNode_TempTask : PELVITIXNode_Task
    {
        /// <summary>
        /// The arrays are stored as given. registedHandler gets one slot per entry of _events, so
        /// _events must not be null.
        /// </summary>
        public PELVITIXNode_TempTask(int _id,
                                string _icon, string _name, string _desc,
                                Condition[] _conditions, string[] _conditionValues,
                                Event[] _events, string[] _eventValues,
                                Handler[] _handlers, string[] _handlerValues,
                                int _targetCount, Currency _reward, int _rewardCount)
        {
            id = _id;
            icon = _icon;
            name = _name;
            describe = _desc;

            conditions = _conditions;
            conditionValues = _conditionValues;
            events = _events;
            eventValues = _eventValues;
            handlers = _handlers;
            handlerValues = _handlerValues;

            targetCount = _targetCount;
            // Progress and the reward flag start cleared.
            curProgressCount = 0;
            rewarded = false;
            reward = _reward;
            rewardCount = _rewardCount;

            registedHandler = new Delegate[events.Length];
        }
        public PELVITIXNode_TempTask(string[] _params)
        {
            id = int.Parse(_params[0]);
            icon = _params[1];
            //_params[2] is not read here.
            name = _params[3];
            describe = _params[4];

            // Fields 5 to 7 are each a semicolon list of number=value pairs. For example
            // "2=10;3=5" gives enum values 2 and 3 with value strings "10" and "5". A pair with no
            // '=' throws at temp[1].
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
            // One handler slot per parsed event.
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

            // Reward text other than Gold, Crystal or Exp leaves reward unchanged.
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

        public override void Progress(int _progress)
        {
            // The count is clamped at targetCount. With target 5, count 3 and progress 4, it
            // becomes 7, then 5, and listening stops.
            curProgressCount += _progress;
            if (curProgressCount >= targetCount)
            {
                // Finish Progress
                curProgressCount = targetCount;
                StopListen();
            }
        }

        /// <summary>
        /// Adds nothing to the base reward handling.
        /// </summary>
        public override void GetReward()
        {
            base.GetReward();
        }

        /// <summary>
        /// Both hooks stay empty, so this task sends no UI message when it completes or is marked
        /// new.
        /// </summary>
        public override void BroadcastCompleteMessage() { }  // No overriden broadcast needed here.
        public override void ShowNewTag() { }    // No New Tag logic here
    }
}
