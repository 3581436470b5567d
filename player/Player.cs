using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using AltaVex.Commands;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace AltaVex.Player
{
    /// <summary>
    /// Plays the engine's part: loads the scene, runs frames, turns typed commands into the engine's
    /// input and prints what a screen would show. Holds none of the game's logic.
    /// </summary>
    public class Player
    {
        public Assets Assets { get; }
        /// <summary>What the scene's load and first frame printed.</summary>
        public string StartLog { get; }
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>Builds the assets and the scene, loads it and runs its first frame.</summary>
        public Player()
        {
            Engine.Clear();
            Assets = new Assets();
            Scene.Build(Assets);
            StartLog = Capture(() =>
            {
                Engine.LoadScene();
                Engine.Frame();
            });
        }

        /// <summary>Runs one command line and returns what it printed, the game's log included.</summary>
        public string Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            return Capture(() => Run(words[0], words.Skip(1).ToArray(), line.Trim()));
        }

        static string Capture(Action action)
        {
            var original = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(original); }
            return writer.ToString();
        }

        void Run(string command, string[] args, string line)
        {
            switch (command)
            {
                case "point" when Ray(args, out var ray):
                    InputHost.PointRay(ray);
                    Engine.Frame();
                    break;
                case "click" when args.Length == 0 || Ray(args, out _):
                    if (args.Length > 0 && Ray(args, out var clickRay)) InputHost.PointRay(clickRay);
                    var left = InputHost.Device("<Mouse>/leftButton");
                    InputHost.SetButton(left, true);
                    InputHost.SetButton(left, false);
                    Engine.Frame();
                    break;
                case "press" when args.Length == 1:
                case "release" when args.Length == 1:
                case "key" when args.Length == 1:
                    Key(command, args[0]);
                    break;
                case "drag" when args.Length == 5 && Numbers(args.Skip(1), out var p):
                    Drag(args[0], new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
                    break;
                case "scroll" when args.Length == 1 && Numbers(args, out var s):
                    var scroll = InputHost.Find("scroll");
                    InputHost.Set(scroll, new Vector2(0, s[0]));
                    InputHost.Set(scroll, Vector2.zero);
                    Engine.Frame();
                    break;
                case "ui" when args.Length == 1:
                    Use<Button>(args[0], b => b.onClick.Invoke());
                    break;
                case "choose" when args.Length == 2 && int.TryParse(args[1], out int option):
                    Use<TMP_Dropdown>(args[0], d =>
                    {
                        if (option < 0 || option >= d.options.Count) Console.WriteLine($"{args[0]} has no option {option}");
                        else d.value = option;
                    });
                    break;
                case "type" when args.Length >= 1:
                    string text = line.Substring(line.IndexOf(args[0], "type".Length, StringComparison.Ordinal) + args[0].Length).Trim();
                    Use<TMP_InputField>(args[0], f =>
                    {
                        f.text = text;
                        f.onEndEdit.Invoke(f.text);
                    });
                    break;
                case "toggle" when args.Length == 1:
                    Use<Toggle>(args[0], t => t.isOn = !t.isOn);
                    break;
                case "slide" when args.Length == 2 && Numbers(args.Skip(1), out var v):
                    Use<Slider>(args[0], sl => sl.value = v[0]);
                    break;
                case "hover" when args.Length == 1:
                    var element = GameObject.Find(args[0]);
                    if (element == null) { Console.WriteLine($"no object named {args[0]}"); break; }
                    InputHost.HoverUI(element);
                    Engine.Frame();
                    break;
                case "frames" when args.Length == 1 && int.TryParse(args[0], out int n) && n >= 0:
                    for (int i = 0; i < n; i++) Engine.Frame();
                    break;
                case "show" when args.Length <= 1:
                    Console.Write(Show(args.FirstOrDefault()));
                    break;
                default:
                    Console.WriteLine($"unknown command: {line}");
                    break;
            }
        }

        void Key(string command, string name)
        {
            var control = InputHost.Find(name) ?? (name == "leftButton" ? InputHost.Device("<Mouse>/leftButton") : null);
            if (control == null)
            {
                if (command != "release" && Input.PressKey(name)) Engine.Frame();
                else Console.WriteLine($"unknown control: {name}");
                return;
            }
            if (command != "release") InputHost.SetButton(control, true);
            if (command != "press") InputHost.SetButton(control, false);
            Engine.Frame();
        }

        void Drag(string name, Vector2 from, Vector2 to)
        {
            var control = InputHost.Find(name);
            var pointer = InputHost.Find("position");
            if (control == null || pointer == null) { Console.WriteLine($"unknown control: {name}"); return; }
            InputHost.Set(pointer, from);
            InputHost.SetButton(control, true);
            Engine.Frame();
            InputHost.Set(pointer, to);
            Engine.Frame();
            InputHost.SetButton(control, false);
            Engine.Frame();
        }

        /// <summary>Presses a UI element: it is selected, as a press selects it, and then used.</summary>
        void Use<T>(string name, Action<T> use) where T : Component
        {
            var go = GameObject.Find(name);
            var element = go == null ? null : go.GetComponent<T>();
            if (element == null) { Console.WriteLine($"no {typeof(T).Name} named {name}"); return; }
            if (element is Selectable selectable && !selectable.interactable) { Console.WriteLine($"{name} is not interactable"); return; }
            EventSystem.current.SetSelectedGameObject(go);
            use(element);
            Engine.Frame();
        }

        static bool Numbers(IEnumerable<string> args, out float[] values)
        {
            var list = new List<float>();
            foreach (var a in args)
            {
                if (!float.TryParse(a, NumberStyles.Float, Invariant, out float f)) { values = null; return false; }
                list.Add(f);
            }
            values = list.ToArray();
            return true;
        }

        /// <summary>X Z: a ray straight down at world X, Z; X Y Z DX DY DZ: any ray.</summary>
        static bool Ray(string[] args, out Ray ray)
        {
            ray = default;
            if (!Numbers(args, out var n) || (n.Length != 2 && n.Length != 6)) return false;
            ray = n.Length == 2 ? new Ray(new Vector3(n[0], 100, n[1]), Vector3.down) : new Ray(new Vector3(n[0], n[1], n[2]), new Vector3(n[3], n[4], n[5]));
            return true;
        }

        /// <summary>Every active object indented under its parent, then the cursor, time scale and camera offset.</summary>
        public string Show(string name = null)
        {
            var sb = new StringBuilder();
            IEnumerable<GameObject> roots = Engine.Roots.Where(r => r.activeInHierarchy);
            if (name != null)
            {
                // A named object is shown even where a hidden panel holds it, marked as such.
                var found = GameObject.Find(name) ?? Engine.SceneObjects().FirstOrDefault(g => g.name == name);
                if (found == null) return $"no object named {name}\n";
                roots = new[] { found };
            }
            foreach (var root in roots.ToList()) Print(sb, root, 0);
            if (name == null)
            {
                sb.AppendLine($"cursor: {(Cursor.current == null ? "none" : Cursor.current.name)}");
                sb.AppendLine($"time scale: {F(Time.timeScale)}, fixed step: {F(Time.fixedDeltaTime)}");
                var transposer = GameObject.Find("VirtualCamera")?.GetComponent<CinemachineTransposer>();
                if (transposer != null) sb.AppendLine($"camera offset: {V(transposer.m_FollowOffset)}");
                var mixer = (UnityEngine.Audio.AudioMixer)GameObject.Find("AudioMixerManager")?.GetComponent<Audio.AudioMixerManager>().Get("audioMixer");
                if (mixer != null)
                    sb.AppendLine("mixer: " + string.Join(", ", new[] { "MasterVolume", "MusicVolume", "SoundVolume" }
                        .Select(p => $"{p}={(mixer.GetFloat(p, out float db) ? F(db) : "unset")}")));
            }
            return sb.ToString();
        }

        static void Print(StringBuilder sb, GameObject go, int depth)
        {
            var parts = new List<string> { go.activeInHierarchy ? go.name : go.name + " (hidden)" };
            if (!UnderCanvas(go)) parts.Add(V(go.transform.position));
            if (go.transform.localEulerAngles != Vector3.zero) parts.Add($"turned={V(go.transform.localEulerAngles)}");
            foreach (var c in go.GetComponents<Component>()) parts.AddRange(Describe(c));
            sb.AppendLine(new string(' ', depth * 2) + string.Join(" ", parts));
            foreach (var child in Children(go)) Print(sb, child, depth + 1);
        }

        static IEnumerable<GameObject> Children(GameObject go)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                var child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf) yield return child;
            }
        }

        static bool UnderCanvas(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.name == "Canvas") return true;
            return false;
        }

        static IEnumerable<string> Describe(Component c)
        {
            switch (c)
            {
                case Renderer r when r.material != null: yield return $"material={r.material.name}"; break;
                case Image i: yield return $"colour={Hex(i.color)}"; break;
                case TMP_Dropdown d:
                    yield return $"options=[{string.Join(" | ", d.options.Select(o => o.text))}] value={d.value}";
                    break;
                case TMP_Text t: yield return $"text=\"{t.text}\""; break;
                case TMP_InputField f: yield return $"field=\"{f.text}\"" + (f.interactable ? "" : " (not interactable)"); break;
                case Toggle t: yield return t.isOn ? "toggle=on" : "toggle=off"; break;
                case Slider s: yield return $"slider={F(s.minValue)}..{F(s.maxValue)} value={F(s.value)}"; break;
                case Animator a: foreach (var b in a.Bools) yield return $"{b.Key}={b.Value.ToString().ToLowerInvariant()}"; break;
                case AudioSource a when a.isPlaying: yield return $"playing={a.clip.name}"; break;
                case Rigidbody rb: yield return $"velocity={V(rb.velocity)}"; break;
                case Collider col when !col.enabled: yield return $"{col.GetType().Name}=off"; break;
            }
        }

        static string F(float f) => f.ToString("0.##", Invariant);
        static string V(Vector3 v) => $"({F(v.x)}, {F(v.y)}, {F(v.z)})";
        static string Hex(UnityEngine.Color c) => $"#{(int)Math.Round(c.r * 255):X2}{(int)Math.Round(c.g * 255):X2}{(int)Math.Round(c.b * 255):X2}";
    }
}
