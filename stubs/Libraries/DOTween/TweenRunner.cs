// Stand-in for DOTween's hidden "[DOTween]" updater object (library stand-in, not the real DOTween).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	// Hidden runner created on demand (again after it was destroyed, e.g. by Host.Reset(), which also drops its tweens).
	internal class TweenRunner : MonoBehaviour
	{
		static TweenRunner current;
		readonly List<Tween> tweens = new List<Tween>();

		const float Epsilon = 1e-5f;

		internal static T Add<T>(T tween) where T : Tween {
			if (current == null) {
				GameObject go = new GameObject("[DOTween]");
				current = go.AddComponent<TweenRunner>();
			}
			current.tweens.Add(tween);
			return tween;
		}

		// Kills (without OnComplete) every tween whose target is the given object.
		internal static void KillTarget(UnityEngine.Object target) {
			if (current == null) return;
			foreach (Tween t in current.tweens) {
				if (ReferenceEquals(t.target, target)) t.killed = true;
			}
		}

		void Update() {
			if (tweens.Count == 0) return;
			float dt = Time.deltaTime;
			// Tweens made during this pass (e.g. in an OnComplete) start on the next frame.
			Tween[] batch = tweens.ToArray();
			foreach (Tween t in batch) {
				if (t.killed) continue;
				if (t.target == null) {
					t.killed = true;
					continue;
				}
				try {
					if (!t.started) {
						t.started = true;
						t.Startup();
					}
					t.elapsed += dt;
					if (t.elapsed + Epsilon >= t.duration) {
						t.killed = true;
						t.ApplyEnd();
						if (t.onComplete != null) t.onComplete();
					} else {
						t.Apply(Tween.OutQuad(t.elapsed / t.duration));
					}
				} catch (Exception e) {
					t.killed = true;
					Debug.LogError(e.ToString());
				}
			}
			tweens.RemoveAll(t => t.killed);
		}
	}
}
