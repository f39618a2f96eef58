/*
 * Lays pipes in a row off the right edge, then slides them left each frame. Pipes that pass
 * lastPosition move behind their neighbour with a new hole. When the bird's start x passes a pipe
 * that can still score, one point is added. Start measures the screen from sensors and passes
 * sizeX to GroundFactory. The static block flag starts true and reset keeps it true; Update does
 * nothing while it is set. stopCollision sets it and turns the hit pipe's colliders into triggers.
 */
using UnityEngine;

public class PipeFactory : MonoBehaviour {
    
    public RandomPipe[] allPipes;
    public Transform sensorTop;
    public Transform sensorTopLeft;
    public Transform sensorTopRight;
    public Transform sensorRealBottom;
    public Transform birdStartPosition;

    float startPosition;
    float distance;
    float position;
    int pipeIndex;
    int length;
    float holeSize;
        
    public float moveSpeed;
    float horizontalDistance;
    float birdPosX;
    Vector3 moveSpeedVec;

    Vector3 lastPosition = new Vector3();

    public static bool block = true;

    float secondForMove = 4f;

    public float timeForFullMove = 10f;

    public Scoring scoring;

    Vector3 newTubePos = new Vector3();

    RandomPipe targetPipe;
    Transform targetPipeTrans;
    Vector3 targetPipeLP;

    public float sizeX;
    public static float sizeY;

    public ScreenShower screenShower;

    bool pipePassed;
    
    void Start () {
        sizeX = Vector3.Distance(sensorTopRight.localPosition, sensorTopLeft.localPosition);
        // Stored in the static field before screenShower.setSizeY runs.
        sizeY = Vector3.Distance(sensorTop.localPosition, sensorRealBottom.localPosition);
        screenShower.setSizeY();
        GroundFactory.sizeX = sizeX;
        // Based on the first frame's deltaTime; nothing else reads the value.
        moveSpeed = sizeX / (timeForFullMove/Time.deltaTime);
        // Makes the speed non-negative, so moveSpeedVec always points left.
        moveSpeed = moveSpeed < 0 ? -moveSpeed : moveSpeed;
        moveSpeedVec = new Vector3(-moveSpeed, 0, 0);
    }

    public void reset() {
        block = true;
        scoring.reset();
        birdPosX = birdStartPosition.localPosition.x;

        horizontalDistance = Vector3.Distance(sensorTopLeft.localPosition, sensorTopRight.localPosition);
        // A quarter of the screen height; 4 units give a hole of 1.
        holeSize = Vector3.Distance(sensorRealBottom.localPosition, sensorTop.localPosition) * 0.25f;


        // The first pipe starts one full screen width beyond the right sensor.
        startPosition = (sensorTopRight.localPosition.x + horizontalDistance);

        // Pipes are recycled once they are 30% of a screen width past the left sensor.
        lastPosition.Set(sensorTopLeft.localPosition.x - horizontalDistance*0.3f,
                                            lastPosition.y, lastPosition.z);
        
        // Pipe spacing is the straight-line distance from the right sensor to the top sensor, not
        // a horizontal width.
        distance = Vector3.Distance(sensorTopRight.localPosition, sensorTop.localPosition);
        length = allPipes.Length;
        // Each pipe uses the position just set for the one before it, so pipe i sits at
        // startPosition + i*distance.
        for (int i = 0; i < allPipes.Length; i++) {
            if (i == 0) { //если он первый - его позиция стартовая осч
                position = startPosition;
            }
            else {
                position = allPipes[i-1].transform.localPosition.x + distance; // двигаем на дистанс от предыдущей позиции у target
            }
            targetPipe = allPipes[i];
            targetPipe.holeSize = holeSize;
            targetPipe.reset();//получаем новую рандомную дырку
            targetPipe.transform.localPosition = new Vector3(position, allPipes[i].transform.localPosition.y, allPipes[i].transform.localPosition.z); //задаем сами позицию
            // Undoes stopCollision, so the pipes block the bird again.
            targetPipe.botCollider.isTrigger = false;
            targetPipe.topCollider.isTrigger = false;
        }
    }

#region ignorable
    public void stopCollision(GameObject _pipe) {
        block = true;
        
        for (int i = 0; i < allPipes.Length; i++) {
            targetPipe = allPipes[i];
            
            
            // Matches the hit object by either half and stops at the first match; with no match no
            // collider changes.
            if (targetPipe.botPipe == _pipe.transform || targetPipe.topPipe == _pipe.transform) {
                targetPipe.botCollider.isTrigger = true;
                targetPipe.topCollider.isTrigger = true;
                break;
            }
        }
        targetPipe = null;
    }
#endregion
	void Update () {
        if (block)
            return;

        for (pipeIndex = 0; pipeIndex < length; pipeIndex++) {
            targetPipe = allPipes[pipeIndex];
            targetPipeTrans = targetPipe.transform;
            targetPipeLP = targetPipeTrans.localPosition;
            if (targetPipeLP.x < lastPosition.x) {
                // Pipe 0 wraps behind the last pipe in the array and the others behind their lower
                // neighbour; with distance 3 and the last pipe at x 5, pipe 0 goes to x 8.
                if (pipeIndex == 0) {
                    newTubePos.Set(allPipes[length-1].transform.localPosition.x + distance,
                                               targetPipeLP.y,
                                               targetPipeLP.z);
                    
                }
                else {
                    newTubePos.Set(allPipes[pipeIndex-1].transform.localPosition.x + distance,
                                                targetPipeLP.y,
                                                targetPipeLP.z);
                }
                targetPipeTrans.localPosition = newTubePos;

                // With checkedPipe false, the else branch gives the pipe a new hole on a later
                // frame once scoreActive is false.
                targetPipe.checkedPipe = false;
            }
            else if (!targetPipe.checkedPipe && !targetPipe.scoreActive) {
                targetPipe.changeHole();
            }
            // scoreActive drops to false here, so each pass scores at most once; changeHole turns
            // it back on.
            if (targetPipe.scoreActive && birdPosX > targetPipeLP.x) {
                Debug.Log("add score " + targetPipe);
                pipePassed = true;
                targetPipe.scoreActive = false;
            }
            // Moves in world space with a fixed 0.0017 factor, not moveSpeed; each frame closes
            // that fraction of the gap to lastPosition's x, and the pipe keeps its height.
            Vector3 pipePosition = targetPipeTrans.position;
            targetPipeTrans.position = Vector3.Lerp(pipePosition,
                                                    new Vector3(lastPosition.x, pipePosition.y, pipePosition.z),
                                                    Time.deltaTime*0.0017f);
        }
        // Adds at most one point per frame, however many pipes passed.
        if (pipePassed) {
            pipePassed = false;
            scoring.addOneScore();           
        }
	}
}
