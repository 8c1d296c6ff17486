// The host: starts a scene on the engine stand-in and plays a player's commands on it, one frame step at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public sealed class GameHost : IDisposable
{
    readonly StringBuilder output = new StringBuilder();
    readonly Action<string> echo;
    TimeServer server;

    // True once `quit` was given or the game called Application.Quit.
    public bool Ended { get; private set; }

    // scene: main, calculate, coupon or gaf; dataDir: Application.persistentDataPath (made if missing);
    // platform: a RuntimePlatform name (Android when null); offline: no time server, so ServerTime finds none.
    // echo gets every output line as it comes.
    public GameHost(string scene, string dataDir, string platform = null, bool offline = false, Action<string> echo = null)
    {
        if (!Scenes.Starts.TryGetValue(scene ?? "", out int index))
            throw new ArgumentException("unknown scene '" + scene + "' (main, calculate, coupon, gaf)");
        this.echo = echo;
        Engine.Reset();
        // A new start is a new process: the scripts' static fields (Purchaser's store, the treasure count) begin at their defaults.
        foreach (var f in typeof(MainManager).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
        Engine.LogSink = Write;
        Application.platform = platform == null ? RuntimePlatform.Android : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform, true);
        Directory.CreateDirectory(dataDir);
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        if (offline) Scenes.TimeServerUrl = "http://" + IPAddress.Loopback + ":" + FreePort() + "/";
        else Scenes.TimeServerUrl = (server = new TimeServer()).Start();
        Scenes.Register();
        SceneManager.LoadScene(index);
        Engine.Frame();
    }

    // A port nobody listens on.
    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    void Write(string line)
    {
        output.AppendLine(line);
        echo?.Invoke(line);
    }

    // Runs command lines (one a line) and returns what was printed meanwhile.
    public string Run(string commands)
    {
        int start = output.Length;
        foreach (var line in commands.Split('\n'))
        {
            if (Ended) break;
            Command(line.Trim());
            if (Engine.QuitRequested) Ended = true;
        }
        return output.ToString(start, output.Length - start);
    }

    // The live component of that type (an active one first), for tests to read state.
    public T Find<T>() where T : Component => Components(typeof(T)).Cast<T>().FirstOrDefault();

    // The object of that name (an active one first).
    public GameObject FindObject(string name)
        => Engine.Objects().Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

    static IEnumerable<Component> Components(Type type)
        => Engine.Objects().OrderBy(g => g.activeInHierarchy ? 0 : 1).SelectMany(g => g.GetComponents<Component>()).Where(type.IsInstanceOfType);

    public void Dispose()
    {
        server?.Dispose();
        server = null;
        Engine.LogSink = Console.WriteLine;
    }

    void Command(string line)
    {
        var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // The words from the n-th on, as typed.
        string Rest(int n)
        {
            var s = line;
            for (int i = 0; i < n; i++) s = s.Substring(s.IndexOf(w[i], StringComparison.Ordinal) + w[i].Length).TrimStart();
            return s;
        }
        try
        {
            switch (w[0])
            {
                case "tap":
                    if (w.Length == 3 && Num(w[1], out float x) && Num(w[2], out float y)) Tap(new Vector3(x, y, 0f));
                    else if (w.Length < 2) Write("tap: NAME or X Y");
                    else
                    {
                        var g = Engine.Objects().FirstOrDefault(o => o.name == Rest(1) && o.activeInHierarchy && o.GetComponents<Collider2D>().Any(k => k.enabled));
                        if (g == null) Write("no object: " + Rest(1));
                        else Tap(g.transform.position);
                    }
                    break;
                case "drag":
                    var v = new float[4];
                    if (w.Length != 5 || !Enumerable.Range(0, 4).All(i => Num(w[i + 1], out v[i]))) { Write("drag: X1 Y1 X2 Y2"); break; }
                    Drag(new Vector3(v[0], v[1], 0f), new Vector3(v[2], v[3], 0f));
                    break;
                case "press":
                    if (w.Length < 3) Write("press: TYPE METHOD [ARG]");
                    else Press(w[1], w[2], w.Length > 3 ? Rest(3) : null);
                    break;
                case "type":
                    if (w.Length < 2) { Write("type: NAME TEXT"); break; }
                    var text = Components(typeof(Text)).Cast<Text>().FirstOrDefault(t => t.name == w[1]);
                    if (text == null) Write("no text object: " + w[1]);
                    else text.text = w.Length > 2 ? Rest(2) : "";
                    break;
                case "key":
                    if (w.Length < 2 || !Enum.TryParse(w[1], true, out KeyCode key)) { Write("unknown key: " + (w.Length < 2 ? "" : w[1])); break; }
                    Input.SetKey(key);
                    Engine.Frame();
                    break;
                case "wait":
                    if (w.Length < 2 || !Num(w[1], out float seconds)) { Write("wait: SECONDS"); break; }
                    for (int i = (int)Math.Round(seconds / Engine.frameTime); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
                    break;
                case "pause":
                case "resume":
                    Engine.ApplicationPause(w[0] == "pause");
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Ended = true;
                    break;
                default:
                    Write("unknown command: " + w[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Write("error: " + e.GetType().Name + ": " + e.Message);
        }
    }

    static bool Num(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

    static Vector3 ToScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    // A touch: down in one frame, up in the next.
    void Tap(Vector3 world)
    {
        var p = ToScreen(world);
        Input.SetMouse(p, true, false);
        Engine.Frame();
        Input.SetMouse(p, false, true);
        Engine.Frame();
    }

    // Press at the first point, move to the second over a few frames, release there.
    void Drag(Vector3 from, Vector3 to)
    {
        const int steps = 6;
        Input.SetMouse(ToScreen(from), true, false);
        Engine.Frame();
        for (int i = 1; i < steps; i++)
        {
            Input.SetMouse(ToScreen(Vector3.Lerp(from, to, i / (float)steps)), false, false);
            Engine.Frame();
        }
        Input.SetMouse(ToScreen(to), false, true);
        Engine.Frame();
    }

    // The store's answers: only Purchaser.ProcessPurchase calls them, once the store has taken the money.
    static readonly string[] StoreAnswers = { "buyJewelComplete", "buyStarterPackComplete", "buyRemovePackComplete", "buyGoldPackComplete" };

    // A UI button or input field: the public method is called in a frame whose mouse button goes up, before its Updates.
    void Press(string typeName, string methodName, string arg)
    {
        if (typeName == "MainManager" && StoreAnswers.Contains(methodName)) { Write("not a button: MainManager." + methodName); return; }
        var c = Components(typeof(MonoBehaviour)).FirstOrDefault(m => m.GetType().Name == typeName);
        if (c == null) { Write("no component: " + typeName); return; }
        var method = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null) { Write("no method: " + typeName + "." + methodName + (arg == null ? "()" : "(ARG)")); return; }
        object[] args = null;
        if (arg != null)
        {
            var type = method.GetParameters()[0].ParameterType;
            args = new[] { type.IsEnum ? Enum.Parse(type, arg, true) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) };
        }
        Input.SetMouse(Input.mousePosition, false, true);
        Engine.Frame(() =>
        {
            try { method.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace); }
        });
    }

    // The screen: each open panel or popup (an active object directly under Canvas) by its path, and every active object's non-empty text, with its path.
    void Show()
    {
        // Children the scripts made by index (GetChild past the last one) go by their index.
        void Visit(Transform t, string path)
        {
            if (!t.gameObject.activeSelf) return;
            string name = t.name == "GameObject" && t.parent != null ? t.parent.Cast<Transform>().ToList().IndexOf(t).ToString() : t.name;
            path = path == null ? name : path + "/" + name;
            if (t.parent != null && t.parent.parent == null && t.parent.name == "Canvas") Write(path);
            foreach (var text in t.GetComponents<Text>())
                if (text.enabled && !string.IsNullOrEmpty(text.text)) Write(path + ": " + text.text.Replace("\n", "\\n"));
            foreach (Transform child in t) Visit(child, path);
        }
        foreach (var g in Engine.Objects()) if (g.transform.parent == null) Visit(g.transform, null);
    }
}
