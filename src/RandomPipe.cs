/*
 * Sets the top and bottom halves of one pipe around a random hole centre. PipeFactory sets
 * holeSize, then calls reset, which measures the pipe from its sensors and calls changeHole; later
 * PipeFactory calls changeHole each time the pipe is recycled.
 */
using UnityEngine;

public class RandomPipe : MonoBehaviour {
    
    public Transform topPipe;
    public Transform botPipe;
    public float holeSize = 100f;
    public Transform topSensor;
    public Transform botSensor;
    public Transform centerSensor;
    public float padding = 0.3f;
    public int holeTryTimes_s = 10;

    public float sizeY;
    public float availablePos;
    public float center;
    public float holePosition;

    public BoxCollider2D botCollider;
    public BoxCollider2D topCollider;
    public bool scoreActive;
    float oldHolePosition;

    int holeTryTimes = 10;
    bool flagHole;

	void Start () {
        center = centerSensor.localPosition.y;
	}

    public void reset() {
        center = centerSensor.localPosition.y;
        sizeY = Vector3.Distance(topSensor.localPosition, botSensor.localPosition);
        padding = holeSize;
        // padding is replaced by holeSize; sizeY 4 and holeSize 1 give (4 - 1.5) * 0.5 = 1.25, so
        // the centre lands within 1.25 of center.
        availablePos = (sizeY - padding*1.5f) * 0.5f;
        needShift = 0.25f;
        shift = sizeY * needShift;
        changeHole();
    }

    float diff;
    float shift;
    float needShift;

    public bool checkedPipe;

    public void changeHole() {
        // Marks the hole as used and lets the pipe score again.
        checkedPipe = true;
        scoreActive = true;
        oldHolePosition = holePosition;
        holePosition = Random.Range(center - availablePos, center + availablePos);
        // Each half sits half the hole size from the centre and keeps its own x and z.
        topVec.Set(topPipe.localPosition.x, holePosition + holeSize*0.5f, topPipe.localPosition.z);
        botVec.Set(botPipe.localPosition.x, holePosition - holeSize*0.5f, botPipe.localPosition.z);
        topPipe.localPosition = topVec;
        botPipe.localPosition = botVec;
    }

    Vector3 topVec = new Vector3();
    Vector3 botVec = new Vector3();
}
