// Stand-in for Unity's UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.SceneManagement (engine stand-in, not the real engine).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// Listeners run in the order added; an exception in one is logged and the others still run.
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }

		public void Invoke() {
			foreach (UnityAction d in listeners.ToArray()) {
				UnityAction dd = d;
				UnityEngine.Engine.Call(delegate { dd(); }, "UnityEvent listener " + d.Method.DeclaringType.Name + "." + d.Method.Name);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	// There is no event system in the scene: current is null.
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current {
			get { return null; }
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) {
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {
		}
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);

		public static EventFunction<IPointerClickHandler> pointerClickHandler {
			get { return s_PointerClickHandler; }
		}

		// Calls the handler on every component of target that implements T (only when active and enabled; all are Behaviours).
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			if (target == null || functor == null) return false;
			bool any = false;
			foreach (Component c in target._components.ToArray()) {
				if (c._destroyed || !(c is T)) continue;
				if (!((Behaviour)c).isActiveAndEnabled) continue;
				any = true;
				T h = (T)(object)c;
				Engine.Call(delegate { functor(h, eventData); }, c.GetType().Name + " (ExecuteEvents)");
			}
			return any;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// One scene in the build (the scene file the host loaded), so the code never asks to load another.
	public static class SceneManager
	{
		public static int sceneCountInBuildSettings {
			get { return 1; }
		}

		public static void LoadScene(string sceneName) {
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
		}
	}
}
