/*
 * Extends the snapping layout to drive a set of fading panels. Each physics step it finds the item
 * nearest the content position; when that item changes, it raises onCenteredObjChanged and
 * refreshes fadingPanels with the item's GetUpdateInfos. It also sets the panels' alpha from how
 * far that item sits from the center, and refreshes the panels after commands aimed at the nearest
 * item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Incoming.UIExtension
{
    public class AdvancedScrollLayoutWithFading : AdvancedScrollLayout
    {
        public AdvancedFadingPanels fadingPanels;
        // Current index of object which approching center.
        [System.NonSerialized]
        public int curClosestIndex;
        // 1 when the closest object is perfectly centered, 0 at half an object's width off center.
        // This value can be negative.
        [System.NonSerialized]
        public float offsetPercent;
        public UnityEventInt onCenteredObjChanged;

        /// <summary>
        /// Starts at -1 so the first step with items always counts as a change.
        /// </summary>
        protected int preIndex = -1;

        protected virtual void FixedUpdate()
        {
            if (this.list.Count > 0)
            {
                curClosestIndex = SearchIndex();
                if (curClosestIndex != preIndex)
                {
                    onCenteredObjChanged.Invoke(curClosestIndex);
                    this.fadingPanels.UpdateInfo(curClosestIndex, list[curClosestIndex].cachedComponent.GetUpdateInfos());
                }
                // Reads x only; an item center of 180 with content x -155 and halfTemplateWidth 50
                // gives 1 - 25 / 50 = 0.5.
                offsetPercent = (1 - (float)Mathf.Abs(list[curClosestIndex].distenceFromStart + (int)this.contentTransform.localPosition.x) / (float)halfTemplateWidth);
                fadingPanels.SetAlpha(offsetPercent);
                preIndex = curClosestIndex;
            }
        }

        //Send some command to Specific Object of Its UIComponent.
        public override void CommandObjectToDo(int _index, string _commands)
        {
            base.CommandObjectToDo(_index, _commands);
            if(_index == curClosestIndex)
            {
                fadingPanels.UpdateInfo(curClosestIndex, list[curClosestIndex].cachedComponent.GetUpdateInfos());
            }
        }

        public void CommandObjectToDo(string _commands)
        {
            CommandObjectToDo(curClosestIndex, _commands);
        }

        /// <summary>
        /// Sends the command without refreshing the panels.
        /// </summary>
        public void CommandObjectToDoButNotUpdate(int _index, string _commands) { base.CommandObjectToDo(_index, _commands); }
    }
}
