// Stand-in for DOTween's DG.Tweening.DOTweenModuleUI (UI shortcuts; library stand-in, not the real DOTween).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) {
			return TweenRunner.Add(new ValueTweener<float>(target,
				() => target.alpha, a => target.alpha = a, Lerp.F, endValue, duration));
		}

		public static Tweener DOFade(this Text target, float endValue, float duration) {
			return FadeColor(target, endValue, duration);
		}

		public static Tweener DOFade(this Image target, float endValue, float duration) {
			return FadeColor(target, endValue, duration);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) {
			return TweenRunner.Add(new ValueTweener<Vector2>(target,
				() => target.anchoredPosition, v => target.anchoredPosition = v, Lerp.V2, endValue, duration));
		}

		// Fades color.a only; r, g, b keep whatever they are each frame.
		static Tweener FadeColor(Graphic target, float endValue, float duration) {
			return TweenRunner.Add(new ValueTweener<float>(target,
				() => target.color.a,
				a => { Color c = target.color; c.a = a; target.color = c; },
				Lerp.F, endValue, duration));
		}
	}
}
