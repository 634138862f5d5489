/*
 * Fills one event-task list entry from ';'-separated "key:value" pairs. After all pairs are
 * applied, it chooses between a progress bar and a button. Once cur reaches max, an ACCEPT button
 * appears unless a button is already showing; otherwise the progress text and fill are recomputed
 * when max or cur arrived. Date keys set the start and end labels and the date slider value from
 * GetDateProcess. OnClick uses the button text to either request the reward by list index or show
 * an already-received message.
 */
using UnityEngine;
using Incoming.UIExtension;
using UnityEngine.UI;
using System;
using System.Text;

namespace BelteRia{
	public class UIComponent_EventTask : UIComponent{
		[SerializeField]private Text textName;
		[SerializeField]private Text textDesc;
		[SerializeField]private Image imageIcon;
		[SerializeField]private Image imageCurrency;
		[SerializeField]private GameObject objProgress;
		[SerializeField]private Text textProgress;
		[SerializeField]private Image imageProgress;
		[SerializeField]private GameObject objButton;
		[SerializeField]private Text textButton;
		[SerializeField]private UITextNumber textReward;
		[SerializeField]private Image imageReward2;
		[SerializeField]private Text textReward2;
		[SerializeField]private Text textStartDate;
		[SerializeField]private Text textEndDate;
		[SerializeField]private Slider sliderDate;
		
		/// <summary>
		/// These persist between commands, so a command that gives only cur is compared against the
		/// previous max.
		/// </summary>
		private int max;
		private int cur;

		//如果进度变化，则重新计算文本和进度条
		private bool isProgressChanged;

		//如果日期变化，则重新计算进度条
		private bool isDateChanged;

		public override void ReceiveThisCommand(string _command){

			isProgressChanged = false;
			isDateChanged = false;

			//解析指令
			string[] commands = _command.Split(';');
			
			//逐条处理
			for(int i = 0;i < commands.Length;i++){
				
				// Only the part between the first and second ':' is used, so "name:A:B" sets the
				// name to "A".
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
				case "icon":
					Sprite tempSprite = AdvancedSpriteContainer.GetSprite(details[1]);
					if(tempSprite != null){
						imageIcon.sprite = tempSprite;
					}
					break;
				case "max":
					this.max = Convert.ToInt32(details[1]);
					isProgressChanged = true;
					break;
				case "cur":
					this.cur = Convert.ToInt32(details[1]);
					isProgressChanged = true;
					break;
				case "reward":
					// Rewards prefixed with "@" are already claimed and show a disabled COMPLETED
					// button. Plain names show the progress bar. Both forms pick the currency
					// sprite.
					switch(details[1]){
					case "@gold":
						objProgress.SetActive(false);
						objButton.SetActive(true);
						textButton.text = "COMPLETED";
						objButton.GetComponent<Button>().interactable = false;
						imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Money");
						break;
					case "@supergold":
						objProgress.SetActive(false);
						objButton.SetActive(true);
						textButton.text = "COMPLETED";
						objButton.GetComponent<Button>().interactable = false;
						imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Star");
						break;
					case "@playtime":
						objProgress.SetActive(false);
						objButton.SetActive(true);
						textButton.text = "COMPLETED";
						objButton.GetComponent<Button>().interactable = false;
						imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Power");
						break;
					case "gold":
						objProgress.SetActive(true);
						objButton.SetActive(false);
						imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Money");
						break;
					case "supergold":
						objProgress.SetActive(true);
						objButton.SetActive(false);
						imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Star");
						break;
					case "playtime":
						objProgress.SetActive(true);
						objButton.SetActive(false);
						imageCurrency.sprite = AdvancedSpriteContainer.GetSprite("Power");
						break;
					}
					break;
				case "rewardcount":
					textReward.text = details[1];
					break;
				case "rewarditem":
					imageReward2.sprite = AdvancedSpriteContainer.GetSprite(details[1]);
					break;
				case "rewarditemcount":
					textReward2.text = "x" + details[1];
					break;
				case "start":
					textStartDate.text = details[1];
					isDateChanged = true;
					break;
				case "end":
					textEndDate.text = details[1];
					isDateChanged = true;
					break;
				}
			}

			// A button that is already active, such as COMPLETED, is left untouched, so a claimed
			// task is not turned back into ACCEPT. Before any max or cur arrive both are 0, so
			// this branch is taken.
			if(cur >= max){
				if(!objButton.activeSelf){
					objProgress.SetActive(false);
					objButton.SetActive(true);
					textButton.text = "ACCEPT";	
					objButton.GetComponent<Button>().interactable = true;
				}
			}else{
				if(isProgressChanged){

					if(!objProgress.activeSelf){
						objProgress.SetActive(true);
						objButton.SetActive(false);
					}

					StringBuilder sb = new StringBuilder(32);
					sb.Append("PROGRESS\r\n     <size=14>");
					// Example: cur 3 and max 4 give 0.75, which "p2" formats as a percentage with
					// two decimals.
					float percent = (float)cur / (float)max;
					sb.Append(percent.ToString("p2"));
					sb.Append("</size>");
					textProgress.text = sb.ToString();
					imageProgress.fillAmount = percent;
				}
			}

			if(isDateChanged){
				sliderDate.value = GetDateProcess(this.textStartDate.text,this.textEndDate.text);
			}
		}

		//计算日期进度
		public float GetDateProcess(string _start,string _end){
			try{
				DateTime now = DateTime.Now;
				string[] arr = _start.Split('.');
				DateTime startDateTime = new DateTime(now.Year,int.Parse(arr[0]),int.Parse(arr[1]));
				arr = _end.Split('.');
				DateTime endDateTime = new DateTime(now.Year,int.Parse(arr[0]),int.Parse(arr[1]));
				if(endDateTime < startDateTime){
					if(now.Date <= endDateTime){
						startDateTime = startDateTime.AddYears(-1);
					}else{
						endDateTime = endDateTime.AddYears(1);
					}
				}
				int nowDay = Mathf.Max(0,(now - startDateTime).Days);
				int totalDay = (endDateTime - startDateTime).Days;
				return ((float)nowDay / (float)totalDay);

			}catch{
				Debug.LogError("时间计算错误");
				return 0f;
			}
			
		}

		public void OnClick(){
			// The button text is the only state that tells a claimable task apart from a claimed
			// one.
			if(textButton.text == "ACCEPT"){
				MessageExchanger.SendToSystem("get_reward_eventtask=" + this.indexInAdvancedScrollLayout.ToString());
			}else{
				MessageExchanger.SendToUI("show_window=title:Hey!;message:You have already received this reward.;yes:OK");
			}
		}
	}
}
