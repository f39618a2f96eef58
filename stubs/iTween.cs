// Stand-in for the iTween tween library (global namespace, as src/ uses it): MoveTo and ScaleTo
// with the keys that src/ passes. Easing is linear.
using System.Collections;
using UnityEngine;

/// <summary>
/// A tween is a component on the object it moves, so it runs in the frames after the call: from
/// the value the object has on the tween's first frame to the target, over "time" seconds (or
/// distance / "speed"), then it sends "onComplete" to "onCompleteTarget".
/// </summary>
public class iTween : MonoBehaviour {
    public enum EaseType { easeOutBounce }
    public enum LoopType { none }

    Hashtable args;
    bool scale;
    bool local;
    Vector3 from;
    Vector3 to;
    float time;
    float elapsed;

    public static void MoveTo(GameObject target, Hashtable args) {
        start(target, args, false);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) {
        Hashtable args = new Hashtable();
        args.Add("position", position);
        args.Add("time", time);
        start(target, args, false);
    }

    public static void ScaleTo(GameObject target, Hashtable args) {
        start(target, args, true);
    }

    static void start(GameObject target, Hashtable args, bool scale) {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.scale = scale;
        tween.local = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.to = (Vector3)args[scale ? "scale" : "position"];
    }

    Vector3 value {
        get { return scale ? transform.localScale : local ? transform.localPosition : transform.position; }
        set {
            if (scale)
                transform.localScale = value;
            else if (local)
                transform.localPosition = value;
            else
                transform.position = value;
        }
    }

    void Start() {
        from = value;
        time = args.ContainsKey("time") ? (float)args["time"] : Vector3.Distance(from, to) / (float)args["speed"];
    }

    void Update() {
        elapsed += Time.deltaTime;
        value = Vector3.Lerp(from, to, time > 0 ? elapsed / time : 1);
        if (elapsed >= time) {
            enabled = false;
            if (args.ContainsKey("onComplete"))
                ((GameObject)args["onCompleteTarget"]).SendMessage((string)args["onComplete"]);
        }
    }
}
