/*
 * Shows pooled alert markers over world positions: Awake takes five tags from the pool and parents
 * them under parentRect, each command places one tag at a projected position and re-enables it,
 * and OnDisable disposes the pool.
 */
using UnityEngine;

namespace BelteRia
{
	public sealed class UIComponent_AlertTag : Incoming.UIExtension.UIComponent
	{
		[SerializeField]
		private GameObject alertParticle;
		[SerializeField]
		private RectTransform parentRect;

		private Incoming.Script.GameObjectPool<RectTransform> tags;

		public UIComponent_AlertTag()
		{
		}
		
		private void Awake()
		{
			tags = new Incoming.Script.GameObjectPool<RectTransform>(alertParticle, 5);

			RectTransform _rect;
			for (int i = 0; i < 5; ++i)
			{
				tags.GetObject(out _rect);
				_rect.SetParent(parentRect, false);
			}
		}

		private void OnDisable()
		{
			tags.ClearAndDispose();
		}

		public override void ReceiveThisCommand(string _command)
		{
			string[]	spl		= _command.Split('_');
			Vector3		pos		= new Vector3(float.Parse(spl[0]), float.Parse(spl[1]), float.Parse(spl[2]));
			RectTransform rect;

			// Projects the world point to screen space and back onto parentRect's plane; e.g. the
			// command "1.5_0_-2" gives the world point (1.5, 0, -2), which maps to the canvas spot
			// drawn over it.
			RectTransformUtility.ScreenPointToWorldPointInRectangle(parentRect, Camera.main.WorldToScreenPoint(pos), Camera.main, out pos);

			GameObject obj = tags.GetObject(out rect);
			rect.position = pos;
			
			if(obj.activeSelf)
			{
				obj.SetActive(false);
			}
			
			obj.SetActive(true);
		}

	}
}
