// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI): each DO* call tweens one property from its value at the tween's start.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		internal static Tweener Play(UnityEngine.Object target, float duration, Func<Action<float>> setup)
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

		static Vector3 Lerp(Vector3 a, Vector3 b, float p)
		{
			return new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return Play(target, duration, () => {
				Vector3 from = target.position;
				return p => target.position = Lerp(from, endValue, p);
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
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
		{
			return Play(target, duration, () => {
				Vector3 applied = Vector3.zero;
				return p => {
					Vector3 to = byValue * p;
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

		public static int DOKill(this Component target)
		{
			return DOTween.Kill(target);
		}

		// Turns through the euler angles themselves (FastBeyond360), so it can spin more than a full turn.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			// The mode argument is ignored in this stub, which always lerps the euler angles;
			// DOTween honours it, and its default Fast mode takes the shortest way round.
			return Play(target, duration, () => {
				Vector3 from = target.localRotation.eulerAngles;
				return p => target.localRotation = Quaternion.Euler(Lerp(from, endValue, p));
			});
		}
	}

	public static class DOTweenModuleUI
	{
		// Image and Text both fade through their Graphic colour's alpha.
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return ShortcutExtensions.Play(target, duration, () => {
				float from = target.color.a;
				return p => {
					Color c = target.color;
					c.a = from + (endValue - from) * p;
					target.color = c;
				};
			});
		}

		public static Tweener DOColor(this Text target, Color endValue, float duration)
		{
			return ShortcutExtensions.Play(target, duration, () => {
				Color from = target.color;
				return p => target.color = new Color(
					from.r + (endValue.r - from.r) * p,
					from.g + (endValue.g - from.g) * p,
					from.b + (endValue.b - from.b) * p,
					from.a + (endValue.a - from.a) * p);
			});
		}

		public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
		{
			return ShortcutExtensions.Play(target, duration, () => {
				float from = target.verticalNormalizedPosition;
				return p => target.verticalNormalizedPosition = from + (endValue - from) * p;
			});
		}
	}
}
