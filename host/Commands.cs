// The start (host/): stand-in doing Unity's part. The typed commands: what a person does with the mouse and keyboard, and what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// One command a line: click, rclick, hover, unhover, type, key, wait, show, find, quit.
    /// PATH is a hierarchy path from a root object, e.g. Canvas/Login/LoginButton; a path with
    /// spaces may be written in double quotes.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Shown by help, appended to the unknown-command error and built into the usage text in
        /// Program, so a new verb belongs both here and in the switch in Execute.
        /// </summary>
        public const string Help =
            "click PATH | rclick PATH | hover PATH | unhover PATH | type PATH TEXT | key KEY | " +
            "wait SECONDS | show PATH [DEPTH] | find NAME | roots | quit. PATH: Root/Child/..., or SCENE:Root/... when " +
            "roots share a name";

        readonly App app;
        /// <summary>
        /// The object the pointer currently rests on, or null when it rests on nothing; Hover and
        /// Unhover compare its ancestor chain with the new one to decide which objects get exit and
        /// enter events.
        /// </summary>
        GameObject hovered;

        public Commands(App app)
        {
            this.app = app;
        }

        /// <summary>
        /// Runs one command line and returns what it prints (possibly empty). Errors come back as
        /// one line "error: ...".
        /// </summary>
        public string Execute(string line)
        {
            // A null line is read as empty, and empty lines or lines starting with # print
            // nothing, so a script of commands may hold blank lines and remarks.
            line = (line ?? string.Empty).Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return string.Empty;
            }
            // The verb is everything before the first space and is matched in lower case; the rest
            // is trimmed and handed over whole, e.g. CLICK  Canvas/Ok gives verb click and rest
            // Canvas/Ok.
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            // A CommandException carries a message meant for the user and is printed as is; any
            // other exception is also logged with its stack and reported with its type name, so
            // one failing command never ends the session.
            try
            {
                switch (verb)
                {
                    case "click":
                        return Click(rest, PointerEventData.InputButton.Left);
                    case "rclick":
                        return Click(rest, PointerEventData.InputButton.Right);
                    case "hover":
                        return Hover(Require(rest));
                    case "unhover":
                        return Unhover(rest);
                    case "type":
                        return Type(rest);
                    case "key":
                        return Key(rest);
                    case "wait":
                        return Wait(rest);
                    case "show":
                        return Show(rest);
                    case "find":
                        return FindByName(rest);
                    case "roots":
                        // Lists every root as scene: name, marking the ones switched off
                        // themselves; the scene name is what the SCENE: prefix in Help refers to.
                        return string.Join("\n", World.Roots().Select(r => r.scene.name + ": " + r.name + (r.activeSelf ? string.Empty : " [inactive]")));
                    case "quit":
                    case "exit":
                        // Only raises a flag; the loop in Program stops taking commands once it is
                        // set and then shuts the app down.
                        app.QuitRequested = true;
                        return string.Empty;
                    case "help":
                        return Help;
                    default:
                        return "error: unknown command '" + verb + "' (" + Help + ")";
                }
            }
            catch (CommandException e)
            {
                return "error: " + e.Message;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return "error: " + e.GetType().Name + ": " + e.Message;
            }
        }

        /// <summary>
        /// Calls one script's handler as the engine does: an exception is logged and the rest go
        /// on.
        /// </summary>
        static void Safely(Action call)
        {
            // Used for every script call the commands make: click, enter and exit handlers, and
            // the InputField and Toggle property sets and events.
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- pointer ----

        string Click(string path, PointerEventData.InputButton button)
        {
            // Require accepts quoted or scene-prefixed input; the path is then rebuilt by
            // World.PathOf from the object found, so messages show one form whatever was typed.
            GameObject target = Require(path);
            path = World.PathOf(target);
            if (!target.activeInHierarchy)
            {
                throw new CommandException(path + " is not active");
            }
            if (!ReceivesPointer(target))
            {
                throw new CommandException(path + " does not take the pointer (a CanvasGroup above it blocks raycasts)");
            }
            // As Unity sends a click: to the first object from the one under the pointer upwards
            // that handles it, to each of its handlers.
            GameObject handler = HandlerOf<IPointerClickHandler>(target);
            // A left click moves the selection to the handler when it carries a Selectable and
            // otherwise to nothing, even when no handler exists, so clicking a plain object clears
            // the selection; a right click, or a missing EventSystem, leaves the selection alone.
            EventSystem system = EventSystem.current;
            if (system != null && button == PointerEventData.InputButton.Left)
            {
                GameObject select = handler != null && handler.GetComponent<Selectable>() != null ? handler : null;
                system.SetSelectedGameObject(select);
            }
            if (handler == null)
            {
                return "note: nothing under " + path + " takes a click";
            }
            // A Selectable that is not interactable still receives the click; the note only
            // reports it and leaves each handler to decide whether to act.
            Selectable sel = handler.GetComponent<Selectable>();
            string note = sel != null && !sel.IsInteractable() ? "note: " + World.PathOf(handler) + " is not interactable" : string.Empty;
            // One event object, carrying only the button, is shared by all handlers of this click.
            PointerEventData data = new PointerEventData(system);
            data.button = button;
            foreach (IPointerClickHandler h in handler.GetComponents<IPointerClickHandler>())
            {
                // Handlers on disabled or inactive Behaviours are skipped, while a handler
                // component that is not a Behaviour is always called.
                if (h is Behaviour b && !b.isActiveAndEnabled)
                {
                    continue;
                }
                Safely(() => h.OnPointerClick(data));
            }
            return note;
        }

        string Hover(GameObject target)
        {
            if (!target.activeInHierarchy)
            {
                throw new CommandException(World.PathOf(target) + " is not active");
            }
            // Each chain runs from the object up to its root, index 0 being the object; e.g.
            // moving from A/B/C to A/B/D sends an exit to C and an enter to D, while A and B get
            // nothing, and with no previous hover every object in the new chain gets an enter.
            List<GameObject> newChain = Chain(target);
            List<GameObject> oldChain = hovered != null ? Chain(hovered) : new List<GameObject>();
            PointerEventData data = new PointerEventData(EventSystem.current);
            // Exit from the objects the pointer leaves, enter into the ones it comes to; the
            // common ancestors get neither, as in Unity.
            foreach (GameObject go in oldChain)
            {
                if (!newChain.Contains(go))
                {
                    Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
                }
            }
            // Enters run root first down to the target, whereas exits above run from the old
            // target upwards; hovering the same object again sends nothing.
            foreach (GameObject go in Enumerable.Reverse(newChain))
            {
                if (!oldChain.Contains(go))
                {
                    Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
                }
            }
            // Recorded after the events were sent; since Safely swallows handler exceptions, the
            // target becomes the hovered object even when one of them throws.
            hovered = target;
            return string.Empty;
        }

        string Unhover(string path)
        {
            // With nothing hovered there is nothing to leave, so this returns before any PATH is
            // checked, even one that names no object.
            if (hovered == null)
            {
                return string.Empty;
            }
            // A given PATH must name the hovered object, so a script cannot leave an object it
            // never entered; without a PATH whatever is hovered is left.
            if (path.Length > 0)
            {
                GameObject target = Require(path);
                if (target != hovered)
                {
                    throw new CommandException("the pointer is on " + World.PathOf(hovered) + ", not on " + path);
                }
            }
            PointerEventData data = new PointerEventData(EventSystem.current);
            // Every object from the hovered one up to its root gets an exit, child first, since
            // the pointer now rests on none of them.
            foreach (GameObject go in Chain(hovered))
            {
                Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            }
            hovered = null;
            return string.Empty;
        }

        static List<GameObject> Chain(GameObject go)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            return chain;
        }

        static void Send<T>(GameObject go, Action<T> send) where T : class
        {
            if (go == null)
            {
                return;
            }
            foreach (T h in go.GetComponents<T>())
            {
                if (h is Behaviour b && !b.isActiveAndEnabled)
                {
                    continue;
                }
                Safely(() => send(h));
            }
        }

        /// <summary>
        /// Returns the first object from go upwards with at least one handler of type T that is
        /// active and enabled or is not a Behaviour; an object whose handlers are all disabled is
        /// passed over, so the click goes on to its parent, and null comes back when no ancestor
        /// has one.
        /// </summary>
        static GameObject HandlerOf<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (T h in t.GetComponents<T>())
                {
                    if (!(h is Behaviour b) || b.isActiveAndEnabled)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True unless the object or an ancestor has an enabled CanvasGroup with blocksRaycasts
        /// off; a disabled group blocks nothing.
        /// </summary>
        static bool ReceivesPointer(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }

        // ---- keyboard ----

        string Type(string rest)
        {
            string text;
            // The path may contain spaces; RequireWithRest takes the longest prefix that names an
            // object and gives back the remainder as the text, which may be empty.
            GameObject target = RequireWithRest(rest, out text);
            if (!target.activeInHierarchy)
            {
                throw new CommandException(World.PathOf(target) + " is not active");
            }
            // An InputField is tried before a Toggle, so an object carrying both is typed into as
            // a field.
            InputField field = target.GetComponent<InputField>();
            if (field != null)
            {
                if (!field.IsInteractable())
                {
                    throw new CommandException(World.PathOf(target) + " is not interactable");
                }
                // The field is selected, given the text and then sent its end-of-edit event, in
                // that order; onEndEdit gets the field's text as read back after the set, not the
                // raw typed string.
                if (EventSystem.current != null)
                {
                    EventSystem.current.SetSelectedGameObject(target);
                }
                Safely(() => field.text = text);
                Safely(() => field.onEndEdit.Invoke(field.text));
                return string.Empty;
            }
            Toggle toggle = target.GetComponent<Toggle>();
            if (toggle != null)
            {
                bool on;
                // Parsed case-insensitively and before the interactable check, so a bad value is
                // reported even on a disabled toggle; e.g. type Opt TRUE turns it on.
                switch (text.ToLowerInvariant())
                {
                    case "on": case "true": case "1": on = true; break;
                    case "off": case "false": case "0": on = false; break;
                    default: throw new CommandException("a toggle takes on or off");
                }
                if (!toggle.IsInteractable())
                {
                    throw new CommandException(World.PathOf(target) + " is not interactable");
                }
                Safely(() => toggle.isOn = on);
                return string.Empty;
            }
            throw new CommandException(World.PathOf(target) + " has no InputField or Toggle");
        }

        string Key(string rest)
        {
            if (rest.Length == 0)
            {
                throw new CommandException("key needs a key name, e.g. key Return");
            }
            KeyCode code;
            // TryParse ignores case and also accepts numeric strings, so IsDefined rejects a
            // number that names no KeyCode member; anything rejected falls through to the aliases
            // below.
            if (!Enum.TryParse(rest, true, out code) || !Enum.IsDefined(typeof(KeyCode), code))
            {
                string alias = rest.ToLowerInvariant();
                if (alias == "enter")
                {
                    code = KeyCode.Return;
                }
                else if (alias.Length == 1 && char.IsDigit(alias[0]))
                {
                    // A single digit not matched above becomes the matching Alpha key, e.g. 7
                    // gives Alpha7.
                    code = (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + alias);
                }
                else
                {
                    throw new CommandException("unknown key '" + rest + "'");
                }
            }
            Input.SimulateKey(code);
            // The key counts during the next frame.
            app.Frame();
            return string.Empty;
        }

        string Wait(string rest)
        {
            double seconds;
            // Parsed with the invariant culture, so 0.5 works whatever the machine's locale; an
            // empty or negative value is rejected, while 0 is accepted.
            if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
            {
                throw new CommandException("wait needs a number of seconds");
            }
            // The frames run inside this call; afterwards the loop in Program raises its frame
            // count to the clock so it does not run extra frames to catch up.
            app.RunFor(seconds);
            return string.Empty;
        }

        // ---- screen ----

        string Show(string rest)
        {
            // int.MaxValue as depth means the whole subtree is printed.
            int depth = int.MaxValue;
            string path = rest;
            int lastSpace = rest.LastIndexOf(' ');
            // A trailing number is taken as DEPTH only when the whole text is not itself a path:
            // show Canvas/Login 2 prints Canvas/Login two levels deep, unless an object named
            // Login 2 exists there, which is then shown in full.
            if (lastSpace > 0 && int.TryParse(rest.Substring(lastSpace + 1), out int d) && World.Find(Unquote(rest)) == null)
            {
                depth = d;
                path = rest.Substring(0, lastSpace).Trim();
            }
            GameObject target = Require(path);
            StringBuilder sb = new StringBuilder();
            Describe(target, 0, depth, sb);
            // Every line ends in a newline; the last one is trimmed because the caller prints the
            // result with WriteLine.
            return sb.ToString().TrimEnd('\n');
        }

        /// <summary>
        /// Writes one line per object with two spaces of indent per level; once indent reaches
        /// depth the children are counted instead of described, e.g. depth 0 on an object with
        /// three children gives its own line and then ... 3 children.
        /// </summary>
        static void Describe(GameObject go, int indent, int depth, StringBuilder sb)
        {
            sb.Append(' ', indent * 2).Append(Describe(go)).Append('\n');
            if (indent >= depth)
            {
                if (go.transform.childCount > 0)
                {
                    int n = go.transform.childCount;
                    sb.Append(' ', (indent + 1) * 2).Append("... ").Append(n).Append(n == 1 ? " child\n" : " children\n");
                }
                return;
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                Describe(go.transform.GetChild(i).gameObject, indent + 1, depth, sb);
            }
        }

        /// <summary>
        /// One object on one line: its name, [inactive] when it is switched off itself, the
        /// project's components in braces, and what its widgets show.
        /// </summary>
        public static string Describe(GameObject go)
        {
            // Example: an inactive object named Opt with a Text of Hi and a disabled Toggle yields
            // Opt [inactive] text="Hi" toggle=off(disabled).
            StringBuilder sb = new StringBuilder(go.name);
            if (!go.activeSelf)
            {
                sb.Append(" [inactive]");
            }
            List<string> scripts = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                // Only components whose type is in UIManager's assembly are listed, by type name;
                // null entries are skipped.
                if (c != null && c.GetType().Assembly == typeof(UIManager).Assembly)
                {
                    scripts.Add(c.GetType().Name);
                }
            }
            if (scripts.Count > 0)
            {
                sb.Append(" {").Append(string.Join(",", scripts)).Append('}');
            }
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                sb.Append(" text=").Append(Quote(text.text));
            }
            Image image = go.GetComponent<Image>();
            // An enabled, full Image with no sprite is left out; otherwise it shows its sprite
            // name or none, the fill to two decimals when below 1 (e.g. fill=0.25), and (off) when
            // disabled.
            if (image != null && (image.sprite != null || image.fillAmount < 1f || !image.enabled))
            {
                sb.Append(" image=").Append(image.sprite != null ? image.sprite.name : "none");
                if (image.fillAmount < 1f)
                {
                    sb.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                }
                if (!image.enabled)
                {
                    sb.Append("(off)");
                }
            }
            Outline outline = go.GetComponent<Outline>();
            if (outline != null && outline.enabled)
            {
                sb.Append(" outline");
            }
            InputField field = go.GetComponent<InputField>();
            Toggle toggle = go.GetComponent<Toggle>();
            Slider slider = go.GetComponent<Slider>();
            Button button = go.GetComponent<Button>();
            if (field != null)
            {
                sb.Append(" input=").Append(Quote(field.text));
                Interactable(field, sb);
            }
            if (toggle != null)
            {
                sb.Append(" toggle=").Append(toggle.isOn ? "on" : "off");
                Interactable(toggle, sb);
            }
            if (slider != null)
            {
                sb.Append(" slider=").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            }
            if (button != null)
            {
                sb.Append(" button");
                Interactable(button, sb);
            }
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            // Shown only when the group changes something: alpha below 1, printed with up to two
            // decimals (0.5 stays 0.5), or interaction switched off.
            if (group != null && (group.alpha < 1f || !group.interactable))
            {
                sb.Append(" group(alpha=").Append(group.alpha.ToString("0.##", CultureInfo.InvariantCulture))
                    .Append(group.interactable ? string.Empty : ",not interactable").Append(')');
            }
            Animator animator = go.GetComponent<Animator>();
            if (animator != null)
            {
                sb.Append(" anim=").Append(string.IsNullOrEmpty(AnimatorState(animator)) ? "-" : AnimatorState(animator));
                if (!animator.enabled)
                {
                    sb.Append("(off)");
                }
            }
            // Each AudioSource adds its own audio word, followed by its states in parentheses only
            // when it has any, e.g. audio(off,muted).
            foreach (AudioSource source in go.GetComponents<AudioSource>())
            {
                sb.Append(" audio");
                List<string> state = new List<string>();
                if (!source.enabled)
                {
                    state.Add("off");
                }
                if (source.mute)
                {
                    state.Add("muted");
                }
                if (source.isPlaying)
                {
                    state.Add("playing " + (source.clip != null ? source.clip.name : "-"));
                }
                if (source.lastOneShot != null)
                {
                    state.Add("last " + source.lastOneShot.name);
                }
                if (state.Count > 0)
                {
                    sb.Append('(').Append(string.Join(",", state)).Append(')');
                }
            }
            ParticleSystem particles = go.GetComponent<ParticleSystem>();
            if (particles != null && particles.isPlaying)
            {
                sb.Append(" particles=playing");
            }
            return sb.ToString();
        }

        static string AnimatorState(Animator animator)
        {
            return animator.stateName;
        }

        /// <summary>
        /// Reads the Selectable's own interactable flag and appends (disabled) right after the
        /// widget word it follows.
        /// </summary>
        static void Interactable(Selectable s, StringBuilder sb)
        {
            if (!s.interactable)
            {
                sb.Append("(disabled)");
            }
        }

        static string Quote(string s)
        {
            // Backslashes are doubled first, so the backslashes added before quotes are not
            // doubled again; a newline becomes backslash-n so the value stays on one line, and
            // null prints as two quotes.
            return "\"" + (s ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
        }

        string FindByName(string name)
        {
            // Matches the exact, case-sensitive name across every root, inactive objects included,
            // and prints one path a line; here [inactive] means not active in the hierarchy,
            // unlike Describe, which looks at the object's own flag; no match is an error.
            name = Unquote(name);
            if (name.Length == 0)
            {
                throw new CommandException("find needs a name");
            }
            List<string> paths = new List<string>();
            foreach (GameObject root in World.Roots())
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                {
                    if (t.name == name)
                    {
                        paths.Add(World.PathOf(t.gameObject) + (t.gameObject.activeInHierarchy ? string.Empty : " [inactive]"));
                    }
                }
            }
            if (paths.Count == 0)
            {
                throw new CommandException("no object named '" + name + "'");
            }
            return string.Join("\n", paths);
        }

        // ---- paths ----

        static string Unquote(string s)
        {
            s = s.Trim();
            // Strips one pair of surrounding double quotes only when both ends have one; a lone
            // quote or an inner quote is kept.
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
            {
                return s.Substring(1, s.Length - 2);
            }
            return s;
        }

        static GameObject Require(string path)
        {
            // A path that is empty after trimming and unquoting is an error, as is one World.Find
            // cannot resolve, so callers never get null.
            path = Unquote(path);
            if (path.Length == 0)
            {
                throw new CommandException("a PATH is needed, e.g. Canvas/Login/LoginButton");
            }
            GameObject go = World.Find(path);
            if (go == null)
            {
                throw new CommandException("no object at " + path);
            }
            return go;
        }

        /// <summary>
        /// Splits "PATH TEXT": a quoted path, or else the longest leading part that names an
        /// object (paths may hold spaces, as "Main Camera" does).
        /// </summary>
        static GameObject RequireWithRest(string rest, out string text)
        {
            rest = rest.Trim();
            // A leading quote ends at the next quote and whatever follows, trimmed at its start,
            // is the text, e.g. "Main Camera" hi gives path Main Camera and text hi.
            if (rest.StartsWith("\""))
            {
                int close = rest.IndexOf('"', 1);
                if (close < 0)
                {
                    throw new CommandException("unclosed quote");
                }
                text = rest.Substring(close + 1).TrimStart();
                return Require(rest.Substring(1, close - 1));
            }
            // Tries the whole line, then each prefix ending just before a space, longest first:
            // for Main Camera hello world it tries the whole, then Main Camera hello, then Main
            // Camera, which if found leaves text hello world.
            for (int i = rest.Length; i > 0; i--)
            {
                if (i < rest.Length && rest[i] != ' ')
                {
                    continue;
                }
                GameObject go = World.Find(rest.Substring(0, i));
                if (go != null)
                {
                    text = i < rest.Length ? rest.Substring(i + 1) : string.Empty;
                    return go;
                }
            }
            int space = rest.IndexOf(' ');
            // When no prefix names an object, the error names only the first word.
            throw new CommandException("no object at " + (space < 0 ? rest : rest.Substring(0, space)));
        }
    }

    public class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }
}
