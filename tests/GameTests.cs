/*
 * Drives a GameScene through text commands ("tap", "wait N", "back", "play", "rate", "jump") and
 * checks both the status string the scene reports and the state of its components, from the title
 * intro through flying, scoring, crashing and the game-over panel. The constructor gives every
 * test its own prefs file and a disconnected sign-in, then newRun resets the scripts' static flags
 * and builds a scene. Tests advance time only through "wait", so every position and count asserted
 * is reached after a known number of frames.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the scene as the start does and plays it with the start's commands.
/// </summary>
public class GameTests {
    GameScene scene;

    public GameTests() {
        // A fresh file per test keeps a best score or cup saved by one test from showing up in
        // another; xUnit builds a new instance of this class for each test.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        // Starting disconnected lets the rate test see that the first "rate" on the game-over
        // screen is what signs in.
        Ugs.Client.IsConnected = false;
        newRun();
    }

    /// <summary>
    /// A new run of the start: the scripts' static state as a fresh program has it.
    /// </summary>
    void newRun() {
        // Pipes start blocked; the tap test checks that the first tap of a round clears this.
        PipeFactory.block = true;
        GroundFactory.block = false;
        TapManager.block = false;
        AngleControl.jump = false;
        ScreenShower.showPanelScore = true;
        ScreenShower.showWhite = false;
        ScreenShower.whiteShowed = false;
        ScreenShower.startGameOverMove = false;
        // Only the scene is replaced here, not the prefs path, so a second call within one test
        // sees what the first run saved.
        scene = new GameScene();
    }

    float birdY { get { return scene.bird.transform.localPosition.y; } }

    /// <summary>
    /// The leading space keeps a key from matching the tail of a longer one: on("lay") does not
    /// match "play=on".
    /// </summary>
    bool on(string key) {
        return scene.status().Contains(" " + key + "=on");
    }

    /// <summary>
    /// Steps one frame at a time and stops as soon as the key is on; the assert afterwards turns a
    /// timeout into a failure with a message.
    /// </summary>
    void waitFor(string key, int frames) {
        for (int i = 0; i < frames && !on(key); i++)
            scene.run("wait 1");
        Assert.True(on(key), key + " is not on after " + frames + " frames");
    }

    /// <summary>
    /// Flaps whenever the bird falls below the gap of the pipe it has not yet cleared, raised by
    /// "above", until the score is reached or the bird hits something.
    /// </summary>
    void fly(int points, float above) {
        // Stops after 600 frames, once the score is reached, or once TapManager.block is set,
        // which the hit test shows happens on a crash.
        for (int i = 0; i < 600 && scene.scoring.scoreNow < points && !TapManager.block; i++) {
            RandomPipe next = null;
            foreach (RandomPipe pipe in scene.pipeFactory.allPipes) {
                float x = pipe.transform.localPosition.x;
                // The next pipe is the one with the smallest x still above -105, i.e. 45 past the
                // bird's x of -60 used in the ground test.
                if (x > -60 - 45 && (next == null || x < next.transform.localPosition.x))
                    next = pipe;
            }
            // Taps only while the bird is not rising, so it never stacks flaps; with holePosition
            // 50 and above -20 it flaps whenever birdY drops below 30.
            if (birdY < next.holePosition + above && scene.bird.velocity.y <= 0)
                scene.run("tap");
            scene.run("wait 1");
        }
    }

    [Fact]
    public void titleIntroTurnsTheTapAreaOnOnlyAfterTheTooltipScalesIn() {
        Transform title = scene.screenShower.titleGO.transform;
        Transform tooltip = scene.screenShower.tooltip.transform;
        // The title starts at full scale and y 240; a tap during the intro only sets fistPress and
        // does not flap.
        Assert.Contains("title=1.00", scene.status());
        Assert.Contains("banner=hidden", scene.status());
        Assert.Equal(240, title.localPosition.y);
        scene.run("tap");
        Assert.True(scene.tapManager.fistPress);
        Assert.Equal(0, scene.tapManager.flap.played);

        scene.run("wait 25");
        // After 25 frames the title is partway down to 120 while the tooltip has not started
        // scaling.
        Assert.InRange(title.localPosition.y, 121, 239);
        Assert.Equal(0, tooltip.localScale.x);
        for (int i = 0; i < 120 && !on("tap"); i++) {
            Assert.True(tooltip.localScale.x < 1);
            scene.run("wait 1");
        }
        Assert.True(on("tap"));
        Assert.Equal(120, title.localPosition.y, 3);
        Assert.Equal(1, tooltip.localScale.x);
    }

    [Fact]
    public void tapStartsTheRoundFlapsUpAndTheBirdFallsNoseDownWithoutTaps() {
        waitFor("tap", 200);
        scene.run("tap");
        Assert.False(scene.tapManager.fistPress);
        Assert.False(PipeFactory.block);
        Assert.Equal(1, scene.tapManager.flap.played);
        // A flap sets the vertical velocity to 75 * 0.02 = 1.5 rather than adding to it, as the
        // second tap below shows.
        Assert.Equal(75 * 0.02f, scene.bird.velocity.y, 4);

        scene.run("wait 10");
        Assert.True(birdY > 40);
        // A positive quaternion z is a nose-up tilt; the later check for a negative z is the
        // nose-down dive.
        Assert.True(scene.bird.transform.localRotation.z > 0.1f);
        Assert.True(scene.screenShower.tooltip.color.a < 1);
        Assert.True(scene.screenShower.title.color.a < 1);

        float top = birdY;
        for (int i = 0; i < 40; i++) {
            scene.run("wait 1");
            // During the fall the speed never goes past maxYSpeed downwards.
            Assert.True(scene.bird.velocity.y >= -scene.angleControl.maxYSpeed);
        }
        Assert.True(birdY < top);
        Assert.True(scene.bird.transform.localRotation.z < 0);

        scene.run("tap");
        Assert.Equal(2, scene.tapManager.flap.played);
        Assert.Equal(75 * 0.02f, scene.bird.velocity.y, 4);
    }

    [Fact]
    public void onlyThePickedSkinAnimatesLoopingItsFramesAndPausesWhileDiving() {
        Animatorv1 picked = scene.angleControl.birdAnimator;
        Assert.Same(picked, Array.Find(scene.angleControl.allBirds, skin => skin.enabled));
        Assert.Single(scene.angleControl.allBirds, skin => skin.enabled);
        // Snapshot of every skin's texture, so the loop can check that skins other than the picked
        // one never change frame.
        Texture[] others = Array.ConvertAll(scene.angleControl.allBirds, skin => skin.texture.mainTexture);

        // 14 frames a second, each held a whole number of 1/60 s frames.
        Assert.InRange(wingBeats(picked, 60), 11, 14);
        for (int i = 0; i < others.Length; i++) {
            if (scene.angleControl.allBirds[i] != picked)
                Assert.Same(others[i], scene.angleControl.allBirds[i].texture.mainTexture);
        }

        waitFor("tap", 200);
        scene.run("tap");
        scene.run("wait 25");
        // After 25 frames without a tap the bird is diving and its frames stop; the next tap
        // restarts them.
        Assert.Equal(0, wingBeats(picked, 10));
        scene.run("tap");
        Assert.True(wingBeats(picked, 10) > 0);
    }

    /// <summary>
    /// Counts the skin's frame changes over some frames; each goes to the next frame, looping.
    /// </summary>
    int wingBeats(Animatorv1 skin, int frames) {
        int changes = 0;
        for (int i = 0; i < frames; i++) {
            Texture shown = skin.texture.mainTexture;
            scene.run("wait 1");
            if (skin.texture.mainTexture != shown) {
                changes++;
                // Frames wrap around: with three frames, the one after index 2 is index 0.
                int next = (Array.IndexOf(skin.frames, shown) + 1) % skin.frames.Length;
                Assert.Same(skin.frames[next], skin.texture.mainTexture);
            }
        }
        return changes;
    }

    [Fact]
    public void backQuits() {
        scene.run("back");
        Assert.True(Application.quitting);
        // After quitting, "wait" no longer advances the frame counter and any other command
        // returns the command list.
        int frame = scene.frame;
        scene.run("wait 5");
        Assert.Equal(frame, scene.frame);
        Assert.Equal(GameScene.commands, scene.run("jump"));
    }

    [Fact]
    public void pipesScrollAndRecycleOneSpacingBehindTheirNeighbourWithANewGap() {
        RandomPipe[] pipes = scene.pipeFactory.allPipes;
        // Collisions are off so a crash cannot end the round while the pipes are being watched.
        scene.angleControl.collisionOn = false;
        waitFor("tap", 200);
        scene.run("wait 30");
        // Until the first tap the pipes stay at their start position of 480.
        Assert.Equal(480, pipes[0].transform.localPosition.x);
        scene.run("tap");
        scene.run("wait 1");
        Assert.True(pipes[0].transform.localPosition.x < 480);

        // Pipe 0 goes behind the last pipe, pipe 1 behind pipe 0.
        foreach (int recycled in new int[] { 0, 1 }) {
            RandomPipe neighbour = pipes[recycled == 0 ? 2 : 0];
            float gap = pipes[recycled].holePosition;
            float x = pipes[recycled].transform.localPosition.x;
            // The loop ends on the first frame a pipe's x grows, i.e. when it has been moved back
            // behind the others; x then holds its last position before the jump.
            for (int i = 0; i < 600 && pipes[recycled].transform.localPosition.x <= x; i++) {
                x = pipes[recycled].transform.localPosition.x;
                scene.run("wait 1");
            }
            Assert.True(x < -256);
            scene.run("wait 1");
            // Within one frame's move: a neighbour earlier in the loop has already moved.
            Assert.InRange(pipes[recycled].transform.localPosition.x - neighbour.transform.localPosition.x, 158, 161);
            Assert.NotEqual(gap, pipes[recycled].holePosition);
            float range = pipes[recycled].availablePos;
            // The new gap lies within availablePos of 50 on either side.
            Assert.InRange(pipes[recycled].holePosition, 50 - range, 50 + range);
        }
    }

    [Fact]
    public void groundTilesScrollAndHandOverSoGroundIsAlwaysUnderTheBird() {
        Transform[] tiles = scene.groundFactory.allGrounds;
        scene.angleControl.collisionOn = false;
        waitFor("tap", 200);
        scene.run("tap");
        int handovers = 0;
        bool firstMoves = true;
        for (int i = 0; i < 900; i++) {
            scene.run("wait 1");
            bool under = false;
            foreach (Transform tile in tiles)
                under |= tile.localPosition.x <= -60 && tile.localPosition.x + 352 >= -60;
            Assert.True(under, "no ground under the bird at frame " + scene.frame);
            // Each change of gr2Anchor.enabled counts as one handover between tiles; over 900
            // frames at least two must happen.
            if (firstMoves != scene.groundFactory.gr2Anchor.enabled) {
                firstMoves = !firstMoves;
                handovers++;
            }
        }
        Assert.True(handovers >= 2);
    }

    [Fact]
    public void passingAPipeAddsAPointWithItsSound() {
        waitFor("tap", 200);
        scene.run("tap");
        // Holding the bird 20 below the gap centre takes it through the first pipe, so the round
        // goes on after the point.
        fly(1, -20);
        Assert.False(TapManager.block);
        Assert.Equal("1", scene.scoring.scoreGP.text);
        Assert.Equal(1, scene.scoring.scoreNow);
        Assert.Equal(1, scene.scoring.addScore.played);
    }

    [Fact]
    public void pipeHitFlashesStopsTheRoundLoadsTheBannerAndTheBirdFallsThroughToThePanel() {
        waitFor("tap", 200);
        scene.run("tap");
        // Holding the bird 90 above the gap centre makes it hit the first pipe.
        fly(1, 90);
        Assert.True(TapManager.block);
        Assert.Contains("banner=loaded", scene.status());
        Assert.Equal(1, scene.angleControl.punch.played);
        Assert.Equal(1, scene.angleControl.falling.played);
        // Pipe and ground positions at the moment of the hit; they must be unchanged once the
        // panel is up.
        float pipeX = scene.pipeFactory.allPipes[0].transform.localPosition.x;
        float groundX = scene.groundFactory.allGrounds[0].localPosition.x;
        int flaps = scene.tapManager.flap.played;

        scene.run("wait 3");
        Assert.True(scene.screenShower.whiteScreen.color.a > 0);
        // A tap during the fall plays no flap and does not bring up the panel early.
        scene.run("tap");
        Assert.Equal(flaps, scene.tapManager.flap.played);
        Assert.Contains("panel=0.00", scene.status());

        waitFor("play", 300);
        Assert.Equal(pipeX, scene.pipeFactory.allPipes[0].transform.localPosition.x);
        Assert.Equal(groundX, scene.groundFactory.allGrounds[0].localPosition.x);
        float lying = birdY;
        // The bird comes to rest between -135 and -126 and turns kinematic, so it stays put while
        // the game-over title slides to 120.
        Assert.InRange(lying, -135, -126);
        Assert.True(scene.bird.isKinematic);
        Assert.Contains("banner=shown", scene.status());
        Assert.Equal(1, scene.angleControl.punch.played);
        Assert.Contains("panel=1.00", scene.status());
        Assert.Contains("tap=off", scene.status());
        Assert.Contains("rate=on", scene.status());
        scene.run("wait 30");
        Assert.Contains("gameover=1.00", scene.status());
        Assert.Equal(120, scene.screenShower.gameOver.transform.localPosition.y, 3);
        Assert.Equal(lying, birdY);
    }

    [Fact]
    public void aHigherScoreIsSavedShowsNewAndItsCupAndTheNextRunShowsThem() {
        waitFor("tap", 200);
        scene.run("tap");
        fly(1, -20);
        Assert.Equal(1, scene.scoring.scoreNow);
        waitFor("play", 400);
        // The trailing space stops "best=1" from also matching a best of 10 or more.
        Assert.Contains("score=1 best=1 ", scene.status());
        Assert.Contains("new=yes cup=1 ", scene.status());
        Assert.Equal("1", scene.scoring.scoreGO.text);

        newRun();
        Assert.Contains("cup=1 ", scene.status());
        waitFor("tap", 200);
        // Only one tap with no flying afterwards, so the round ends with 0 points, below the saved
        // best of 1.
        scene.run("tap");
        waitFor("play", 300);
        Assert.Contains("score=0 best=1 ", scene.status());
        Assert.Contains("new=no cup=1 ", scene.status());
    }

    [Fact]
    public void playStartsANewRoundWithGetReadyAndTheBannerUntilTheFirstTap() {
        waitFor("tap", 200);
        scene.run("tap");
        waitFor("play", 300);
        Assert.Equal(1, scene.angleControl.punch.played);
        Assert.Contains("panel=1.00", scene.status());
        scene.run("wait 40");

        // run returns the status string right after the command, before any further frame.
        string status = scene.run("play");
        Assert.Contains("score=0 ", status);
        Assert.Contains("ready=1.00", status);
        Assert.Contains("banner=shown", status);
        Assert.Contains("panel=0.00", status);
        Assert.Contains("tap=off play=off rate=off", status);
        Assert.False(scene.screenShower.titleGO.activeSelf);
        Assert.Equal(20, birdY);
        Assert.False(scene.bird.isKinematic);
        // A new round puts the pipes back at 480, 640 and 800, the same 160 spacing the recycling
        // test checks.
        Assert.Equal(new float[] { 480, 640, 800 },
            Array.ConvertAll(scene.pipeFactory.allPipes, pipe => pipe.transform.localPosition.x));
        Assert.Equal(-80, scene.playButton.transform.localPosition.y);

        scene.run("wait 2");
        Assert.InRange(scene.screenShower.tooltip.transform.localScale.x, 0.01f, 0.99f);
        waitFor("tap", 40);
        scene.run("tap");
        Assert.Contains("banner=hidden", scene.status());
        scene.run("wait 20");
        Assert.True(scene.screenShower.GetReady.color.a < 1);
    }

    [Fact]
    public void rateSignsInAndThenShowsTheLeaderboard() {
        // Rate pressed during the title does not sign in.
        scene.run("rate");
        Assert.False(Ugs.Client.IsConnected);
        waitFor("tap", 200);
        scene.run("tap");
        waitFor("rate", 300);

        // On the game-over screen the first rate signs in without showing anything; only the
        // second one opens the leaderboard.
        scene.run("rate");
        Assert.True(Ugs.Client.IsConnected);
        Assert.Null(Ugs.Game.shownLeaderboard);
        scene.run("rate");
        Assert.Equal(Leaderboards.leaderBoardId, Ugs.Game.shownLeaderboard);
        Assert.Equal(-80, scene.rateButton.transform.localPosition.y);
    }

    [Fact]
    public void cupBordersGiveNoneBronzeSilverAndGold() {
        for (int score = 0; score <= 4; score++) {
            scene.cup.setCup(score);
            // Cup states stop at 3, so a score of 4 still gives "3" and the last cup texture.
            string state = Math.Min(score, 3).ToString();
            Assert.Equal(state, scene.cup.cupState);
            Assert.Equal(state, PlayerPrefs.GetString("cupState"));
            Assert.Same(scene.cup.cups[Math.Min(score, 3)], scene.cup.cup.mainTexture);
        }
    }

    [Fact]
    public void onlyAScoreAboveTheBestIsARecord() {
        scene.scoring.bestScore = 2;
        scene.scoring.scoreNow = 2;
        scene.scoring.showBestScore();
        Assert.False(scene.screenShower.NEW.activeSelf);
        // A score equal to the best is not a record: NEW stays hidden and the fresh prefs file
        // still gives the default of 0.
        Assert.Equal(0, PlayerPrefs.GetInt("bestScore"));

        scene.scoring.scoreNow = 3;
        scene.scoring.showBestScore();
        // A score of 3 above the best of 2 shows NEW, saves 3 and writes it to the best-score
        // text.
        Assert.True(scene.screenShower.NEW.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("bestScore"));
        Assert.Equal("3", scene.scoring.scoreGOBest.text);
    }
}
