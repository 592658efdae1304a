// Stand-in for DOTween's Tweener (DG.Tweening): a tween that moves a value from where it is when it starts to its
// end over a duration on the simulated clock, with ease, loops and a completion callback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InOutSine }

    public enum LoopType { Restart, Yoyo }

    public sealed class Tweener
    {
        private readonly UnityEngine.Object _target;
        private readonly float _duration;
        private readonly Func<Action<float>> _begin; // captures the start value, gives the setter for a 0..1 progress
        private Action<float> _apply;
        private Ease _ease = Ease.OutQuad; // DOTween's default ease
        private int _loops = 1;
        private LoopType _loopType;
        private TweenCallback _onComplete;
        private float _elapsed;
        private bool _killed;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            _target = target;
            _duration = duration;
            _begin = begin;
            DOTweenRunner.Add(this);
        }

        public Tweener SetEase(Ease ease) { _ease = ease; return this; }

        // loops -1: for ever.
        public Tweener SetLoops(int loops, LoopType loopType) { _loops = loops; _loopType = loopType; return this; }

        public Tweener OnComplete(TweenCallback action) { _onComplete = action; return this; }

        /// <summary>
        /// Takes no complete flag, unlike DOTween's Kill(bool): it never jumps to the end or calls
        /// OnComplete.
        /// </summary>
        public void Kill() { _killed = true; }

        // Moves the tween on; false once it is over (finished, killed, or its target destroyed).
        internal bool Step(float deltaTime)
        {
            if (_killed || !_target) return false;
            if (_apply == null) _apply = _begin();
            _elapsed += deltaTime;
            int loop = _duration > 0f ? (int)(_elapsed / _duration) : _loops;
            bool done = _loops >= 0 && loop >= _loops;
            float t = done ? 1f : (_elapsed - loop * _duration) / _duration;
            if (_loopType == LoopType.Yoyo && (done ? _loops - 1 : loop) % 2 == 1) t = 1f - t;
            _apply(Evaluate(t));
            if (!done) return true;
            if (_onComplete != null) _onComplete();
            return false;
        }

        private float Evaluate(float t)
        {
            switch (_ease)
            {
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutSine: return -(float)(Math.Cos(Math.PI * t) - 1) / 2f;
                default: return t;
            }
        }
    }

    // The hidden object whose Update, called by the engine's frame loop, moves every running tween.
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private static DOTweenRunner s_Instance;
        private static readonly List<Tweener> s_Tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (!s_Instance)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<DOTweenRunner>();
            }
            s_Tweens.Add(tween);
        }

        private void Update()
        {
            foreach (var tween in s_Tweens.ToArray())
                if (!tween.Step(Time.deltaTime)) s_Tweens.Remove(tween);
        }
    }
}
