// Stand-in for the FingerGestures touch events (global namespace, as src/ uses them): the host
// sends them to TapManager's object with the GameObject under the finger.
using UnityEngine;

public class FingerDownEvent {
    public GameObject Selection;
}

public class FingerUpEvent {
    public GameObject Selection;
}
