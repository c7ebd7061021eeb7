// Stand-in for Unity's UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.SceneManagement (engine stand-in, not the real engine).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Listeners run in the order added; an exception in one is logged and the others still run.
	[Serializable]
	public abstract class UnityEventBase
	{
		internal static void Run(Delegate[] list, Action<Delegate> call) {
			foreach (Delegate d in list) {
				Delegate dd = d;
				UnityEngine.Engine.Call(delegate { call(dd); }, "UnityEvent listener " + d.Method.DeclaringType.Name + "." + d.Method.Name);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public int listenerCount { get { return listeners.Count; } }

		public void Invoke() {
			Run(listeners.ToArray(), d => ((UnityAction)d)());
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { if (call != null) listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke(T0 arg0) {
			Run(listeners.ToArray(), d => ((UnityAction<T0>)d)(arg0));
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

	public class EventSystem : MonoBehaviour
	{
		static EventSystem s_current;

		public static EventSystem current {
			get { return s_current != null ? s_current : null; }
			set { s_current = value; }
		}

		void OnEnable() {
			if (s_current == null) s_current = this;
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) {
			currentInputModule = eventSystem;
		}

		internal EventSystem currentInputModule;
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }

		public InputButton button = InputButton.Left;
		public int clickCount = 1;
		public Vector2 position;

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

		// Calls the handler on every component of target that implements T (Behaviours only when active and enabled).
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			if (target == null || functor == null) return false;
			bool any = false;
			foreach (Component c in target._components.ToArray()) {
				if (c._destroyed || !(c is T)) continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.isActiveAndEnabled) continue;
				if (b == null && !target.activeInHierarchy) continue;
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
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string _name;
		public string name { get { return _name; } }
		public int buildIndex { get { return 0; } }
		public bool isLoaded { get { return _name != null; } }
	}

	// One scene in the build: the scene file the host loaded. Loading it again reloads it at the end of the frame.
	public static class SceneManager
	{
		public static int sceneCountInBuildSettings {
			get { return 1; }
		}

		public static Scene GetActiveScene() {
			return new Scene { _name = SceneLoader.sceneName };
		}

		public static void LoadScene(string sceneName) {
			if (SceneLoader.scenePath != null && sceneName == SceneLoader.sceneName) {
				Engine.pendingScene = SceneLoader.scenePath;
				return;
			}
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
		}

		public static void LoadScene(int sceneBuildIndex) {
			if (sceneBuildIndex == 0 && SceneLoader.scenePath != null) {
				Engine.pendingScene = SceneLoader.scenePath;
				return;
			}
			Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
		}
	}
}
