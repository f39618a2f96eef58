// Stand-in for the NGUI widgets that src/ uses (global namespace, as src/ uses them). Nothing is
// drawn: a widget keeps its colour, texture or text. UIAnchor does its one job for real.
using UnityEngine;

public class UIWidget : MonoBehaviour {
    public Color color = new Color(1, 1, 1, 1);
}

public class UITexture : UIWidget {
    public Texture mainTexture;
}

public class UILabel : UIWidget {
    public string text = "";
}

public class UIStretch : MonoBehaviour {
    public Vector2 relativeSize = new Vector2(1, 1);
}

/// <summary>
/// While enabled, keeps its object at the container's local position plus the offset; both are
/// set by the start, as the scene would.
/// </summary>
public class UIAnchor : MonoBehaviour {
    public Transform container;
    public Vector3 offset;

    void Update() {
        if (container != null)
            transform.localPosition = container.localPosition + offset;
    }
}
