/*
 * Names analytics events and passes each one, with its parameters unchanged, to
 * Native.instance.RecordEvent. Nothing is recorded while no native instance exists.
 */
using Incoming.SDK;

namespace PelreVio
{
    public static class CloudEvent
    {
        /// <summary>
        /// The strings, not the constant names, are sent as the event names.
        /// </summary>
        public const string event_PurchaseItems = "Purchase_Items";
        public const string event_UpgradeArmor = "Upgrade_Armor";
        public const string event_UpgradeArmorSpell = "Upgrade_Armor_Spell";
        public const string event_HeroLevelUp = "Hero_Level_Up";
        public const string event_MissionComplete = "Mission";
        public const string event_FirstTimeChapter = "First_Pass_Chapter";
        public const string event_PassChapter = "Pass_Chapter";

        public static void FireEvent(string _eventName, params object[] _eventParams)
        {
            if (Native.instance != null)
            {
                Native.instance.RecordEvent(_eventName, _eventParams);
            }
        }
    }
}
