// Stand-in for DOTween's DG.Tweening.Tween, Tweener, TweenCallback and TweenSettingsExtensions.OnComplete (library stand-in, not the real DOTween).
using System;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	// A running tween. It starts on the runner's next Update (capturing its start value then, as DOTween does),
	// advances by the engine's scaled Time.deltaTime, eases out (DOTween's default OutQuad), ends exactly on the
	// end value and then calls OnComplete. A tween whose target was destroyed is dropped without OnComplete.
	public abstract class Tween
	{
		internal UnityEngine.Object target;
		internal float duration;
		internal float elapsed;
		internal bool started;
		internal bool killed;
		internal TweenCallback onComplete;

		internal Tween() {
		}

		internal abstract void Startup();
		internal abstract void Apply(float eased);
		internal virtual void ApplyEnd() { Apply(1f); }

		internal static float OutQuad(float t) {
			return t * (2f - t);
		}
	}

	public class Tweener : Tween
	{
		internal Tweener() {
		}

		internal override void Startup() {
		}

		internal override void Apply(float eased) {
		}
	}

	// Tweens one value between its start (read at startup) and an end value.
	internal sealed class ValueTweener<T> : Tweener
	{
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly T end;
		T start;

		internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T end, float duration) {
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.lerp = lerp;
			this.end = end;
			this.duration = duration;
		}

		internal override void Startup() {
			start = getter();
		}

		internal override void Apply(float eased) {
			setter(lerp(start, end, eased));
		}

		internal override void ApplyEnd() {
			setter(end);
		}
	}

	// A shake: only its timing is kept; the target is left on its original value throughout.
	internal sealed class ShakeTweener : Tweener
	{
		internal ShakeTweener(UnityEngine.Object target, float duration) {
			this.target = target;
			this.duration = duration;
		}
	}

	public static class TweenSettingsExtensions
	{
		// Sets the callback run once the tween reached its end value.
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
			if (t != null) t.onComplete = action;
			return t;
		}
	}
}
