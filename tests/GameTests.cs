/*
 * Drives the game end to end through the stub host, with no Unity runtime. Each test starts from a
 * freshly built menu scene, steps frames of 0.02 s with Host.Frame and feeds keys and the mouse
 * through Input. It then asserts on the game's singletons, UI texts, audio sources and painted
 * textures. Host, Input, Time and SceneManager keep their state in static fields, so tests run one
 * at a time and each rebuilds the world in the constructor.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Read through the instance on every use rather than cached, so after a scene load they name
    /// the new scene's managers; the restart test relies on this when the old GameUIManager
    /// compares equal to null.
    /// </summary>
    AudioManager audio => AudioManager.instance;
    GameUIManager ui => GameUIManager.instance;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test restarts the host. That destroys
    /// all objects, kept ones too, clears input, sets timeScale back to 1 and builds scene 0. The
    /// one frame then sends Start to the menu's behaviours.
    /// </summary>
    public GameTests()
    {
        Host.Start(Scenes.All);
        Frames(1);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) {
            Host.Frame();
        }
    }

    /// <summary>
    /// Two frames are needed because a pending scene is only built at the end of a Host.Frame, and
    /// its behaviours first get Start at the following frame's first message.
    /// </summary>
    static void Load(int scene)
    {
        GameManager.instance.LoadScene(scene);
        Frames(2);
    }

    /// <summary>
    /// Host.Frame copies Input.keys into Input.lastKeys at its end, so the key is new during the
    /// first frame and released during the second; a later Press of the same key counts as a fresh
    /// press.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.keys.Add(key);
        Frames(1);
        Input.keys.Remove(key);
        Frames(1);
    }

    /// <summary>
    /// The texture the spray paints into; the spray tests compare it with the picture held by
    /// SprayComponent.originalSprite.
    /// </summary>
    static Texture2D Drawing() => Scenes.drawing.GetComponent<SpriteRenderer>().sprite.texture;

    [Fact]
    public void AudioManagerPlaysStopsAndOutlivesSceneLoads()
    {
        AudioManager first = audio;
        first.TryPlaySound("spray", true);
        first.TryPlaySound("spray");
        // A play request made while the sound is already looping leaves it playing and looping.
        Assert.True(first.spray.isPlaying && first.spray.loop);
        first.TryPlaySound("spray", false, true);
        Assert.False(first.spray.loop);
        first.StopSound("spray");
        Assert.False(first.spray.isPlaying);
        first.stopAllSounds();
        Assert.False(first.chillTrap.isPlaying);
        // Going to a level and back rebuilds the menu, yet the first AudioManager survives and no
        // second one is left in Host.objects.
        Load(1);
        Load(0);
        Assert.Same(first, audio);
        Assert.Single(Host.objects, g => g.GetComponent<AudioManager>() != null);
    }

    [Fact]
    public void GameManagerSetsTheCursorAndTheVolumeFromTheSlider()
    {
        Assert.Same(GameManager.instance.cursorTexture, Cursor.texture);
        Assert.Equal(new Vector2(16, 16), Cursor.hotspot);
        Object.FindObjectOfType<MainMenuManager>().volumeSlider.value = 0.3f;
        // The slider value reaches AudioListener.volume within two frames.
        Frames(2);
        Assert.Equal(0.3f, AudioListener.volume);
    }

    [Fact]
    public void MainMenuShowsLevelsLoadsAndQuits()
    {
        MainMenuManager menu = Object.FindObjectOfType<MainMenuManager>();
        Assert.True(audio.chillTrap.isPlaying && audio.chillTrap.loop);
        menu.OnPlayClick();
        // The level list is hidden two frames after the click and shown on the third, and within
        // 100 frames (2 s) the quit button has slid to y = -180; a second click hides the list and
        // returns the button to -120.
        Frames(2);
        Assert.False(menu.levelList.activeSelf);
        Frames(1);
        Assert.True(menu.levelList.activeSelf);
        Frames(100);
        Assert.Equal(-180, menu.quit.transform.localPosition.y, 1);
        menu.OnPlayClick();
        Frames(100);
        Assert.False(menu.levelList.activeSelf);
        Assert.Equal(-120, menu.quit.transform.localPosition.y, 1);
        menu.loadLevel(1);
        // One frame is enough here, since the load is built at the end of that same frame.
        Frames(1);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Load(0);
        Object.FindObjectOfType<MainMenuManager>().quitBtn();
        Assert.True(Application.quit);
    }

    [Fact]
    public void HoveredButtonGrowsWhilePausedAndShrinksBack()
    {
        Transform button = Scenes.playButton.transform;
        // With timeScale 0 the stub sets Time.deltaTime to 0 and runs no FixedUpdate, so the
        // button can only grow on unscaled time: 1.04 after one frame, about 1.2 after 30, and
        // back near 1 within 60 frames of the exit.
        Time.timeScale = 0;
        Scenes.playButton.onHoverEnter();
        Frames(1);
        Assert.Equal(1.04f, button.localScale.x, 3);
        Frames(29);
        Assert.InRange(button.localScale.x, 1.19f, 1.2f);
        Assert.True(audio.button1.isPlaying);
        Scenes.playButton.onHoverExit();
        Frames(60);
        Assert.InRange(button.localScale.x, 1, 1.01f);
    }

    [Fact]
    public void MenuTrailDriftsDownSlowerEachFrame()
    {
        Transform trail = Object.FindObjectOfType<MenuTrail>().transform;
        float y0 = trail.position.y;
        Frames(1);
        float y1 = trail.position.y;
        Frames(1);
        // Both steps go down and the second is shorter than the first, so the trail slows as it
        // falls.
        Assert.True(y0 > y1 && y1 > trail.position.y);
        Assert.True(y0 - y1 > y1 - trail.position.y);
    }

    [Fact]
    public void LevelPlaysItsSongCountsDownAndEndsOnTime()
    {
        Load(1);
        Assert.False(audio.chillTrap.isPlaying);
        Assert.True(audio.frankumTechno.isPlaying && audio.frankumTechno.loop && audio.city.isPlaying);
        Assert.False(LevelManager.instance.rain.activeSelf || audio.rain1.isPlaying);
        // One frame of 0.02 s takes 95.02 to 95.00, which is 1 minute 35 seconds, hence "01:35".
        LevelManager.instance.secondsLeft = 95.02f;
        Frames(1);
        Assert.Equal("01:35", ui.timerLeftText.text);
        LevelManager.instance.secondsLeft = 0.2f;
        Frames(6);
        // Once time runs out, the end menu shows 0 percent and 00:00, offers no next level, stops
        // time and swaps the level music for the end music.
        Assert.True(ui.endMenu.activeSelf);
        Assert.Equal("0", ui.endPercentText.text);
        Assert.Equal("00:00", ui.endTimeLeftText.text);
        Assert.False(ui.nextLevelBtn.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.True(audio.eroika.isPlaying);
        Assert.False(audio.frankumTechno.isPlaying || audio.city.isPlaying);

        Load(2);
        // In the second level the timer text is hidden and a zero count ends nothing within five
        // frames.
        Assert.False(ui.timerLeftText.gameObject.activeSelf);
        Assert.True(LevelManager.instance.rain.activeSelf && audio.rain1.isPlaying && audio.rain1.loop);
        LevelManager.instance.secondsLeft = 0;
        Frames(5);
        Assert.False(LevelManager.instance.levelEnded);
    }

    [Fact]
    public void FullCoverageEndsWithSuccessAndTheLastLevelHidesNextLevel()
    {
        Load(1);
        SprayComponent spray = Object.FindObjectOfType<SprayComponent>();
        // Copying the original picture into the drawing gives full coverage, which ends the level
        // within a frame, in green.
        Drawing().SetPixels32(spray.originalSprite.texture.GetPixels32());
        Frames(1);
        Assert.Equal("Success", ui.endTitle.text);
        Assert.Equal("100", ui.endPercentText.text);
        Assert.True(ui.endTitle.color == ui.green && ui.endPercentText.color == ui.green && ui.endTimeLeftText.color == ui.green);
        Assert.True(ui.nextLevelBtn.activeSelf && ui.endTimeLeftText.gameObject.activeSelf);

        // The level reached by nextLevel hides both the next-level button and the time-left text
        // when it is completed.
        ui.nextLevel();
        Frames(2);
        Drawing().SetPixels32(Object.FindObjectOfType<SprayComponent>().originalSprite.texture.GetPixels32());
        Frames(1);
        Assert.Equal("Success", ui.endTitle.text);
        Assert.False(ui.nextLevelBtn.activeSelf || ui.endTimeLeftText.gameObject.activeSelf);
    }

    [Fact]
    public void EscapeOrTabPausesAndResumesUntilTheLevelEnds()
    {
        Load(1);
        audio.spray.Play();
        audio.running1.Play();
        // Escape pauses, stops time and silences the spray and running sounds, and Tab resumes.
        // Resume also closes the pause that the second Tab opens. After the level has ended,
        // Escape no longer pauses.
        Press(KeyCode.Escape);
        Assert.True(ui.isPaused && ui.pauseMenu.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(audio.spray.isPlaying || audio.running1.isPlaying);
        Press(KeyCode.Tab);
        Assert.False(ui.isPaused || ui.pauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Press(KeyCode.Tab);
        ui.Resume();
        Assert.False(ui.isPaused || ui.pauseMenu.activeSelf);
        LevelManager.instance.secondsLeft = 0;
        Frames(1);
        Press(KeyCode.Escape);
        Assert.False(ui.isPaused || ui.pauseMenu.activeSelf);
    }

    [Fact]
    public void EndMenuButtonsLoadScenesWithTimeRunning()
    {
        Load(1);
        GameUIManager first = ui;
        Time.timeScale = 0;
        // Each end-menu button loads its scene with timeScale back at 1, even when it was set to 0
        // first. After the restart, the old GameUIManager compares equal to null and secondsLeft
        // above 119 shows a fresh countdown.
        first.restartLevel();
        Frames(2);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(first == null && ui != null && LevelManager.instance.secondsLeft > 119);
        Assert.Equal(1, Time.timeScale);
        Time.timeScale = 0;
        ui.nextLevel();
        Frames(2);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
        Time.timeScale = 0;
        ui.loadMenu();
        Frames(2);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PlayerRunsJumpsOnlyFromTheGroundAndFacesTheSpray()
    {
        Load(1);
        PlayerController player = PlayerController.instance;
        Transform body = player.transform;
        Animator animator = player.GetComponent<Animator>();
        Input.keys.Add(KeyCode.D);
        Frames(10);
        // Holding D for ten frames moves the player right, facing right, running with dust and
        // footsteps.
        Assert.True(body.position.x > 0 && body.localScale.x == 1);
        Assert.Equal("PlayerRun", animator.state);
        Assert.True(player.dustParticles.isPlaying && audio.running1.isPlaying);
        Input.keys.Clear();
        Input.keys.Add(KeyCode.A);
        Frames(20);
        Assert.True(player.getVelocity().x < 0 && body.localScale.x == -1);
        Input.keys.Clear();
        // The player stands at y = -72, so the first press lifts it. The second press, made in the
        // air, leaves the upward speed lower rather than renewed, so a jump only starts from the
        // ground.
        Press(KeyCode.Space);
        Frames(1);
        Assert.True(body.position.y > -72 && audio.jumping1.isPlaying && player.jumpParticles.isPlaying);
        Assert.Equal("PlayerJump", animator.state);
        player.jumpParticles.Stop();
        float rising = player.getVelocity().y;
        Press(KeyCode.Space);
        Assert.True(player.getVelocity().y < rising);
        // After 60 frames the player has landed back on -72 and is idle, the jump particles play
        // again on landing, and dust and footsteps have stopped.
        Frames(60);
        Assert.Equal(-72, body.position.y, 3);
        Assert.Equal("PlayerIdle", animator.state);
        Assert.True(player.jumpParticles.isPlaying);
        Assert.False(player.dustParticles.isPlaying || audio.running1.isPlaying);

        Input.keys.Add(KeyCode.Mouse0);
        // While spraying, the player faces the side the cursor is on: x = 1280 turns it right, x =
        // 0 turns it left, and releasing the button hides the can.
        Input.mousePosition = new Vector3(1280, 0, 0);
        Frames(1);
        Assert.True(player.can.activeSelf && body.localScale.x == 1);
        Input.mousePosition = new Vector3(0, 0, 0);
        Frames(1);
        Assert.Equal(-1, body.localScale.x);
        Input.keys.Clear();
        Frames(1);
        Assert.False(player.can.activeSelf);
    }

    [Fact]
    public void SprayPaintsTheDrawingWithinReach()
    {
        Load(1);
        Assert.True(ui.mouseL.color == Scenes.colors[0] && ui.mouseR.color == Scenes.colors[1]);
        Color[] picture = Object.FindObjectOfType<SprayComponent>().originalSprite.texture.GetPixels();
        Vector2 centre = Scenes.drawing.position;
        Input.keys.Add(KeyCode.Mouse0);
        // The texture is indexed as 32 by 32, so 16 * 32 + 8 = 520 is row 16, column 8. Aiming 8
        // units left of the centre lands on that pixel, which takes the picture's colour under the
        // left button; the right button, aimed 8 units right, does the same for column 24.
        Scenes.Aim(centre + new Vector2(-8, 0));
        Frames(10);
        Assert.Equal(picture[16 * 32 + 8], Drawing().GetPixels()[16 * 32 + 8]);
        Assert.True(audio.spray.isPlaying && LevelManager.instance.percent > 0);
        Assert.Equal("Correctly: " + LevelManager.instance.percent, ui.percentageText.text);
        Input.keys.Clear();
        Input.keys.Add(KeyCode.Mouse1);
        Scenes.Aim(centre + new Vector2(8, 0));
        Frames(10);
        Assert.Equal(picture[16 * 32 + 24], Drawing().GetPixels()[16 * 32 + 24]);

        int painted = Drawing().GetPixels32().Count(p => p.a != 0);
        // Aiming 40 units above the centre, or standing 1000 units away, stops the spray sound,
        // and from afar not one more pixel is painted.
        Scenes.Aim(centre + new Vector2(0, 40));
        Frames(5);
        Assert.False(audio.spray.isPlaying);
        PlayerController.instance.transform.position = new Vector3(1000, -72, 0);
        Scenes.Aim(centre);
        audio.spray.Play();
        Frames(5);
        Assert.False(audio.spray.isPlaying);
        Assert.Equal(painted, Drawing().GetPixels32().Count(p => p.a != 0));
    }

    [Fact]
    public void CameraEasesTowardsThePlayerAndParallaxFollowsIt()
    {
        Load(1);
        Transform camera = Camera.main.transform;
        Input.keys.Add(KeyCode.D);
        Frames(20);
        Vector2 before = camera.position;
        Frames(1);
        // The camera aims at the player's position plus its velocity, both scaled by (0.2, 0.1),
        // and each frame covers 1% of the gap. With x going from 10 towards 30, the next x is 10 +
        // 20 * 0.01 = 10.2. The parallax layer sits at the camera's x halved and its y unchanged.
        Vector2 lead = PlayerController.instance.getVelocity() * new Vector2(0.2f, 0.1f);
        Vector2 desired = (Vector2)PlayerController.instance.transform.position * new Vector2(0.2f, 0.1f) + lead;
        Assert.Equal(before.x + (desired.x - before.x) * 0.01f, camera.position.x, 3);
        Assert.Equal(before.y + (desired.y - before.y) * 0.01f, camera.position.y, 3);
        Assert.Equal(-100, camera.position.z);
        Assert.Equal((Vector2)camera.position, Object.FindObjectOfType<CameraController>().getOffset());
        Vector2 background = Object.FindObjectOfType<Parallax>().transform.position;
        Assert.Equal((Vector2)camera.position * new Vector2(0.5f, 1), background);
    }

    [Fact]
    public void CoverageCountsPaintedOrPicturedPixelsScaledAndClamped()
    {
        Load(1);
        SprayComponent spray = Object.FindObjectOfType<SprayComponent>();
        Color32[] picture = spray.originalSprite.texture.GetPixels32();
        // Indices below 512 are the first 16 rows of 32, half of the 1024 pixels. With the default
        // percentageBalancer that half scores 55, not 50. At balancer 1 the raw 50 shows, and a
        // drawing that matches a halved original still caps at 100.
        Color32[] lowerHalf = picture.Select((c, i) => i < 512 ? c : default).ToArray();
        Drawing().SetPixels32(lowerHalf);
        Assert.Equal(55, spray.getPercentCoverage());
        Drawing().SetPixels32(picture);
        Assert.Equal(100, spray.getPercentCoverage());
        spray.percentageBalancer = 1;
        spray.originalSprite.texture.SetPixels32(lowerHalf);
        Assert.Equal(50, spray.getPercentCoverage());
        Drawing().SetPixels32(lowerHalf);
        Assert.Equal(100, spray.getPercentCoverage());
    }

    [Fact]
    public void TimerTextGivesMinutesAndSecondsDigits()
    {
        Load(1);
        // 59.6 s reads as "01:00", so the fraction rounds up into the next minute; 3599 s gives 59
        // minutes 59 seconds.
        Assert.Equal("01:00", ui.convertSecondsToText(59.6f));
        Assert.Equal("10:00", ui.convertSecondsToText(600));
        Assert.Equal("59:59", ui.convertSecondsToText(3599));
    }
}
