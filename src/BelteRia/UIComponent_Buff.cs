/*
 * One buff icon with a countdown: FixedUpdate subtracts elapsed time and, once one second or less
 * remains, starts an endless yoyo fade of the icon's alpha, which ChangeTime cancels when a new
 * time above one second arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using Incoming.UIExtension;

using DG.Tweening;

namespace BelteRia
{
	public sealed class UIComponent_Buff : UIComponent
	{
		[SerializeField]
		private Image icon;

		private float time;
		private bool hasFlashed;
		private Tweener flashAnimation;

		public UIComponent_Buff()
		{
		}

		public void SetActive(bool _active)
		{
			// Hiding kills a running flash so it stops writing to the icon's colour.
			if (!_active && flashAnimation != null && flashAnimation.IsPlaying())
			{
				flashAnimation.Kill();
			}
			flashAnimation = null;

			gameObject.SetActive(_active);
		}

		public void ChangeIcon(string _name)
		{
			icon.sprite = AdvancedSpriteContainer.GetSprite(_name);
		}

		public void ChangeTime(float _time)
		{
			time = _time;

			if (time > 1 && hasFlashed)
			{
				if (flashAnimation != null)
				{
					if (flashAnimation.IsPlaying())
					{
						flashAnimation.Kill();
					}
					flashAnimation = null;
				}
				icon.color = new Color(1, 1, 1, 1);
				hasFlashed = false;
			}
		}

		private void FixedUpdate()
		{
			time -= Time.fixedDeltaTime;

			// hasFlashed stops the tween from restarting every physics step; e.g. after
			// ChangeTime(3) the flash starts about two seconds later.
			if (!hasFlashed && time <= 1)
			{
				hasFlashed = true;
				if(flashAnimation != null)
				{
					if(flashAnimation.IsPlaying())
					{
						flashAnimation.Kill();
					}
					flashAnimation = null;
				}
				icon.color = new Color(1, 1, 1, 1);
				flashAnimation = DOTween.ToAlpha(() => icon.color, x => icon.color = x, 0, 0.25f).SetLoops(-1, LoopType.Yoyo);
			}
		}
	}
}
