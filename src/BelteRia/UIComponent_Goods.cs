/*
 * Fills one shop entry from ';'-separated "key:value" pairs and, when clicked, sends a buy request
 * carrying its list index.
 */
using UnityEngine;
using Incoming.UIExtension;
using UnityEngine.UI;

namespace BelteRia{
	public class UIComponent_Goods : UIComponent{
		[SerializeField]private Text textName;
		[SerializeField]private Text textDesc;
		[SerializeField]private Text textEffect;
		[SerializeField]private Image imageIcon;
		[SerializeField]private Image imageCurrencyIcon;
		[SerializeField]private UITextNumber textPrice;
		[SerializeField]private Text textCount;

		public override void ReceiveThisCommand(string _command){
			
			//解析指令
			string[] commands = _command.Split(';');
			
			//逐条处理
			for(int i = 0;i < commands.Length;i++){
				
				string[] details = commands[i].Split(':');
				
				switch(details[0]){

				case "id":
					this.gameObject.name = details[1];
					break;

				case "name":
					textName.text = details[1];
					break;

				case "describe":
					textDesc.text = details[1];
					break;

				case "effect":
					textEffect.text = details[1];
					break;

				case "icon":
					Sprite tempSprite = AdvancedSpriteContainer.GetSprite(details[1]);
					if(tempSprite != null){
						imageIcon.sprite = tempSprite;
					}
					break;

				case "currency":
					switch(details[1]){
					// Currency values other than gold or supergold leave the icon unchanged.
					case "gold":
						imageCurrencyIcon.sprite = AdvancedSpriteContainer.GetSprite("Money");
						break;
					case "supergold":
						imageCurrencyIcon.sprite = AdvancedSpriteContainer.GetSprite("Star");
						break;
					}
					break;

				case "price":
					textPrice.text = details[1];
					break;

				case "package":
					// bool.Parse accepts only true or false in any case. Pairs apply in order, so
					// a later "count" pair overwrites "PKG".
					if(bool.Parse(details[1])){
						textCount.text = "PKG";
					}
					break;

				case "count":
					textCount.text = details[1];
					break;
				}
			}

		}

		#region UI方法
		
		//购买
		public void OnClick(){
			// The system side identifies the goods only by this entry's index in the scroll
			// layout.
			MessageExchanger.SendToSystem("buy_goods=" + this.indexInAdvancedScrollLayout);
		}
		
		#endregion
		
	}
}
