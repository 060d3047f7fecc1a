// Stand-in for MegaFiers' point-cache clip player (MegaPointCacheAnimator): plays named clips over the sibling MegaPointCache's time.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MegaPCAnimClip
{
    public string name;
    public float start;
    public float end;
    /// <summary>The name of the MegaRepeatMode value: "Loop", "Clamp" or "PingPong".</summary>
    public string loop;
    public float speed = 1f;

    public MegaPCAnimClip(string name, float start, float end, string loop)
    {
        this.name = name; this.start = start; this.end = end; this.loop = loop;
    }
}

/// <summary>Plays one clip at a time: the clip time t runs from 0 to (end - start) at the clip's speed times
/// <see cref="speed"/> (a negative speed plays it backwards, starting from its end), wrapping, clamping or
/// bouncing by its loop mode (Clamp when unknown), and writes start + t to the sibling MegaPointCache's time each frame.
/// useFrames is kept as a flag only: start and end are used as given.</summary>
public class MegaPointCacheAnimator : MonoBehaviour
{
    public bool useFrames;
    public bool PlayOnStart = true;
    public float speed = 1f;
    public List<MegaPCAnimClip> clips = new List<MegaPCAnimClip>();
    public int current;
    public float t;
    public bool playing;
    int dir = 1;

    /// <summary>loop is a MegaRepeatMode: that enum lives in src/megashapebase.cs, which this assembly cannot
    /// see, so it is taken as an Enum and read by name.</summary>
    public void AddClip(string name, float start, float end, Enum loop) => clips.Add(new MegaPCAnimClip(name, start, end, loop.ToString()));

    public void PlayClip(int index)
    {
        if (index < 0 || index >= clips.Count) return;
        current = index; dir = 1; playing = true;
        t = clips[index].speed * speed < 0f ? Length(clips[index]) : 0f;
        Apply();
    }

    public void PlayClip(string name) => PlayClip(clips.FindIndex(c => c.name == name));

    /// <summary>Sets the time inside the current clip.</summary>
    public void SetTime(float time) { t = time; Apply(); }

    static float Length(MegaPCAnimClip c) => Mathf.Abs(c.end - c.start);

    void Start()
    {
        if (PlayOnStart && clips.Count > 0 && !playing) PlayClip(0);
    }

    void Update()
    {
        if (!playing || current >= clips.Count) return;
        var c = clips[current];
        float len = Length(c);
        t += c.speed * speed * dir * Time.deltaTime;
        if (c.loop == "Loop") t = len > 0f ? Mathf.Repeat(t, len) : 0f;
        else if (c.loop == "PingPong")
        {
            if (t > len) { t = 2f * len - t; dir = -dir; }
            else if (t < 0f) { t = -t; dir = -dir; }
        }
        else t = Mathf.Clamp(t, 0f, len);
        Apply();
    }

    void Apply()
    {
        if (current >= clips.Count) return;
        var pc = GetComponent<MegaPointCache>();
        if (pc != null) pc.time = clips[current].start + t;
    }
}
