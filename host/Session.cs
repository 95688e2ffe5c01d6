using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Braralio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Hosting;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The host's part: starts the game as a new process would (its start scene, then frames until the lobby is
    /// open), steps frames, and turns commands into the input the engine would deliver.
    /// </summary>
    public class Session
    {
        const int MaxLoadingFrames = 2000;

        readonly string m_saveDir;
        readonly TextWriter m_log;
        readonly string m_resourcesRoot;

        /// <summary>When true, wait lets real time pass with game time, so the game's clock moves too.</summary>
        public bool realTime;

        public Session(string saveDir, TextWriter log = null, string resourcesRoot = null)
        {
            m_saveDir = saveDir;
            m_log = log ?? TextWriter.Null;
            m_resourcesRoot = resourcesRoot;
        }

        public bool hasQuit { get; private set; }

        /// <summary>Starts from nothing: the game's static state as a new process has it, the start scene, and
        /// frames until loading has ended.</summary>
        public void Start()
        {
            ResetStatics(typeof(Loader).Assembly);
            Engine.Reset(m_saveDir, m_resourcesRoot);
            Engine.log = m_log;
            var builder = new SceneBuilder();
            Engine.RegisterScene("Loading", builder.BuildStart);
            Engine.RegisterScene("Lobby", builder.BuildLobby);
            Engine.RegisterScene("Room", builder.BuildRoom);
            Engine.LoadScene(0);
            Settle();
        }

        /// <summary>A fresh process has none of the game's static state: its caches (fields that hold the game's
        /// own objects or delegates) are empty and its flags and numbers are zero.</summary>
        static void ResetStatics(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                    continue;
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral || field.IsInitOnly)
                        continue;
                    if (field.FieldType.IsValueType)
                        field.SetValue(null, Activator.CreateInstance(field.FieldType));
                    else if (field.FieldType.Assembly == assembly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        field.SetValue(null, null);
                }
            }
        }

        public void Frame(int count = 1)
        {
            for (var i = 0; i < count && !hasQuit; i++)
            {
                Engine.Frame();
                hasQuit = Engine.quitRequested;
            }
        }

        /// <summary>At least one frame, then more while a scene load or the loading screen is in progress.</summary>
        public void Settle()
        {
            Frame();
            for (var i = 0; i < MaxLoadingFrames && !hasQuit && (Engine.isLoadPending || UnityEngine.Object.FindObjectOfType<LoadingCanvas>() != null); i++)
                Frame();
            Frame();
        }

        public void Wait(float seconds)
        {
            var frames = (int)Math.Ceiling(seconds / Engine.FrameStep);
            var started = DateTime.Now;
            for (var i = 0; i < frames && !hasQuit; i++)
            {
                Frame();
                if (realTime)
                {
                    var due = started.AddSeconds((i + 1) * Engine.FrameStep) - DateTime.Now;
                    if (due > TimeSpan.Zero)
                        Thread.Sleep(due);
                }
            }
            Settle();
        }

        /// <summary>Finds an object by its path from a root, shown or not. A segment "#N" is the Nth child, for
        /// siblings that share a name (the copies a list makes).</summary>
        public GameObject Find(string path)
        {
            var parts = path.Trim('/').Split('/');
            foreach (var root in Engine.Roots())
            {
                if (root.name != parts[0])
                    continue;
                var current = root.transform;
                for (var i = 1; i < parts.Length && current != null; i++)
                    current = parts[i].StartsWith("#") ? current.GetChild(int.Parse(parts[i].Substring(1))) : current.Find(parts[i]);
                if (current != null)
                    return current.gameObject;
            }
            throw new ArgumentException("no object at " + path);
        }

        public T Get<T>(string path) where T : Component
        {
            var component = Find(path).GetComponent<T>();
            if (component == null)
                throw new ArgumentException("no " + typeof(T).Name + " at " + path);
            return component;
        }

        /// <summary>A tap: a Button's onClick, a Toggle flips, an EventTrigger gets PointerClick. A hidden object or
        /// a control that is not interactable ignores it.</summary>
        public void Click(string path)
        {
            var go = Find(path);
            var selectable = go.GetComponent<Selectable>();
            if (!go.activeInHierarchy)
                m_log.WriteLine("(ignored: " + path + " is hidden)");
            else if (selectable != null && !selectable.interactable)
                m_log.WriteLine("(ignored: " + path + " is not interactable)");
            else if (selectable is Button button)
                button.onClick.Invoke();
            else if (selectable is Toggle toggle)
                toggle.isOn = !toggle.isOn;
            else if (go.GetComponent<EventTrigger>() is EventTrigger trigger)
                Fire(trigger, EventTriggerType.PointerClick, new PointerEventData());
            else
                throw new ArgumentException("nothing to click at " + path);
            Settle();
        }

        public void Type(string path, string text)
        {
            Get<InputField>(path).text = text;
            Settle();
        }

        /// <summary>A drag by dx, and its end a frame later, as one swipe.</summary>
        public void Drag(string path, float dx)
        {
            var trigger = Get<EventTrigger>(path);
            Fire(trigger, EventTriggerType.Drag, new PointerEventData { delta = new Vector2(dx, 0f) });
            Frame();
            Fire(trigger, EventTriggerType.EndDrag, new PointerEventData());
            Settle();
        }

        static void Fire(EventTrigger trigger, EventTriggerType type, BaseEventData data)
        {
            foreach (var entry in trigger.triggers.Where(e => e.eventID == type).ToArray())
                entry.callback.Invoke(data);
        }

        public void Key(string key)
        {
            if (!string.Equals(key, "escape", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("unknown key " + key);
            Engine.PressKey(KeyCode.Escape);
            Settle();
        }

        /// <summary>Calls a public method with no arguments on a component of the object, as a button wired in
        /// the editor would.</summary>
        public void Send(string path, string method)
        {
            var go = Find(path);
            foreach (var component in go.GetComponents<Component>())
            {
                var info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, System.Type.EmptyTypes, null);
                if (info == null)
                    continue;
                info.Invoke(component, null);
                Settle();
                return;
            }
            throw new ArgumentException("no method " + method + " at " + path);
        }

        public void SetShown(string path, bool isShown)
        {
            Find(path).SetActive(isShown);
            Settle();
        }

        /// <summary>The texts under the path (and images, toggles, and leaf objects such as a pose), each with its
        /// path and whether it is shown.</summary>
        public string Show(string path)
        {
            var root = Find(path);
            var prefix = path.Trim('/');
            var lines = new List<string>();
            Describe(root.transform, prefix, lines);
            return string.Join("\n", lines);
        }

        static void Describe(Transform t, string path, List<string> lines)
        {
            var go = t.gameObject;
            var parts = new List<string>();
            if (go.GetComponent<Text>() is Text text)
                parts.Add("\"" + text.text + "\"");
            if (go.GetComponent<InputField>() is InputField input)
                parts.Add("input \"" + input.text + "\"");
            if (go.GetComponent<Image>() is Image image)
            {
                if (image.sprite != null)
                    parts.Add("sprite=" + image.sprite.name);
                if (image.fillAmount < 1f)
                    parts.Add("fill=" + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
            if (go.GetComponent<Toggle>() is Toggle toggle)
                parts.Add(toggle.isOn ? "on" : "off");
            if (go.GetComponent<Selectable>() is Selectable selectable && (selectable is Button || selectable is Toggle || selectable is InputField))
                parts.Add(selectable.interactable ? "button" : "button disabled");
            if (parts.Count > 0 || t.childCount == 0)
                lines.Add(path + ": " + string.Join(" ", parts) + (go.activeInHierarchy ? "" : " [hidden]"));
            for (var i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);
                var isShared = t.GetChildAll().Count(c => c.name == child.name) > 1;
                Describe(child, path + "/" + (isShared ? "#" + i : child.name), lines);
            }
        }

        /// <summary>Runs one command line and returns what it prints.</summary>
        public string Execute(string line)
        {
            var words = Split(line);
            if (words.Count == 0)
                return string.Empty;
            var command = words[0].ToLowerInvariant();
            var rest = words.Skip(1).ToList();
            switch (command)
            {
                case "click": Click(Join(rest)); break;
                case "type": Type(rest[0], Join(rest.Skip(1))); break;
                case "drag": Drag(Join(rest.Take(rest.Count - 1)), float.Parse(rest.Last(), CultureInfo.InvariantCulture)); break;
                case "key": Key(Join(rest)); break;
                case "send": Send(Join(rest.Take(rest.Count - 1)), rest.Last()); break;
                case "open": SetShown(Join(rest), true); break;
                case "close": SetShown(Join(rest), false); break;
                case "wait": Wait(float.Parse(rest[0], CultureInfo.InvariantCulture)); break;
                case "show": return Show(Join(rest));
                case "quit": hasQuit = true; break;
                default: throw new ArgumentException("unknown command " + command);
            }
            return hasQuit ? "quitting" : string.Empty;
        }

        static string Join(IEnumerable<string> words)
        {
            return string.Join(" ", words);
        }

        /// <summary>Words split on spaces; a word in double quotes may hold spaces.</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            var quoted = false;
            var started = false;
            foreach (var c in line.Trim())
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    started = true;
                }
                else if (c == ' ' && !quoted)
                {
                    if (started)
                        words.Add(word.ToString());
                    word.Clear();
                    started = false;
                }
                else
                {
                    word.Append(c);
                    started = true;
                }
            }
            if (started)
                words.Add(word.ToString());
            return words;
        }
    }
}
