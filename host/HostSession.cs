// The host: plays the engine's part for the game. It loads the first scene (the game's App) and
// runs frames, taking a player's commands one line at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Runs one game session. The constructor starts the engine and loads the App scene. Each
    /// Execute call then turns a command line into simulated input and runs frames. Engine errors
    /// are collected in Errors and echoed to the output.
    /// </summary>
    public sealed class HostSession
    {
        /// <summary>
        /// A drag moves the pointer in this many equal steps, one frame each, after the press
        /// frame. With 10 steps the pointer sits at 10%, 20% and so on up to 100% of the way.
        /// </summary>
        const int dragFrames = 10;
        // The stand-in for the game's servers, on this machine; it maps the game's host names to itself.
        static GameServer.GameServerStandIn server;
        readonly TextWriter output;

        public HostSession(string dataPath, bool editor, bool offline, TextWriter output)
        {
            this.output = output;
            // The server is static and is started only while it is null, so later sessions in the
            // same process reuse it.
            server ??= GameServer.GameServerStandIn.Start();
            // Engine state is reset for each session, and Online is the opposite of the offline
            // flag.
            Engine.Reset(new EngineOptions { DataPath = dataPath, Editor = editor, Online = !offline });
            // The log hook is set before the scene loads, so messages raised while the scene loads
            // and runs its first frame reach OnLog.
            Engine.Log = OnLog;
            SceneManager.LoadScene("App");
            // One frame runs here, so the first command sees the loaded scene.
            Engine.Frame();
        }

        /// <summary>
        /// Holds the messages of every Error and Exception log, in order; nothing here clears the
        /// list.
        /// </summary>
        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Set by the quit command, or when the engine reports that the game asked to quit. Once it
        /// is set, Execute returns false for every later line, blank or failing ones included.
        /// </summary>
        public bool Quit { get; private set; }

        void OnLog(LogType type, string message)
        {
            // Errors and exceptions go to the session's output and to Errors; other log types go
            // only to standard error, so the output stays a transcript of commands and failures.
            if (type == LogType.Error || type == LogType.Exception)
            {
                Errors.Add(message);
                output.WriteLine("[" + type + "] " + message);
            }
            else
            {
                Console.Error.WriteLine("[" + type + "] " + message);
            }
        }

        /// <summary>Runs one command line; returns false when the session has ended.</summary>
        public bool Execute(string line)
        {
            // Only spaces separate words, and runs of spaces collapse; a tab inside a line stays
            // part of a word.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                // A blank line does nothing and runs no frame.
                return !Quit;
            }
            // arg is null for one-word commands, and each case below handles that itself.
            string arg = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                case "wait":
                    // Numbers are parsed with the invariant culture, so 0.5 works in any locale. A
                    // missing argument is null, which fails the parse.
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        return Fail("wait needs a number of seconds");
                    }
                    Engine.Run(seconds);
                    break;
                case "click":
                    Click(arg);
                    break;
                case "touch":
                    Touch(arg);
                    break;
                case "hold":
                    // hold reads its seconds from the third word, as in "hold Egg 2.5".
                    if (!float.TryParse(words.Length > 2 ? words[2] : null, NumberStyles.Float, CultureInfo.InvariantCulture, out float held))
                    {
                        return Fail("hold needs a name and a number of seconds");
                    }
                    Hold(arg, held);
                    break;
                case "background":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float away))
                    {
                        return Fail("background needs a number of seconds");
                    }
                    // The given time passes in the background, then one frame runs so the game
                    // reacts to the return.
                    Engine.Background(away);
                    Engine.Frame();
                    break;
                case "slide":
                    if (!float.TryParse(words.Length > 2 ? words[2] : null, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                    {
                        return Fail("slide needs a name and a value");
                    }
                    Slide(arg, value);
                    break;
                case "drag":
                    // A missing target name is passed as null; Find returns no match for it, so
                    // Drag reports the failure.
                    Drag(arg, words.Length > 2 ? words[2] : null);
                    break;
                case "key":
                    // Key names match KeyCode members regardless of case, so "key escape" gives
                    // KeyCode.Escape.
                    if (!Enum.TryParse(arg, true, out KeyCode key))
                    {
                        return Fail("no such key: " + arg);
                    }
                    Engine.PressKey(key);
                    Engine.Frame();
                    break;
                case "type":
                    // Everything after the field name is the text, rejoined with single spaces.
                    // With no text, the field is set to empty.
                    Type(arg, words.Length > 2 ? string.Join(" ", words.Skip(2)) : "");
                    break;
                case "net":
                    // Any argument other than "on", or none at all, turns the network off.
                    Engine.Online = arg == "on";
                    break;
                case "screen":
                    output.Write(Screen());
                    break;
                case "quit":
                    // The game gets the pause it would get when sent to the background, so its
                    // save-on-pause handling runs before the session ends.
                    Engine.SendApplicationPause(true);
                    Quit = true;
                    break;
                default:
                    return Fail("unknown command: " + words[0]);
            }
            // This is reached after every command that did not fail early, so a game that quits on
            // its own ends the session too.
            if (Engine.QuitRequested)
            {
                output.WriteLine("(the game quit)");
                Quit = true;
            }
            return !Quit;
        }

        /// <summary>
        /// A failure is written to the output but does not end the session. Its return value lets
        /// Execute return it directly.
        /// </summary>
        bool Fail(string message)
        {
            output.WriteLine("error: " + message);
            return !Quit;
        }

        /// <summary>
        /// Builds the full path from the hierarchy root, for example Canvas/Panel/Play.
        /// </summary>
        public static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>The live objects carrying T whose name or path ends with NAME (NAME#N for the N-th).</summary>
        static T Find<T>(string name, Func<T, bool> usable) where T : Component
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // A trailing #N picks the N-th match, counting from 1: "Play#2" searches for Play and
            // takes the second match. A '#' at the start, or a suffix that is not a number, leaves
            // the name whole.
            int index = 1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
            {
                index = n;
                name = name.Substring(0, hash);
            }
            // Matches keep LiveObjects order. A match is an exact object name, a path ending in
            // /name, or the whole path, all compared ignoring case. Only active objects that carry
            // T and pass usable are considered.
            var found = Engine.LiveObjects
                .Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponent<T>())
                .Where(c => c != null && usable(c))
                .Where(c => c.name.Equals(name, StringComparison.OrdinalIgnoreCase)
                    || PathOf(c.transform).EndsWith("/" + name, StringComparison.OrdinalIgnoreCase)
                    || PathOf(c.transform).Equals(name, StringComparison.OrdinalIgnoreCase))
                .ToList();
            // An index of 0, a negative index or one past the list gives null, just as no match
            // does.
            return index >= 1 && index <= found.Count ? found[index - 1] : null;
        }

        static bool Clickable(Selectable s)
        {
            // Only buttons and toggles count as clickable, and only while active and interactable;
            // sliders and input fields have their own commands.
            return (s is Button || s is Toggle) && s.IsActive() && s.IsInteractable();
        }

        /// <summary>A click presses a button, or flips a toggle.</summary>
        void Click(string name)
        {
            Selectable target = Find<Selectable>(name, Clickable);
            if (target == null)
            {
                Fail("no active button named " + name);
                return;
            }
            Handle(() =>
            {
                if (target is Toggle toggle)
                {
                    // A toggle is flipped through isOn, so its value-changed handlers run instead
                    // of a click.
                    toggle.isOn = !toggle.isOn;
                }
                else
                {
                    ((Button)target).onClick.Invoke();
                }
            });
            // One frame runs after the handler, so its effects appear before the next command.
            Engine.Frame();
        }

        void Slide(string name, float value)
        {
            Slider slider = Find<Slider>(name, s => s.IsActive() && s.IsInteractable());
            if (slider == null)
            {
                Fail("no active slider named " + name);
                return;
            }
            // Setting the value raises the slider's usual change event, and Unity's Slider clamps
            // it to its range.
            Handle(() => slider.value = value);
            Engine.Frame();
        }

        void Type(string name, string text)
        {
            InputField field = Find<InputField>(name, f => f.IsActive() && f.IsInteractable());
            if (field == null)
            {
                Fail("no active input field named " + name);
                return;
            }
            Handle(() =>
            {
                // The text is set first, then onEndEdit is raised as if the player had finished
                // typing.
                field.text = text;
                field.onEndEdit.Invoke(text);
            });
            Engine.Frame();
        }

        // The game's handlers run as in Unity's event system: an exception is logged and play goes on.
        static void Handle(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static Vector2 ScreenPoint(Component c)
        {
            Camera camera = Camera.main;
            // Without a main camera, the world position is used directly as the screen point.
            Vector3 p = camera != null ? camera.WorldToScreenPoint(c.transform.position) : c.transform.position;
            return new Vector2(p.x, p.y);
        }

        void Touch(string name)
        {
            Collider2D target = Find<Collider2D>(name, c => c.enabled);
            if (target == null)
            {
                Fail("no touchable object named " + name);
                return;
            }
            // Press and release happen on two separate frames at the same point, so the game sees
            // a down followed by an up.
            Vector2 at = ScreenPoint(target);
            Engine.SetPointer(at, true);
            Engine.Frame();
            Engine.SetPointer(at, false);
            Engine.Frame();
        }

        // Pointer down on the object, held still for that much game time, then up; a held button gets
        // its pointer handlers' down and up, and then its click.
        void Hold(string name, float seconds)
        {
            Collider2D target = Find<Collider2D>(name, c => c.enabled);
            // A touchable object with the name wins; a clickable button is tried only when no such
            // object exists.
            Button button = target == null ? Find<Selectable>(name, Clickable) as Button : null;
            if (button != null)
            {
                // Only behaviours on the button's own object receive the pointer calls, not those
                // on its children.
                var handlers = button.GetComponentsInChildren<MonoBehaviour>().Where(m => m.gameObject == button.gameObject).ToArray();
                // The down handlers run, game time passes, then the up handlers run, each group
                // guarded like other handlers.
                Handle(() => Array.ForEach(handlers.OfType<IPointerDownHandler>().ToArray(), h => h.OnPointerDown(new PointerEventData())));
                Engine.Run(seconds);
                Handle(() => Array.ForEach(handlers.OfType<IPointerUpHandler>().ToArray(), h => h.OnPointerUp(new PointerEventData())));
                // Click looks the button up again, presses it and runs one more frame.
                Click(name);
                return;
            }
            if (target == null)
            {
                Fail("no touchable object named " + name);
                return;
            }
            Vector2 at = ScreenPoint(target);
            Engine.SetPointer(at, true);
            // The pointer stays down at one point for the whole run, then is released on a final
            // frame.
            Engine.Run(seconds);
            Engine.SetPointer(at, false);
            Engine.Frame();
        }

        void Drag(string name, string targetName)
        {
            Collider2D from = Find<Collider2D>(name, c => c.enabled);
            Collider2D to = Find<Collider2D>(targetName, c => c.enabled);
            // Dragging an object onto itself is refused. The message names the source if the
            // source is missing, and the target otherwise.
            if (from == null || to == null || to == from)
            {
                Fail("no touchable object named " + (from == null ? name : targetName));
                return;
            }
            Vector2 start = ScreenPoint(from);
            Vector2 end = ScreenPoint(to);
            Engine.SetPointer(start, true);
            Engine.Frame();
            for (int i = 1; i <= dragFrames; i++)
            {
                // The pointer stays down across the steps, and i / dragFrames reaches exactly 1 on
                // the last step. Step 5 of 10 sits at the midpoint.
                Engine.SetPointer(Vector2.Lerp(start, end, (float)i / dragFrames), true);
                Engine.Frame();
            }
            Engine.SetPointer(end, false);
            Engine.Frame();
        }

        /// <summary>What the player sees: the active texts and buttons, then the touchable world objects.</summary>
        public string Screen()
        {
            var sb = new System.Text.StringBuilder();
            // The live list is taken once, so both passes see the same objects in the same order.
            var live = Engine.LiveObjects.Where(go => go.activeInHierarchy).ToList();
            foreach (GameObject go in live)
            {
                Text text = go.GetComponent<Text>();
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    // Line breaks become " / " so each text stays on one output line.
                    sb.AppendLine("text   " + go.name + ": " + text.text.Replace("\n", " / "));
                }
                Selectable control = go.GetComponent<Selectable>();
                if (control != null && Clickable(control))
                {
                    sb.AppendLine(control is Toggle toggle
                        ? "toggle " + go.name + (toggle.isOn ? " (on)" : " (off)")
                        : "button " + go.name);
                }
            }
            foreach (GameObject go in live)
            {
                Collider2D col = go.GetComponent<Collider2D>();
                if (col != null && col.enabled)
                {
                    Vector3 p = go.transform.position;
                    // Positions are world coordinates with at most two decimals in the invariant
                    // culture, for example (1.5, -2).
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "touch  {0} ({1:0.##}, {2:0.##})", go.name, p.x, p.y));
                }
            }
            return sb.ToString();
        }
    }
}
