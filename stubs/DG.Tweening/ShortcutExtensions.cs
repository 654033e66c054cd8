// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI): each DO* call tweens one property from its value at the tween's start.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tweener Play(UnityEngine.Object target, float duration, Func<Action<float>> setup)
		{
			var t = new PropertyTweener(target, duration, setup);
			DOTween.Add(t);
			return t;
		}

		static float Lerp(float a, float b, float p, bool snapping = false)
		{
			float v = a + (b - a) * p;
			return snapping ? (float)Math.Round(v) : v;
		}

		static Vector3 Lerp(Vector3 a, Vector3 b, float p, bool snapping = false)
		{
			return new Vector3(Lerp(a.x, b.x, p, snapping), Lerp(a.y, b.y, p, snapping), Lerp(a.z, b.z, p, snapping));
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Play(target, duration, () => {
				Vector3 from = target.position;
				return p => target.position = Lerp(from, endValue, p, snapping);
			});
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Play(target, duration, () => {
				float from = target.localPosition.x;
				return p => {
					Vector3 v = target.localPosition;
					v.x = Lerp(from, endValue, p, snapping);
					target.localPosition = v;
				};
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Play(target, duration, () => {
				float from = target.localPosition.y;
				return p => {
					Vector3 v = target.localPosition;
					v.y = Lerp(from, endValue, p, snapping);
					target.localPosition = v;
				};
			});
		}

		// Moves by a relative amount, adding only its own change so other moves on the same target blend in.
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
		{
			return Play(target, duration, () => {
				Vector3 applied = Vector3.zero;
				return p => {
					Vector3 to = Lerp(Vector3.zero, byValue, p, snapping);
					target.localPosition = target.localPosition + (to - applied);
					applied = to;
				};
			});
		}

		// The ball rises jumpPower above the straight line numJumps times on the way to endValue.
		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			Tweener jump = Play(target, duration, () => {
				Vector3 from = target.position;
				return p => {
					Vector3 v = Lerp(from, endValue, p);
					float f = p * numJumps;
					f -= (float)Math.Floor(f);
					v.y += jumpPower * 4f * f * (1f - f);
					if (snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
					target.position = v;
				};
			}).SetEase(Ease.Linear);
			return DOTween.Sequence().Append(jump);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return Play(target, duration, () => {
				Vector3 from = target.localScale;
				return p => target.localScale = Lerp(from, new Vector3(endValue, endValue, endValue), p);
			});
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return Play(target, duration, () => {
				float from = target.localScale.x;
				return p => {
					Vector3 v = target.localScale;
					v.x = Lerp(from, endValue, p);
					target.localScale = v;
				};
			});
		}

		// Turns through the euler angles themselves, so FastBeyond360 can spin more than a full turn.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Play(target, duration, () => {
				Vector3 from = target.localRotation.eulerAngles;
				Vector3 to = endValue;
				if (mode == RotateMode.Fast) {
					to = new Vector3(Nearest(from.x, to.x), Nearest(from.y, to.y), Nearest(from.z, to.z));
				}
				return p => target.localRotation = Quaternion.Euler(Lerp(from, to, p));
			});
		}

		// The angle equal to b (mod 360) closest to a.
		static float Nearest(float a, float b)
		{
			float d = (b - a) % 360f;
			if (d > 180f) d -= 360f;
			if (d < -180f) d += 360f;
			return a + d;
		}
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return Fade(target, endValue, duration);
		}

		public static Tweener DOFade(this Text target, float endValue, float duration)
		{
			return Fade(target, endValue, duration);
		}

		public static Tweener DOColor(this Text target, Color endValue, float duration)
		{
			var t = new PropertyTweener(target, duration, () => {
				Color from = target.color;
				return p => target.color = new Color(
					from.r + (endValue.r - from.r) * p,
					from.g + (endValue.g - from.g) * p,
					from.b + (endValue.b - from.b) * p,
					from.a + (endValue.a - from.a) * p);
			});
			DOTween.Add(t);
			return t;
		}

		public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
		{
			var t = new PropertyTweener(target, duration, () => {
				float from = target.verticalNormalizedPosition;
				return p => {
					float v = from + (endValue - from) * p;
					target.verticalNormalizedPosition = snapping ? (float)Math.Round(v) : v;
				};
			});
			DOTween.Add(t);
			return t;
		}

		static Tweener Fade(Graphic target, float endValue, float duration)
		{
			var t = new PropertyTweener(target, duration, () => {
				float from = target.color.a;
				return p => {
					Color c = target.color;
					c.a = from + (endValue - from) * p;
					target.color = c;
				};
			});
			DOTween.Add(t);
			return t;
		}
	}
}
