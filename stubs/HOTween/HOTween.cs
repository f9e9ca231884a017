// Stand-in for the HOTween tweening library: tweens move a named field or property over time on the engine's player loop.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Linear, then each family in this order with In, Out and InOut: Ease.Evaluate relies on it.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseInSine, EaseOutSine, EaseInOutSine,
		EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseInCubic, EaseOutCubic, EaseInOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart,
		EaseInQuint, EaseOutQuint, EaseInOutQuint,
		EaseInExpo, EaseOutExpo, EaseInOutExpo,
		EaseInCirc, EaseOutCirc, EaseInOutCirc,
		EaseInElastic, EaseOutElastic, EaseInOutElastic,
		EaseInBack, EaseOutBack, EaseInOutBack,
		EaseInBounce, EaseOutBounce, EaseInOutBounce
	}

	/// <summary>
	/// Restart plays each loop from the start, Yoyo plays every other loop backwards, Incremental
	/// starts each loop where the previous one ended.
	/// </summary>
	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental
	}

	/// <summary>
	/// Runs the playing tweens and sequences from a hidden behaviour, made on first use and kept
	/// across level loads.
	/// </summary>
	public static class HOTween
	{
		private static readonly List<TweenComponent> Playing = new List<TweenComponent>();
		private static GameObject _runner;

		/// <summary>
		/// Starts tweening the properties that parms names on target, from their value when the
		/// tween starts (after its delay) to the given values, over duration seconds.
		/// </summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			var tweener = new Tweener(target, duration, parms);
			Add(tweener);
			return tweener;
		}

		/// <summary>
		/// Stops the playing tweens of target without completing them; returns how many.
		/// </summary>
		public static int Kill(object target)
		{
			var count = 0;
			foreach (var c in Playing.ToArray())
			{
				var tweener = c as Tweener;
				if (tweener != null && ReferenceEquals(tweener.Target, target))
				{
					tweener.Kill();
					count++;
				}
			}
			return count;
		}

		internal static void Add(TweenComponent component)
		{
			if (_runner == null)
			{
				// A new runner means a new scene world: tweens of the old one are dropped.
				Playing.Clear();
				_runner = new GameObject("HOTween");
				_runner.AddComponent<HOTweenRunner>();
				UnityEngine.Object.DontDestroyOnLoad(_runner);
			}
			if (!Playing.Contains(component)) Playing.Add(component);
		}

		internal static void Remove(TweenComponent component)
		{
			Playing.Remove(component);
		}

		internal static void Update(float deltaTime)
		{
			foreach (var c in Playing.ToArray())
			{
				if (c.IsKilled || c.IsPaused) continue;
				try
				{
					c.Elapsed += deltaTime;
					c.Goto(c.Elapsed);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				if (c.IsComplete || c.IsKilled) Playing.Remove(c);
			}
		}
	}

	/// <summary>
	/// The hidden behaviour that advances the tweens each frame.
	/// </summary>
	internal class HOTweenRunner : MonoBehaviour
	{
		private void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// What tweens and sequences share: play state and the time-driven position.
	/// </summary>
	public abstract class TweenComponent
	{
		/// <summary>
		/// Slack for the sum of frame times, so that 50 frames of 0.02 s make a whole second.
		/// </summary>
		internal const float EPSILON = 1e-4f;

		internal float Elapsed;
		internal bool IsKilled;
		internal bool IsPaused;
		internal bool IsInSequence;
		internal bool IsComplete;

		/// <summary>
		/// Length including delay and all loops; infinite when looping forever.
		/// </summary>
		internal abstract float FullDuration { get; }

		/// <summary>
		/// Places the component at time t from its start, firing the callbacks passed on the way.
		/// </summary>
		internal abstract void Goto(float t);

		/// <summary>
		/// Clears the callbacks-fired state so that a restarted loop of a sequence runs them again.
		/// </summary>
		internal abstract void Rewind();

		public void Play()
		{
			IsPaused = false;
			if (!IsKilled && !IsInSequence && !IsComplete) HOTween.Add(this);
		}

		public void Kill()
		{
			IsKilled = true;
			HOTween.Remove(this);
		}
	}

	public class Tweener : TweenComponent
	{
		private readonly List<TweenProp> _props = new List<TweenProp>();
		private readonly float _duration;
		private readonly float _delay;
		private readonly int _loops;
		private readonly LoopType _loopType;
		private readonly EaseType _ease;
		private readonly TweenDelegate.TweenCallback _onComplete;
		private bool _started;
		private bool _completeFired;

		internal readonly object Target;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			Target = target;
			_duration = Mathf.Max(0f, duration);
			_delay = parms.DelayTime;
			_loops = parms.LoopCount;
			_loopType = parms.Loop;
			_ease = parms.EaseKind;
			_onComplete = parms.CompleteCallback;
			foreach (var p in parms.Props)
			{
				var prop = TweenProp.Create(target, p.Name, p.Value, p.Relative);
				if (prop != null) _props.Add(prop);
			}
		}

		internal override float FullDuration
		{
			get { return _loops < 0 ? float.PositiveInfinity : _delay + _duration * Math.Max(1, _loops); }
		}

		private bool TargetGone
		{
			get
			{
				var obj = Target as UnityEngine.Object;
				return ReferenceEquals(Target, null) || (!ReferenceEquals(obj, null) && obj == null);
			}
		}

		internal override void Goto(float t)
		{
			if (TargetGone)
			{
				IsKilled = true;
				return;
			}
			if (t < _delay - EPSILON) return;
			if (!_started)
			{
				_started = true;
				foreach (var p in _props) p.Begin();
			}
			var time = Mathf.Max(0f, t - _delay);
			var loops = Math.Max(1, _loops);
			int loop;
			float fraction;
			var done = _loops >= 0 && time >= _duration * loops - EPSILON;
			if (done)
			{
				loop = loops - 1;
				fraction = 1f;
			}
			else
			{
				loop = _duration > 0f ? (int)(time / _duration) : 0;
				fraction = _duration > 0f ? (time - loop * _duration) / _duration : 1f;
			}
			if (_loopType == LoopType.Yoyo && loop % 2 == 1) fraction = 1f - fraction;
			var eased = Ease.Evaluate(_ease, fraction);
			foreach (var p in _props) p.Apply(eased, _loopType == LoopType.Incremental ? loop : 0);
			if (done && !_completeFired)
			{
				_completeFired = true;
				IsComplete = true;
				if (_onComplete != null) _onComplete();
			}
		}

		internal override void Rewind()
		{
			_completeFired = false;
			IsComplete = false;
		}
	}

	/// <summary>
	/// Tweens and callbacks placed on a timeline; it plays once Play is called.
	/// </summary>
	public class Sequence : TweenComponent
	{
		private readonly List<KeyValuePair<float, TweenComponent>> _items = new List<KeyValuePair<float, TweenComponent>>();
		private readonly int _loops = 1;
		private readonly LoopType _loopType;
		private float _duration;
		private int _loop;

		public Sequence()
		{
			IsPaused = true;
		}

		public Sequence(SequenceParms parms) : this()
		{
			_loops = parms.LoopCount;
			_loopType = parms.Loop;
		}

		/// <summary>
		/// Places the tween at time (seconds from the sequence's start); it no longer plays alone.
		/// </summary>
		public void Insert(float time, TweenComponent component)
		{
			HOTween.Remove(component);
			component.IsInSequence = true;
			component.IsPaused = false;
			_items.Add(new KeyValuePair<float, TweenComponent>(time, component));
			_duration = Mathf.Max(_duration, time + component.FullDuration);
		}

		public void Append(TweenComponent component)
		{
			Insert(_duration, component);
		}

		public void AppendInterval(float duration)
		{
			_duration += duration;
		}

		internal override float FullDuration
		{
			get { return _loops < 0 ? float.PositiveInfinity : _duration * Math.Max(1, _loops); }
		}

		internal override void Goto(float t)
		{
			var loops = Math.Max(1, _loops);
			var done = _loops >= 0 && t >= _duration * loops - EPSILON;
			var loop = done ? loops - 1 : _duration > 0f ? (int)(t / _duration) : 0;
			var local = done ? _duration : t - loop * _duration;
			if (loop != _loop)
			{
				_loop = loop;
				foreach (var item in _items) item.Value.Rewind();
			}
			if (_loopType == LoopType.Yoyo && loop % 2 == 1) local = _duration - local;
			foreach (var item in _items.ToArray())
				if (!item.Value.IsKilled && local >= item.Key - EPSILON)
					item.Value.Goto(Mathf.Max(0f, local - item.Key));
			if (done) IsComplete = true;
		}

		internal override void Rewind()
		{
			foreach (var item in _items) item.Value.Rewind();
			IsComplete = false;
		}
	}

	/// <summary>
	/// The settings of one tween, chained.
	/// </summary>
	public class TweenParms
	{
		internal struct PropSpec
		{
			public string Name;
			public object Value;
			public bool Relative;
		}

		internal readonly List<PropSpec> Props = new List<PropSpec>();
		internal EaseType EaseKind = EaseType.EaseOutQuad;
		internal float DelayTime;
		internal int LoopCount = 1;
		internal LoopType Loop;
		internal TweenDelegate.TweenCallback CompleteCallback;

		public TweenParms Prop(string propName, object endVal)
		{
			return Prop(propName, endVal, false);
		}

		/// <summary>
		/// With isRelative, endVal is added to the value the property has when the tween starts.
		/// </summary>
		public TweenParms Prop(string propName, object endVal, bool isRelative)
		{
			Props.Add(new PropSpec { Name = propName, Value = endVal, Relative = isRelative });
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			EaseKind = easeType;
			return this;
		}

		public TweenParms Delay(float delay)
		{
			DelayTime = delay;
			return this;
		}

		/// <summary>
		/// -1 loops forever.
		/// </summary>
		public TweenParms Loops(int loops, LoopType loopType)
		{
			LoopCount = loops;
			Loop = loopType;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			CompleteCallback = callback;
			return this;
		}
	}

	public class SequenceParms
	{
		internal int LoopCount = 1;
		internal LoopType Loop;

		/// <summary>
		/// -1 loops forever.
		/// </summary>
		public SequenceParms Loops(int loops, LoopType loopType)
		{
			LoopCount = loops;
			Loop = loopType;
			return this;
		}
	}
}

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}
