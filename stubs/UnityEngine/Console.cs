// Stand-in for the player's hands and eyes: the console that drives the frame loop from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerConsole
    {
        /// <summary>Reads commands, one a line, and runs one frame after each.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.Out.WriteLine("> " + line);
                try
                {
                    if (!Execute(line)) break;
                }
                catch (Exception e) { Console.Out.WriteLine($"error: {(e is TargetInvocationException t ? t.InnerException : e)}"); }
                Loop.RunFrame();
                Console.Out.Flush();
            }
            Console.Out.Flush();
        }

        static bool Execute(string line)
        {
            var sp = line.IndexOf(' ');
            var cmd = sp < 0 ? line : line.Substring(0, sp);
            var rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "quit": return false;
                case "wait": Loop.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "show": Console.Out.Write(Show(rest)); break;
                case "click": Click(Target(rest)); break;
                case "drag":
                    var parts = rest.Split(' ');
                    Drag(Target(parts[0]), Target(parts[1]));
                    break;
                case "type":
                    var tp = rest.IndexOf(' ');
                    var field = Target(tp < 0 ? rest : rest.Substring(0, tp)).GetComponent<InputField>() ?? throw new Exception("no InputField there");
                    field.Type(tp < 0 ? "" : rest.Substring(tp + 1));
                    break;
                case "call": Call(rest); break;
                default: Console.Out.WriteLine("unknown command " + cmd); break;
            }
            return true;
        }

        static GameObject Target(string path) => Loop.FindActive(path) ?? throw new Exception("no active object " + path);

        static PointerEventData Pointer(GameObject target)
        {
            Input.mousePosition = target.transform.position;
            return new PointerEventData(EventSystem.current) { position = target.transform.position, pointerEnter = target, rawPointerPress = target, pointerCurrentRaycast = new RaycastResult { gameObject = target }, pointerPressRaycast = new RaycastResult { gameObject = target } };
        }

        public static void Click(GameObject target)
        {
            var data = Pointer(target);
            // Events go straight to the named object and its parents with no raycast, unlike
            // Unity's EventSystem, which picks the target by raycasting the pointer position, so
            // an object covering the target cannot block the click here.
            data.pointerPress = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
        }

        public static void Drag(GameObject source, GameObject target)
        {
            var data = Pointer(source);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(source) ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(source);
            if (data.pointerDrag == null) throw new Exception("nothing to drag at " + source.name);
            ExecuteEvents.ExecuteHierarchy(source, data, ExecuteEvents.pointerDownHandler);
            // The drag starts at once with one drag event and no movement threshold, unlike
            // Unity's input module, which waits until the pointer moves past the drag threshold
            // and then sends drag events as it moves.
            data.dragging = true;
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
            Input.mousePosition = target.transform.position;
            data.position = target.transform.position;
            data.pointerEnter = target;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dropHandler);
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            ExecuteEvents.ExecuteHierarchy(source, data, ExecuteEvents.pointerUpHandler);
        }

        public static string Show(string path)
        {
            var sb = new StringBuilder();
            void Walk(Transform t, int depth)
            {
                if (!t.gameObject.activeSelf) return;
                sb.Append(' ', depth * 2).Append(t.name).Append(Describe(t.gameObject)).Append('\n');
                foreach (var c in t.children.ToArray()) Walk(c, depth + 1);
            }
            if (string.IsNullOrEmpty(path)) foreach (var r in Loop.Roots.ToArray()) Walk(r.transform, 0);
            else Walk(Target(path).transform, 0);
            return sb.ToString();
        }

        static string Describe(GameObject g)
        {
            var parts = new List<string>();
            foreach (var c in g.GetComponents<Component>())
                switch (c)
                {
                    case InputField f: parts.Add($"input \"{f.text}\""); break;
                    case Text t when g.GetComponentInParent<InputField>() == null || t.text != g.GetComponentInParent<InputField>().text: parts.Add($"\"{t.text}\""); break;
                    case Image i:
                        var s = i.enabled ? i.sprite != null ? ("sprite " + i.sprite.name).Trim() : "image" : "image off";
                        if (i.type == Image.Type.Filled) s += $" fill {i.fillAmount:0.##}";
                        if (i.rectTransform.sizeDelta != new Vector2(100, 100)) s += $" size {i.rectTransform.sizeDelta.x:0}x{i.rectTransform.sizeDelta.y:0}";
                        parts.Add(s); break;
                    case Slider sl: parts.Add($"slider {sl.value:0.##}"); break;
                    case Scrollbar sb2: parts.Add($"scrollbar {sb2.value:0.##}"); break;
                    case Toggle tg: parts.Add(tg.isOn ? "on" : "off"); break;
                    case Selectable b when !b.interactable: parts.Add("disabled"); break;
                    case CanvasGroup cg when cg.alpha == 0: parts.Add("alpha 0"); break;
                }
            return parts.Count == 0 ? "" : " [" + string.Join(", ", parts) + "]";
        }

        static void Call(string rest)
        {
            var args = SplitArgs(rest);
            var full = args[0];
            var dot = full.LastIndexOf('.');
            var type = Resources.FindType(full.Substring(0, dot)) ?? throw new Exception("no type " + full.Substring(0, dot));
            var name = full.Substring(dot + 1);
            var given = args.Skip(1).ToArray();
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy)
                .Where(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional && !IsParams(p)) <= given.Length && (m.GetParameters().Length >= given.Length || m.GetParameters().Any(IsParams)))
                .OrderBy(m => m.GetParameters().Length).FirstOrDefault() ?? throw new Exception("no method " + full);
            object target = null;
            if (!method.IsStatic)
            {
                var inst = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy) ?? type.GetProperty("instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                var instField = type.GetField("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy) ?? type.GetField("instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                target = inst?.GetValue(null) ?? instField?.GetValue(null) ?? (typeof(Object).IsAssignableFrom(type) ? Object.FindObjectOfType(type) : null);
                if (target == null) throw new Exception("no instance of " + type.Name);
            }
            var ps = method.GetParameters();
            var values = ps.Select((p, i) => IsParams(p) ? ParamsArray(p.ParameterType.GetElementType(), given.Skip(i).ToArray())
                : i < given.Length ? ConvertArg(given[i], p.ParameterType) : p.DefaultValue).ToArray();
            var result = method.Invoke(target, values);
            if (method.ReturnType != typeof(void)) Console.Out.WriteLine("= " + (result ?? "null"));
        }

        static bool IsParams(ParameterInfo p) => p.IsDefined(typeof(ParamArrayAttribute), false);

        static Array ParamsArray(Type element, string[] given)
        {
            var a = Array.CreateInstance(element, given.Length);
            for (int i = 0; i < given.Length; i++) a.SetValue(element == typeof(object) ? given[i] : ConvertArg(given[i], element), i);
            return a;
        }

        static object ConvertArg(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(bool)) return bool.Parse(s);
            if (typeof(Delegate).IsAssignableFrom(t)) return MakePrinter(t, s);
            if (typeof(Object).IsAssignableFrom(t)) return t == typeof(GameObject) ? Target(s) : Target(s).GetComponent(t);
            if (t == typeof(Vector3) || t == typeof(Vector2)) { var xs = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray(); return t == typeof(Vector3) ? (object)new Vector3(xs[0], xs[1], xs.Length > 2 ? xs[2] : 0) : new Vector2(xs[0], xs[1]); }
            return Convert.ChangeType(s, Nullable.GetUnderlyingType(t) ?? t, CultureInfo.InvariantCulture);
        }

        /// <summary>A callback argument: prints what it is called with.</summary>
        static Delegate MakePrinter(Type t, string label)
        {
            var invoke = t.GetMethod("Invoke");
            var ps = invoke.GetParameters().Select(p => System.Linq.Expressions.Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var print = typeof(PlayerConsole).GetMethod(nameof(PrintCallback), BindingFlags.NonPublic | BindingFlags.Static);
            var arr = System.Linq.Expressions.Expression.NewArrayInit(typeof(object), ps.Select(p => System.Linq.Expressions.Expression.Convert(p, typeof(object))));
            System.Linq.Expressions.Expression body = System.Linq.Expressions.Expression.Call(print, System.Linq.Expressions.Expression.Constant(label), arr);
            if (invoke.ReturnType != typeof(void)) body = System.Linq.Expressions.Expression.Block(body, System.Linq.Expressions.Expression.Default(invoke.ReturnType));
            return System.Linq.Expressions.Expression.Lambda(t, body, ps).Compile();
        }

        static void PrintCallback(string label, object[] args) => Console.Out.WriteLine($"callback {label}({string.Join(", ", args.Select(a => a ?? "null"))})");

        static List<string> SplitArgs(string s)
        {
            var list = new List<string>();
            var cur = new StringBuilder();
            bool quoted = false;
            foreach (var ch in s)
            {
                if (ch == '"') { quoted = !quoted; continue; }
                if (ch == ' ' && !quoted) { if (cur.Length > 0) { list.Add(cur.ToString()); cur.Clear(); } continue; }
                cur.Append(ch);
            }
            if (cur.Length > 0) list.Add(cur.ToString());
            return list;
        }
    }
}
