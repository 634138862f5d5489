/*
 * One selectable armor icon: it stores an armor ID and sprite from an "id:spriteName" command and
 * reports toggle changes as change_armor messages for the hero index that all nodes share.
 */
using Incoming.UIExtension;

using UnityEngine;
using UnityEngine.UI;

namespace BelteRia
{
	public class UIComponent_ArmorWindowNode : UIComponent
	{
		public static int heroIndex = 0;

		[SerializeField]
		private Image icon;
		[SerializeField]
		private GameObject cachedObject;
		[SerializeField]
		private Toggle toggle;

		private int armorID;

		public override void ReceiveThisCommand(string _command)
		{
			if (_command == "active")
			{
				toggle.isOn = true;
				return;
			}
			
			string[] spl = _command.Split(':');

			armorID = int.Parse(spl[0]);

			Sprite sprite = AdvancedSpriteContainer.GetSprite(spl[1]);
			if (sprite != null)
			{
				icon.sprite = sprite;
				name = spl[1];
			}
		}

		public void OnActive(bool _value)
		{
			if (_value)
			{
				MessageExchanger.SendToSystem("change_armor=" + heroIndex + "_" + armorID);
			}
			else if (toggle.group.AnyTogglesOn() == false)
			{
				MessageExchanger.SendToSystem("change_armor=" + heroIndex + "_0");
			}
		}

		protected void OnDisable()
		{
		}
	}
}
