// The host example: plays Unity's part for the project's scenes. It builds each scene's objects with the project's
// real classes (Scenes/*.cs), runs frames and reads the command language of README.md. No game logic lives here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    // 새 세션: 엔진을 비우고 씬 빌더를 등록한 뒤 첫 씬을 연다
    public static void Start(string dataDir, string scene)
    {
        // The engine is reset before the five builders are registered and the first scene is
        // loaded, so the registrations and the load both happen on the state prepared for dataDir.
        Engine.Reset(dataDir);
        WelcomeScene.Register();
        LobbyScene.Register();
        GameScene.Register();
        SurvivalScene.Register();
        RunnerScene.Register();
        Engine.LoadScene(scene);
    }

    public static void Execute(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps,
        // so "send  Btn   OnClick" still gives exactly three words.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with '#' are skipped, so command scripts
        // can hold comments.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        switch (w[0])
        {
            case "frames": Engine.Step(int.Parse(w[1])); break;
            case "load": Engine.LoadScene(w[1]); break;
            case "send":
                // Returned is cleared first so that a value left over from an earlier command is
                // never logged for this one.
                Engine.Returned = null;
                // Two or more arguments go through reflection with the method's return value kept.
                // One argument goes through SendMessage. With none, a fresh PointerEventData is
                // sent. For example "send Shop Buy 3 1.5" calls Buy with the int 3 and the float
                // 1.5.
                if (w.Length > 4) Engine.Returned = Call(Find(w[1]), w[2], w.Skip(3).Select(Arg).ToArray());
                else if (w.Length > 3) Find(w[1]).SendMessage(w[2], Arg(w[3]));
                else Find(w[1]).SendMessage(w[2], new PointerEventData());  // 포인터 핸들러는 이벤트 데이터를 받는다; 인자 없는 메서드는 그대로
                if (Engine.Returned != null) Engine.Log(w[2] + " returned " + Engine.Returned);
                break;
            // The contact kind is optional and defaults to "enter".
            case "contact": Engine.Contact(Find(w[1]), Find(w[2]), w.Length > 3 ? w[3] : "enter"); break;
            // Enum.Parse is case-sensitive and throws on an unknown key name, and the exception
            // passes to the caller.
            case "key": Engine.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            // Coordinates are parsed with the invariant culture, so "1.5" reads the same on any
            // locale. The optional fourth word names the ScrollRect to touch.
            case "touch": Engine.Touch(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), TouchedScroll(w.Length > 3 ? w[3] : null)); break;
            case "show": Engine.Log(Show(Find(w[1]))); break;
            default: Engine.Log("unknown command: " + line); break;
        }
    }

    static object Arg(string s)
    {
        // Integer parsing is tried before float, so "3" becomes the int 3, "3.5" the float 3.5,
        // and anything else stays a string.
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        return s;
    }

    // 터치 아래의 스크롤: 이름이 주어진 것, 아니면 켜져 있는 것 중 마지막에 만든 것 (위에 그려지는 것)
    static ScrollRect TouchedScroll(string name)
    {
        if (name != null) return Find(name).GetComponent<ScrollRect>();
        // With no name, the result is the last enabled ScrollRect on an active object in
        // AllObjects order, or null when there is none.
        return Engine.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<ScrollRect>()).LastOrDefault(s => s != null && s.enabled);
    }

    // 인자가 여럿인 호출 (버튼에 연결된 다른 스크립트가 하는 것처럼): 그 이름과 인자 수의 메서드; 돌려준 값
    static object Call(GameObject go, string method, object[] args)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            // Components are searched in order, and the first method with a matching name and
            // parameter count wins. Overloads that differ only in parameter types are not told
            // apart.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            ParameterInfo[] ps = m.GetParameters();
            // Each parsed argument is converted to the parameter's type, for example int 2 to 2f
            // for a float parameter. A string that cannot convert throws before the call.
            return m.Invoke(c, args.Select((a, i) => Convert.ChangeType(a, ps[i].ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
        throw new ArgumentException(go.name + " has no " + method + " with " + args.Length + " arguments");
    }

    // NAME, Parent/Child 경로, NAME#k (k번째); 비활성 오브젝트도 찾는다
    public static GameObject Find(string spec)
    {
        int k = 0;
        // A '#' suffix picks the k-th match, so "Lock#2" is the third object named Lock. A '#' at
        // index 0 is not treated as a suffix, so "#3" is looked up as a name.
        int hash = spec.LastIndexOf('#');
        if (hash > 0) { k = int.Parse(spec.Substring(hash + 1)); spec = spec.Substring(0, hash); }
        string[] path = spec.Split('/');
        // Matching starts at each object's own name and walks up through its parents. The path
        // only has to end at the object; its first segment need not be a root.
        var found = Engine.AllObjects.Where(go => Matches(go.transform, path, path.Length - 1)).ToList();
        // The error text rebuilds "#k" only when the spec had a suffix, so a plain name is
        // reported as given.
        if (k >= found.Count) throw new ArgumentException("no object " + spec + (hash > 0 ? "#" + k : ""));
        return found[k];
    }

    static bool Matches(Transform t, string[] path, int i)
    {
        if (t == null || t.name != path[i]) return false;
        // Once the first segment matches, i == 0 ends the walk without checking what lies above
        // it.
        return i == 0 || Matches(t.parent, path, i - 1);
    }

    public static string Show(GameObject go)
    {
        var sb = new StringBuilder();
        Vector3 p = go.transform.position;
        // "0.##" prints at most two decimals, so 1.005 shows as 1 and 2.5 as 2.5.
        sb.AppendFormat(CultureInfo.InvariantCulture, "{0} active={1} pos=({2:0.##}, {3:0.##}, {4:0.##})", go.name, go.activeInHierarchy, p.x, p.y, p.z);
        foreach (Component c in go.GetComponents<Component>())
        {
            // The Transform is skipped because its position is already on the header line.
            if (c is Transform) continue;
            sb.Append("\n  ").Append(c.GetType().Name).Append(':');
            Type t = c.GetType();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
                Append(sb, f.Name, f.GetValue(c));
            // Properties are listed only for component types from the engine's own assembly.
            // Project scripts show their public fields only, and DeclaredOnly leaves out inherited
            // properties.
            if (t.Assembly == typeof(GameObject).Assembly)
                foreach (PropertyInfo pr in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (pr.GetIndexParameters().Length == 0 && pr.CanRead) Append(sb, pr.Name, pr.GetValue(c));
        }
        return sb.ToString();
    }

    static void Append(StringBuilder sb, string name, object v)
    {
        // Engine objects are printed by name. The object's bool test decides whether "null" is
        // printed instead.
        if (v is UnityEngine.Object o) { sb.Append(' ').Append(name).Append('=').Append(o ? o.name : "null"); return; }
        // Strings, bools, enums and primitives print their value and collections print their
        // count. Other values, such as Vector3 or plain class instances, are left out.
        if (v is string || v is bool || v is Enum || (v != null && v.GetType().IsPrimitive))
            sb.Append(' ').Append(name).Append('=').Append(string.Format(CultureInfo.InvariantCulture, "{0}", v));
        else if (v is ICollection col) sb.Append(' ').Append(name).Append(".Count=").Append(col.Count);
    }

    // ---- 씬 빌더용 도우미 (Unity 인스펙터 역할) ----

    public static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so the child keeps its local (zero) placement under the
        // parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    public static void Set(object target, string field, object value)
    {
        // Unlike Get, Set throws when no field of that name exists on the type or any of its
        // bases.
        FieldInfo f = Field(target, field) ?? throw new ArgumentException(target.GetType().Name + " has no field " + field);
        f.SetValue(target, value);
    }

    // 필드 값 (그런 필드가 없으면 null)
    public static object Get(object target, string field) { return Field(target, field)?.GetValue(target); }

    static FieldInfo Field(object target, string field)
    {
        // The walk goes from the most-derived type to its bases with DeclaredOnly, so private
        // fields of base classes are reached and a derived field hides a base field of the same
        // name.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        return null;
    }

    // 비어 있는 public/[SerializeField] 필드를 필드 이름의 새 자식 오브젝트로 채운다; 배열은 lengths로 길이를 준다
    public static void Fill(Component c, params (string field, int length)[] lengths)
    {
        // The walk stops at MonoBehaviour, so fields declared by engine base classes are never
        // filled.
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // Only fields the inspector would show are filled: public ones, or ones marked
                // [SerializeField].
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                // Engine object references that are already set, for example by an earlier
                // Host.Set, are left alone.
                if (f.GetValue(c) is UnityEngine.Object o && o) continue;
                if (f.FieldType.IsArray)
                {
                    // A non-empty array is kept as it is. An array field is built only when
                    // lengths names it with a non-zero length and its element type is an engine
                    // object; int[] or string[] fields are skipped.
                    if (f.GetValue(c) != null && ((Array)f.GetValue(c)).Length > 0) continue;
                    int n = lengths.Where(l => l.field == f.Name).Select(l => l.length).FirstOrDefault();
                    Type e = f.FieldType.GetElementType();
                    if (n == 0 || !typeof(UnityEngine.Object).IsAssignableFrom(e)) continue;
                    Array a = Array.CreateInstance(e, n);
                    // Elements are named after the field with their index, so ("BG", 4) creates
                    // children BG0 to BG3.
                    for (int i = 0; i < n; i++) a.SetValue(Make(e, f.Name + i, c.gameObject), i);
                    f.SetValue(c, a);
                }
                else if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(c, Make(f.FieldType, f.Name, c.gameObject));
            }
    }

    static object Make(Type type, string name, GameObject parent)
    {
        // Sprites and audio clips are assets rather than components, so they are created without a
        // child object.
        if (type == typeof(Sprite)) return new Sprite { name = name };
        if (type == typeof(AudioClip)) return new AudioClip(name, 0.5f);
        GameObject go = Obj(name, parent);
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform)) return go.transform;
        // An existing component of the requested type is reused before a new one is added.
        return go.GetComponent(type) ?? go.AddComponent(type);
    }
}
