/*
 * Draws a health bar that follows a world Transform: ReceiveSpecialCommand sets red and yellow
 * values and starts tracking, Update projects the target onto parentRect each frame and drains
 * yellow toward red, and a callback passed to InvokeController hides the bar and drops the target.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BelteRia
{
	public sealed class UIComponent_BloodLine : Incoming.UIExtension.UIComponent
	{
		[SerializeField]
		private Slider sliderRed;
		[SerializeField]
		private Slider sliderYellow;
		[SerializeField]
		private GameObject cachedSliderObject;
		[SerializeField]
		private RectTransform parentRect;

		private Transform targetTransform;
		[SerializeField]
		private Transform cachedTransform;

		private float moveSpeed;
		private float yOffset;

		public UIComponent_BloodLine()
		{
		}

		private void Update()
		{
			if (targetTransform != null)
			{
				Vector3 _pos = targetTransform.position;
				// Raises the anchor point by yOffset in world units before projecting, so the bar
				// sits above the target.
				_pos.y += yOffset;

				RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRect, Camera.main.WorldToScreenPoint(_pos), Camera.main, out _pos);
				cachedTransform.position = _pos;

				sliderYellow.value = Mathf.MoveTowards(sliderYellow.value, sliderRed.value, moveSpeed * Time.deltaTime);
			}
		}

		private void OnDestroy()
		{
			sliderRed = null;
			sliderYellow = null;
		}

		public override void ReceiveSpecialCommand(string _command, object _obj)
		{
			if (_obj is Transform)
			{
				targetTransform = _obj as Transform;

				string[] splitedCommand = _command.Split('_');

				cachedSliderObject.SetActive(true);

				float yellowValue = float.Parse(splitedCommand[0]);
				float redValue = float.Parse(splitedCommand[1]);
				yOffset = float.Parse(splitedCommand[2]);

				sliderRed.value = redValue;
				sliderYellow.value = yellowValue;
				// Speed is chosen so yellow reaches red in 0.4 seconds; e.g. "1_0.6_2" gives 1 per
				// second, so yellow moves from 1 to 0.6 over 0.4 s.
				moveSpeed = (yellowValue - redValue) / 0.4f;

				InvokeController.Call("HideBloodLine", 0.5f, () =>
				{
					cachedSliderObject.SetActive(false);
					targetTransform = null;
				}, false);
			}
			else
			{
				Debug.LogError("Require type : Transform");
			}
		}
	}
}
