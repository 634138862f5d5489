/*
 * Shows or hides the armor picker, or loads it from a "heroIndex_icons_activated" command whose
 * icons part is ';'-separated node commands; e.g. "2_11:Helm;12:Plate_1" sets hero 2, fills two
 * nodes and switches on node 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia
{
	public class UIComponent_ArmorWindow : UIComponent
	{
		[SerializeField]
		private GameObject cacheObject;
		[SerializeField]
		private ToggleGroup toggleGroup;
		[SerializeField]
		private AdvancedScrollLayout layoutArmorIconList;

		public override void ReceiveThisCommand(string _command)
		{
			if (_command == "show")
			{
				cacheObject.SetActive(true);
				return;
			}

			if (_command == "hide")
			{
				cacheObject.SetActive(false);
				return;
			}

			string[] spl = _command.Split('_');
			
			// heroidx
			UIComponent_ArmorWindowNode.heroIndex = int.Parse(spl[0]);

			// icon
			string[] icon = spl[1].Split(';');
			layoutArmorIconList.SetObjectActivision(icon.Length);
			for (int i = 0; i < icon.Length; ++i)
			{
				layoutArmorIconList.CommandObjectToDo(i, icon[i]);
			}

			// activated
			int activated = int.Parse(spl[2]);
			// A negative index means no armor is selected, so every toggle in the group is
			// switched off.
			if (activated >= 0)
			{
				layoutArmorIconList.CommandObjectToDo(activated, "active");
			}
			else
			{
				toggleGroup.SetAllTogglesOff();
			}
		}
	}
}
