/*
 * Fills one bank shop entry from ';'-separated key:value pairs and, when clicked, sends a buy_bank
 * request carrying indexInAdvancedScrollLayout. Keys not in the switch are ignored and each key
 * updates only its own widget, so a command may carry any subset.
 */
using UnityEngine;
using UnityEngine.UI;

using PelreVio;
using Incoming.UIExtension;
using System.Collections.Generic;

namespace BelteRia
{
	public class UIComponent_Bank : UIComponent
	{
		[SerializeField]
		private Text textName;
		[SerializeField]
		private Text textDesc;
		[SerializeField]
		private Image imageIcon;
		[SerializeField]
		private Text textPrice;
		[SerializeField]
		private GameObject objSales;
		[SerializeField]
		private Text textSales;
		[SerializeField]
		private Button objButton;

		static Dictionary<string, int> jn;

		static Dictionary<string, int> jo;

		public override void ReceiveThisCommand(string _command)
		{
			// name      : 이름
			// describe  : 설명
			// icon      : 아이콘
			// price     : 해당 룬 구매 가격
			// discount  : 할인율 표시 여부

			string[] command = _command.Split(';');

			for (int i = 0; i < command.Length; ++i)
			{
				string[] command_detail = command[i].Split(':');
				switch (command_detail[0])
				{
					case "id":
						gameObject.name = command_detail[1];
						break;

					case "name":
						textName.text = command_detail[1];
						break;

					case "describe":
						textDesc.text = command_detail[1];
						break;

					case "icon":
						Sprite sprite = AdvancedSpriteContainer.GetSprite(command_detail[1]);
						// A sprite name that isn't found leaves the previous icon in place.
						if (sprite != null)
						{
							imageIcon.sprite = sprite;
						}
						break;

					case "price":
						switch (command_detail[1])
						{
							// The price text doubles as purchase state: PURCHASED disables the
							// button, any other value enables it, and the text is shown as given.
							case "PURCHASED":
								objButton.interactable = false;
								break;

							default:
								objButton.interactable = true;
								break;
						}
						textPrice.text = command_detail[1];
						break;

					case "discount":
						// A value of "0" hides the sale badge; any other value is shown with "
						// Off" appended, e.g. "20%" becomes "20% Off".
						if (command_detail[1] != "0")
						{
							objSales.SetActive(true);
							textSales.text = command_detail[1] + " Off";
						}
						else
						{
							objSales.SetActive(false);
						}
						break;
				}
			}
		}

		public void OnClick()
		{
			PELVITIXContainer.instance.ReceiveThisCommand("buy_bank=" + indexInAdvancedScrollLayout);
		}
	}
}
