// The start's commands: the touch screen, the keyboard and a way to look (see README). Each command
// returns what it changed: objects shown (+) or hidden (-), texts that changed (~), a new scene,
// and the errors logged meanwhile.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns one typed line into an action on the running scenes and a text report. Run splits the
/// line, records every active object's path and Text, dispatches the words through Execute and then
/// diffs a second record against the first. Find resolves paths for every command, while Show and
/// PathOf format the values that inspect and call report. EngineLoop supplies the scene roots, the
/// frame stepping and the list of logged errors. The fingers table keeps touch state between calls,
/// so one object's touch needs down before any drag or up.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Caps how many diff lines a report lists; the rest are only counted.
    /// </summary>
    const int MaxChanges = 60;

    public static string Run(string line)
    {
        string[] words = Split(line);
        // A blank or all-space line yields no words and reports nothing.
        if (words.Length == 0) return "";
        var before = Snapshot();
        string scene = SceneManager.GetActiveScene().name;
        // Only errors logged after this count are reported, so earlier ones are not repeated.
        int errors = EngineLoop.Errors.Count;
        string result;
        try { result = Execute(words); }
        catch (Exception e)
        {
            // Call's reflective invoke wraps the method's own exception, so the inner one carries
            // the useful message; only the first stack line is kept.
            Exception inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
            result = "error: " + inner.Message + " " + (inner.StackTrace ?? "").Split('\n')[0].Trim();
        }
        var text = new StringBuilder(result);
        // Commands that only look skip the diff, since they change nothing and the diff would only
        // add noise.
        if (words[0] != "tree" && words[0] != "texts" && words[0] != "inspect" && words[0] != "scene")
            Changes(before, Snapshot(), text);
        if (SceneManager.GetActiveScene().name != scene) text.AppendLine().Append("scene: " + SceneManager.GetActiveScene().name);
        foreach (string error in EngineLoop.Errors.Skip(errors)) text.AppendLine().Append("logged error: " + error.Split('\n')[0]);
        return text.ToString().Trim();
    }

    static string Execute(string[] w)
    {
        switch (w[0])
        {
            case "frames":
                EngineLoop.Frames(int.Parse(w[1]));
                return "ran " + w[1] + " frames, time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s";
            case "wait":
                // The loop ends when game time reaches the target (with a small float tolerance)
                // or at the frame cap; while timeScale is 0 time stands still, so it runs to the
                // cap. Example: wait 0.5 allows at most 31 frames.
                float seconds = Float(w[1]), until = Time.time + seconds;
                int frames = 0, limit = (int)(seconds * 60f) + 1;
                while ((Time.time < until - 1e-4f || Time.timeScale == 0f) && frames < limit) { EngineLoop.Frame(); frames++; }
                return "waited " + frames + " frames, time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s";
            case "tree":
                return Tree(w.Length > 1 ? Find(w[1]) : null);
            case "texts":
                return string.Join("\n", Texts(w.Length > 1 ? Find(w[1]) : null).Select(t => t.Key + ": \"" + t.Value + "\""));
            case "inspect":
                return Inspect(Find(w[1]), w.Length > 2 ? w[2] : null);
            case "click":
                return Click(Find(w[1]), w.Length > 3 ? new Vector2(Float(w[2]), Float(w[3])) : new Vector2(Screen.width / 2f, Screen.height / 2f));
            case "call":
                return Call(Find(w[1]), w[2], w.Skip(3).ToArray());
            case "touch":
                return Touch(Find(w[1]), w.Skip(2).ToArray());
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                // With no third word QueueKey gets true, with "down" it gets false, and "up"
                // queues a release instead.
                if (w.Length > 2 && w[2] == "up") Input.QueueKeyUp(key); else Input.QueueKey(key, w.Length < 3);
                return "key " + key + (w.Length > 2 ? " " + w[2] : "") + " (takes effect in the next frame)";
            case "set":
                return Set(Find(w[1]), string.Join(" ", w.Skip(2)));
            case "scene":
                return SceneManager.GetActiveScene().name;
            default:
                return "unknown command " + w[0] + "; commands: frames N, wait S, tree [PATH], texts [PATH], inspect PATH [Component], click PATH [X Y], call PATH Component.Method [args], touch PATH down X Y|drag DX DY|up, key NAME [down|up], set PATH VALUE, scene, quit";
        }
    }

    // ---------- finding objects ----------

    /// <summary>A path from a scene root, or a plain name: the first active object with it (else any).</summary>
    public static GameObject Find(string path)
    {
        // GameObject.Find only sees active objects, so inactive ones are reached by the search
        // below.
        GameObject found = GameObject.Find(path);
        if (found != null) return found;
        string[] parts = path.Split('/');
        foreach (GameObject root in AllRoots())
        {
            // A slash path must start with a root's exact name; Transform.Find then resolves the
            // rest, inactive children included.
            if (parts.Length > 1 && root.name == parts[0])
            {
                Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null) return t.gameObject;
            }
            // A plain name matches the first object of that name in each root's depth-first order,
            // inactive ones too.
            if (parts.Length == 1)
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                    if (t.name == path) return t.gameObject;
        }
        throw new ArgumentException("no object " + path);
    }

    static IEnumerable<GameObject> AllRoots()
    {
        return EngineLoop.Roots();
    }

    static string PathOf(Transform t)
    {
        // Builds slash paths from the top, e.g. "Canvas/Panel/Button", the same form Find accepts.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // ---------- looking ----------

    static Dictionary<string, string> Snapshot()
    {
        var state = new Dictionary<string, string>();
        foreach (GameObject root in AllRoots())
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                string path = PathOf(t);
                // Objects without Text record "", so a Text going from empty to a value reads as a
                // change. Siblings sharing a name share one key, and the last one wins.
                state[path] = "";
                Text text = t.GetComponent<Text>();
                if (text != null) state[path] = text.text;
            }
        return state;
    }

    static void Changes(Dictionary<string, string> before, Dictionary<string, string> after, StringBuilder text)
    {
        var lines = new List<string>();
        foreach (var pair in after)
        {
            // New paths show their text only when it is not empty.
            if (!before.TryGetValue(pair.Key, out string old)) lines.Add("+ " + pair.Key + (pair.Value != "" ? ": \"" + pair.Value + "\"" : ""));
            else if (old != pair.Value) lines.Add("~ " + pair.Key + ": \"" + old + "\" -> \"" + pair.Value + "\"");
        }
        // Removals are listed after additions and text changes, so a long diff may drop them past
        // the cap.
        foreach (var pair in before) if (!after.ContainsKey(pair.Key)) lines.Add("- " + pair.Key);
        foreach (string l in lines.Take(MaxChanges)) text.AppendLine().Append(l);
        // Example: 75 changes print 60 lines, then "... 15 more changes".
        if (lines.Count > MaxChanges) text.AppendLine().Append("... " + (lines.Count - MaxChanges) + " more changes");
    }

    static string Tree(GameObject start)
    {
        var text = new StringBuilder();
        IEnumerable<GameObject> roots = start != null ? new[] { start } : AllRoots();
        foreach (GameObject root in roots) TreeLine(root.transform, 0, text);
        return text.ToString().TrimEnd();
    }

    static void TreeLine(Transform t, int depth, StringBuilder text)
    {
        // Inactive objects and their whole subtrees are left out.
        if (!t.gameObject.activeInHierarchy) return;
        // RectTransform derives from Transform, so it is left out of the list as well.
        var kinds = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name);
        text.Append(new string(' ', depth * 2)).Append(t.name).Append(" [").Append(string.Join(", ", kinds)).AppendLine("]");
        foreach (Transform child in t) TreeLine(child, depth + 1, text);
    }

    static IEnumerable<KeyValuePair<string, string>> Texts(GameObject start)
    {
        IEnumerable<GameObject> roots = start != null ? new[] { start } : AllRoots();
        foreach (GameObject root in roots)
            foreach (Text t in root.GetComponentsInChildren<Text>())
                yield return new KeyValuePair<string, string>(PathOf(t.transform), t.text);
    }

    static string Inspect(GameObject target, string component)
    {
        var text = new StringBuilder();
        foreach (Component c in target.GetComponents<Component>())
        {
            // With no name, all components but the Transform are shown; with a name, only
            // components whose type name matches it exactly.
            if (component != null ? c.GetType().Name != component : c is Transform) continue;
            text.AppendLine(c.GetType().Name + ":");
            for (Type type = c.GetType(); type != null && type != typeof(UnityEngine.Object); type = type.BaseType)
            {
                // Fields count if public or marked SerializeField, as Unity would serialize them;
                // names with '<' are the backing fields of auto-properties.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.Name.Contains("<"))
                        text.AppendLine("  " + f.Name + " = " + Show(f.GetValue(c)));
                foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (p.GetIndexParameters().Length == 0 && p.CanRead && !typeof(Component).IsAssignableFrom(p.PropertyType) && p.DeclaringType.Assembly == typeof(Commands).Assembly && type.Namespace == null)
                    {
                        object value;
                        // A failing getter prints the exception type in place of a value, so one
                        // bad property does not end the listing.
                        try { value = p.GetValue(c); } catch (Exception e) { value = e.GetBaseException().GetType().Name; }
                        text.AppendLine("  " + p.Name + " = " + Show(value));
                    }
            }
        }
        return text.ToString().TrimEnd();
    }

    static string Show(object value)
    {
        switch (value)
        {
            case null: return "null";
            case string s: return "\"" + s + "\"";
            // Unity's overloaded == makes a destroyed object equal null, which is reported apart
            // from a real null.
            case UnityEngine.Object o: return o == null ? "null (destroyed)" : o is Component c ? c.GetType().Name + " on " + PathOf(c.transform) : o is GameObject g ? PathOf(g.transform) : o.name + " (" + o.GetType().Name + ")";
            case System.Collections.IEnumerable list when !(value is string):
                // Lists and arrays show at most their first 12 items, each formatted by Show.
                return "[" + string.Join(", ", list.Cast<object>().Take(12).Select(Show)) + "]";
            case float f: return f.ToString(CultureInfo.InvariantCulture);
            default: return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    // ---------- acting ----------

    static PointerEventData Pointer(GameObject target, Vector2 position)
    {
        // The press position equals the position, as for a tap that has not moved.
        return new PointerEventData(EventSystem.current) { position = position, pressPosition = position, pointerPress = target };
    }

    static string Click(GameObject target, Vector2 at)
    {
        // Hidden objects are refused, since a real tap could not reach them.
        if (!target.activeInHierarchy) return "not clicked: " + PathOf(target.transform) + " is hidden";
        // Handlers are called directly, with no raycast, so the position only fills the event
        // data; it defaults to the screen centre.
        var handlers = target.GetComponents<IPointerClickHandler>().Where(h => ((Behaviour)h).isActiveAndEnabled).ToArray();
        if (handlers.Length == 0) return "nothing to click at " + PathOf(target.transform);
        // The event system selects what the finger presses, as Unity's does.
        if (EventSystem.current != null && target.GetComponent<Selectable>() != null) EventSystem.current.SetSelectedGameObject(target);
        foreach (IPointerClickHandler h in handlers) h.OnPointerClick(Pointer(target, at));
        return "clicked " + PathOf(target.transform);
    }

    static string Call(GameObject target, string what, string[] args)
    {
        string[] parts = what.Split('.');
        // The first component whose type name matches exactly is used; a word without a dot throws
        // here, and Run reports it as an error.
        Component c = target.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == parts[0]);
        if (c == null) throw new ArgumentException("no " + parts[0] + " on " + PathOf(target.transform));
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
        if (m == null) throw new ArgumentException("no method " + what + " taking " + args.Length + " arguments");
        ParameterInfo[] ps = m.GetParameters();
        // Missing trailing arguments take their declared defaults. Example: for (int n, bool b =
        // false) with "3", the call gets 3 and false.
        object[] values = ps.Select((p, i) => i < args.Length ? ConvertArg(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object result = m.Invoke(c, values);
        return "called " + c.GetType().Name + "." + m.Name + (m.ReturnType != typeof(void) ? " = " + Show(result) : "");
    }

    static object ConvertArg(string arg, Type type)
    {
        if (type == typeof(string)) return arg;
        // Numbers parse with the invariant culture, so decimals always use a dot.
        if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(float)) return Float(arg);
        if (type == typeof(bool)) return bool.Parse(arg);
        if (type.IsEnum) return Enum.Parse(type, arg, true);
        if (type == typeof(GameObject)) return Find(arg);
        // The object must exist or Find throws, and a missing component comes back as null.
        if (typeof(Component).IsAssignableFrom(type)) return Find(arg).GetComponent(type);
        throw new ArgumentException("can't pass " + type.Name);
    }

    static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static string Touch(GameObject target, string[] args)
    {
        PointerEventData pointer;
        // pointer stays null when no finger is down on this object.
        fingers.TryGetValue(target, out pointer);
        switch (args[0])
        {
            case "down":
                // A second down on the same object replaces the held finger without an up.
                fingers[target] = pointer = Pointer(target, new Vector2(Float(args[1]), Float(args[2])));
                foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(pointer);
                return "finger down on " + PathOf(target.transform) + " at " + pointer.position;
            case "drag":
                if (pointer == null) return "no finger down";
                pointer.delta = new Vector2(Float(args[1]), Float(args[2]));
                // Drag moves the finger by a relative step. Example: down 100 200, then drag 10 0,
                // leaves it at (110, 200).
                pointer.position += pointer.delta;
                // Begin-drag fires only on the first drag of a press.
                if (!pointer.dragging) foreach (IBeginDragHandler h in target.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(pointer);
                pointer.dragging = true;
                foreach (IDragHandler h in target.GetComponents<IDragHandler>()) h.OnDrag(pointer);
                return "dragged to " + pointer.position;
            case "up":
                if (pointer == null) return "no finger down";
                // End-drag precedes pointer-up, matching Unity's own order for a finger lifted
                // after dragging.
                if (pointer.dragging) foreach (IEndDragHandler h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(pointer);
                foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(pointer);
                // Dropping the entry lets a later drag or up report "no finger down".
                fingers.Remove(target);
                return "finger up from " + PathOf(target.transform);
        }
        throw new ArgumentException("touch PATH down X Y | drag DX DY | up");
    }

    // One finger a control, as a phone gives: a down elsewhere leaves this one held.
    static readonly Dictionary<GameObject, PointerEventData> fingers = new Dictionary<GameObject, PointerEventData>();

    static string Set(GameObject target, string value)
    {
        // Only the first control found, in the order Slider, Toggle, InputField, Dropdown, is set.
        if (target.GetComponent<Slider>() is Slider slider) slider.value = Float(value);
        else if (target.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = bool.Parse(value);
        else if (target.GetComponent<InputField>() is InputField field) field.text = value;
        else if (target.GetComponent<Dropdown>() is Dropdown dropdown) dropdown.value = int.Parse(value);
        else return "nothing to set at " + PathOf(target.transform);
        return "set " + PathOf(target.transform) + " to " + value;
    }

    static string[] Split(string line)
    {
        var words = new List<string>();
        var current = new StringBuilder();
        bool quoted = false;
        foreach (char ch in line.Trim())
        {
            // Quote marks only group words and are dropped. Example: set Panel "Big Gun" gives the
            // words set, Panel and Big Gun. An empty "" adds no word.
            if (ch == '"') { quoted = !quoted; continue; }
            // Only spaces split words, and runs of spaces give no empty words.
            if (ch == ' ' && !quoted) { if (current.Length > 0) { words.Add(current.ToString()); current.Clear(); } continue; }
            current.Append(ch);
        }
        if (current.Length > 0) words.Add(current.ToString());
        return words.ToArray();
    }
}
