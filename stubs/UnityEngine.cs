// Stand-in for the Unity engine (namespace UnityEngine), not the engine itself: only the members
// that src/ calls, plus the host side (Engine.frame) that runs frames the way the engine did.
// Game objects and components, Start and Update, a small 2D box physics step, PlayerPrefs kept in
// a file, Random, Time, Debug, Input and Application. No rendering and no sound device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {

public class GameObject {
    public string name;
    public string tag = "Untagged";
    public Transform transform;
    bool active = true;
    List<Component> components = new List<Component>();

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
    }

    public bool activeSelf { get { return active; } }

    public void SetActive(bool value) {
        active = value;
    }

    public T AddComponent<T>() where T : Component, new() {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        Engine.add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component {
        foreach (Component component in components) {
            if (component is T)
                return (T)component;
        }
        return null;
    }

    /// <summary>
    /// Calls the method of that name, public or private, on each component, with the argument
    /// where the method takes one.
    /// </summary>
    public void SendMessage(string methodName, object value = null) {
        foreach (Component component in components.ToArray()) {
            MethodInfo method = component.GetType().GetMethod(methodName,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null)
                method.Invoke(component, method.GetParameters().Length == 1 ? new object[] { value } : null);
        }
    }
}

public class Component {
    public GameObject gameObject;
    public Transform transform { get { return gameObject.transform; } }
    public Rigidbody2D rigidbody2D { get { return gameObject.GetComponent<Rigidbody2D>(); } }

    public override string ToString() {
        return gameObject.name;
    }
}

public class MonoBehaviour : Component {
    public bool enabled = true;
}

/// <summary>
/// position is the parent's position plus the parent's scale times localPosition; rotation is
/// left out of it.
/// </summary>
public class Transform : Component {
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.Euler(0, 0, 0);
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Vector3 lossyScale {
        get {
            if (parent == null)
                return localScale;
            Vector3 scale = parent.lossyScale;
            return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
        }
    }

    public Vector3 position {
        get {
            if (parent == null)
                return localPosition;
            Vector3 scale = parent.lossyScale;
            return parent.position + new Vector3(scale.x * localPosition.x, scale.y * localPosition.y, scale.z * localPosition.z);
        }
        set {
            if (parent == null) {
                localPosition = value;
                return;
            }
            Vector3 scale = parent.lossyScale;
            Vector3 offset = value - parent.position;
            localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
        }
    }
}

public class Rigidbody2D : Component {
    public Vector2 velocity;
    public float gravityScale = 1;
    public bool isKinematic;

    /// <summary>
    /// One fixed step of 0.02 s on a mass of 1.
    /// </summary>
    public void AddForce(Vector2 force) {
        velocity = velocity + force * 0.02f;
    }
}

public class BoxCollider : Component {
    public bool enabled = true;
}

public class BoxCollider2D : Component {
    public bool isTrigger;
    public Vector2 size = new Vector2(1, 1);
    public Vector2 offset;

    internal bool overlaps(BoxCollider2D other) {
        Vector3 a = transform.lossyScale, b = other.transform.lossyScale;
        Vector3 ca = transform.position, cb = other.transform.position;
        float dx = ca.x + offset.x * a.x - cb.x - other.offset.x * b.x;
        float dy = ca.y + offset.y * a.y - cb.y - other.offset.y * b.y;
        return Math.Abs(dx) * 2 < size.x * a.x + other.size.x * b.x
            && Math.Abs(dy) * 2 < size.y * a.y + other.size.y * b.y;
    }
}

public class Collision2D {
    public GameObject gameObject;

    public Collision2D(GameObject other) {
        gameObject = other;
    }
}

/// <summary>
/// No sound device here: Play writes a line naming the source and counts the plays.
/// </summary>
public class AudioSource : Component {
    public float volume = 1;
    public int played;

    public void Play() {
        played++;
        Console.WriteLine("sound " + gameObject.name);
    }
}

public class Texture {
}

/// <summary>
/// A blank placeholder for the game's art.
/// </summary>
public class Texture2D : Texture {
    public Texture2D(int width, int height) {
    }
}

public static class Time {
    public static float deltaTime;
}

public static class Random {
    static System.Random random = new System.Random();

    /// <summary>
    /// max included.
    /// </summary>
    public static float Range(float min, float max) {
        return min + (max - min) * random.Next(0x1000001) / 0x1000000;
    }

    /// <summary>
    /// max excluded.
    /// </summary>
    public static int Range(int min, int max) {
        return random.Next(min, max);
    }
}

public static class Debug {
    public static void Log(object message) {
        Console.WriteLine(message);
    }
}

public enum KeyCode { Escape }

public static class Input {
    /// <summary>
    /// The keys that the host holds down this frame.
    /// </summary>
    public static HashSet<KeyCode> held = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key) {
        return held.Contains(key);
    }
}

public static class Application {
    public static bool quitting;

    public static void Quit() {
        quitting = true;
    }
}

/// <summary>
/// Values kept in a file, one "key TAB value" a line, so that the next run sees them.
/// </summary>
public static class PlayerPrefs {
    public static string path = "playerprefs.txt";

    static Dictionary<string, string> load() {
        Dictionary<string, string> values = new Dictionary<string, string>();
        if (File.Exists(path)) {
            foreach (string line in File.ReadAllLines(path)) {
                string[] pair = line.Split('\t', 2);
                if (pair.Length == 2)
                    values[pair[0]] = pair[1];
            }
        }
        return values;
    }

    static void save(string key, string value) {
        Dictionary<string, string> values = load();
        values[key] = value;
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in values)
            lines.Add(pair.Key + "\t" + pair.Value);
        File.WriteAllLines(path, lines);
    }

    public static string GetString(string key) {
        string value;
        return load().TryGetValue(key, out value) ? value : "";
    }

    public static void SetString(string key, string value) {
        save(key, value);
    }

    public static int GetInt(string key) {
        int value;
        return int.TryParse(GetString(key), out value) ? value : 0;
    }

    public static void SetInt(string key, int value) {
        save(key, value.ToString());
    }
}

/// <summary>
/// The host's side of the engine: runs one frame at a time. Start runs once before the first
/// Update of each enabled behaviour on an active object, then physics moves the bodies, then
/// Update runs in the order the behaviours were added. A component added during a frame joins
/// from the next one.
/// </summary>
public static class Engine {
    static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
    static List<BoxCollider2D> boxes = new List<BoxCollider2D>();
    static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

    /// <summary>
    /// Drops every object of the last scene, as loading a new one does.
    /// </summary>
    public static void clear() {
        behaviours.Clear();
        started.Clear();
        bodies.Clear();
        boxes.Clear();
        touching.Clear();
        Input.held.Clear();
        Application.quitting = false;
    }

    internal static void add(Component component) {
        if (component is MonoBehaviour)
            behaviours.Add((MonoBehaviour)component);
        if (component is Rigidbody2D)
            bodies.Add((Rigidbody2D)component);
        if (component is BoxCollider2D)
            boxes.Add((BoxCollider2D)component);
    }

    public static void frame(float deltaTime) {
        Time.deltaTime = deltaTime;
        MonoBehaviour[] now = behaviours.ToArray();
        foreach (MonoBehaviour behaviour in now) {
            if (runs(behaviour) && started.Add(behaviour))
                call(behaviour, "Start");
        }
        foreach (Rigidbody2D body in bodies.ToArray())
            step(body);
        foreach (MonoBehaviour behaviour in now) {
            if (runs(behaviour) && started.Contains(behaviour))
                call(behaviour, "Update");
        }
    }

    static bool runs(MonoBehaviour behaviour) {
        return behaviour.enabled && behaviour.gameObject.activeSelf;
    }

    static void call(MonoBehaviour behaviour, string methodName) {
        MethodInfo method = behaviour.GetType().GetMethod(methodName,
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes);
        if (method != null)
            method.Invoke(behaviour, null);
    }

    /// <summary>
    /// Gravity (0, -9.81) times gravityScale, then the move; then OnCollisionEnter2D for each box
    /// that is not a trigger and that the body's box overlaps for the first time.
    /// </summary>
    static void step(Rigidbody2D body) {
        if (!body.gameObject.activeSelf)
            return;
        if (!body.isKinematic) {
            body.velocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
            body.transform.position = body.transform.position + (Vector3)(body.velocity * Time.deltaTime);
        }
        BoxCollider2D own = body.gameObject.GetComponent<BoxCollider2D>();
        if (own == null)
            return;
        foreach (BoxCollider2D other in boxes) {
            if (other.gameObject == body.gameObject)
                continue;
            if (other.isTrigger || !other.gameObject.activeSelf || !own.overlaps(other))
                touching.Remove((own, other));
            else if (touching.Add((own, other)))
                body.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other.gameObject));
        }
    }
}

}
