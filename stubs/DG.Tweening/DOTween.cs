// Stand-in for DOTween (DG.Tweening) core: tweens and sequences advanced on the host's clock by a hidden "[DOTween]" object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease
	{
		Unset,
		Linear
	}

	public enum RotateMode
	{
		FastBeyond360
	}

	public abstract class Tween
	{
		public TweenCallback onComplete;

		internal bool active = true;
		internal bool startupDone;
		internal int loops = 1;
		internal int completedLoops;
		internal float position;

		internal abstract float Duration { get; }

		// Captures start values; false when the target is gone.
		internal abstract bool Startup();

		// Puts the tween at time t (0..Duration) of one loop; false when the target is gone.
		internal abstract bool ApplyAt(float t, bool withCallbacks);

		internal abstract void Rewind();

		// One update of a playing (not nested) tween.
		internal void Advance(float dt)
		{
			if (!startupDone) {
				startupDone = true;
				if (!Startup()) { DOTween.Remove(this); return; }
			}
			position += dt;
			while (active) {
				if (!ApplyAt(Math.Min(position, Duration), true)) { DOTween.Remove(this); return; }
				if (!active || position < Duration) return;
				completedLoops++;
				if (loops >= 0 && completedLoops >= loops) {
					DOTween.Remove(this);
					DOTween.Invoke(onComplete);
					return;
				}
				if (Duration <= 0f) return;
				position -= Duration;
				Rewind();
			}
		}

		internal void Complete()
		{
			if (!startupDone) {
				startupDone = true;
				if (!Startup()) { DOTween.Remove(this); return; }
			}
			ApplyAt(Duration, false);
			DOTween.Remove(this);
			DOTween.Invoke(onComplete);
		}
	}

	public abstract class Tweener : Tween
	{
	}

	// A tween of one property: setup reads the start value and returns what sets the value for an eased 0..1.
	internal sealed class PropertyTweener : Tweener
	{
		internal readonly UnityEngine.Object target;
		readonly bool hasTarget;
		readonly float duration;
		readonly Func<Action<float>> setup;
		Action<float> apply;
		internal Ease ease;

		internal PropertyTweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
		{
			this.target = target;
			hasTarget = !ReferenceEquals(target, null);
			this.duration = duration;
			this.setup = setup;
		}

		internal override float Duration { get { return duration; } }

		internal override bool Startup()
		{
			if (hasTarget && target == null) return false;
			apply = setup();
			return true;
		}

		internal override bool ApplyAt(float t, bool withCallbacks)
		{
			if (hasTarget && target == null) return false;
			float p = duration > 0f ? t / duration : 1f;
			apply(ease == Ease.Linear ? p : p * (2f - p)); // any other ease is DOTween's default, OutQuad
			return true;
		}

		internal override void Rewind()
		{
			ApplyAt(0f, false);
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool done;
			public bool removed;
		}

		readonly List<Item> items = new List<Item>();
		float duration;

		internal override float Duration { get { return duration; } }

		internal Sequence AddTween(Tween t)
		{
			DOTween.Remove(t);
			t.active = true;
			items.Add(new Item { at = duration, tween = t });
			duration += t.Duration;
			return this;
		}

		internal Sequence AddInterval(float interval)
		{
			duration += interval;
			return this;
		}

		internal Sequence AddCallback(TweenCallback callback)
		{
			items.Add(new Item { at = duration, callback = callback });
			return this;
		}

		internal override bool Startup()
		{
			return true;
		}

		internal override bool ApplyAt(float t, bool withCallbacks)
		{
			for (int i = 0; i < items.Count; i++) {
				Item item = items[i];
				if (item.removed || item.done || t < item.at) continue;
				if (item.callback != null) {
					item.done = true;
					if (withCallbacks) DOTween.Invoke(item.callback);
					if (!active) return true;
					continue;
				}
				Tween nested = item.tween;
				float local = Math.Min(t - item.at, nested.Duration);
				if (!nested.startupDone) {
					nested.startupDone = true;
					if (!nested.Startup()) { Drop(item); continue; }
				}
				if (!nested.ApplyAt(local, withCallbacks)) { Drop(item); continue; }
				if (local >= nested.Duration) {
					item.done = true;
					if (withCallbacks) DOTween.Invoke(nested.onComplete);
					if (!active) return true;
				}
			}
			return true;
		}

		// A nested tween whose target is gone leaves the sequence; an emptied sequence stops.
		void Drop(Item item)
		{
			item.removed = true;
			foreach (Item other in items)
				if (!other.removed) return;
			DOTween.Remove(this);
		}

		internal override void Rewind()
		{
			for (int i = items.Count - 1; i >= 0; i--) {
				Item item = items[i];
				item.done = false;
				if (item.removed || item.tween == null || !item.tween.startupDone) continue;
				item.tween.Rewind();
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent component;

		public static Sequence Sequence()
		{
			var s = new Sequence();
			Add(s);
			return s;
		}

		// Tweens a value through its getter and setter; with no target it runs until done or killed.
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			var t = new PropertyTweener(null, duration, () => {
				float from = getter();
				return p => setter(from + (endValue - from) * p);
			});
			Add(t);
			return t;
		}

		// Kills every tween without completing it.
		public static int Clear(bool destroy = false)
		{
			int count = tweens.Count;
			foreach (Tween t in tweens) t.active = false;
			tweens.Clear();
			return count;
		}

		// Kills the playing tweens of one target without completing them.
		internal static int Kill(UnityEngine.Object target)
		{
			List<Tween> killed = tweens.FindAll(t => t is PropertyTweener p && ReferenceEquals(p.target, target));
			foreach (Tween t in killed) Remove(t);
			return killed.Count;
		}

		internal static void Add(Tween t)
		{
			if (component == null) {
				// Tweens left from a torn-down host belong to no one any more.
				Clear();
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				component = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
		}

		internal static void Remove(Tween t)
		{
			t.active = false;
			tweens.Remove(t);
		}

		internal static void Invoke(TweenCallback callback)
		{
			if (callback == null) return;
			try {
				callback();
			}
			catch (Exception e) {
				Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e);
			}
		}

		internal static void Update(DOTweenComponent from, float dt)
		{
			if (from != component) return;
			foreach (Tween t in tweens.ToArray())
				if (t.active) t.Advance(dt);
		}

		internal static void Destroyed(DOTweenComponent from)
		{
			if (from != component) return;
			Clear();
			component = null;
		}
	}

	// The hidden object's behaviour: advances every playing tween once per frame by the scaled delta time.
	public class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update(this, Time.deltaTime);
		}

		void OnDestroy()
		{
			DOTween.Destroyed(this);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			return s.AddTween(t);
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			return s.AddInterval(interval);
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			return s.AddCallback(callback);
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tweener
		{
			var p = t as PropertyTweener;
			if (p != null) p.ease = ease;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active) return;
			if (complete && t.loops >= 0) t.Complete();
			else DOTween.Remove(t);
		}
	}
}
