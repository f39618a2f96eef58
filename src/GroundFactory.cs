/*
 * Scrolls two ground pieces toward a point far left of the screen. One piece moves at a time; when
 * the other passes the top-left sensor they swap, and the UIAnchor components are toggled to
 * match. The static block flag halts scrolling, and only reset clears it. The static sizeX is set
 * in PipeFactory.Start and read in Start here, so groundWidth is 0 unless PipeFactory.Start has
 * already run.
 */
using UnityEngine;

public class GroundFactory : MonoBehaviour {

    public Transform[] allGrounds;
    public UIStretch gr1Strech;
    public UIAnchor gr1Anchor;
    public UIAnchor gr2Anchor;
    public UIWidget gr1Widget;
    public UIWidget gr2Widget;

    Transform targetGround;
    Transform targetGround2;
    public Transform topLeftSensor;
    public Vector3 lastPosition;
    public float moveSpeed = -0.007f;
    Vector3 movingVector;
    public static bool block;
    
    public float groundWidth;
    public float speed;
    public static float sizeX = 0;

    bool mainOne = true;
    bool justChanged = true;

	void Start () {
        
        targetGround = allGrounds[0];
        targetGround2 = allGrounds[1];

        movingVector = new Vector3(moveSpeed,0);

        // Example: relativeSize.x 1 and sizeX 2 give a width of 2.2, so the target lies 11 units
        // left of the sensor.
        groundWidth = gr1Strech.relativeSize.x * sizeX * 1.1f;
        lastPosition = new Vector3(topLeftSensor.localPosition.x - groundWidth*5,
                                   targetGround.localPosition.y,
                                   targetGround.localPosition.z);
	}

    public void reset() {
        block = false;
    }

    /// <summary>
    /// Makes ground one the mover and anchors ground two; changeMainTwo is its mirror.
    /// </summary>
    void changeMainOne() {
        gr2Anchor.enabled = true;
        gr1Anchor.enabled = false;
        mainOne = true;
        justChanged = true;
    }

    void changeMainTwo() {
        gr2Anchor.enabled = false;
        gr1Anchor.enabled = true;
        mainOne = false;
        justChanged = true;
    }

    // Update is called once per frame
	void Update () {
        if (block)
            return;
        
        // Each frame closes Time.deltaTime*speed of the remaining gap, so the ground slows as it
        // nears lastPosition; with speed 1 at 60 fps that is 1/60 of the gap.
        if (mainOne) {
            targetGround.localPosition = Vector3.Lerp(targetGround.localPosition,
                                                      lastPosition, Time.deltaTime*speed);
            // Skips the swap check for one frame after a swap.
            if (justChanged) {
                justChanged = false;
                return;
            }
            if (targetGround2.localPosition.x < topLeftSensor.localPosition.x) {
                changeMainTwo();
            }
        }
        else {
            targetGround2.localPosition = Vector3.Lerp(targetGround2.localPosition,
                                                        lastPosition, Time.deltaTime*speed);
            if (justChanged) {
                justChanged = false;
                return;
            }
            if (targetGround.localPosition.x < topLeftSensor.localPosition.x) {
                changeMainOne();
            }
        }
	}
}
