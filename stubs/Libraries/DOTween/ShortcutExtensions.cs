// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (Transform shortcuts; library stand-in, not the real DOTween).
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration) {
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
			return TweenRunner.Add(new ValueTweener<Vector3>(target,
				() => target.localScale, v => target.localScale = v, Lerp.V3, endValue, duration));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) {
			return TweenRunner.Add(new ValueTweener<Vector3>(target,
				() => target.localPosition, v => target.localPosition = v, Lerp.V3, endValue, duration));
		}

		// Moves only localPosition.y; x and z keep whatever they are each frame.
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) {
			return TweenRunner.Add(new ValueTweener<float>(target,
				() => target.localPosition.y,
				y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; },
				Lerp.F, endValue, duration));
		}

		// Shakes keep their timing only: the target stays on its original value (see ShakeTweener).
		public static Tweener DOShakePosition(this Transform target, float duration, float strength) {
			return TweenRunner.Add(new ShakeTweener(target, duration));
		}

		public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato) {
			return TweenRunner.Add(new ShakeTweener(target, duration));
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato) {
			return TweenRunner.Add(new ShakeTweener(target, duration));
		}
	}

	internal static class Lerp
	{
		internal static float F(float a, float b, float t) {
			return a + (b - a) * t;
		}

		internal static Vector3 V3(Vector3 a, Vector3 b, float t) {
			return new Vector3(F(a.x, b.x, t), F(a.y, b.y, t), F(a.z, b.z, t));
		}

		internal static Vector2 V2(Vector2 a, Vector2 b, float t) {
			return new Vector2(F(a.x, b.x, t), F(a.y, b.y, t));
		}
	}
}
