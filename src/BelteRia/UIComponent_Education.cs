/*
 * Shows tutorial hints that are driven by text commands. ReceiveThisCommand either hides the hint
 * UI on "end", or splits a ';'-separated command into a gesture kind, a hint text and optional
 * extras. HandleEducation then shows the matching text box and places it through MovePanel. For
 * direction gestures it starts a looping DOTween animation of the swipe slider; for touches it
 * shows a tap finger. The running tween is held in one field, so a new hint or disabling the
 * object kills the previous tween first. An "auto" extra stores a target rectangle that
 * MovePanelAuto uses to place the box beside that area.
 */
using DG.Tweening;
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;

namespace BelteRia{
	
	public sealed class UIComponent_Education : UIComponent{
		[SerializeField]private Slider slider;
		[SerializeField]private RectTransform sliderPanelTrans;
		[SerializeField]private RectTransform sliderFingerTrans;
		[SerializeField]private GameObject objSlider;
		[SerializeField]private GameObject objClickFinger;
		[SerializeField]private GameObject objTextMust;
		[SerializeField]private GameObject objTextSimple;
		[SerializeField]private GameObject objTextDialogue;
		[SerializeField]private Text textDiscMust;
		[SerializeField]private Text textDiscSimple;
		[SerializeField]private Text textDiscDialogue;
		[SerializeField]private Image iconDialogue;
		[SerializeField]private Canvas rootCanvas;
		/// <summary>
		/// Target area from the last "auto" option, in canvas units: x and y are its centre, z its
		/// width and w its height. It persists between commands and is only overwritten when a new
		/// "auto" option arrives.
		/// </summary>
		private Vector4 autoVector4 = Vector4.zero;

		/// <summary>
		/// The looping slider tween, or null when none has been started since the last kill.
		/// </summary>
		private Tweener des;

		private enum PanelPosition {
			Auto,Blow,Middle,Up
		}

		private void OnDestroy(){
			slider = null;
		}

		/// <summary>
		/// Stops the slider tween so it does not keep driving the slider while the hint is hidden.
		/// </summary>
		private void OnDisable(){
			if(this.des != null){
				if(this.des.IsPlaying()){
					this.des.Kill();
				}
				this.des = null;
			}
		}

		public override void ReceiveThisCommand(string _command){
			// On "end", the finger and slider are hidden only when the loaded level is named "1";
			// in any other level only the dialogue box is hidden.
			bool isFirstLevel = Application.loadedLevelName == "1" ? true : false;

			if(_command == "end"){
				if(isFirstLevel){
					objClickFinger.SetActive(false);
					objSlider.SetActive(false);
				}else{
					objTextDialogue.SetActive(false);
				}
				objTextMust.SetActive(false);
				objTextSimple.SetActive(false);
				base.gameObject.SetActive(false);
			}else{
				// Format is "kind;text;extra1;extra2...". For example, "right;Swipe;upside" gives
				// type Right, text "Swipe" and extras ["upside"]. Any command other than "end"
				// needs at least one ';' so that split[1] exists.
				string[] split = _command.Split(';');
				TouchInputType type;
				switch(split[0]){
				case "up":
					type = TouchInputType.Up;
					break;
				case "down":
					type = TouchInputType.Down;
					break;
				case "left":
					type = TouchInputType.Left;
					break;
				case "right":
					type = TouchInputType.Right;
					break;
				case "touch":
					type = TouchInputType.Touch;
					break;
				case "button":
					type = TouchInputType.Button;
					break;
				case "toggle":
					type = TouchInputType.Toggle;
					break;
				case "dialogue":
					type = TouchInputType.Dialogue;
					break;
				default:
					// Unknown kinds become None: the text is still shown, but no gesture animation
					// starts.
					type = TouchInputType.None;
					break;
				}
				
				gameObject.SetActive(true);

				// Everything after the text is handed on as extras, starting at index 2.
				if(split.Length > 2){
					string[] others = new string[split.Length - 2];
					for(int i = 0; i < others.Length; ++i){
						others[i] = split[i + 2];
					}
					HandleEducation(type,split[1],others);
				}else{
					HandleEducation(type,split[1]);
				}
			}
		}


		/// <summary>
		/// The params array is empty rather than null when no extras are passed. Text placement
		/// runs first, then any old tween is killed, then a new one may be created.
		/// </summary>
		private void HandleEducation(TouchInputType _type,string _text,params string[] _others){
			//_text为空时隐藏文本框，否则设置指定文本框状态与文本
			if(string.IsNullOrEmpty(_text)){
				objTextMust.SetActive(false);
				objTextSimple.SetActive(false);
				objTextDialogue.SetActive(false);
			}else{
				// Bottom placement is the default. When several position options are given, the
				// last recognised one wins.
				PanelPosition position = PanelPosition.Blow;
				RectTransform panelTrans = null;

				//位置信息解析
				if(_others != null && _others.Length > 0){
					for(int i = 0; i < _others.Length; ++i){
						if(_others[i] == "upside"){
							position = PanelPosition.Up;
						}else if(_others[i] == "middle"){
							position = PanelPosition.Middle;
						}else if(_others[i].Contains("auto")){
							position = PanelPosition.Auto;
							float scaleFactor = this.rootCanvas.scaleFactor;
							string[] data = _others[i].Split(',');
							// An "auto,x,y,w,h" option is given in screen pixels and is divided by
							// the canvas scale factor. For example, "auto,400,300,100,50" at scale
							// factor 2 stores (200,150,50,25).
							this.autoVector4 = new Vector4(float.Parse(data[1]) / scaleFactor,float.Parse(data[2]) / scaleFactor,float.Parse(data[3]) / scaleFactor,float.Parse(data[4]) / scaleFactor);
						}
					}
				}

				//文本框显示和文本修改
				if(_type == TouchInputType.Button){
					objTextMust.SetActive(true);
					textDiscMust.text = _text;
					panelTrans = objTextMust.GetComponent<RectTransform>();
				}else if(_type == TouchInputType.Dialogue){
					objTextDialogue.SetActive(true);
					textDiscDialogue.text = _text;
					// The first extra names the icon sprite. The dialogue box keeps a null
					// panelTrans, so MovePanel leaves its position unchanged.
					if(_others != null && _others.Length > 0){
						iconDialogue.sprite = AdvancedSpriteContainer.GetSprite(_others[0]);
					}
				}else{
					objTextSimple.SetActive(true);
					textDiscSimple.text = _text;
					panelTrans = objTextSimple.GetComponent<RectTransform>();
				}

				//描述文本框的放置位置
				MovePanel(position,panelTrans);
			}

			//上一动画停止
			if(this.des != null){
				// Only one tween may drive the slider at a time, so the previous one is stopped
				// before a new one is chosen below.
				if(this.des.IsPlaying()){
					this.des.Kill();
				}
				this.des = null;
			}

			//方向手势
			switch(_type){
			case TouchInputType.Right://start.....end->
				objSlider.SetActive(true);
				// The panel is rotated to face the swipe direction, and the finger gets the
				// negative angle modulo 360 (Down uses 270 and 90).
				sliderPanelTrans.localEulerAngles = new Vector3(0f,0f,0f);
				sliderFingerTrans.localEulerAngles = new Vector3(0f,0f,0f);				
				slider.value = 0f;
				// Animates the slider from its reset value 0 to 1 over one second, writing each
				// step through OnSliderValueChanged.
				this.des = DOTween.To(() => this.slider.value,new DG.Tweening.Core.DOSetter<float>(OnSliderValueChanged),1f,1f);
				break;
			case TouchInputType.Left://end.....start<-
				objSlider.SetActive(true);
				sliderPanelTrans.localEulerAngles = new Vector3(0f,0f,180f);
				sliderFingerTrans.localEulerAngles = new Vector3(0f,0f,-180f);
				slider.value = 0f;
				this.des = DOTween.To(() => this.slider.value,new DG.Tweening.Core.DOSetter<float>(OnSliderValueChanged),1f,1f);
				break;
			case TouchInputType.Up:
				objSlider.SetActive(true);
				sliderPanelTrans.localEulerAngles = new Vector3(0f,0f,90f);
				sliderFingerTrans.localEulerAngles = new Vector3(0f,0f,-90f);
				slider.value = 0f;
				this.des = DOTween.To(() => this.slider.value,new DG.Tweening.Core.DOSetter<float>(OnSliderValueChanged),1f,1f);
				break;
			case TouchInputType.Down:
				objSlider.SetActive(true);
				sliderPanelTrans.localEulerAngles = new Vector3(0f,0f,270f);
				sliderFingerTrans.localEulerAngles = new Vector3(0f,0f,90f);
				slider.value = 0f;
				this.des = DOTween.To(() => this.slider.value,new DG.Tweening.Core.DOSetter<float>(OnSliderValueChanged),1f,1f);
				break;
			case TouchInputType.Touch://点击屏幕
				objClickFinger.SetActive(true);
				break;
			}

			if(this.des != null){
				// Unscaled update keeps the animation running when Time.timeScale is 0. Loops of
				// -1 repeat forever, jumping back to 0 on each restart.
				this.des.SetUpdate(true);
				this.des.SetEase(Ease.InOutExpo);
				this.des.SetLoops(-1,LoopType.Restart);
			}
		}

		private void OnSliderValueChanged(float _value){
			this.slider.value = _value;
		}

		//移动文本框的显示位置
		private void MovePanel(PanelPosition _pos,RectTransform _trans){
			// A null transform (the dialogue case) leaves the box where it is.
			if(_trans != null){
				switch(_pos){
				case PanelPosition.Auto:
					MovePanelAuto(_trans);
					break;
				case PanelPosition.Blow:
					MovePanelToBlowside(_trans);
					break;
				case PanelPosition.Middle:
					MovePanelToMiddle(_trans);
					break;
				case PanelPosition.Up:
					MovePanelToUpperside(_trans);
					break;
				}
			}
		}

		/// <summary>
		/// Pads the box by 20 on each axis and measures the free space between the target's edges
		/// and the canvas edges. If the box fits on the left or the right, it goes on the side with
		/// more room and y is clamped into the canvas; otherwise it goes above or below and x is
		/// clamped. Example: canvas 1280x720, target (200,360,100,100), box 300x100 gives padded
		/// size 320x120, leftGap 150 and rightGap 1030, so x becomes 200+(100+320)/2=410 and y
		/// stays 360.
		/// </summary>
		private void MovePanelAuto(RectTransform trans){
			Vector2 position = new Vector2(this.autoVector4.x,this.autoVector4.y);
			Vector2 transSize = trans.sizeDelta + new Vector2(20f,20f);
			Vector2 screenSize = this.rootCanvas.GetComponent<RectTransform>().sizeDelta;
			
			float upGap = screenSize.y - (this.autoVector4.y + this.autoVector4.w * 0.5f);
			float downGap = this.autoVector4.y - this.autoVector4.w * 0.5f;
			float leftGap = this.autoVector4.x - this.autoVector4.z * 0.5f;
			float rightGap = screenSize.x - (this.autoVector4.x + this.autoVector4.z * 0.5f);

			if(transSize.x <= leftGap || transSize.x <= rightGap){
				if(leftGap <= rightGap){
					position.x += (this.autoVector4.z + transSize.x) * 0.5f;
				}else{
					position.x -= (this.autoVector4.z + transSize.x) * 0.5f;
				}

				if(position.y + transSize.y * 0.5f > screenSize.y){
					position.y = screenSize.y - transSize.y * 0.5f;
				}else if(position.y - transSize.y * 0.5f < 0){
					position.y = transSize.y * 0.5f;
				}

				trans.anchoredPosition = position;
			}else{
				// The box moves above only when there is more room above and the space below is
				// smaller than the box height; otherwise it goes below, even into tight space.
				if(upGap > downGap && downGap < transSize.y){
					position.y += (this.autoVector4.w + transSize.y) * 0.5f;
				}else{
					position.y -= (this.autoVector4.w + transSize.y) * 0.5f;
				}

				if(position.x + transSize.x * 0.5f > screenSize.x){
					position.x = screenSize.x - transSize.x * 0.5f;
				}else if(position.x - transSize.x * 0.5f < 0){
					position.x = transSize.x * 0.5f;
				}

				trans.anchoredPosition = position;
			}
		}

		
		private void MovePanelToMiddle(RectTransform trans){
			Vector2 size = this.rootCanvas.GetComponent<RectTransform>().sizeDelta * 0.5f;
			trans.anchoredPosition = size;
		}
		
		private void MovePanelToUpperside(RectTransform trans){
			Vector2 size = this.rootCanvas.GetComponent<RectTransform>().sizeDelta * 0.5f;
			// Horizontally centred, 135 units below the top of the canvas.
			size.y = size.y * 2f - 135f;
			trans.anchoredPosition = size;
		}
		
		private void MovePanelToBlowside(RectTransform trans){
			Vector2 size = this.rootCanvas.GetComponent<RectTransform>().sizeDelta * 0.5f;
			// Horizontally centred, at a fixed height of 115 from the bottom.
			size.y = 115f;
			trans.anchoredPosition = size;
		}
	}
}
