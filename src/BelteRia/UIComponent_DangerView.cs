/*
 * Shows and hides a warning panel by animating a _Height float on the top image's material with
 * DOTween, while a second tween drives a screen grayscale effect. Show animates the height from
 * 1.5 down to 0.7 and then loops it between 0.7 and 1. Hide animates it back to 1.5 and
 * deactivates the panel when done. isHiding and the two stored tweeners let a show interrupt a
 * hide and keep either one from starting twice. Other commands set the color, the text and whether
 * grayscale is applied.
 */
using Incoming.UIExtension;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Incoming.PostEffect;

namespace BelteRia
{
    public class UIComponent_DangerView : UIComponent
    {
        [SerializeField]
        private Image topImg;
        [SerializeField]
        private Image buttonImg;
        [SerializeField]
        private Text text;
        [SerializeField]
        private GameObject totalPanel;
        [SerializeField]
        private float appearAnimationDuration;
        [SerializeField]
        private float loopAnimationDuration;

        /// <summary>
        /// Cached by Init from topImg along with the _Height property id; Init does this only while
        /// the material is still null.
        /// </summary>
        private Material cachedMaterial;
        private int hash_Height;
        private Tweener tweener;
        private Tweener effectTweener;
        /// <summary>
        /// Runs from 0 to 1 while appearing and back to 0 while hiding. The grayscale amount is
        /// half of it, so it reaches at most 0.5.
        /// </summary>
        private float effectValue;
        private bool isHiding = false;
        [SerializeField]
        private bool ignoreGrayscale;

        private void Init()
        {
            if (this.cachedMaterial == null)
            {
                this.cachedMaterial = this.topImg.material;
                this.hash_Height = Shader.PropertyToID("_Height");
            }
        }

        private void Show()
        {
            // Proceeds when the panel is hidden or still fading out; a show while it is fully
            // shown does nothing.
            if (!this.totalPanel.activeSelf || this.isHiding)
            {
                this.isHiding = false;
                if (this.tweener != null)
                {
                    if (this.tweener.IsPlaying())
                    {
                        this.tweener.Kill();
                    }
                    this.tweener = null;
                }
                if (this.effectTweener != null)
                {
                    if (this.effectTweener.IsPlaying())
                    {
                        this.effectTweener.Kill();
                    }
                    this.effectTweener = null;
                }

                this.totalPanel.SetActive(true);
                this.Init();
                // Height is reset to 1.5 before each show, so a show that interrupts a hide starts
                // from the hidden value rather than midway.
                this.cachedMaterial.SetFloat(this.hash_Height, 1.5f);

                this.tweener = DOTween.To(() =>
                {
                    return this.cachedMaterial.GetFloat(this.hash_Height);
                }, (float x) =>
                {
                    this.cachedMaterial.SetFloat(this.hash_Height, x);
                }, 0.7f, this.appearAnimationDuration).SetEase(Ease.Linear).OnComplete(() =>
                {
                    // After the linear appear tween ends, the stored tweener is replaced by an
                    // endless yoyo between 0.7 and 1, so Hide and OnDisable can kill the loop
                    // through the same field.
                    this.tweener = DOTween.To(() =>
                    {
                        return this.cachedMaterial.GetFloat(this.hash_Height);
                    }, (float x) =>
                    {
                        this.cachedMaterial.SetFloat(this.hash_Height, x);
                    }, 1, this.loopAnimationDuration).SetLoops(-1, LoopType.Yoyo);
                });

                this.effectValue = 0.0f;
                this.effectTweener = DOTween.To(() =>
                {
                    return this.effectValue;
                }, (float _value) =>
                {
                    this.effectValue = _value;
                    if (!this.ignoreGrayscale)
                    {
                        MobileGrayScale.ChangeGrayScale(this.effectValue * 0.5f);
                    }
                }, 1.0f, this.appearAnimationDuration);
            }

        }

        private void Hide(bool _changeGrayscale = true)
        {
            if (this.totalPanel.activeSelf && !this.isHiding)
            {
                this.isHiding = true;
                // The guard above only passes while the panel is active, but the tweener may have
                // been cleared by OnDisable while the panel stayed active.
                if (this.tweener != null && this.tweener.IsPlaying())
                {
                    this.tweener.Kill();
                }
                if (this.effectTweener != null && this.effectTweener.IsPlaying())
                {
                    this.effectTweener.Kill();
                }

                // Starts from the material's current height, so hiding partway through the appear
                // animation reverses from where it is.
                this.tweener = DOTween.To(() =>
                {
                    return this.cachedMaterial.GetFloat(this.hash_Height);
                }, (float x) =>
                {
                    this.cachedMaterial.SetFloat(this.hash_Height, x);
                }, 1.5f, this.appearAnimationDuration).OnComplete(() =>
                {
                    this.totalPanel.SetActive(false);
                    this.tweener = null;
                    this.isHiding = false;
                });

                // The effect also reverses from its current value. With _changeGrayscale false the
                // effect value still animates, but the screen grayscale is left as it is.
                this.effectTweener = DOTween.To(() =>
                {
                    return this.effectValue;
                }, (float _value) =>
                {
                    this.effectValue = _value;
                    if (_changeGrayscale && !this.ignoreGrayscale)
                    {
                        MobileGrayScale.ChangeGrayScale(this.effectValue * 0.5f);
                    }
                }, 0.0f, this.appearAnimationDuration).OnComplete(() =>
                {
                    // Grayscale is set to exactly 0 at the end, independent of the last tween
                    // step.
                    if (_changeGrayscale && !this.ignoreGrayscale)
                    {
                        MobileGrayScale.ChangeGrayScale(0);
                    }
                });
            }
        }

        /// <summary>
        /// Kills and clears both tweeners so no tween keeps writing to the material or the
        /// grayscale while the component is disabled.
        /// </summary>
        void OnDisable()
        {
            if (this.tweener != null)
            {
                if (this.tweener.IsPlaying())
                {
                    this.tweener.Kill();
                }
                this.tweener = null;
            }
            if (this.effectTweener != null)
            {
                if (this.effectTweener.IsPlaying())
                {
                    this.effectTweener.Kill();
                }                
                this.effectTweener = null;
            }
        }

        public override void ReceiveThisCommand(string _command)
        {
            if (_command == "show")
            {
                this.Show();
            }
            else if (_command == "hide")
            {
                this.Hide();
            }
            else if (_command == "hidewithoutgrayscale")
            {
                this.Hide(false);
            }
            else
            {
                // Any command other than the three keywords is parsed as semicolon-separated
                // key:value pairs.
                var commands = _command.Split(';');
                for (int i = 0; i < commands.Length; i++)
                {
                    var cs = commands[i].Split(':');
                    switch (cs[0])
                    {
                        case "color":
                            Color color;
                            // The value is hex without a leading '#', for example FF0000 for red,
                            // and the same color is applied to both images and the text.
                            bool b = ColorUtility.TryParseHtmlString("#" + cs[1], out color);
                            if (!b)
                            {
                                Debug.LogWarning("给的颜色不对");
                            }
                            this.topImg.color = color;
                            this.buttonImg.color = color;
                            this.text.color = color;
                            break;
                        case "ignoregrayscale":
                            bool _b = bool.Parse(cs[1]);
                            this.ignoreGrayscale = _b;
                            break;
                        case "text":
                            // The text is wrapped in dashes, so text:ALERT shows "- ALERT -".
                            this.text.text = "- " + cs[1] + " -";
                            break;
                    }
                }
            }
        }
    }
}
