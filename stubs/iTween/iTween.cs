// Stand-in for the iTween animation library: MoveTo, ScaleTo and AudioTo as linear tweens over frames (scaled time), then oncomplete sent by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    enum Kind { Move, Scale, Audio }

    Kind kind;
    Hashtable args;
    bool local, running, stopped;
    float time, speed, delay, elapsed;
    Vector3 from, to;
    AudioSource audioSource;
    float fromVolume, fromPitch;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, args);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, args);
    public static void AudioTo(GameObject target, float volume, float pitch, float time)
        => Launch(target, Kind.Audio, Hash("volume", volume, "pitch", pitch, "time", time));

    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) t.Halt();
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.local = args["islocal"] is bool b && b;
        t.time = Num(args, "time", 1f);
        t.speed = Num(args, "speed", 0f);
        t.delay = Num(args, "delay", 0f);
    }

    static float Num(Hashtable args, string key, float fallback) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;

    void Halt()
    {
        stopped = true;
        Destroy(this);
    }

    void Update()
    {
        if (stopped) return;
        if (!running)
        {
            delay -= Time.deltaTime;
            if (delay > 0f) return;
            Begin();
        }
        elapsed += Time.deltaTime;
        // Progress is always linear: no easetype argument is read, while iTween's default ease is
        // easeOutExpo.
        float p = time <= 0f ? 1f : Mathf.Clamp(elapsed / time, 0f, 1f);
        Apply(p);
        if (p < 1f) return;
        Halt();
        if (args["oncomplete"] is string method)
        {
            var target = args["oncompletetarget"] as GameObject ?? gameObject;
            foreach (var mb in target.GetComponents<MonoBehaviour>()) mb.Message(method);
        }
    }

    // The tween starts after its delay: it takes its start values then, and ends older running tweens of its kind.
    void Begin()
    {
        running = true;
        foreach (var other in GetComponents<iTween>())
            if (other != this && other.running && !other.stopped && other.kind == kind) other.Halt();
        if (kind == Kind.Audio)
        {
            audioSource = GetComponent<AudioSource>();
            fromVolume = audioSource.volume;
            fromPitch = audioSource.pitch;
            return;
        }
        from = kind == Kind.Scale ? transform.localScale : local ? transform.localPosition : transform.position;
        to = kind == Kind.Scale && args["scale"] is Vector3 s ? s : from;
        // Only x and y are read, plus scale for ScaleTo; iTween also takes z and a position
        // argument, which this stub ignores.
        to.x = Num(args, "x", to.x);
        to.y = Num(args, "y", to.y);
        if (speed > 0f) time = Vector3.Distance(from, to) / speed;
    }

    void Apply(float p)
    {
        if (kind == Kind.Audio)
        {
            audioSource.volume = fromVolume + (Num(args, "volume", fromVolume) - fromVolume) * p;
            audioSource.pitch = fromPitch + (Num(args, "pitch", fromPitch) - fromPitch) * p;
        }
        else if (kind == Kind.Scale) transform.localScale = Vector3.Lerp(from, to, p);
        else if (local) transform.localPosition = Vector3.Lerp(from, to, p);
        else transform.position = Vector3.Lerp(from, to, p);
    }
}
