/*
 * Drives a character head display. "show" and "hide" only toggle the animator; any other command
 * is ';'-separated "key:value" pairs that set name, portrait, health, experience, level and a
 * timed dialogue bubble. Update lets a follow bar drift toward the current health fill.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

namespace BelteRia{
	public class UIComponent_Head : UIComponent{
		[SerializeField]private bool isHeadForPlayer;
		[SerializeField]private GameObject thisObject;
		[SerializeField]private Text textName;
		[SerializeField]private Image imageHead;
		[SerializeField]private Image imageHealthFollow;
		[SerializeField]private Image imageHealth;
		[SerializeField]private Image imageExp;
		/// <summary>
		/// Maximum health. It must arrive before "curhealth", in the same or an earlier command,
		/// because the fill is computed from it.
		/// </summary>
		private int health;
		[SerializeField]private Text textLevel;
		[SerializeField]private Animator cachedAnimator;
		[SerializeField]private Text textDialogue;
		[SerializeField]private Text textHealth;

		
		public override void ReceiveThisCommand(string _command){

			if(_command == "show"){
				this.cachedAnimator.SetBool("Toggle",true);
				return;
			}else if(_command == "hide"){
				this.cachedAnimator.SetBool("Toggle",false);
				return;
			}
			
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

				case "face":
					// "face:@" clears the slot: the name shows PAUSE, the portrait and health are
					// emptied, and the head is hidden.
					if(details[1] == "@"){
						this.textName.text = "PAUSE";

						imageHead.sprite = null;

						health = 0;
						imageHealth.fillAmount = 0f;

						if(isHeadForPlayer){
							textLevel.text = "0";
						}

						this.cachedAnimator.SetBool("Toggle",false);
						
					}else{
						imageHead.sprite = AdvancedSpriteContainer.GetSprite(details[1]);
						this.cachedAnimator.SetBool("Toggle",true);
					}
					break;

				case "health":
					health = int.Parse(details[1]);
					break;

				case "curhealth":
					// Copies the old fill to the follow bar before changing it, so Update animates
					// the follow bar from the previous value.
					this.imageHealthFollow.fillAmount = this.imageHealth.fillAmount;
					if(health == 0){
						imageHealth.fillAmount = 0f;
					}else{
						// Example: health 200 and curhealth 50 give a fill of 0.25.
						imageHealth.fillAmount = float.Parse(details[1]) / health;
					}
					if(this.textHealth != null){
						this.textHealth.text = details[1] + "/" + health.ToString();
					}
					break;

				case "exp":
					imageExp.fillAmount = float.Parse(details[1]);
					break;

				case "level":
					textLevel.text = details[1];
					break;

				case "dialog":
					this.cachedAnimator.SetInteger("State",1);
					this.textDialogue.text = details[1];
					// The bubble is scheduled to close with an infinite delay under this object's
					// name, so it stays until a "duration" pair passes a time for the same name.
					InvokeController.Call(base.name,float.PositiveInfinity,()=>{
						this.cachedAnimator.SetInteger("State",0);
					},true);
					
					break;

					
				case "duration":
					float time = float.Parse(details[1]);
					InvokeController.ResetTime(base.name,time);
					break;
				}
			}
		}

		//慢慢变化的血条
		private void Update(){
			if(this.imageHealthFollow.fillAmount != this.imageHealth.fillAmount){
				// Moves at half the bar per second on scaled time, so a full change takes two
				// seconds and freezes when Time.timeScale is 0.
				this.imageHealthFollow.fillAmount = Mathf.MoveTowards(this.imageHealthFollow.fillAmount,this.imageHealth.fillAmount,Time.deltaTime * 0.5f);
			}
		}

				
	}
}
