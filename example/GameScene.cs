/*
 * Builds the game's objects in the constructor, each AddComponent registering with Engine in call
 * order, then runs one frame so the enabled behaviours have started before any command. The host
 * then drives it through run: tap, play and rate send TapManager a finger-down and finger-up pair,
 * back holds Escape for one frame, and wait steps frames of 1/60 s. Every object hangs under root,
 * so positions and box sizes are given in a 480-high space that root's scale turns into world
 * units. status reads the state back as one line.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Does the engine's part that the scene did: builds the game's objects under a UI root scaled as
/// NGUI's root (a 320 x 480 screen, centre 0,0), wires the scripts' fields, runs frames and takes
/// the typed commands.
/// </summary>
public class GameScene {
    /// <summary>
    /// run returns this for any line it does not take, an empty one included.
    /// </summary>
    public const string commands = "commands: tap, play, rate, wait N, back";

    public Transform root;
    public ScreenShower screenShower;
    public PipeFactory pipeFactory;
    public GroundFactory groundFactory;
    public AngleControl angleControl;
    public Scoring scoring;
    public Cup cup;
    public TapManager tapManager;
    public Rigidbody2D bird;
    public GameObject tapArea;
    public GameObject playButton;
    public GameObject rateButton;
    /// <summary>
    /// Counts only the frames that wait actually ran; it is 1 once the constructor returns.
    /// </summary>
    public int frame;

    public GameScene() {
        // Must come before the first AddComponent: it empties Engine's behaviour, body and box
        // lists so an earlier scene's objects stop running, and it also releases held keys and
        // clears quitting.
        Engine.clear();
        root = new GameObject("UI Root").transform;
        // 2/480 maps local y 240 to world y 1. Velocity and gravity act in world units, so the
        // bird's 0.6 gravity scale, 5.886 world units/s², is about 1413 local units/s².
        root.localScale = new Vector3(2f / 480, 2f / 480, 2f / 480);
        // Added first, so they start and update in this order.
        screenShower = make("ScreenShower", 0, 0).AddComponent<ScreenShower>();
        pipeFactory = make("PipeFactory", 0, 0).AddComponent<PipeFactory>();
        groundFactory = make("GroundFactory", 0, 0).AddComponent<GroundFactory>();

        // Screen edges in root space: the top is y 240 and the sides are x ±160.
        Transform sensorTop = make("sensorTop", 0, 240).transform;
        Transform sensorTopLeft = make("sensorTopLeft", -160, 240).transform;
        Transform birdStart = make("birdStartPosition", -60, 20).transform;
        pipeFactory.sensorTop = sensorTop;
        pipeFactory.sensorTopLeft = sensorTopLeft;
        pipeFactory.sensorTopRight = make("sensorTopRight", 160, 240).transform;
        // -140 matches the top of the ground tiles' colliders built below.
        pipeFactory.sensorRealBottom = make("sensorRealBottom", 0, -140).transform;
        pipeFactory.birdStartPosition = birdStart;
        pipeFactory.screenShower = screenShower;

        GameObject birdObject = make("bird", -60, 20);
        bird = birdObject.AddComponent<Rigidbody2D>();
        bird.gravityScale = 0.6f;
        // overlaps scales size and offset by lossy scale, so this 30 x 24 box is 0.125 x 0.1 world
        // units.
        birdObject.AddComponent<BoxCollider2D>().size = new Vector2(30, 24);
        angleControl = birdObject.AddComponent<AngleControl>();
        angleControl.pipes = pipeFactory;
        angleControl.punch = sound("punch");
        angleControl.falling = sound("falling");
        angleControl.allBirds = new Animatorv1[3];
        for (int i = 0; i < 3; i++) {
            // Skins are children of the bird and move with it; skin 0 is also TapManager's
            // birdAnim.
            Animatorv1 skin = make("bird skin " + i, 0, 0, birdObject.transform).AddComponent<Animatorv1>();
            skin.texture = skin.gameObject.AddComponent<UITexture>();
            skin.frames = new Texture2D[] { blank(), blank(), blank() };
            angleControl.allBirds[i] = skin;
        }

        pipeFactory.allPipes = new RandomPipe[3];
        for (int i = 0; i < 3; i++) {
            RandomPipe pipe = make("pipe " + i, 0, 0).AddComponent<RandomPipe>();
            // The halves are children of the pipe, so moving the pipe moves their colliders and
            // the sensors below.
            pipe.topCollider = pipeHalf("pipe top " + i, pipe, 200);
            pipe.botCollider = pipeHalf("pipe bottom " + i, pipe, -200);
            pipe.topPipe = pipe.topCollider.transform;
            pipe.botPipe = pipe.botCollider.transform;
            pipe.topSensor = make("topSensor", 0, 240, pipe.transform).transform;
            pipe.botSensor = make("botSensor", 0, -140, pipe.transform).transform;
            pipe.centerSensor = make("centerSensor", 0, 50, pipe.transform).transform;
            pipeFactory.allPipes[i] = pipe;
        }

        // The tiles' positions are their left edges; each is anchored to the other's right side.
        float groundWidth = 352;
        groundFactory.allGrounds = new Transform[2];
        UIAnchor[] anchors = new UIAnchor[2];
        UIWidget[] widgets = new UIWidget[2];
        for (int i = 0; i < 2; i++) {
            // Tile 0's left edge is the screen's left edge at -160; tile 1 starts at 192, where
            // tile 0 ends.
            GameObject tile = make("ground " + i, -160 + groundWidth * i, -140);
            tile.tag = "Ground";
            BoxCollider2D box = tile.AddComponent<BoxCollider2D>();
            box.size = new Vector2(groundWidth, 100);
            // The centre sits at (176, -50) from the left edge and the height is 100, so the box
            // covers x from the edge to edge + 352 and y from -240, the screen's bottom, up to
            // -140, sensorRealBottom's height.
            box.offset = new Vector2(groundWidth / 2, -50);
            widgets[i] = tile.AddComponent<UIWidget>();
            anchors[i] = tile.AddComponent<UIAnchor>();
            // An enabled anchor sets its tile to the container's local position plus 352 on each
            // Update.
            anchors[i].offset = new Vector3(groundWidth, 0, 0);
            groundFactory.allGrounds[i] = tile.transform;
        }
        anchors[0].container = groundFactory.allGrounds[1];
        anchors[1].container = groundFactory.allGrounds[0];
        // Only tile 1 follows at first. With both enabled, anchor 0 would set tile 0 to tile 1 +
        // 352, then anchor 1 would set tile 1 to tile 0 + 352, moving tile 1 right by 704 every
        // frame.
        anchors[0].enabled = false;
        groundFactory.gr1Anchor = anchors[0];
        groundFactory.gr2Anchor = anchors[1];
        groundFactory.gr1Widget = widgets[0];
        groundFactory.gr2Widget = widgets[1];
        groundFactory.gr1Strech = groundFactory.allGrounds[0].gameObject.AddComponent<UIStretch>();
        groundFactory.topLeftSensor = sensorTopLeft;
        groundFactory.speed = 0.06f;

        screenShower.sensorTop = sensorTop;
        screenShower.whiteScreen = texture("white screen", 0, 0);
        screenShower.title = texture("title", 0, 120);
        screenShower.titleGO = screenShower.title.gameObject;
        screenShower.titleAnchor = screenShower.titleGO.AddComponent<UIAnchor>();
        screenShower.GetReady = texture("get ready", 0, 120);
        screenShower.tooltip = texture("tooltip", 0, 0);
        screenShower.tooltipStrech = screenShower.tooltip.gameObject.AddComponent<UIStretch>();
        screenShower.tooltipAnch = screenShower.tooltip.gameObject.AddComponent<UIAnchor>();
        screenShower.gameOver = texture("game over", 0, 120);
        screenShower.gameOverAnc = screenShower.gameOver.gameObject.AddComponent<UIAnchor>();
        screenShower.tableScore = texture("score panel", 0, 0);
        screenShower.cup = texture("cup", -60, 0);
        screenShower.leftScore = texture("left score", -60, 0);
        screenShower.rightScore = texture("right score", 60, 0);
        screenShower.NEW = make("NEW", 30, -5);

        scoring = make("Scoring", 0, 0).AddComponent<Scoring>();
        scoring.scoreGP = label("gameplay score", 0, 180);
        scoring.scoreGO = label("panel score", 60, 10);
        scoring.scoreGOBest = label("panel best", 60, -20);
        scoring.screenShower = screenShower;
        scoring.addScore = sound("score");
        // Added after the three factories, so Cup starts and updates after them each frame.
        cup = screenShower.cup.gameObject.AddComponent<Cup>();
        cup.cup = screenShower.cup;
        cup.cups = new Texture2D[] { blank(), blank(), blank(), blank() };
        scoring.cup = cup;
        pipeFactory.scoring = scoring;
        screenShower.scoring = scoring;
        screenShower.score = scoring.scoreGO.gameObject;
        screenShower.bestScore = scoring.scoreGOBest.gameObject;
        screenShower.gameplayScore = scoring.scoreGP.gameObject;
        screenShower.gameplayScoreAnch = screenShower.gameplayScore.AddComponent<UIAnchor>();

        tapArea = make("tap area", 0, 0);
        // These BoxColliders serve only as switches: press reads enabled to decide whether a tap
        // selects the object, and status prints it.
        screenShower.space = tapArea.AddComponent<BoxCollider>();
        screenShower.spaceCollider = screenShower.space;
        playButton = make("play", -60, -80);
        screenShower.play = playButton.AddComponent<UITexture>();
        screenShower.playBtn = playButton.AddComponent<BoxCollider>();
        rateButton = make("rate", 60, -80);
        screenShower.rate = rateButton.AddComponent<UITexture>();
        screenShower.rateBtn = rateButton.AddComponent<BoxCollider>();

        tapManager = make("TapManager", 0, 0).AddComponent<TapManager>();
        tapManager.spaceCollider = tapArea;
        tapManager.playButtonCollider = playButton;
        tapManager.rateButtonCollider = rateButton;
        tapManager.playAnchor = playButton.AddComponent<UIAnchor>();
        tapManager.rateAnchor = rateButton.AddComponent<UIAnchor>();
        tapManager.bird = bird;
        tapManager.birdTransform = birdObject.transform;
        tapManager.anchorTransform = birdStart;
        tapManager.birdAnim = angleControl.allBirds[0];
        tapManager.forceSpeed = 75;
        tapManager.screenShower = screenShower;
        tapManager.pipeFactory = pipeFactory;
        tapManager.angleControl = angleControl;
        tapManager.groundFactory = groundFactory;
        tapManager.flap = sound("flap");
        // The scene's first frame runs as it loads.
        wait(1);
    }

    /// <summary>
    /// With no parent given, the object goes under root, so root must be set before the first call.
    /// </summary>
    GameObject make(string name, float x, float y, Transform parent = null) {
        GameObject made = new GameObject(name);
        made.transform.parent = parent ?? root;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    UITexture texture(string name, float x, float y) {
        return make(name, x, y).AddComponent<UITexture>();
    }

    UILabel label(string name, float x, float y) {
        return make(name, x, y).AddComponent<UILabel>();
    }

    AudioSource sound(string name) {
        return make(name, 0, 0).AddComponent<AudioSource>();
    }

    static Texture2D blank() {
        return new Texture2D(1, 1);
    }

    /// <summary>
    /// A pipe half 52 wide and 400 high, reaching up (or down) from its position at the gap.
    /// </summary>
    BoxCollider2D pipeHalf(string name, RandomPipe pipe, float offsetY) {
        GameObject half = make(name, 0, 0, pipe.transform);
        half.tag = "Pipe";
        BoxCollider2D box = half.AddComponent<BoxCollider2D>();
        box.size = new Vector2(52, 400);
        // ±200 is half the height, so the near edge lies at the pipe's origin: +200 spans y 0..400
        // above it.
        box.offset = new Vector2(0, offsetY);
        return box;
    }

    /// <summary>
    /// Runs one command and gives the status line, or the list of commands for anything else.
    /// </summary>
    public string run(string command) {
        // RemoveEmptyEntries lets extra spaces pass; a blank line gives no words and so the
        // command list. Matching is case-sensitive, and wait needs exactly one whole number of 0
        // or more.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        string name = words.Length > 0 ? words[0] : "";
        if (name == "tap")
            press(tapArea, screenShower.space);
        else if (name == "play")
            press(playButton, screenShower.playBtn);
        else if (name == "rate")
            press(rateButton, screenShower.rateBtn);
        else if (name == "wait" && words.Length == 2 && int.TryParse(words[1], out frames) && frames >= 0)
            wait(frames);
        else if (name == "back") {
            // Escape is held for exactly one frame, so GetKey sees it only in that frame's
            // Updates.
            Input.held.Add(KeyCode.Escape);
            wait(1);
            Input.held.Remove(KeyCode.Escape);
        }
        else
            return commands;
        return status();
    }

    /// <summary>
    /// Finger down, then up, on an object that is selected only while its collider is enabled.
    /// </summary>
    void press(GameObject target, BoxCollider collider) {
        // A disabled collider sends both events with Selection null. No frame runs between or
        // after them, so frame is unchanged.
        GameObject selection = collider.enabled ? target : null;
        tapManager.gameObject.SendMessage("OnFingerDown", new FingerDownEvent { Selection = selection });
        tapManager.gameObject.SendMessage("OnFingerUp", new FingerUpEvent { Selection = selection });
    }

    public void wait(int frames) {
        // wait 60 advances one simulated second; the loop stops as soon as Application.Quit sets
        // quitting.
        for (int i = 0; i < frames && !Application.quitting; i++) {
            Engine.frame(1f / 60);
            frame++;
        }
    }

    /// <summary>
    /// The nearest pipe whose centre is still ahead of the bird.
    /// </summary>
    public RandomPipe nextPipe() {
        RandomPipe next = null;
        foreach (RandomPipe pipe in pipeFactory.allPipes) {
            float x = pipe.transform.localPosition.x;
            // Pipes and bird are both children of root, so their local x values compare directly.
            // The test is strict: with pipes at -100, 40 and 200 and the bird at -60, the result
            // is 40; with none ahead it is null.
            if (x > bird.transform.localPosition.x && (next == null || x < next.transform.localPosition.x))
                next = pipe;
        }
        return next;
    }

    public string status() {
        // For a turn about z alone, 2·atan2(z, w) is the angle: Euler(0, 0, 30) gives z = sin 15°
        // and w = cos 15°, so the result is 30.
        Quaternion tilt = bird.transform.localRotation;
        RandomPipe pipe = nextPipe();
        return string.Format(CultureInfo.InvariantCulture,
            "frame={0} score={1} best={2} bird={3:F1} vy={4:F2} tilt={5:F0} pipe={6} ground={7:F0},{8:F0} " +
            "title={9:F2} ready={10:F2} gameover={11:F2} panel={12:F2} new={13} cup={14} banner={15} tap={16} play={17} rate={18}",
            frame, scoring.scoreGP.text, scoring.scoreGOBest.text, bird.transform.localPosition.y, bird.velocity.y,
            2 * Math.Atan2(tilt.z, tilt.w) * 180 / Math.PI,
            pipe == null ? "none" : string.Format(CultureInfo.InvariantCulture, "{0:F0},{1:F0}", pipe.transform.localPosition.x, pipe.holePosition),
            groundFactory.allGrounds[0].localPosition.x, groundFactory.allGrounds[1].localPosition.x,
            alpha(screenShower.title), alpha(screenShower.GetReady), alpha(screenShower.gameOver), alpha(screenShower.tableScore),
            screenShower.NEW.activeSelf ? "yes" : "no", cup.cupState, AdmobAd.Instance().banner,
            onOff(screenShower.space), onOff(screenShower.playBtn), onOff(screenShower.rateBtn));
    }

    /// <summary>
    /// The alpha as it is drawn, within 0..1.
    /// </summary>
    static float alpha(UIWidget widget) {
        // A stored alpha of 1.3 prints as 1.00, and -0.2 as 0.00.
        return Math.Clamp(widget.color.a, 0, 1);
    }

    static string onOff(BoxCollider collider) {
        return collider.enabled ? "on" : "off";
    }
}
