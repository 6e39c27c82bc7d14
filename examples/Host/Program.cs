// The one example: plays Unity's part, editor and player, from typed commands (one a line, typed or piped).
// After each command it prints the front window's screen, the open menu and any notification or dialog;
// in play mode it prints the frame instead. See the README for the commands and a worked session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using XInputInterface;
using BelbeRo;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// The components started by play. While the list holds any, the host is in play mode: Main
        /// stops printing the front window's screen and PadChanged stops stepping frames. stop
        /// destroys their game objects and empties the list.
        /// </summary>
        private static readonly List<MonoBehaviour> playing = new List<MonoBehaviour>();

        public static void Main()
        {
            // As the Unity Editor does: load the editor assemblies and run their [InitializeOnLoad] classes.
            foreach (Type type in Assembly.Load("BelbeRo.Editor").GetTypes().Where(t => t.IsDefined(typeof(InitializeOnLoadAttribute))))
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            Console.WriteLine("Host ready: editor mode. Type 'quit' to end.");
            Pad.Connect(true);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Blank lines and lines whose first visible character is # are skipped before the
                // echo, so a piped script can carry comment lines.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                List<string> args = Split(line);
                if (args[0] == "quit") break;
                // A failing command prints one error line and the loop goes on. Exceptions raised
                // inside methods run through reflection (call's Invoke, class constructors) arrive
                // wrapped in TargetInvocationException, so the inner exception's message is
                // printed instead.
                try
                {
                    Run(args[0], args.Skip(1).ToList());
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
                }
                // Outside play mode the screen is printed after every command, errors included; in
                // play mode only frame prints state.
                if (playing.Count == 0) Show();
            }
        }

        private static void Run(string command, List<string> args)
        {
            // rest rejoins the split arguments with single spaces, so a menu path or typed text
            // that holds spaces need not be quoted. Commands that read args[0] with no arguments
            // throw, and the error line reports it.
            string rest = string.Join(" ", args);
            switch (command)
            {
                case "menu":
                    if (!EditorApplication.ExecuteMenuItem(rest)) Console.WriteLine("error: no menu item " + rest);
                    break;
                case "inspect": InspectorWindow.Inspect(Asset(args[0])); break;
                case "click": Click(args, 1); break;
                case "dclick": Click(args, 2); break;
                case "rclick":
                    // With no argument the context click lands on a point where nothing is drawn.
                    // With one, it lands on the centre of the n-th match, where n is the second
                    // argument or 1.
                    Send(EventType.ContextClick, args.Count > 0 ? Find(args[0], Index(args, 1)).Rect.center : EmptyPoint());
                    break;
                case "choose": Choose(rest); break;
                case "type":
                    // Each character becomes one KeyDown carrying only the character, with no
                    // KeyUp.
                    foreach (char c in rest) EditorWindow.front.SendEvent(new Event { type = EventType.KeyDown, character = c });
                    break;
                case "key":
                    var keyCode = (KeyCode)Enum.Parse<KeyboardKeyCode>(args[0]);
                    EditorWindow.front.SendEvent(new Event { type = EventType.KeyDown, keyCode = keyCode });
                    // The KeyUp goes to whichever window is in front after the KeyDown was
                    // handled, and it is skipped if there is none.
                    EditorWindow.front?.SendEvent(new Event { type = EventType.KeyUp, keyCode = keyCode });
                    break;
                case "pick": EditorGUIUtility.PickObject(Asset(args[0])); break;
                case "drag": Drag(args); break;
                case "pad":
                    // The second argument "down" presses the button; any other word releases it.
                    Pad.Press(Enum.Parse<PadButtons>(args[0]), args[1] == "down");
                    PadChanged();
                    break;
                case "stick":
                    Pad.Move(Enum.Parse<PadAxis>(args[0]), float.Parse(args[1]));
                    PadChanged();
                    break;
                case "play": Play(args); break;
                case "press": Input.Press(Key(args[0])); break;
                case "release": Input.Release(Key(args[0])); break;
                case "mouse": Input.MoveMouse(float.Parse(args[0]), float.Parse(args[1])); break;
                case "scroll": Input.Scroll(float.Parse(args[0])); break;
                case "frame": Frame(args.Count > 0 ? float.Parse(args[0]) : 0.1f); break;
                case "call": Call(args); break;
                case "stop":
                    playing.ForEach(b => UnityEngine.Object.Destroy(b.gameObject));
                    playing.Clear();
                    break;
                case "windows":
                    foreach (EditorWindow w in EditorWindow.windows) Console.WriteLine((w == EditorWindow.front ? "* " : "  ") + w.titleContent.text + " (" + w.GetType().Name + ")");
                    break;
                // show does nothing itself; the screen printing that follows every command outside
                // play mode does the work.
                case "show": break;
                default: Console.WriteLine("error: unknown command " + command); break;
            }
        }

        private static void Show()
        {
            EditorWindow front = EditorWindow.front;
            if (front == null) return;
            // The repaint comes first, so the printed screen reflects the commands just run.
            front.Repaint();
            Console.WriteLine("--- " + front.titleContent.text + " ---");
            foreach (Drawn drawn in front.gui.screen) Console.WriteLine("  " + drawn);
            if (front.notification != null) Console.WriteLine("  (" + front.notification + ")");
            if (GenericMenu.open != null) Console.WriteLine("  menu: " + string.Join(" | ", GenericMenu.open.items));
            if (EditorGUIUtility.objectPicker != null) Console.WriteLine("  object picker open: " + EditorGUIUtility.objectPicker.Name);
        }

        /// <summary>
        /// A missing asset becomes an ArgumentException naming the path, which Main prints as an
        /// error.
        /// </summary>
        private static UnityEngine.Object Asset(string path) => AssetDatabase.LoadAssetAtPath<UnityEngine.Object>(path) ?? throw new ArgumentException("no asset " + path);

        /// <summary>
        /// Reads the argument at position at as a count from 1; a missing or non-numeric argument
        /// gives 1. In "click Save button 1", position 1 holds "button", so the first match is
        /// used.
        /// </summary>
        private static int Index(List<string> args, int at) => args.Count > at && int.TryParse(args[at], out int n) ? n : 1;

        /// <summary>The items showing that text, or failing that those starting with it.</summary>
        private static List<T> Matching<T>(IEnumerable<T> items, Func<T, string> shown, string text)
        {
            // Exact matches win, and prefix matches count only when there is no exact one. With
            // "Add" and "Add Action" on screen, "Add" finds only the first; "Ad" finds both, in
            // screen order.
            List<T> equal = items.Where(i => shown(i) == text).ToList();
            return equal.Count > 0 ? equal : items.Where(i => shown(i).StartsWith(text)).ToList();
        }

        /// <summary>The n-th thing on the front screen showing that text (or, failing that, starting with it).</summary>
        private static Drawn Find(string text, int n)
        {
            List<Drawn> found = Matching(EditorWindow.front.gui.screen, d => d.Text, text);
            if (found.Count < n) throw new ArgumentException("nothing shows " + text);
            return found[n - 1];
        }

        /// <summary>The entry equal to the text, or failing that the first starting with it, of the open menu or popup list.</summary>
        private static void Choose(string text)
        {
            // Only enabled entries are matched. When none fits, the raw text goes to Pick, which
            // then throws. A popup list window is handled by clicking the entry instead.
            if (GenericMenu.open != null)
                GenericMenu.Pick(Matching(GenericMenu.open.items.Where(i => i.enabled), i => i.text, text).FirstOrDefault()?.text ?? text);
            else if (EditorWindow.front is PopupWindow) Click(new List<string> { text }, 1);
            else throw new ArgumentException("no menu or popup list is open");
        }

        private static void Send(EventType type, Vector2 at, int button = 0, int clicks = 1)
        {
            EditorWindow.front.SendEvent(new Event { type = type, mousePosition = at, button = button, clickCount = clicks });
        }

        private static void Click(List<string> args, int clicks)
        {
            // The repaint refreshes the drawn rects, so the click hits where things are now.
            EditorWindow.front.Repaint();
            Vector2 at = Find(args[0], Index(args, 1)).Rect.center;
            // "button N" anywhere among the arguments picks the mouse button; without it, button 0
            // is used.
            int b = args.IndexOf("button");
            int button = b >= 0 ? int.Parse(args[b + 1]) : 0;
            // The window is captured before the MouseDown, so the MouseUp reaches the same window
            // even if the press changes which window is in front.
            EditorWindow window = EditorWindow.front;
            Send(EventType.MouseDown, at, button, clicks);
            window.SendEvent(new Event { type = EventType.MouseUp, mousePosition = at, button = button });
        }

        /// <summary>A point of the front window on which nothing is drawn, searched from the bottom left.</summary>
        private static Vector2 EmptyPoint()
        {
            EditorWindow front = EditorWindow.front;
            // Rows are scanned upward from 15 above the bottom, and columns rightward from x 15,
            // both in steps of 10. In a 300-high window, (15,285) is tried first, then (25,285).
            // If every point is covered, the result is the zero point.
            for (float y = front.position.height - 15; y > 0; y -= 10)
                for (float x = 15; x < front.position.width; x += 10)
                    if (!front.gui.screen.Any(d => d.Rect.Contains(new Vector2(x, y)))) return new Vector2(x, y);
            return Vector2.zero;
        }

        private static void Drag(List<string> args)
        {
            EditorWindow.front.Repaint();
            // Both ends use the first match. For a target at y 100 and 20 high, "above" drops at
            // 102, "below" at 118, and "upon" or any other word at 110.
            Rect from = Find(args[0], 1).Rect, to = Find(args[1], 1).Rect;
            string place = args.Count > 2 ? args[2] : "upon";
            float y = place == "above" ? to.y + to.height * 0.1f : place == "below" ? to.y + to.height * 0.9f : to.center.y;
            Send(EventType.MouseDown, from.center);
            Send(EventType.MouseDrag, from.center);
            // The drop is a DragPerform straight after the MouseDrag, with no DragUpdated or
            // MouseUp between.
            Send(EventType.DragPerform, new Vector2(to.center.x, y));
        }

        /// <summary>In the editor a pad change shows at once: the editor moves on a frame and repaints.</summary>
        private static void PadChanged()
        {
            // Outside play mode the host steps to the next frame with zero elapsed time. XInput
            // reads each pad once per Time.frameCount, so that read takes the new state and
            // GetButtonDown and GetButtonUp compare it with the state before.
            if (playing.Count == 0) Time.NextFrame(0);
        }

        private static KeyCode Key(string name)
        {
            // A mouse key name other than None wins; otherwise the name must be a keyboard key, or
            // Enum.Parse throws.
            return Enum.TryParse(name, out MouseKeyCode mouse) && mouse != MouseKeyCode.None ? (KeyCode)mouse : (KeyCode)Enum.Parse<KeyboardKeyCode>(name);
        }

        /// <summary>As scene loading does: the component's profile fields are set before its Awake runs.</summary>
        private static void Play(List<string> args)
        {
            // The component type is found by simple name among this assembly's MonoBehaviours;
            // First throws if none matches. The object stays inactive until the profile fields are
            // filled.
            Type type = typeof(Program).Assembly.GetTypes().First(t => t.Name == args[0] && typeof(MonoBehaviour).IsAssignableFrom(t));
            var go = new GameObject(args[0]);
            go.SetActive(false);
            var component = (MonoBehaviour)go.AddComponent(type);
            if (args.Count > 1)
            {
                // Entering play mode reloads the scripts: the asset comes back from its serialized state.
                UnityEngine.Object saved = Asset(args[1]), asset = ScriptableObject.CreateInstance(saved.GetType());
                // The copy is a new instance filled from the saved asset's JSON, so what play does
                // to it leaves the asset the editor holds unchanged.
                JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(saved), asset);
                // Every instance field, public or not, whose type accepts the asset receives the
                // same copy.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.FieldType.IsInstanceOfType(asset)) field.SetValue(component, asset);
            }
            go.SetActive(true);
            playing.Add(component);
            Console.WriteLine("playing " + args[0] + ": press, release, mouse, scroll, pad, stick, frame [dt], call, stop");
        }

        private static void Frame(float deltaTime)
        {
            // The step defaults to 0.1 s. It then prints every public property declared on each
            // playing component's own class, excluding inherited ones, followed by the pad motor
            // levels when either is non-zero.
            Time.NextFrame(deltaTime);
            Console.WriteLine($"frame {Time.frameCount}, time {Time.time:0.00}");
            foreach (MonoBehaviour behaviour in playing)
                foreach (PropertyInfo property in behaviour.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    Console.WriteLine("  " + property.Name + " = " + Text(property.GetValue(behaviour)));
            var motors = Pad.Motors();
            if (motors.left != 0 || motors.right != 0) Console.WriteLine($"  pad motors: {motors.left:0.00} {motors.right:0.00}");
        }

        private static string Text(object value)
        {
            // Axis info prints as its value and action bindings by name and type. Arrays print
            // element by element through this same method, and null prints as "null".
            if (value is InputAxisInfo info) return info.Value.ToString();
            if (value is InputActionBase binding) return binding.name + " (" + binding.GetType().Name + ")";
            return value is Array items ? "[" + string.Join(", ", items.Cast<object>().Select(Text)) + "]" : value?.ToString() ?? "null";
        }

        /// <summary>An enum argument written Type.Value fits only a parameter of that type.</summary>
        private static object Argument(string text, Type type)
        {
            // Non-enum text converts through Convert.ChangeType in the current culture. Enum text
            // without a dot matches by value name alone, so "A" fits any enum that has an A, while
            // "XboxButton.A" fits only an XboxButton parameter. A failure throws, and Call uses
            // that to try the next overload.
            if (!type.IsEnum) return Convert.ChangeType(text, type);
            int dot = text.IndexOf('.');
            if (dot >= 0 && text.Substring(0, dot) != type.Name) throw new ArgumentException(text + " is no " + type.Name);
            return Enum.Parse(type, text.Substring(dot + 1));
        }

        private static void Call(List<string> args)
        {
            foreach (MonoBehaviour behaviour in playing)
            {
                // Components are searched in play order, and methods are matched by name and
                // argument count. The first method whose arguments all convert is invoked, and the
                // search ends there.
                foreach (MethodInfo method in behaviour.GetType().GetMethods().Where(m => m.Name == args[0] && m.GetParameters().Length == args.Count - 1))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    object[] values = new object[parameters.Length];
                    try
                    {
                        for (int i = 0; i < parameters.Length; i++)
                            values[i] = Argument(args[i + 1], parameters[i].ParameterType);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    // Exceptions from the invoked method are not caught here; they reach Main
                    // wrapped in TargetInvocationException.
                    object result = method.Invoke(behaviour, values);
                    Console.WriteLine("  " + method.Name + (method.ReturnType == typeof(void) ? " done" : " = " + Text(result)));
                    return;
                }
            }
            Console.WriteLine("error: no method " + args[0] + " takes those arguments");
        }

        private static List<string> Split(string line)
        {
            var parts = new List<string>();
            // A quoted piece becomes one argument without its quotes; otherwise each run of
            // non-space characters is one. The line click "Save As" 2 gives click, Save As and 2.
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
                parts.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            return parts;
        }
    }
}
