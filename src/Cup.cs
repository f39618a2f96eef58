/*
 * Shows a cup texture for a score tier and keeps the tier in PlayerPrefs as the string "0" to "3"
 * under "cupState". Start loads the saved tier, or stores "0" when none exists.
 */
using UnityEngine;

public class Cup : MonoBehaviour {

	public Texture2D[] cups;
    public UITexture cup;
    public int bronzeBorder = 1;
    public int silverBorder = 2;
    public int goldBorder = 3;
    public string cupState = string.Empty;

	void Start () {
        cupState = PlayerPrefs.GetString("cupState");
        if (cupState == string.Empty) {
            cupState = "0";
            PlayerPrefs.SetString("cupState", cupState);
        }
        refreshCup();
	}

    public void setCup(int cup) {
        // Checked in ascending order, so the borders must increase; with 1, 2 and 3, a score of 0
        // gives "0", 1 gives "1", 2 gives "2" and 3 or more gives "3".
        if (cup < bronzeBorder) {
            cupState = "0";
        }
        else if (cup < silverBorder) {
            cupState = "1";
        }
        else if (cup < goldBorder) {
            cupState = "2";
        }
        else {
            cupState = "3";
        }

        PlayerPrefs.SetString("cupState",cupState);
        refreshCup();
    }

    public void refreshCup() {
        // cups needs at least four textures.
        cup.mainTexture = cups[int.Parse(cupState)];
    }
}
