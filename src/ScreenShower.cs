/*
 * Runs the game's screen transitions by stepping UI texture alphas by hand in Update and by
 * starting iTween moves and scales. reset() puts every overlay back to its state before a round
 * and picks the intro path. On the first run the title slides from the top sensor down to its
 * scene position, and the tooltip then bounces in. On later runs the tooltip bounces in at once
 * behind the GetReady texture. At the end of a round, other code raises showWhite, which flashes
 * white, fades the flash out and then fades in the game-over texture. Raising showPanelScore fades
 * in the score panel and then enables the play and rate buttons.
 */
using UnityEngine;
using System.Collections;

public class ScreenShower : MonoBehaviour
{
	public UITexture gameOver;
	public UIAnchor gameOverAnc;
	Vector3 gameOverPos;
	Vector3 gameOverPosSt;
	public UITexture tableScore;
	public UITexture cup;
	public UITexture leftScore;
	public UITexture rightScore;
	public UITexture play;
	public UITexture rate;
	public UIAnchor titleAnchor;
	public UITexture title;
	public GameObject titleGO;
	Vector3 topPositionTitle;
	Vector3 botPositionTitle;
	Vector3 botPositionGameplayScore;
	public UITexture tooltip;
	public UIStretch tooltipStrech;
	public GameObject score;
	public GameObject bestScore;
	public UIAnchor tooltipAnch;
	public GameObject NEW;
	public GameObject gameplayScore;
	public UIAnchor gameplayScoreAnch;
	public UITexture GetReady;
	public UITexture whiteScreen;
	public BoxCollider space;
	public BoxCollider playBtn;
	public BoxCollider rateBtn;
	/// <summary>
	/// Each fade has a start value (suffix _s) that reset restores, and a running alpha that Update
	/// steps.
	/// </summary>
	float startAlphaGameOver_s = 0.0f;
	float startAlphaGameOver = 0.0f;
	float startAlphaPS_s = 0.0f;
	float startAlphaPS = 0.0f;
	float startAlphaWS_s = 0.0f;
	float startAlphaWS = 0.0f;
	float startAlphaT_s = 1.0f;
	float startAlphaT = 1.0f;
	Color gameOverColor = new Color(1.0f,1.0f,1.0f,1.0f);
	Color panelColor = new Color(1.0f,1.0f,1.0f,1.0f);
	Color tutorialColor = new Color(1.0f,1.0f,1.0f,1.0f);
	Color whiteColor = new Color(1.0f,1.0f,1.0f,1.0f);
	/// <summary>
	/// Fade lengths in seconds; reset divides the frame delta by each one to get the alpha step per
	/// frame.
	/// </summary>
	float gameOverTimeShowing = 0.4f;
	float panelScoreTimeShowing = 0.4f;
	float tutorialTimeShowing = 0.3f;
	float whiteTimeShowing = 0.09f;

	public bool showGameOver = false;
	/// <summary>
	/// Static, so other code can start the panel fade without a reference; the next Update begins
	/// stepping it.
	/// </summary>
	public static bool showPanelScore = true;
	/// <summary>
	/// Fixed once in reset from that frame's Time.deltaTime, so each fade is counted in frames: at
	/// 60 fps a 0.4 s fade steps 0.0167/0.4 ≈ 0.042 and ends in about 24 frames.
	/// </summary>
	float stepGO;
	float stepPS;
	float stepT;
	float stepWS;

	Vector2 offsetTopTitle = new Vector2(0.0f,0.0f);
	Vector2 offsetBotTitle = new Vector2(0.0f,-0.15f);

	//ITween fields
	Hashtable directTitle = new Hashtable();
	Hashtable tooltipScaleTo = new Hashtable();
	Hashtable gameOverDirectTo1 = new Hashtable();
	Hashtable gameOverDirectTo2 = new Hashtable();
	Transform gameOverTransform;
	/// <summary>
	/// Delay after reset before startEffects runs; Update counts effectDelay down from this value
	/// and then restores it.
	/// </summary>
	float effectDelay_s = 0.3f;
	float effectDelay;
	float titleMoveTime = 0.5f;

	public Scoring scoring;
	bool hideTutorial = false;
	public static bool showWhite = false;
	bool hideWhite = false;
	public static bool whiteShowed = false;
	bool firstStart;
	bool effectStart;

	public Transform sensorTop;

	Vector3 tooltipScaleToVec;
	Vector3 tooltipScaleFromVec;

	public float sizeY;
	public BoxCollider spaceCollider;

	bool gameOverMoveDown = true;
	/// <summary>
	/// Read once by Update during the game-over fade to start the slide back to gameOverPos, then
	/// cleared.
	/// </summary>
	public static bool startGameOverMove;

	void Start () 
	{
		effectDelay = effectDelay_s;
		botPositionTitle = titleGO.transform.position;
		topPositionTitle = sensorTop.localPosition;
		botPositionGameplayScore = gameplayScore.transform.position;
		// The anchors and the stretch are turned off so they do not override the positions and
		// scales set here and by the tweens.
		gameplayScoreAnch.enabled = false;
		gameOverPosSt = new Vector3 (gameOverPos.x,gameOverPos.y - sizeY,gameOverPos.z);
		gameOverAnc.enabled = false;
		tooltipStrech.enabled = false;
		gameOverTransform = gameOver.transform;

		// The tooltip's scene scale is the target of the bounce-in tween, so it is read here
		// before reset shrinks the tooltip to zero.
		tooltipScaleToVec = tooltip.transform.localScale;
		tooltipScaleFromVec = new Vector3(tooltipScaleToVec.x*0.7f, tooltipScaleToVec.y*0.7f, 1.0f);

		// Read before setHashtables, because the game-over slide targets this resting position.
		gameOverPos = gameOver.gameObject.transform.localPosition;

		setHashtables ();
		firstStart = true;

	}

	public void reset()
	{
		sizeY = PipeFactory.sizeY;
		gameOver.gameObject.transform.localPosition = gameOverPosSt;
		whiteShowed = false;
		hideTutorial = false;
		tooltipAnch.enabled = true;
		// Steps come from the current frame's delta; alphas start with the game over, panel and
		// white layers hidden and the tutorial visible.
		stepGO = Time.deltaTime/gameOverTimeShowing;
		startAlphaGameOver = startAlphaGameOver_s;
		stepPS = Time.deltaTime/panelScoreTimeShowing;
		startAlphaPS = startAlphaPS_s;
		stepT = Time.deltaTime/tutorialTimeShowing;
		startAlphaT = startAlphaT_s;
		stepWS = Time.deltaTime/whiteTimeShowing;
		startAlphaWS = startAlphaWS_s;
		gameOverColor.a = 0.0f;
		panelColor.a = 0.0f;
		tutorialColor.a = 1.0f;
		whiteColor.a = 0.0f;
		gameplayScore.SetActive(true);
		gameplayScore.transform.position = sensorTop.position;	
		whiteScreen.color = whiteColor;
		tooltip.color = tutorialColor;
		// On the first run the title waits at the top sensor for startEffects to slide it down,
		// and GetReady gets the hidden white colour. Later runs drop the title, show GetReady and
		// start the tooltip bounce at once.
		if(firstStart)
		{
			AdmobAd.Instance().HideBannerAd();
			title.color = tutorialColor;
			GetReady.color = whiteColor;
			titleAnchor.enabled = false;
			title.transform.localPosition = topPositionTitle;
		}
		else
		{
			AdmobAd.Instance().ShowBannerAd();
			tooltipScaleUp();
			titleGO.SetActive(false);
			GetReady.color = tutorialColor;
		}
		gameOver.color = gameOverColor;
		NEW.SetActive (false);
		changeButtons(false);
		applyColor();
		showGameOver = false;
		showPanelScore = false;
		effectStart = true;
		// The tap area stays off until tooltipScaleComplete, so the first tap cannot land while
		// the tooltip is still growing.
		spaceCollider.enabled = false;
		// Collapsed to zero; the scale tween grows it to the scale read in Start.
		tooltip.gameObject.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
	}

	public void showNEW()
	{
		NEW.SetActive (true);
	}

	void setHashtables()
	{
		tooltipScaleTo.Add("scale",tooltipScaleToVec);
		tooltipScaleTo.Add("time",0.6f);
		tooltipScaleTo.Add("onComplete","tooltipScaleComplete");
		tooltipScaleTo.Add("onCompleteTarget", this.gameObject);
		tooltipScaleTo.Add("easetype",iTween.EaseType.easeOutBounce);

		gameOverDirectTo1.Add("position",gameOverPos);
		gameOverDirectTo1.Add("time",0.5f);
		gameOverDirectTo1.Add("islocal",true);
	}

	void startEffects()
	{
		// Acts only on the first run; when the title tween completes it calls completeTitleMove,
		// which starts the tooltip bounce.
		if(firstStart)
		{
			Debug.Log("TWEEN START");
			directTitle.Add("position",botPositionTitle);
			directTitle.Add("speed",1.0f);
			directTitle.Add("onComplete","completeTitleMove");
			directTitle.Add("onCompleteTarget", this.gameObject);
			directTitle.Add("looptype",iTween.LoopType.none);
			iTween.MoveTo(titleGO,directTitle);
		
		}
	}

	void tooltipScaleComplete()
	{
		spaceCollider.enabled = true; 

	}

	void tooltipScaleUp()
	{
		iTween.ScaleTo(tooltip.gameObject,tooltipScaleTo);
	}

	public void completeTitleMove()
	{
		tooltipScaleUp();
		Debug.Log("TWEEN COMPLETE");
	}

	/// <summary>
	/// true switches to the end-of-round state (play and rate take input, the tap area stops,
	/// scores show); false does the reverse.
	/// </summary>
	void changeButtons(bool _lose)
	{
		if(_lose)
		{
			playBtn.enabled = true;
			rateBtn.enabled = true;
			space.enabled = false;
			score.SetActive(true);

			bestScore.SetActive(true);
		}
		else
		{
			score.SetActive(false);
			bestScore.SetActive(false);
			playBtn.enabled = false;
			rateBtn.enabled = false;
			space.enabled = true;
		}
	}

	public void showWhiteScreen()
	{
	}

	void applyColor()
	{
		tableScore.color = panelColor;
		cup.color = panelColor;
		leftScore.color = panelColor;
		rightScore.color = panelColor;
		play.color = panelColor;
		rate.color = panelColor;
	}

	/// <summary>
	/// Called when the panel fade reaches full alpha.
	/// </summary>
	void showingCompletePS()
	{
		changeButtons(true);
		scoring.showBestScore();
	}
	void showingCompleteGO()
	{
		
	}
	void showScoreTable()
	{
		showPanelScore = true;
	}

	/// <summary>
	/// Called on the first tap: it releases the tooltip anchor, starts the tutorial fade in Update
	/// and slides the in-play score from the top sensor to its scene position over one second.
	/// </summary>
	public void hideTooltip()
	{
		tooltipAnch.enabled = false;
		hideTutorial = true;
		iTween.MoveTo(gameplayScore,botPositionGameplayScore,1.0f);
	}

	public void setSizeY()
	{
		sizeY = PipeFactory.sizeY;
		// Places the game-over texture 20% of PipeFactory.sizeY above its resting position, so the
		// slide tween moves it down; for example, sizeY 10 starts it 2 local units higher.
		gameOverPosSt.Set (gameOverPos.x, gameOverPos.y+sizeY*0.2f, gameOverPos.z);
		gameOverTransform.localPosition = gameOverPosSt;
		}

	void Update () 
	{
		// Counts effectDelay down once per reset, then starts the intro effects.
		if (effectStart) {
			effectDelay-=Time.deltaTime;
			if (effectDelay <= 0.0f) {
				effectStart = false;
				effectDelay = effectDelay_s;
				startEffects();
			}		
		}



		// White flash: it rises to 0.8 alpha, then falls at 0.45 of the rise speed. At 60 fps that
		// is roughly 5 frames up and 10 down. When the alpha reaches 0, the game-over fade begins.
		if (showWhite) {
			startAlphaWS += stepWS;
			whiteColor.a = startAlphaWS;
			whiteScreen.color = whiteColor;
			if (startAlphaWS >= 0.8f) {
				showWhite = false;
				hideWhite = true;
				}
		}
		if (hideWhite) {
			startAlphaWS -= stepWS*0.45f;
			whiteColor.a = startAlphaWS;
			whiteScreen.color = whiteColor;
			if(startAlphaWS <= 0.0f)
			{
				showWhite=false;
					hideWhite=false;
					showGameOver = true;
			
    	  	}
		}
		if (showGameOver) {

			if (startGameOverMove) {
				iTween.MoveTo (gameOver.gameObject, gameOverDirectTo1);
				startGameOverMove = false;
			}

			startAlphaGameOver += stepGO;
			gameOverColor.a = startAlphaGameOver;
			gameOver.color = gameOverColor;

			// At full alpha the fade stops and the in-play score is hidden.
			if (startAlphaGameOver >= 1.0f) {
				showGameOver = false;
				showingCompleteGO ();
				gameplayScore.SetActive(false);
			}
		}
		if (showPanelScore) {
			startAlphaPS += stepPS;
			panelColor.a = startAlphaPS;
			applyColor();
			if (startAlphaPS >= 1.0f) {
				showPanelScore = false;
				showingCompletePS ();
			}
		}

		// Fades the tooltip together with the title on the first run, or with GetReady later. Once
		// the alpha reaches 0, firstStart turns false, which sends later resets down the GetReady
		// path.
		if (hideTutorial) {
			startAlphaT -= stepT;
			tutorialColor.a = startAlphaT;
			tooltip.color = tutorialColor;
			if(firstStart)
			{
				title.color = tutorialColor;
			}
			else
			{
				GetReady.color = tutorialColor;
			}
			if (startAlphaT <= 0.0f) {
				firstStart = false;
			}
		
		}
	}
}
