using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

// The engine stand-in and the scripts' events are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene with its own data folder, and builds its objects as a scene
/// would: components added, public fields set, then frames run.
/// </summary>
public abstract class Scene : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "magazine-test-" + Guid.NewGuid().ToString("N"));

    protected Scene()
    {
        Engine.deltaTime = 0.02f;
        Engine.Reset(dataPath);
    }

    public virtual void Dispose()
    {
        Engine.Reset(dataPath);
        Directory.Delete(dataPath, true);
    }

    protected static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    protected static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    protected static Text Label(string name, GameObject parent = null)
    {
        return Add<Text>(name, parent);
    }

    protected static AudioClip Clip(float seconds, string name = "clip")
    {
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    protected static Sprite Sprite(int width = 1, int height = 1)
    {
        return UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0, 0));
    }

    // A printed target that the AR camera can see.
    protected static TrackableBehaviour Target(string name)
    {
        TrackableBehaviour target = Add<TrackableBehaviour>(name);
        target.gameObject.AddComponent<ARTrigger>();
        return target;
    }

    protected static void See(TrackableBehaviour target, bool seen = true)
    {
        target.SetStatus(seen ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NO_POSE);
        Engine.Frame();
    }

    protected static void Tap(GameObject go)
    {
        go.SendMessage("OnMouseDown");
    }

    protected static void Enter(GameObject mm, GameObject other, string message = "OnTriggerEnter")
    {
        mm.SendMessage(message, other.GetComponent<Collider>());
    }

    // The name of the clip that the object's AudioSource plays now.
    protected static string Playing(string name)
    {
        AudioSource audio = GameObject.Find(name).GetComponent<AudioSource>();
        return audio.isPlaying ? audio.clip.name : null;
    }

    protected static bool Logged(string part)
    {
        return Engine.log.Exists(line => line.Contains(part));
    }
}
