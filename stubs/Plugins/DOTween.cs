// Stands in for DOTween (DG.Tweening): float, alpha, move, scale and fade tweens run on the player's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Lives on the hidden "[DOTween]" object and advances every tween once a frame.
    /// </summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    /// <summary>
    /// Only five eases exist here, while DOTween has many more, so any other Ease name does not
    /// compile against this stub.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InExpo,
        InOutExpo,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public static class DOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();
        private static DOTweenComponent component;

        /// <summary>
        /// The hidden object is lost only when the player starts afresh; the old tweens go with it.
        /// </summary>
        public static void Init()
        {
            if (component == null)
            {
                tweens.Clear();
                GameObject obj = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(obj);
                component = obj.AddComponent<DOTweenComponent>();
            }
        }

        public static Tweener To(DOGetter<float> _getter, DOSetter<float> _setter, float _endValue, float _duration)
        {
            return Add(null, _duration, () =>
            {
                float start = _getter();
                return p => _setter(start + (_endValue - start) * p);
            });
        }

        public static Tweener ToAlpha(DOGetter<Color> _getter, DOSetter<Color> _setter, float _endValue, float _duration)
        {
            return Add(null, _duration, () =>
            {
                float start = _getter().a;
                return p =>
                {
                    Color color = _getter();
                    color.a = start + (_endValue - start) * p;
                    _setter(color);
                };
            });
        }

        internal static Tweener Add(Object _target, float _duration, Func<Action<float>> _startup)
        {
            Init();
            Tweener tween = new Tweener(_target, _duration, _startup);
            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Tweens made during this update start on the next one. As in DOTween's safe mode, an
        /// error in a tween's setter or callback kills that tween with a warning.
        /// </summary>
        internal static void Update(float _deltaTime, float _unscaledDeltaTime)
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                try
                {
                    tween.Advance(_deltaTime, _unscaledDeltaTime);
                }
                catch (Exception e)
                {
                    tween.Kill();
                    Debug.LogWarning("DOTween: a tween was killed by an error > " + e);
                }
            }
            tweens.RemoveAll(t => !t.IsPlaying());
        }
    }

    public class Tweener
    {
        private readonly Object target;
        private readonly float duration;
        private readonly Func<Action<float>> startup;
        private Action<float> apply;
        private Ease ease = Ease.OutQuad;
        private int loops = 1;
        private LoopType loopType;
        private float delay;
        private float elapsed;
        private bool isIndependentUpdate;
        private TweenCallback onComplete;
        private TweenCallback onKill;
        private bool active = true;

        internal Tweener(Object _target, float _duration, Func<Action<float>> _startup)
        {
            target = _target;
            duration = _duration;
            startup = _startup;
        }

        public Tweener SetEase(Ease _ease)
        {
            ease = _ease;
            return this;
        }

        public Tweener SetDelay(float _delay)
        {
            delay = _delay;
            return this;
        }

        /// <summary>
        /// -1 loops forever; such a tween never completes.
        /// </summary>
        public Tweener SetLoops(int _loops, LoopType _loopType)
        {
            loops = _loops == 0 ? 1 : _loops;
            loopType = _loopType;
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            this.isIndependentUpdate = isIndependentUpdate;
            return this;
        }

        public Tweener OnComplete(TweenCallback _action)
        {
            onComplete = _action;
            return this;
        }

        /// <summary>
        /// Runs when the tween is killed or completes, as DOTween's auto-kill does.
        /// </summary>
        public Tweener OnKill(TweenCallback _action)
        {
            onKill = _action;
            return this;
        }

        public bool IsPlaying()
        {
            return active;
        }

        public void Kill(bool _complete = false)
        {
            if (active && _complete && loops > 0)
            {
                Goto(duration * loops);
            }
            if (active)
            {
                active = false;
                if (onKill != null)
                {
                    onKill();
                }
            }
        }

        internal void Advance(float _deltaTime, float _unscaledDeltaTime)
        {
            if (!active)
            {
                return;
            }
            if ((object)target != null && target == null)
            {
                active = false;
                return;
            }
            float delta = isIndependentUpdate ? _unscaledDeltaTime : _deltaTime;
            if (delay > 0)
            {
                delay -= delta;
                if (delay > 0)
                {
                    return;
                }
                delta = -delay;
                delay = 0;
            }
            Goto(elapsed + delta);
        }

        /// <summary>
        /// The start value is read on the first step, after the delay, as DOTween does.
        /// </summary>
        private void Goto(float _time)
        {
            if (apply == null)
            {
                apply = startup();
            }
            elapsed = _time;
            bool complete = loops > 0 && elapsed >= duration * loops;
            int loop = complete ? loops - 1 : (duration > 0 ? (int)(elapsed / duration) : 0);
            float t = complete || duration <= 0 ? 1 : elapsed / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1 - t;
            }
            apply(Evaluate(ease, t));
            if (complete)
            {
                active = false;
                if (onComplete != null)
                {
                    onComplete();
                }
                if (onKill != null)
                {
                    onKill();
                }
            }
        }

        private static float Evaluate(Ease _ease, float _t)
        {
            switch (_ease)
            {
                case Ease.Linear:
                    return _t;
                case Ease.InExpo:
                    return _t == 0 ? 0 : Mathf.Pow(2, 10 * (_t - 1));
                case Ease.InOutExpo:
                    if (_t == 0 || _t == 1)
                    {
                        return _t;
                    }
                    if (_t < 0.5f)
                    {
                        return 0.5f * Mathf.Pow(2, 10 * (_t * 2 - 1));
                    }
                    return 0.5f * (2 - Mathf.Pow(2, -10 * (_t * 2 - 1)));
                case Ease.OutBounce:
                    if (_t < 1 / 2.75f)
                    {
                        return 7.5625f * _t * _t;
                    }
                    if (_t < 2 / 2.75f)
                    {
                        _t -= 1.5f / 2.75f;
                        return 7.5625f * _t * _t + 0.75f;
                    }
                    if (_t < 2.5f / 2.75f)
                    {
                        _t -= 2.25f / 2.75f;
                        return 7.5625f * _t * _t + 0.9375f;
                    }
                    _t -= 2.625f / 2.75f;
                    return 7.5625f * _t * _t + 0.984375f;
                default:
                    // OutQuad, DOTween's default ease.
                    return -_t * (_t - 2);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform _target, Vector3 _endValue, float _duration)
        {
            return DOTween.Add(_target, _duration, () =>
            {
                Vector3 start = _target.position;
                return p => _target.position = start + (_endValue - start) * p;
            });
        }

        public static Tweener DOMoveY(this Transform _target, float _endValue, float _duration)
        {
            return DOTween.Add(_target, _duration, () =>
            {
                float start = _target.position.y;
                return p =>
                {
                    Vector3 position = _target.position;
                    position.y = start + (_endValue - start) * p;
                    _target.position = position;
                };
            });
        }

        public static Tweener DOScale(this Transform _target, float _endValue, float _duration)
        {
            return DOTween.Add(_target, _duration, () =>
            {
                Vector3 start = _target.localScale;
                Vector3 end = new Vector3(_endValue, _endValue, _endValue);
                return p => _target.localScale = start + (end - start) * p;
            });
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Text _target, float _endValue, float _duration)
        {
            return DOTween.Add(_target, _duration, () =>
            {
                float start = _target.color.a;
                return p =>
                {
                    Color color = _target.color;
                    color.a = start + (_endValue - start) * p;
                    _target.color = color;
                };
            });
        }
    }
}
