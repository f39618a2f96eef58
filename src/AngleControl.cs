/*
 * Drives the bird: it caps the falling speed, tilts the bird up after a jump and nose-down while
 * falling, and ends the run when it touches a "Pipe" or "Ground" object. Each frame Update runs
 * checkVelocity and then checkAngle. The static jump flag turns the upward tilt on, and checkAngle
 * clears it. On a hit, stopGame sets the static block flags of GroundFactory, TapManager and
 * PipeFactory and the ScreenShower flags for the game-over screens. reset picks a random bird
 * animator and restores rotation, velocity and physics.
 */
using UnityEngine;

public class AngleControl : MonoBehaviour {
    
    public Animatorv1[] allBirds;
    public Animatorv1 birdAnimator;
    
    public float maxYSpeed = 1.1f;
    public float maxRotation = 45f;
    public float minRotation = -90f;
    public float rotationSpeedU = 0.05f;
    public float rotationSpeedD = 0.0055f;
    /// <summary>
    /// Nothing in this class sets it true; checkAngle clears it once the upward tilt finishes, and
    /// stopGame clears it on a hit.
    /// </summary>
    public static bool jump = false;

    float maxEuler;
    float minEuler;
    /// <summary>
    /// Lerp factors that grow by rotationSpeedU or rotationSpeedD each frame, starting from the
    /// current rotation, so the turn speeds up; with rotationSpeedU 0.05 the factor reaches 1 after
    /// 20 frames and the jump tilt ends.
    /// </summary>
    float upRotateProgress;
    float downRotateProgress;
    bool fall = false;
    
    
    public Vector3 birdMaxRotation;
    public Vector3 birdMinRotation;

    public PipeFactory pipes;
    float speedForDownRotate;
    string collisionTagEnter = string.Empty;
    public bool collisionOn = true;
    public float mnogSpeedDownRotate = 0.01f;

    public AudioSource punch;
    public AudioSource falling;

    int targetAnimatorIndex;

    void Start () {
        birdMaxRotation = new Vector3(0,0,maxRotation);
        birdMinRotation = new Vector3(0,0,minRotation);
        // With the defaults this is -1.1 * 0.01 = -0.011, so even a slight downward velocity
        // starts the nose-down tilt.
        speedForDownRotate = -maxYSpeed * mnogSpeedDownRotate; //если меньше этой x, то вниз
        maxEuler = Quaternion.Euler(0, 0, -90).z;
        minEuler = Quaternion.Euler(0, 0, 90).z;
	}

    public void reset() {
        selectNewBird();
        transform.localRotation = Quaternion.Euler(new Vector3(transform.localRotation.x, transform.localRotation.y, 0));
        jump = false;
        fall = false;
        upRotateProgress = 0;
        downRotateProgress = 0;
        rigidbody2D.velocity = new Vector2(0,0);
        // Undoes the kinematic state set on ground contact, so gravity acts on the new run.
        rigidbody2D.isKinematic = false;
        birdAnimator.reset();
    }

    public void selectNewBird() {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
        // come out; an empty allBirds throws on the next line.
        targetAnimatorIndex = Random.Range(0, allBirds.Length);
        birdAnimator = allBirds[targetAnimatorIndex];
        // Every bird is paused and disabled first; only the chosen one is then enabled and
        // resumed, so exactly one animates.
        for (int i = 0; i < allBirds.Length; i++) {
            allBirds[i].setPause();
            allBirds[i].enabled = false;
        }
        birdAnimator.enabled = true;
        birdAnimator.resume();
    }

    void checkVelocity() {
        // Only downward speed is capped, and the x velocity is zeroed with it; with maxYSpeed 1.1
        // a y velocity of -2 becomes -1.1.
        if (-maxYSpeed > rigidbody2D.velocity.y) {
            rigidbody2D.velocity = new Vector2(0,-maxYSpeed);
        }
    }
    
    public void OnCollisionEnter2D (Collision2D collision) {
        if (!collisionOn)
            return;
        
        collisionTagEnter = collision.gameObject.tag;
        Debug.Log(collision.gameObject.name);
        
        // The body stays non-kinematic here; a later ground contact runs the second branch as
        // well.
        if (collisionTagEnter == "Pipe") {
            AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.Universal_Banner_320x50, AdmobAd.AdLayout.Top_Centered, false);
            falling.Play();
            stopGame(collision);
            
        }
        if (collisionTagEnter == "Ground") {
            AdmobAd.Instance().ShowBannerAd();
            falling.volume = 0.5f;
            rigidbody2D.isKinematic = true;
            stopGame(collision);
            ScreenShower.showPanelScore = true;
        }
    }

    void stopGame(Collision2D collision) {
        // GroundFactory.block is set just below, so the punch sound and game-over move play only
        // for the first hit; after a pipe hit, the ground contact skips them.
        if (!GroundFactory.block) {
            punch.Play();
            ScreenShower.startGameOverMove = true;
        }
        GroundFactory.block = true;
        TapManager.block = true;
        PipeFactory.block = true;
        jump = false;
        fall = true;
        rigidbody2D.velocity = new Vector2(0,0);
        pipes.stopCollision(collision.gameObject);

        // The first stop shows the white flash; a later stop, such as the ground after a pipe,
        // shows the score panel.
        if (ScreenShower.whiteShowed) {
            ScreenShower.showPanelScore = true;
        }
        else {
            ScreenShower.showWhite = true;
            ScreenShower.whiteShowed = true;
        }
    }

    /// <summary>
    /// The three states are exclusive and checked in order: jump beats fall. A jump resets
    /// downRotateProgress, so the next fall starts its tilt from zero.
    /// </summary>
    void checkAngle() {
        Quaternion rot = transform.localRotation;
        if (jump) {
            upRotateProgress += rotationSpeedU;
            rot = Quaternion.Lerp(rot, Quaternion.Euler(birdMaxRotation),upRotateProgress);
            if (upRotateProgress >= 1) {
                jump = false;
                upRotateProgress = 0;
            }
            downRotateProgress = 0;
            fall = false;
        }
        else if (fall) {
            // The flapping stays paused until selectNewBird resumes a bird.
            birdAnimator.setPause();
            downRotateProgress += rotationSpeedD;
            rot = Quaternion.Lerp(rot, Quaternion.Euler(birdMinRotation),downRotateProgress);
        }
        else if (rigidbody2D.velocity.y < speedForDownRotate) {
            fall = true;
        }
        
        
        
        transform.localRotation = rot;
    }

    void Update () {
        checkVelocity();
        checkAngle();
	}
}
