using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // One run of the game on the engine stand-in: the launcher, the scenes' own objects and the player's commands.
    public class Session
    {
        readonly string _mode;
        /// <summary>
        /// How many of Player.Errors earlier replies already printed, so each logged error is
        /// reported exactly once.
        /// </summary>
        int _errorsShown;

        public Session(string mode, string dataPath, string persistentPath, bool verbose)
        {
            _mode = mode;
            Directory.CreateDirectory(persistentPath);
            // Player is shared static state for the whole run: it is reset first, and every
            // setting below is made after the reset.
            Player.Reset();
            Player.DataPath = dataPath;
            Player.PersistentDataPath = persistentPath;
            Player.LogWriter = verbose ? Console.Error : null;
            // For example, a DefaultDelta of 0.02 s gives 1 / 0.02 = 50 frames per second.
            Application.targetFrameRate = (int)Math.Round(1 / Player.DefaultDelta);   // the player's frame rate (NormalPiece counts frames by it)
            // The editor's Resources folder holds only its widgets, and the editor reads piece prefabs only for their
            // sprites: there a missing prefab is null, as in Unity.
            AssetFiles.BlankWhenMissing = p => !p.Replace('\\', '/').Contains("UI/") && !p.Contains("Prefabs/MapEditor/")
                && !(mode == "editor" && p.Contains("Prefabs/Element/"));
            // Hooks the scene builders into Player.SceneSetup, so loading MainScene, GameScene or
            // LevelEditor creates their objects.
            Scenes.Register();
        }

        /// <summary>
        /// Walks up from the given folder towards the filesystem root and returns the first folder
        /// holding both an Assets directory and Game.csproj, or null when no ancestor has both.
        /// </summary>
        public static string FindRoot(string from)
        {
            for (var d = new DirectoryInfo(from); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Assets")) && File.Exists(Path.Combine(d.FullName, "Game.csproj")))
                    return d.FullName;
            return null;
        }

        // The player's first scene: one object with the launcher on it.
        public void Start()
        {
            // Only one launcher is added: EditorLauncher in editor mode, and GameLauncher for any
            // other mode.
            var go = new GameObject(_mode == "editor" ? "EditorLauncher" : "GameLauncher");
            if (_mode == "editor")
            {
                go.AddComponent<EditorLauncher>();
            }
            else
            {
                go.AddComponent<GameLauncher>();
            }
        }

        // Runs frames until the start job is done: the Play button of BeginGame (game) or the editor in its In state.
        public void RunUntilStarted(int maxFrames = 900)
        {
            // maxFrames caps the wait (900 by default), so a start that never finishes still
            // returns, with nothing reported.
            for (int i = 0; i < maxFrames; i++)
            {
                Player.Step();
                // Game mode stops once BeginGame's Buttons exist and its Progress object does not.
                // Editor mode has no such marker and stops at the first logged error or once i
                // passes 120, which is after 122 steps.
                if (_mode == "game" ? FindTarget("BeginGame/Buttons") != null && FindTarget("BeginGame/Progress") == null
                    : Player.Errors.Count > 0 || i > 120) break;
            }
        }

        public string Execute(string line)
        {
            var sb = new StringBuilder();
            // Splits at the first space only, into the command word and the rest as one argument,
            // so targets may contain spaces. A blank line gives no parts and an empty reply.
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    // With no count, run steps one frame. A non-number throws and is reported by
                    // the catch below.
                    case "run": Player.Run(arg == "" ? 1 : int.Parse(arg)); break;
                    case "click": Click(arg, sb); break;
                    case "drag": Drag(arg, sb); break;
                    case "hold": Hold(arg, sb); break;
                    case "wheel": Wheel(arg); break;
                    case "type": Type(arg, sb); break;
                    // The argument must be an exact KeyCode name, and one frame follows so the
                    // game sees the press.
                    case "key": Player.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Player.Step(); break;
                    case "tree": Tree(arg, sb); break;
                    case "cell": Cell(arg, sb); break;
                    case "option": if (Debug.isDebugBuild) Option(arg, sb); else sb.AppendLine("no debug panel: the game starts it in debug builds only"); break;
                    // Any argument except "off" pauses, and "off" resumes; one frame follows
                    // either way.
                    case "pause": Player.Pause(arg != "off"); Player.Step(); break;
                    case "quit": Application.Quit(); break;
                    default: sb.AppendLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e)
            {
                // Any exception from a command, such as a bad number or an unknown KeyCode,
                // becomes one error line instead of ending the session.
                sb.AppendLine("error: " + e.Message);
            }
            // Appends every error logged since the last reply, in log order, including those
            // raised during this command.
            for (; _errorsShown < Player.Errors.Count; _errorsShown++)
                sb.AppendLine("log error: " + Player.Errors[_errorsShown]);
            if (Player.QuitRequested) sb.AppendLine("the game has quit");
            return sb.ToString();
        }

        /// <summary>
        /// A UI target is pressed only when it is found and shown. If a visible popup mask lies
        /// over it, the press goes to the mask instead, as a real tap would.
        /// </summary>
        void Click(string target, StringBuilder sb)
        {
            var go = FindTarget(target);
            if (go == null) { sb.AppendLine("not found: " + target); return; }
            if (!Shown(go.transform)) { sb.AppendLine("hidden: " + target); return; }
            var mask = MaskOver(go);
            if (mask != null) { sb.AppendLine("covered by the popup mask: " + target); go = mask; }
            Press(go);
        }

        // Unity's raycast gives a tap to the topmost graphic: while the popups' full-screen shaded mask (UIBackgroundMask,
        // Mask layer) is shown, it takes the taps on the layers drawn under it (HUD, Effect).
        static GameObject MaskOver(GameObject go)
        {
            foreach (var mask in UnityEngine.Object.FindObjectsOfType<UIBackgroundMask>())
            {
                var layer = mask.transform.parent;
                // A mask counts only when it has a parent layer, is shown and its CanvasGroup
                // blocks raycasts.
                if (layer == null || !Shown(mask.transform) || !mask.GetComponent<CanvasGroup>().blocksRaycasts) continue;
                // Walks up the target's ancestors looking for one that shares a parent with the
                // mask's layer and comes earlier in the child order, so it is drawn under the
                // mask. Example: an ancestor at index 1 and the mask layer at index 3 give 1 < 3,
                // so the mask takes the tap.
                for (var t = go.transform; t.parent != null; t = t.parent)
                    if (t.parent == layer.parent && t.GetSiblingIndex() < layer.GetSiblingIndex()) return mask.gameObject;
            }
            return null;
        }

        // Pointer down, up and click on an object at its place on the screen, then one frame.
        static void Press(GameObject go)
        {
            // The three events share one PointerEventData at the target's screen point. No raycast
            // is made: the events go straight to this object.
            var data = new PointerEventData(EventSystem.current) { position = ScreenPoint(go), button = PointerEventData.InputButton.Left };
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
            Player.Step();
        }

        // The level editor's board cell at column x, row y (as the level file counts them): the block of the topmost of
        // its nine layer boards whose image takes the pointer, as Unity's raycast finds it.
        void Cell(string arg, StringBuilder sb)
        {
            var a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var canvas = GameObject.FindGameObjectWithTag("EditorCanvas");
            if (a.Length != 2 || canvas == null) { sb.AppendLine("usage: cell <x> <y> (in the editor)"); return; }
            // Cells are stored row by row, 12 per row. For example, x 3, y 2 gives index 2 * 12 +
            // 3 = 27.
            int index = int.Parse(a[1]) * 12 + int.Parse(a[0]);
            // Layer boards are the canvas children with exactly 108 cells (12 × 9). A board later
            // in the child order is drawn on top, so the list is reversed and the first block with
            // an enabled Image is taken.
            var block = Enumerable.Range(0, canvas.transform.childCount).Select(i => canvas.transform.GetChild(i))
                .Where(b => b.childCount == 108).Select(b => b.GetChild(index).gameObject).Reverse()
                .FirstOrDefault(b => b.GetComponent<Image>() != null && b.GetComponent<Image>().enabled);
            if (block == null) { sb.AppendLine("cell takes no clicks: " + arg); return; }
            Press(block);
        }

        void Drag(string arg, StringBuilder sb)
        {
            var a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length < 3) { sb.AppendLine("usage: drag <path> <dx> <dy>"); return; }
            // The last two words are the offsets, and every word before them forms the target.
            var go = FindTarget(string.Join(" ", a.Take(a.Length - 2)));
            if (go == null) { sb.AppendLine("not found: " + arg); return; }
            // Parsed with the invariant culture, so the decimal separator is always '.'.
            float dx = float.Parse(a[a.Length - 2], System.Globalization.CultureInfo.InvariantCulture);
            float dy = float.Parse(a[a.Length - 1], System.Globalization.CultureInfo.InvariantCulture);
            Vector2 start = ScreenPoint(go);
            var data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start, button = PointerEventData.InputButton.Left };
            // Player's pointer is set as well, so code that polls input rather than handling
            // events sees the finger at the same place.
            Player.SetPointer(start, true);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.beginDragHandler);
            Player.Step();
            // The drag moves in five equal frames. For dx 100, each drag event moves 20 pixels,
            // and delta is the change since the previous position.
            const int steps = 5;
            for (int i = 1; i <= steps; i++)
            {
                var pos = start + new Vector2(dx, dy) * (i / (float)steps);
                data.delta = pos - data.position;
                data.position = pos;
                Player.SetPointer(pos, true);
                ExecuteEvents.Execute(go, data, ExecuteEvents.dragHandler);
                Player.Step();
            }
            ExecuteEvents.Execute(go, data, ExecuteEvents.endDragHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            // The pointer is released where the drag ended, then one frame runs so the drop is
            // handled.
            Player.SetPointer(data.position, false);
            Player.Step();
        }

        // A finger held on a map object for N frames, then lifted (N = 1 is a tap); the point is the object's place on the
        // screen of the map camera (tag SceneCamera) or the main camera.
        void Hold(string arg, StringBuilder sb)
        {
            var a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The last word is the frame count and the rest is the target. Missing either gives
            // the usage line.
            var go = a.Length < 2 ? null : FindTarget(string.Join(" ", a.Take(a.Length - 1)));
            if (go == null) { sb.AppendLine("usage: hold <target> <frames>"); return; }
            var scene = GameObject.FindGameObjectWithTag("SceneCamera");
            // The map camera is preferred, so world objects in MainScene get the screen point the
            // player sees. With no camera at all, ScreenPoint's fallback is used.
            var cam = scene != null ? scene.GetComponent<Camera>() : Camera.main;
            Vector2 at = cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : ScreenPoint(go);
            var data = new PointerEventData(EventSystem.current) { position = at, pressPosition = at, button = PointerEventData.InputButton.Left };
            Player.SetPointer(at, true);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            // Frames run with the pointer still down, so code timing long presses sees N frames
            // between down and up, and one more frame after release.
            Player.Run(int.Parse(a[a.Length - 1]));
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            Player.SetPointer(at, false);
            Player.Step();
        }

        // The mouse wheel turned by "Mouse ScrollWheel" units during one frame, then N more frames with it still.
        void Wheel(string arg)
        {
            var a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The axis value lasts one frame only and is set back to zero before the extra frames,
            // which default to 1.
            Player.SetAxis("Mouse ScrollWheel", float.Parse(a[0], System.Globalization.CultureInfo.InvariantCulture));
            Player.Step();
            Player.SetAxis("Mouse ScrollWheel", 0f);
            Player.Run(a.Length > 1 ? int.Parse(a[1]) : 1);
        }

        void Type(string arg, StringBuilder sb)
        {
            // The first word is the target and the rest, spaces kept, is the text. With no space
            // at all the field is set to empty.
            int sp = arg.IndexOf(' ');
            var go = FindTarget(sp < 0 ? arg : arg.Substring(0, sp));
            var input = go == null ? null : go.GetComponentInChildren<InputField>();
            if (input == null) { sb.AppendLine("no input field: " + arg); return; }
            input.text = sp < 0 ? "" : arg.Substring(sp + 1);
            // Setting text does not raise onEndEdit, so it is invoked by hand, as if typing had
            // just finished.
            input.onEndEdit.Invoke(input.text);
            Player.Step();
        }

        static Vector2 ScreenPoint(GameObject go)
        {
            // UI objects (those with a RectTransform) are taken as already in screen pixels. Other
            // objects are projected by the main camera, or use their raw world x, y when there is
            // none.
            if (go.GetComponent<RectTransform>() != null) return go.transform.position;
            var cam = Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : (Vector2)go.transform.position;
        }

        // All active objects, roots first, in a stable order.
        static List<Transform> Roots()
        {
            // Only active objects are found, and ordering by instance id keeps the output and the
            // "#n" ordinals the same from one call to the next.
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
                .OrderBy(t => t.GetInstanceID()).ToList();
        }

        // Shown: active, and not inside a window hidden by its CanvasGroup (BaseWindow.Hide sets alpha 0).
        static bool Shown(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return false;
            // An alpha-0 CanvasGroup on the object or any ancestor hides it, even when everything
            // is active.
            for (var p = t; p != null; p = p.parent)
            {
                var g = p.GetComponent<CanvasGroup>();
                if (g != null && g.alpha <= 0f) return false;
            }
            return true;
        }

        static IEnumerable<Transform> Walk(Transform t)
        {
            // An inactive object is skipped together with its whole subtree.
            if (!t.gameObject.activeInHierarchy) yield break;
            yield return t;
            for (int i = 0; i < t.childCount; i++)
                foreach (var c in Walk(t.GetChild(i))) yield return c;
        }

        public static string PathOf(Transform t)
        {
            // Names from the root down, joined by '/', for example Canvas/BeginGame/Buttons.
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        static string Label(Transform t)
        {
            // The first Text on the object or below it, so a button's label comes from its child
            // text.
            var text = t.GetComponentInChildren<Text>();
            return text != null ? text.text : null;
        }

        // A target is "path" (ending of an object's path), "name" or a button's label, with an optional "#n" ordinal (1-based).
        public static GameObject FindTarget(string target)
        {
            int nth = 1;
            int hash = target.LastIndexOf('#');
            // A '#' at position 0, or one not followed by a number, stays part of the target. For
            // example, "Play#2" picks the second match.
            if (hash > 0 && int.TryParse(target.Substring(hash + 1), out int n)) { nth = n; target = target.Substring(0, hash); }
            var all = Roots().SelectMany(Walk).ToList();
            if (target.StartsWith("piece ")) return PieceAt(target.Substring(6), all);
            // Only whole names match: "Buttons" matches ".../BeginGame/Buttons" but not
            // ".../MyButtons". Labels are tried only when no path matches, and only on
            // Selectables.
            var found = all.Where(t => PathOf(t) == target || PathOf(t).EndsWith("/" + target)).ToList();
            if (found.Count == 0) found = all.Where(t => t.GetComponent<Selectable>() != null && Label(t) == target).ToList();
            // An ordinal beyond the number of matches gives null.
            return found.Count >= nth ? found[nth - 1].gameObject : null;
        }

        // The debug panel: "option" lists the SROptions actions and values, "option Name" runs an action or shows a
        // value, "option Name value" sets it.
        static void Option(string arg, StringBuilder sb)
        {
            var a = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
            if (a.Length == 0)
            {
                // Actions are the public parameterless void methods that are not property
                // accessors.
                foreach (var m in typeof(SROptions).GetMethods(flags).Where(m => !m.IsSpecialName && m.GetParameters().Length == 0 && m.ReturnType == typeof(void)))
                    sb.AppendLine(m.Name);
                foreach (var p in typeof(SROptions).GetProperties(flags).Where(p => p.CanRead))
                    sb.AppendLine(p.Name + " = " + p.GetValue(SROptions.Current));
                return;
            }
            var prop = typeof(SROptions).GetProperty(a[0], flags);
            var method = typeof(SROptions).GetMethod(a[0], flags, System.Type.EmptyTypes);
            // With a value and a property of that name, the text is converted and set. Otherwise a
            // method of that name is invoked, and a property given no value is only shown.
            if (prop != null && a.Length > 1)
                prop.SetValue(SROptions.Current, Convert.ChangeType(a[1], prop.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
            else if (method != null)
                method.Invoke(SROptions.Current, null);
            else if (prop == null) { sb.AppendLine("no option: " + a[0]); return; }
            // A frame runs after a set or an action so its effects land before the property is
            // read back.
            Player.Step();
            if (prop != null) sb.AppendLine(prop.Name + " = " + prop.GetValue(SROptions.Current));
        }

        // "piece x,y": the touchable board piece on that cell (its Piece component holds the cell).
        static GameObject PieceAt(string cell, List<Transform> all)
        {
            // Expects "x,y" with no spaces. Only pieces with a PieceTouch count, and the first in
            // Roots order wins.
            var xy = cell.Split(',');
            var hit = all.Select(t => t.GetComponent<Piece>()).FirstOrDefault(p => p != null && p.GetComponent<PieceTouch>() != null
                && p.x == int.Parse(xy[0]) && p.y == int.Parse(xy[1]));
            return hit != null ? hit.gameObject : null;
        }

        void Tree(string path, StringBuilder sb)
        {
            IEnumerable<Transform> roots = Roots();
            // With no path, the roots holding some RectTransform are printed, which leaves out
            // objects with no UI. With a path, only that object's subtree is printed.
            if (path != "")
            {
                var go = FindTarget(path);
                if (go == null) { sb.AppendLine("not found: " + path); return; }
                roots = new[] { go.transform };
            }
            foreach (var r in roots)
                if (path != "" || r.GetComponentInChildren<RectTransform>() != null) Print(r, 0, sb);
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            // Inactive subtrees are left out, but a [hidden] object is still printed along with
            // its children.
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(t.name);
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0f) sb.Append(" [hidden]");
            var text = t.GetComponent<Text>();
            if (text != null) sb.Append(" \"").Append(text.text).Append('"');
            var input = t.GetComponent<InputField>();
            if (input != null) sb.Append(" [input \"").Append(input.text).Append("\"]");
            if (t.GetComponent<Button>() != null) sb.Append(" [button]");
            sb.AppendLine();
            for (int i = 0; i < t.childCount; i++)
            {
                var c = t.GetChild(i);
                // A child is printed when it or anything below it, active or not, is a UI object.
                // The recursive call still drops inactive ones.
                if (c.GetComponentInChildren<RectTransform>(true) != null || c.GetComponent<RectTransform>() != null) Print(c, depth + 1, sb);
            }
        }
    }
}
