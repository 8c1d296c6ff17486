// The scene builders: what Unity's scene files would hold (objects, components, the references and numbers set in the
// inspector), made in code. The host registers them with the engine; a scene load runs one of them.
using System;
using System.Collections.Generic;
using System.Reflection;
using GAF.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    // Start names of the host's scenes and their build indices (main starts at the Prepare scene).
    public static readonly Dictionary<string, int> Starts = new Dictionary<string, int> { { "main", 0 }, { "calculate", 2 }, { "coupon", 3 }, { "gaf", 4 } };

    // The time server ServerTime asks (set by the host before a load).
    public static string TimeServerUrl = "";

    public static void Register()
    {
        SceneManager.Register(0, "Prepare", () => Go("PrepareManager").AddComponent<PrepareManager>());
        SceneManager.Register(1, "MainScene", BuildMain);
        SceneManager.Register(2, "Calculate", () => Tool<CalculateManager>());
        SceneManager.Register(3, "Coupon", () => Tool<CouponCreater>());
        SceneManager.Register(4, "GAF", () => Tool<GAFSceneController>());
    }

    // A tool scene: one object with its script, each reference field given an object named after the field.
    static void Tool<T>() where T : Component
    {
        sounds = null;
        var c = Go(typeof(T).Name).AddComponent<T>();
        Collect();
        Wire(c, c.transform);
    }

    static Transform sounds;                                  // where every AudioSource of a scene goes
    static readonly Dictionary<Type, Component> scripts = new Dictionary<Type, Component>();

    static GameObject Go(string name, Transform parent = null, bool active = true, float x = 0f, float y = 0f)
    {
        var g = new GameObject(name);
        if (!active) g.SetActive(false);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g;
    }

    static T Add<T>(string name, Transform parent, bool active = true, float x = 0f, float y = 0f) where T : Component
        => Go(name, parent, active, x, y).AddComponent<T>();

    // An object with n children named by their index, as the groups the scripts loop over by childCount.
    static GameObject Group(string name, Transform parent, int n, bool active = true, float x = 0f, float y = 0f)
    {
        var g = Go(name, parent, active, x, y);
        for (int i = 0; i < n; i++) Go(i.ToString(), g.transform);
        return g;
    }

    static T[] Many<T>(int n, Func<int, T> make)
    {
        var a = new T[n];
        for (int i = 0; i < n; i++) a[i] = make(i);
        return a;
    }

    // The objects of the scene that run, each project script once by type (the first made); prefabs come later.
    static void Collect()
    {
        scripts.Clear();
        foreach (var g in Engine.Objects())
            foreach (var c in g.GetComponents<MonoBehaviour>())
                if (!scripts.ContainsKey(c.GetType())) scripts[c.GetType()] = c;
    }

    static bool IsProject(Type t) => typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(MainManager).Assembly;

    // Sets each public reference field of c that the builder left unset, as the scene file would:
    // a project script field gets the scene's instance of that type; an engine object field gets an object of its own,
    // named after the field, under `under` (AudioSources under the scene's sound group). The spec, one word each:
    //   a,b>p/q  put a and b under p/q (p a field of c or a child of `under`, q and deeper children made as needed)
    //   a,b=n    a group of n children, or an array of n
    //   a,b!     a GameObject made active (the others start inactive, as the panels do)
    static void Wire(Component c, Transform under, string spec = "")
    {
        var place = new Dictionary<string, string>();
        var count = new Dictionary<string, int>();
        var on = new HashSet<string>();
        foreach (var word in spec.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
        {
            int k = word.IndexOfAny(new[] { '>', '=', '!' });
            foreach (var n in word.Substring(0, k).Split(','))
                if (word[k] == '>') place[n] = word.Substring(k + 1);
                else if (word[k] == '=') count[n] = int.Parse(word.Substring(k + 1));
                else on.Add(n);
        }
        var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

        Transform Under(string path)
        {
            var parts = path.Split('/');
            var f = Array.Find(fields, x => x.Name == parts[0]);
            Transform t = f != null ? AsTransform(Fill(f)) : Child(under, parts[0]);
            for (int i = 1; i < parts.Length; i++) t = Child(t, parts[i]);
            return t;
        }

        object Fill(FieldInfo f)
        {
            var value = f.GetValue(c);
            var t = f.FieldType;
            if (value is Object o ? o != null : value is Array a && (a.Length > 0 || !count.ContainsKey(f.Name))) return value;
            if (IsProject(t))
                value = scripts.TryGetValue(t, out var s) ? s : null;
            else if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
            {
                var parent = place.TryGetValue(f.Name, out var p) ? Under(p) : under;
                var arr = Array.CreateInstance(t.GetElementType(), count[f.Name]);
                for (int i = 0; i < arr.Length; i++) arr.SetValue(Make(t.GetElementType(), f.Name + i, parent, on.Contains(f.Name), 0), i);
                value = arr;
            }
            else if (typeof(Object).IsAssignableFrom(t))
                value = Make(t, f.Name, place.TryGetValue(f.Name, out var p) ? Under(p) : under, on.Contains(f.Name), count.TryGetValue(f.Name, out var n) ? n : 0);
            else return value;
            f.SetValue(c, value);
            return value;
        }

        foreach (var f in fields) Fill(f);
    }

    static Transform AsTransform(object o) => o is GameObject g ? g.transform : ((Component)o).transform;

    static Transform Child(Transform parent, string name)
    {
        foreach (Transform t in parent) if (t.name == name) return t;
        return Go(name, parent).transform;
    }

    // A new engine object for a field: a GameObject or Transform (with n children), a component on an object of its own,
    // or a plain asset (sprite, clip).
    static object Make(Type t, string name, Transform parent, bool active, int n)
    {
        if (t == typeof(GameObject) || t == typeof(Transform))
        {
            var g = Group(name, parent, n, t == typeof(Transform) || active);
            return t == typeof(GameObject) ? (object)g : g.transform;
        }
        if (typeof(Component).IsAssignableFrom(t)) return Go(name, t == typeof(AudioSource) && sounds != null ? sounds : parent).AddComponent(t);
        return Activator.CreateInstance(t);
    }

    // A table of src/Resources/en, as the game reads it (an empty one when it is missing).
    static T Table<T>(string name) where T : new()
    {
        var asset = Resources.Load("en/" + name);
        return asset == null ? new T() : JsonUtility.FromJson<T>(asset.ToString());
    }
}
