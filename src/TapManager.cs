/*
 * Routes touch input for a round. A press on the tap area makes the bird flap. A press on the play
 * or rate collider sinks that button on finger down and acts on finger up. The first flap of a
 * round switches the bird from hovering to falling, unblocks pipe spawning and hides the tutorial
 * through ScreenShower. reset() restarts the round: it resets the angle, screen, pipe and ground
 * components and puts the bird back at the anchor without gravity.
 */
using UnityEngine;

public class TapManager : MonoBehaviour 
{

	public static bool block = false;

	public GameObject spaceCollider;
	public GameObject playButtonCollider;
	public GameObject rateButtonCollider;
	public UIAnchor playAnchor;
	public UIAnchor rateAnchor;
	public Rigidbody2D bird;
	/// <summary>
	/// The scene's gravity scale, read in Start before reset sets it to zero, and restored on the
	/// first flap.
	/// </summary>
	float gravityScale;
	public Transform anchorTransform;
	public Transform birdTransform;
	public Animatorv1 birdAnim;
	public float forceSpeed = 23.0f;
	GameObject targetButton;
	public bool fistPress = true;
	public ScreenShower screenShower;
	public PipeFactory pipeFactory;
	public AngleControl angleControl;
	public GroundFactory groundFactory;
	public AudioSource flap;

	void Start () 
	{
		gravityScale = bird.gravityScale;
		reset();
	}	

	void OnFingerUp(FingerUpEvent e)
	{
		if (targetButton == null) {
			return;
		}
		// A press that began on the tap area matches neither branch, so releasing it does nothing.
		if (targetButton == playButtonCollider) {
			Debug.Log("play");
			// Raises the button back by the 2 units it sank on press.
			playButtonCollider.transform.localPosition=new Vector3(playButtonCollider.transform.localPosition.x,playButtonCollider.transform.localPosition.y+2.0f,playButtonCollider.transform.localPosition.z);
			reset();
		} else if (targetButton == rateButtonCollider) {
			Debug.Log("rate");
			rateButtonCollider.transform.localPosition=new Vector3(rateButtonCollider.transform.localPosition.x,rateButtonCollider.transform.localPosition.y+2.0f,rateButtonCollider.transform.localPosition.z);
			// Opens the leaderboard when connected; otherwise the tap only starts sign-in.
			if (Ugs.Client.IsConnected) {
				Ugs.Game.ShowLeaderboard (Leaderboards.leaderBoardId.Trim ());
			} else {
				Ugs.Client.SignIn ();
			}
		}
	}

	void OnFingerDown(FingerDownEvent e)
	{
		// Cleared on every press so a stale target cannot act on release.
		targetButton = null;
		if (e.Selection==spaceCollider) {
			// Taps on the tap area are ignored while the static block flag is set.
			if(block)
			{
				return;
			}
			targetButton = spaceCollider;
			if(fistPress)
			{

				AdmobAd.Instance().HideBannerAd();
				birdAnim.frameRate = 24.0f;
				bird.gravityScale = gravityScale;
				jump();
				fistPress = false;
				PipeFactory.block = false;
				screenShower.hideTooltip();
			}
			else
			{
				jump();
			}
		} else if (e.Selection==playButtonCollider) {
			targetButton = playButtonCollider;
			// The anchor is turned off so it does not undo the 2-unit sink; reset turns it on
			// again.
			playAnchor.enabled = false;
			playButtonCollider.transform.localPosition=new Vector3(playButtonCollider.transform.localPosition.x,playButtonCollider.transform.localPosition.y-2.0f,playButtonCollider.transform.localPosition.z);
		} else if (e.Selection==rateButtonCollider) {
			targetButton = rateButtonCollider;
			rateAnchor.enabled = false;
			rateButtonCollider.transform.localPosition=new Vector3(rateButtonCollider.transform.localPosition.x,rateButtonCollider.transform.localPosition.y-2.0f,rateButtonCollider.transform.localPosition.z);
		}
	}

	void jump()
	{
		flap.Play ();
		birdAnim.resume ();
		// Velocity is zeroed before the force so every flap gives the same lift, however fast the
		// bird was falling.
		bird.velocity = new Vector2 (0.0f, 0.0f);
		AngleControl.jump = true;
		bird.AddForce (new Vector2 (0.0f, forceSpeed));
	}

	public void reset()
	{
		angleControl.reset ();
		screenShower.reset ();
		pipeFactory.reset ();
		groundFactory.reset ();
		block = true;
		birdAnim = angleControl.birdAnimator;
		birdAnim.frameRate = 14.0f;
		birdTransform.localRotation = Quaternion.Euler (Vector3.zero);
		birdTransform.localPosition = anchorTransform.localPosition;
		// The bird hovers without gravity until the first tap restores it.
		bird.gravityScale = 0.0f;
		fistPress = true;
		playAnchor.enabled = true;
		rateAnchor.enabled = true;
		block = false;
	}
	void Update()
	{
		// In Unity, the Android back key also reports as Escape.
		if (Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();		
		}
	}
}
