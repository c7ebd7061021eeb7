// Stand-in for DOTween Pro's DG.Tweening.DOTweenAnimation component (library stand-in, not the real DOTween Pro).
using UnityEngine;

namespace DG.Tweening
{
	// In Unity this component plays a tween set up in the inspector. That setup is not part of the project,
	// so here it animates nothing: DOPlay does nothing and DOKill stops any tween aimed at this component.
	public class DOTweenAnimation : MonoBehaviour
	{
		public void DOPlay() {
		}

		public void DOKill() {
			TweenRunner.KillTarget(this);
		}
	}
}
