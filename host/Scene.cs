// The scene the Unity editor would hold, built in code: roots, the game's controllers and screens with
// their inspector fields wired, and the typed commands a player gives. Each area adds its screens in its
// own Scene.*.cs file (partial methods below).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public static partial class Scene
{
    public static GameObject Controllers, Popups, HUD, Outside, Bakery, Kitchen, Prefabs;

    static partial void BuildCore();
    static partial void BuildKitchen();
    static partial void BuildBakery();
    static partial void BuildProgression();
    static partial void BuildCustomize();
    static partial void BuildPacks();
    static partial void BuildPlatform();
    static partial void Started();

    /// <summary>Builds the whole scene inactive, wires it, then activates it (Awake/OnEnable as at scene load).</summary>
    public static void Build(string dataPath)
    {
        EngineLoop.Reset();
        EngineLoop.SetDataPath(dataPath);
        Controllers = Root("Controllers");
        Popups = Root("Popups");
        HUD = Root("HUD");
        Outside = Root("Outside");
        Bakery = Root("Bakery");
        Kitchen = Root("Kitchen");
        Prefabs = Root("Prefabs");
        BuildCore();
        BuildKitchen();
        BuildBakery();
        BuildProgression();
        BuildCustomize();
        BuildPacks();
        BuildPlatform();
        Wire();
        foreach (GameObject root in new[] { Controllers, Popups, HUD, Outside, Bakery, Kitchen })
            root.SetActive(true);
        Started();
    }

    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.Step(Program.FRAME);
    }

    public static void Wait(float seconds)
    {
        Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / Program.FRAME)));
    }

    public static void Quit()
    {
        EngineLoop.SendApplicationQuit();
    }

    // ---- building helpers ----

    /// <summary>The object at PATH under PARENT, made along the way when missing.</summary>
    public static GameObject Obj(GameObject parent, string path)
    {
        GameObject cur = parent;
        foreach (string name in path.Split('/'))
        {
            Transform found = null;
            foreach (Transform child in cur.transform)
                if (child.gameObject.name == name) { found = child; break; }
            if (found == null)
            {
                GameObject go = new GameObject(name);
                go.transform.SetParent(cur.transform);
                found = go.transform;
            }
            cur = found.gameObject;
        }
        return cur;
    }

    /// <summary>Adds a component of T to the object at PATH under PARENT.</summary>
    public static T Add<T>(GameObject parent, string path) where T : Component
    {
        GameObject go = Obj(parent, path);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A prefab: a template object under the inactive Prefabs root.</summary>
    public static T Prefab<T>(string name) where T : Component
    {
        return Add<T>(Prefabs, name);
    }

    /// <summary>A button object at PATH with an Image, calling ACTION when pressed.</summary>
    public static Button Button(GameObject parent, string path, UnityEngine.Events.UnityAction action)
    {
        Button b = Add<Button>(parent, path);
        if (b.GetComponent<Image>() == null) b.image = b.gameObject.AddComponent<Image>();
        if (action != null) b.onClick.AddListener(action);
        return b;
    }

    /// <summary>
    /// The inspector pass: every serialized field left empty gets what the scene holds for it: the scene's one
    /// instance of a game screen/controller type, or a child object with the UI component the field asks for.
    /// </summary>
    public static void Wire()
    {
        var all = AllComponents().ToList();
        var byType = all.GroupBy(c => c.GetType()).ToDictionary(g => g.Key, g => g.ToList());
        foreach (MonoBehaviour mb in all.OfType<MonoBehaviour>().ToList())
            WireFields(mb, byType);
    }

    public static void WireFields(object target, Dictionary<Type, List<Component>> byType)
    {
        Component owner = target as Component;
        for (Type t = target.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false)) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                object value = f.GetValue(target);
                if (value is UnityEngine.Object uo ? uo != null : value != null) continue;
                object made = Make(f.FieldType, f.Name, owner, byType);
                if (made != null) f.SetValue(target, made);
            }
        }
    }

    static object Make(Type type, string name, Component owner, Dictionary<Type, List<Component>> byType)
    {
        if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(MonoBehaviour).Assembly)
        {
            var matches = byType.Where(kv => type.IsAssignableFrom(kv.Key)).SelectMany(kv => kv.Value).ToList();
            return matches.Count == 1 ? matches[0] : null;
        }
        if (owner == null) return null;
        if (type == typeof(GameObject)) return Obj(owner.gameObject, name);
        if (type == typeof(Transform) || type == typeof(RectTransform)) return Obj(owner.gameObject, name).transform;
        if (type == typeof(Sprite)) return new Sprite { name = name };
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
        {
            GameObject go = Obj(owner.gameObject, name);
            Component c = go.GetComponent(type) ?? go.AddComponent(type);
            if (c is Selectable s && s.image == null) s.image = go.GetComponent<Image>() ?? go.AddComponent<Image>();
            if (c is ScrollRect sr && sr.content == null) sr.content = (RectTransform)Obj(go, "content").transform;
            return c;
        }
        return null;
    }

    public static IEnumerable<Component> AllComponents()
    {
        foreach (GameObject root in EngineLoop.Roots)
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
                yield return c;
    }

    // ---- finding and commands ----

    /// <summary>The object at a slash-separated PATH of names from a root; Name#2 is the second child of that name.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        IEnumerable<GameObject> level = EngineLoop.Roots;
        GameObject cur = null;
        foreach (string part in parts)
        {
            string name = part; int nth = 1;
            int hash = part.LastIndexOf('#');
            if (hash > 0 && int.TryParse(part.Substring(hash + 1), out nth)) name = part.Substring(0, hash);
            else nth = 1;
            cur = level.Where(g => g.name == name).Skip(nth - 1).FirstOrDefault();
            if (cur == null) throw new ArgumentException("no object " + path);
            level = Children(cur);
        }
        return cur;
    }

    static IEnumerable<GameObject> Children(GameObject go)
    {
        foreach (Transform child in go.transform) yield return child.gameObject;
    }

    public static string Command(string line)
    {
        string[] w = line.Split(' ', 2);
        string rest = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            case "press":
                string[] p = rest.Split(' ', 3);
                Press(Find(p[0]), p[1], p.Length > 2 ? p[2] : null);
                Frames(1);
                return "";
            case "type":
                string[] t = rest.Split(' ', 2);
                Find(t[0]).GetComponent<InputField>().text = t.Length > 1 ? t[1] : "";
                Frames(1);
                return "";
            case "wait":
                Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                return "";
            case "back":
                EngineLoop.PressKey(KeyCode.Escape);
                Frames(1);
                return "";
            case "show":
                return Show(rest.Length > 0 ? Find(rest) : null);
            case "quit":
                Application.Quit();
                return "";
        }
        throw new ArgumentException("unknown command " + w[0]);
    }

    /// <summary>Calls COMPONENT.METHOD on the object, as the button wired to it would. ARG fills the first
    /// parameter, optional ones keep their defaults, and a PointerEventData one gets a click's
    /// (Button.OnPointerClick: a click).</summary>
    public static object Press(GameObject go, string target, string arg)
    {
        string[] cm = target.Split('.');
        Component comp = go.GetComponents<Component>().FirstOrDefault(c => TypeNames(c.GetType()).Contains(cm[0]))
            ?? throw new ArgumentException("no component " + cm[0] + " on " + go.name);
        MethodInfo m = comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(x => x.Name == cm[1] && Takes(x, arg == null ? 0 : 1)).FirstOrDefault()
            ?? throw new ArgumentException("no method " + target);
        object[] args = m.GetParameters().Select((p, i) => i == 0 && arg != null ? Convert(arg, p.ParameterType)
            : p.ParameterType == typeof(PointerEventData) ? new PointerEventData(EventSystem.current) : p.DefaultValue).ToArray();
        EventSystem.current.SetSelectedGameObject(go);
        object result = m.Invoke(comp, args);
        if (result is System.Collections.IEnumerator routine && comp is MonoBehaviour mb) mb.StartCoroutine(routine);
        return result;
    }

    static bool Takes(MethodInfo m, int given)
    {
        ParameterInfo[] ps = m.GetParameters();
        return ps.Count(p => !p.IsOptional && p.ParameterType != typeof(PointerEventData)) <= given && given <= ps.Length;
    }

    static IEnumerable<string> TypeNames(Type t)
    {
        for (; t != null; t = t.BaseType) yield return t.Name;
    }

    static object Convert(string arg, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, arg, true);
        if (type == typeof(string)) return arg;
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            GameObject go = Find(arg);
            return type == typeof(GameObject) ? go : go.GetComponent(type);
        }
        // A value made from a number, e.g. Money from 12.50
        var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsPrimitive);
        if (ctor != null) return ctor.Invoke(new[] { Convert(arg, ctor.GetParameters()[0].ParameterType) });
        return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>The stand-in for looking at the screen: active objects under GO (all roots when null).</summary>
    public static string Show(GameObject go)
    {
        StringBuilder sb = new StringBuilder();
        if (go != null) Show(go, 0, sb);
        else foreach (GameObject root in EngineLoop.Roots) if (root.activeSelf) Show(root, 0, sb);
        return sb.ToString();
    }

    static void Show(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeInHierarchy) return;
        sb.Append(new string(' ', depth * 2)).Append(go.name);
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text text: sb.Append(" \"").Append(text.text?.Replace("\n", "\\n")).Append('"'); break;
                case TMP_Text tmp: sb.Append(" \"").Append(tmp.text?.Replace("\n", "\\n")).Append('"'); break;
                case InputField input: sb.Append(" [").Append(input.text).Append(']'); break;
                case Image image:
                    if (image.sprite != null) sb.Append(" <").Append(image.sprite.name).Append('>');
                    if (image.fillAmount < 1f) sb.Append(" fill=").Append(image.fillAmount.ToString("0.##"));
                    break;
                case Selectable sel: if (!sel.interactable) sb.Append(" (disabled)"); break;
                case Animator anim: if (anim.LastTrigger != null) sb.Append(" !").Append(anim.LastTrigger); break;
            }
        }
        sb.Append('\n');
        foreach (GameObject child in Children(go)) Show(child, depth + 1, sb);
    }

    /// <summary>A hidden popup under Popups; with exitClip its Exit animation hides it again.</summary>
    static T Popup<T>(string name, bool exitClip) where T : MonoBehaviour
    {
        T popup = Add<T>(Popups, name);
        popup.gameObject.SetActive(false);
        if (exitClip) popup.gameObject.AddComponent<ExitClip>().animator = Add<Animator>(popup.gameObject, "popupAnimator");
        return popup;
    }

    /// <summary>
    /// Stands in for a popup's exit clip (there are no clips here): once its animator's Exit trigger
    /// is set, the clip plays for half a second and its closing event hides the popup.
    /// </summary>
    public class ExitClip : MonoBehaviour
    {
        public Animator animator;
        float left = -1f;

        void OnEnable()
        {
            left = -1f;
            animator.ResetTrigger("Exit");
        }

        void Update()
        {
            if (animator.IsTriggerSet("Exit"))
            {
                animator.ResetTrigger("Exit");
                left = 0.5f;
            }
            else if (left >= 0f && (left -= Time.deltaTime) < 0f)
                gameObject.SetActive(false);
        }
    }

    /// <summary>A screen that is in the scene from the start but closed once it has woken.</summary>
    public class ClosedAtStart : MonoBehaviour
    {
        void Awake()
        {
            gameObject.SetActive(false);
        }
    }
}
