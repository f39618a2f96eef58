/*
 * Counts points in the run, shows them in labels, and keeps the best score in PlayerPrefs under
 * "bestScore". Start loads it; with no key saved, GetInt returns 0. showBestScore updates the
 * labels and the cup.
 */
using UnityEngine;

public class Scoring : MonoBehaviour {
    public int bestScore = 1;
    public static int bestScore2 = 0;
    public int scoreNow;

    public UILabel scoreGP;
    public UILabel scoreGO;
    public UILabel scoreGOBest;

    public Cup cup;
    public ScreenShower screenShower;
    public AudioSource addScore;

	void Start () {
        bestScore = PlayerPrefs.GetInt("bestScore"); 
	}

    public void reset() {
        scoreNow = 0;
        scoreGP.text = scoreNow.ToString();
        scoreGO.text = scoreNow.ToString();
    }

    public void showBestScore() {
        scoreGO.text = scoreNow.ToString();
        // Only a strictly higher score replaces the best and shows the "new" marker.
        if (scoreNow > bestScore) {
            PlayerPrefs.SetInt("bestScore", scoreNow);
            bestScore = scoreNow;
            screenShower.showNEW();
        }
        bestScore2 = bestScore;
        scoreGOBest.text = bestScore.ToString();
   
        // The cup tier follows the best score, not the current one.
        cup.setCup(bestScore);
    }

    public void addOneScore() {
        addScore.Play();
        scoreNow++;
        scoreGP.text = scoreNow.ToString();
    }
}
