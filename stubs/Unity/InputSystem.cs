// Stand-in for the engine's input package: action assets, maps and actions with bindings and
// processors, controls, and the UI input module that casts the pointer's ray and sends pointer
// events. `InputHost` is the stand-in's own face to the host program, which changes the controls.
// Own code, written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.Utilities
{
    /// <summary>
    /// Imitates the input package. Bindings, composites and processors turn control values that
    /// InputHost sets into started, performed and canceled callbacks on actions. The UI module
    /// turns a ray or hovered element placed by the host into pointer events. ReadOnlyArray here is
    /// an empty struct, without the package's elements, count or enumeration.
    /// </summary>
    public readonly struct ReadOnlyArray<T> { }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }

    /// <summary>A key, button or vector control; its value is kept as a vector.</summary>
    public class InputControl
    {
        public string name { get; }
        public string path { get; }
        internal Vector2 value;
        /// <summary>
        /// The path is kept as the binding gave it, such as &lt;Keyboard&gt;/w, and the name is
        /// everything after the first slash, so &lt;Gamepad&gt;/leftStick/x is named leftStick/x.
        /// The package resolves such paths to device controls with paths like /Keyboard/w and names
        /// each control by its last part only.
        /// </summary>
        internal InputControl(string path) { this.path = path; name = path.Substring(path.IndexOf('/') + 1); }
        public bool IsPressed(float buttonPressPoint = 0) => value.magnitude >= (buttonPressPoint > 0 ? buttonPressPoint : 0.5f);
    }

    public abstract class InputProcessor
    {
        internal abstract Vector2 Apply(Vector2 value, InputControl control);
    }

    public abstract class InputProcessor<TValue> : InputProcessor where TValue : struct
    {
        public abstract TValue Process(TValue value, InputControl control);

        internal override Vector2 Apply(Vector2 value, InputControl control)
        {
            if (this is InputProcessor<Vector2> v) return v.Process(value, control);
            if (this is InputProcessor<float> f) return new Vector2(f.Process(value.x, control), f.Process(value.y, control));
            return value;
        }
    }

    public static class InputSystem
    {
        internal static readonly Dictionary<string, Type> processors = new Dictionary<string, Type>();
        internal static readonly Dictionary<string, InputControl> controls = new Dictionary<string, InputControl>();
        internal static readonly List<InputAction> actions = new List<InputAction>();

        public static void RegisterProcessor<T>(string name = null)
        {
            string typeName = typeof(T).Name;
            processors[name ?? (typeName.EndsWith("Processor") ? typeName.Substring(0, typeName.Length - 9) : typeName)] = typeof(T);
        }

        internal static InputControl Control(string path)
        {
            if (!controls.TryGetValue(path, out var control)) controls[path] = control = new InputControl(path);
            return control;
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<InputActionMap> maps = new List<InputActionMap>();
        public void Enable() { foreach (var m in maps) m.Enable(); }
        public void Disable() { foreach (var m in maps) m.Disable(); }
    }

    public sealed class InputActionMap
    {
        internal readonly List<InputAction> list = new List<InputAction>();
        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        public InputActionMap(string name) { this.name = name; }
        public void Enable() { foreach (var a in list) a.Enable(); }
        public void Disable() { foreach (var a in list) a.Disable(); }
    }

    internal class Binding
    {
        public string composite;
        public InputControl control;
        public readonly Dictionary<string, InputControl> parts = new Dictionary<string, InputControl>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> processors = new List<string>();

        public IEnumerable<InputControl> Controls => control != null ? new[] { control } : parts.Values;

        float Part(string name) => parts.TryGetValue(name, out var c) ? c.value.x : 0f;

        /// <summary>Whether the binding is actuated, and its value.</summary>
        public (bool, Vector2) Read()
        {
            switch (composite)
            {
                case null: return (control.value != Vector2.zero, control.value);
                case "2DVector":
                    // Parts are not normalized, so Up and Right together give (1, 1), of length
                    // about 1.41. The package's 2D vector composite by default normalizes digital
                    // input to about (0.71, 0.71).
                    var v = new Vector2(Part("Right") - Part("Left"), Part("Up") - Part("Down"));
                    return (v != Vector2.zero, v);
                case "1DAxis":
                    var a = new Vector2(Part("Positive") - Part("Negative"), 0);
                    return (a != Vector2.zero, a);
                case "OneModifier":
                    return (parts["Modifier"].IsPressed(), parts["Binding"].value);
                default: throw new InvalidOperationException($"Unknown composite {composite}");
            }
        }
    }

    public sealed class InputAction
    {
        public struct CallbackContext
        {
            internal InputAction source;
            internal InputControl trigger;
            public InputAction action => source;
            public InputControl control => trigger;
            public TValue ReadValue<TValue>() where TValue : struct => source.ReadValue<TValue>();
        }

        internal readonly List<Binding> bindings = new List<Binding>();
        private bool actuated;
        private Vector2 current;

        public string name { get; }
        /// <summary>
        /// The type is stored but never read, so a Button action here fires performed on every
        /// value change, as a Value action does. The package performs a Button action once, when it
        /// crosses the press point.
        /// </summary>
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name = null, InputActionType type = InputActionType.Value)
        {
            this.name = name;
            this.type = type;
            InputSystem.actions.Add(this);
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            actuated = false;
            current = Vector2.zero;
        }

        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            if (actuated)
            {
                actuated = false;
                current = Vector2.zero;
                canceled?.Invoke(new CallbackContext { source = this });
            }
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            object value = typeof(TValue) == typeof(float) ? current.x : typeof(TValue) == typeof(Vector2) ? current : (object)null;
            if (value == null) throw new InvalidOperationException($"Cannot read value of type {typeof(TValue).Name} from action {name}");
            return (TValue)value;
        }

        internal bool Uses(InputControl control) => bindings.Any(b => b.Controls.Contains(control));

        /// <summary>Reads the bindings again after a control changed, and fires the phase changes.</summary>
        internal void Update(InputControl trigger)
        {
            if (!enabled) return;
            bool nowActuated = false;
            Vector2 value = Vector2.zero;
            foreach (var b in bindings)
            {
                var (on, v) = b.Read();
                foreach (var p in b.processors)
                {
                    if (!InputSystem.processors.TryGetValue(p, out var t)) throw new InvalidOperationException($"Processor {p} is not registered");
                    v = ((InputProcessor)Activator.CreateInstance(t)).Apply(v, trigger);
                }
                if (on && (!nowActuated || v.magnitude > value.magnitude)) { nowActuated = true; value = v; }
            }
            var context = new CallbackContext { source = this, trigger = trigger };
            bool was = actuated;
            Vector2 previous = current;
            actuated = nowActuated;
            current = nowActuated ? value : Vector2.zero;
            if (nowActuated && !was)
            {
                started?.Invoke(context);
                performed?.Invoke(context);
            }
            else if (nowActuated && value != previous) performed?.Invoke(context);
            else if (!nowActuated && was) canceled?.Invoke(context);
        }
    }

    public static class InputActionSetupExtensions
    {
        public struct BindingSyntax
        {
            internal Binding binding;
            public BindingSyntax WithProcessor(string processor) { binding.processors.Add(processor); return this; }
        }

        public struct CompositeSyntax
        {
            internal Binding binding;
            public CompositeSyntax With(string name, string binding)
            {
                this.binding.parts[name] = InputSystem.Control(binding);
                return this;
            }
        }

        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name) { asset = asset };
            asset.maps.Add(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = InputActionType.Value)
        {
            var action = new InputAction(name, type) { actionMap = map };
            map.list.Add(action);
            return action;
        }

        public static BindingSyntax AddBinding(this InputAction action, string path)
        {
            var binding = new Binding { control = InputSystem.Control(path) };
            action.bindings.Add(binding);
            return new BindingSyntax { binding = binding };
        }

        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite)
        {
            var binding = new Binding { composite = composite };
            action.bindings.Add(binding);
            return new CompositeSyntax { binding = binding };
        }
    }

    /// <summary>
    /// The stand-in's face to the host: it changes controls, places the pointer's ray, keeps the
    /// pointer over a UI element, and queues button presses for the UI input module.
    /// </summary>
    public static class InputHost
    {
        internal static Ray? ray;
        internal static GameObject hoveredUI;
        internal static int pointerMoves;
        internal static readonly List<PointerEventData.InputButton> presses = new List<PointerEventData.InputButton>();

        static InputHost() => Engine.Cleared += Reset;

        static void Reset()
        {
            ray = null;
            hoveredUI = null;
            presses.Clear();
            foreach (var c in InputSystem.controls.Values) c.value = Vector2.zero;
            foreach (var a in InputSystem.actions) a.Disable();
            InputSystem.actions.Clear();
        }

        /// <summary>Controls known by their name (as in "w" for &lt;Keyboard&gt;/w) or their path.</summary>
        public static InputControl Find(string name) =>
            InputSystem.controls.Values.FirstOrDefault(c => c.path == name || c.name == name);

        /// <summary>A device's control by its path, made when no binding has made it yet.</summary>
        public static InputControl Device(string path) => InputSystem.Control(path);

        public static void Set(InputControl control, Vector2 value)
        {
            if (control.value == value) return;
            control.value = value;
            foreach (var a in InputSystem.actions.Where(a => a.Uses(control)).ToList()) a.Update(control);
        }

        /// <summary>Presses or releases a button control; a mouse button press also goes to the UI module.</summary>
        public static void SetButton(InputControl control, bool down)
        {
            if (down && control.path.StartsWith("<Mouse>/") && Enum.TryParse(control.name.Replace("Button", ""), true, out PointerEventData.InputButton button))
                presses.Add(button);
            Set(control, down ? new Vector2(1, 0) : Vector2.zero);
        }

        public static void PointRay(Ray pointerRay) { ray = pointerRay; hoveredUI = null; pointerMoves++; }
        public static void HoverUI(GameObject element) { hoveredUI = element; pointerMoves++; }
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// Casts the pointer's ray against enabled colliders each frame, sends move, exit and down events
    /// to the nearest handler up from the hit object, and keeps the selection as presses change it.
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class InputSystemUIInputModule : BaseInputModule
    {
        public InputActionAsset actionsAsset { get; set; }
        private RaycastResult last;
        private int seenMoves;
        private List<GameObject> hovered = new List<GameObject>();

        /// <summary>
        /// The id is ignored and one result is kept for every pointer, whereas the package's module
        /// keeps a result for each pointer id.
        /// </summary>
        public RaycastResult GetLastRaycastResult(int pointerOrTouchId) => last;

        /// <summary>
        /// Only exit, move and down events are sent here, while the package's module also sends
        /// enter, up, click and drag events.
        /// </summary>
        private void Update()
        {
            last = InputHost.hoveredUI != null ? new RaycastResult { gameObject = InputHost.hoveredUI } : Raycast();
            var data = new PointerEventData { pointerCurrentRaycast = last };
            if (seenMoves != InputHost.pointerMoves)
            {
                seenMoves = InputHost.pointerMoves;
                var chain = new List<GameObject>();
                for (var t = last.gameObject?.transform; t != null; t = t.parent) chain.Add(t.gameObject);
                foreach (var left in hovered.Where(g => g && !chain.Contains(g)).ToList())
                    foreach (var handler in left.GetComponents<IPointerExitHandler>()) handler.OnPointerExit(data);
                hovered = chain;
                if (InputHost.hoveredUI == null)
                    ExecuteEvents.ExecuteHierarchy<IPointerMoveHandler>(last.gameObject, h => h.OnPointerMove(data));
            }
            foreach (var button in InputHost.presses.ToList())
            {
                InputHost.presses.Remove(button);
                if (EventSystem.current == null) continue;
                if (InputHost.hoveredUI != null)
                {
                    EventSystem.current.SetSelectedGameObject(InputHost.hoveredUI);
                    continue;
                }
                EventSystem.current.SetSelectedGameObject(null);
                var down = new PointerEventData { pointerCurrentRaycast = last, button = button };
                ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(last.gameObject, h => h.OnPointerDown(down));
            }
        }

        /// <summary>
        /// Tests the axis-aligned bounds of each enabled collider on every active scene object, not
        /// physics or the event system's raycasters, so a rotated or round collider is hit as its
        /// bounding box.
        /// </summary>
        static RaycastResult Raycast()
        {
            var result = new RaycastResult();
            if (InputHost.ray == null) return result;
            Ray ray = InputHost.ray.Value;
            float nearest = float.MaxValue;
            foreach (var go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
                foreach (var collider in go.GetComponents<Collider>().Where(c => c.enabled))
                {
                    if (!Intersect(ray, collider.bounds, out float distance, out Vector3 normal) || distance >= nearest) continue;
                    nearest = distance;
                    result = new RaycastResult { gameObject = go, worldPosition = ray.origin + ray.direction * distance, worldNormal = normal };
                }
            return result;
        }

        /// <summary>Slab test of a ray against a box; the normal is that of the face the ray enters.</summary>
        static bool Intersect(Ray ray, Bounds box, out float distance, out Vector3 normal)
        {
            float tMin = 0f, tMax = float.MaxValue;
            normal = Vector3.zero;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = ray.origin[axis], d = ray.direction[axis], lo = box.min[axis], hi = box.max[axis];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                var n = Vector3.zero;
                n[axis] = d > 0 ? -1 : 1;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tMin) { tMin = t1; normal = n; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (normal == Vector3.zero) return false;
            distance = tMin;
            return true;
        }
    }
}
