// Stand-in for the engine's event system: the current selection, pointer event data and the
// pointer handler interfaces. The UI input module (InputSystem.cs) sends the events.
// Own code, written from the game's callers.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerMoveHandler : IEventSystemHandler { void OnPointerMove(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public InputButton button;
        public RaycastResult pointerCurrentRaycast;
    }

    public static class ExecuteEvents
    {
        /// <summary>Sends to the handlers of the nearest object, up from the given one, that has any.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> handler) where T : IEventSystemHandler
        {
            for (var t = root?.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) handler(h);
                return t.gameObject;
            }
            return null;
        }
    }

    public class BaseInputModule : MonoBehaviour { }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        private void Awake() => current = this;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}
