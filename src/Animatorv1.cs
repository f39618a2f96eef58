/*
 * Flips a UI texture through a set of frames at frameRate frames per second until it is paused.
 * reset restores frameRate from frameRate_s and shows the first frame; Start calls it once.
 */
using UnityEngine;

public class Animatorv1 : MonoBehaviour {

    public UITexture texture;
    public Texture2D[] frames;
    public float frameRate_s = 12;
    public float frameRate = 12;

    int currentFrame;
    int totalFrames;
    float step;

    bool pause;
	void Start () {
        reset();
	}

    public void reset() {
        pause = false;

        step = 0;
        currentFrame = 0;
        totalFrames = 0;
        frameRate = frameRate_s;
        
        totalFrames = frames.Length;
        texture.mainTexture = frames[currentFrame];
    }

    public void setPause() {
        Debug.Log("SET PAUSE");
        pause = true;
    }

    public void resume() {
        pause = false;
    }

	void Update () {
        if (pause)
        {
            return;
        }
        // step is a countdown; at 12 frames per second it restarts at about 0.083 s. After reset
        // it is 0, so the first unpaused Update moves on at once.
        step -= Time.deltaTime;
        if (step <= 0)
        {
            step = 1.0f / frameRate;
            currentFrame++;
            if (currentFrame >= totalFrames)
            {
                currentFrame = 0;
            }
            texture.mainTexture = frames[currentFrame];
        }
	}
}
