// Plays Unity's part: builds the menu and the two levels in code, as their scenes would, and plays the game through.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Runs a scripted playthrough: Host.Start gets the three scene builders in Scenes.All, and each
// step then edits Input.keys or Input.mousePosition, calls Host.Frame through Play, Press or
// Spray, and prints one line on what the menu, level UI, player and sounds show. Scenes wires
// plain components as a scene file would and keeps two statics the script reads back: playButton,
// set by Menu, and drawing, set by Level. Spray and Aim need a level built first, since only Level
// sets drawing and creates a Camera.
Host.Start(Scenes.All);
Play("menu", 1);
Scenes.playButton.onHoverEnter();
Play("hover Play", 10);
MainMenuManager menu = Object.FindObjectOfType<MainMenuManager>();
menu.OnPlayClick();
Play("click Play", 1);
Play("0.06 s later", 2);
menu.volumeSlider.value = 0.5f;
Play("volume slider to 0.5", 2);
menu.loadLevel(1);
Play("load level 1", 2);
Input.keys.Add(KeyCode.D);
Play("hold D", 30);
// D is still in keys, so D and Space are held together for five frames until Clear releases both.
Input.keys.Add(KeyCode.Space);
Play("Space", 5);
Input.keys.Clear();
Play("let go", 40);
// Columns 2, 6, 10 and 14 in each of eight rows give 32 aims, all in the drawing's left half,
// which the original texture paints colors[0].
Spray(0, 2, 14);
Play("spray the left half", 0);
Press(KeyCode.Escape);
Press(KeyCode.Escape);
// At most six rounds over both halves; the loop stops once the level has ended, and Spray checks
// this too, so a sweep can stop part way.
for (int i = 0; i < 6 && !LevelManager.instance.levelEnded; i++) {
    Spray(1, 18, 30);
    Spray(0, 2, 14);
}
Play("spray both colours until complete", 0);
Press(KeyCode.Escape);
GameUIManager.instance.nextLevel();
Play("end menu: next level", 2);
GameUIManager.instance.loadMenu();
Play("back to the menu", 2);
Object.FindObjectOfType<MainMenuManager>().quitBtn();
Play("quit", 1);

// Holds mouse button `button` and aims once per frame at rows y = 2, 6, ..., 30 and columns from
// to `to` in steps of 4, each shifted by -16 so column 0 falls on the left edge of the 32-wide
// drawing around its centre. It then releases the button and plays one more frame.
static void Spray(int button, int from, int to)
{
    // Mouse1 follows Mouse0 in KeyCode, the same arithmetic Input.GetMouseButton uses, so button 1
    // holds Mouse1.
    Input.keys.Add(KeyCode.Mouse0 + button);
    for (int y = 2; y < 32; y += 4) {
        for (int x = from; x <= to && !LevelManager.instance.levelEnded; x += 4) {
            Scenes.Aim((Vector2)Scenes.drawing.position + new Vector2(x - 16, y - 16));
            Host.Frame();
        }
    }
    Input.keys.Clear();
    Host.Frame();
}

// Holds the key for one frame, then plays a frame with it up, since GetKeyDown is true only while
// the key is in keys and not in lastKeys.
static void Press(KeyCode key)
{
    Input.keys.Add(key);
    Host.Frame();
    Input.keys.Clear();
    Play(key.ToString(), 1);
}

// Runs up to `frames` frames, stopping once Application.quit is set; 0 prints without advancing.
// The menu part is added only when a MainMenuManager exists, the level part only while
// GameUIManager.instance is set.
static void Play(string step, int frames)
{
    for (int i = 0; i < frames && !Application.quit; i++) {
        Host.Frame();
    }
    string screen = $"[{step}] {SceneManager.GetActiveScene().name}:";
    MainMenuManager menu = Object.FindObjectOfType<MainMenuManager>();
    if (menu != null) {
        screen += $" level list {Shown(menu.levelList)}, quit at y {menu.quit.transform.localPosition.y:0}, Play scale {Scenes.playButton.transform.localScale.x:0.00}, volume {AudioListener.volume}";
    }
    GameUIManager ui = GameUIManager.instance;
    if (ui != null) {
        screen += $" timer {(ui.timerLeftText.gameObject.activeSelf ? ui.timerLeftText.text : "hidden")}, \"{ui.percentageText.text}\", pause menu {Shown(ui.pauseMenu)}, end menu {Shown(ui.endMenu)}";
        if (ui.endMenu.activeSelf) {
            screen += $" \"{ui.endTitle.text}\" {ui.endPercentText.text}% {ui.endTimeLeftText.text}, next level {Shown(ui.nextLevelBtn)}";
        }
        PlayerController player = PlayerController.instance;
        screen += $", player at {(Vector2)player.transform.position} {player.GetComponent<Animator>().state}, can {Shown(player.can)}";
    }
    AudioManager audio = AudioManager.instance;
    // Names every public AudioManager field holding a playing AudioSource; fields of other types
    // give null through `as` and fail the == true test.
    screen += ", sounds: " + string.Join(" ", typeof(AudioManager).GetFields().Where(f => (f.GetValue(audio) as AudioSource)?.isPlaying == true).Select(f => f.Name));
    Console.WriteLine(screen + (Application.quit ? ", quit" : ""));
}

static string Shown(GameObject g) => g.activeSelf ? "shown" : "hidden";

public static class Scenes
{
    public static (string, Action)[] All = {
        ("Menu", Menu),
        ("Level1", () => Level("frankumTechno", 120, true, false, false)),
        ("Level2", () => Level("eroika2", 0, false, true, true)),
    };
    public static Color[] colors = { new Color(0.9f, 0.3f, 0.2f), new Color(0.2f, 0.4f, 0.9f) };
    public static UIButtonHoverEffect playButton;
    public static Transform drawing;

    /// <summary>
    /// Inverse of the stub Camera.ScreenToWorldPoint, which adds the camera position and subtracts
    /// half of 1280 by 720: with the camera at (0, 0), world (26, -4) gives mouse (666, 356), which
    /// maps back to (26, -4).
    /// </summary>
    public static void Aim(Vector2 world)
    {
        Input.mousePosition = world - (Vector2)Camera.main.transform.position + new Vector2(640, 360);
    }

    static T Make<T>(string name, float x = 0, float y = 0) where T : Component, new()
    {
        GameObject g = new GameObject(name);
        g.transform.position = new Vector3(x, y, 0);
        return g.AddComponent<T>();
    }

    static GameObject Hidden(string name)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    static UIButtonHoverEffect Button(string name, float y)
    {
        UIButtonHoverEffect button = Make<UIButtonHoverEffect>(name, 0, y);
        button.maxSize = 1.2f;
        button.interpSpeed = 10;
        return button;
    }

    public static void Menu()
    {
        GameManager game = Make<GameManager>("GameManager");
        game.cursorTexture = new Texture2D(32, 32);
        game.audioVolume = 1;
        AudioManager audio = Make<AudioManager>("AudioManager");
        // Fills every public AudioSource field with its own source, so the sound listing in Play
        // never reads a null field.
        foreach (FieldInfo f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioSource))) {
            f.SetValue(audio, audio.gameObject.AddComponent<AudioSource>());
        }
        MainMenuManager menu = Make<MainMenuManager>("MainMenu");
        menu.levelList = Hidden("LevelList");
        menu.quit = Button("Quit", -120).gameObject;
        menu.volumeSlider = Make<Slider>("VolumeSlider");
        menu.volumeSlider.value = 1;
        menu.soundsToPlay = new[] { "chillTrap" };
        playButton = Button("Play", -60);
        Make<MenuTrail>("MenuTrail", 0, 300).speed = 40;
    }

    public static void Level(string song, float seconds, bool countTime, bool raining, bool last)
    {
        GameObject camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0, 0, -100);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>();
        Make<Parallax>("Background");
        // The floor's top is at -100 + 40 / 2 = -80, and the player's 16-high collider at y -72
        // has its bottom at -80, so it starts standing on the floor.
        Make<BoxCollider2D>("Floor", 0, -100).size = new Vector2(4000, 40);

        BoxCollider2D picture = Make<BoxCollider2D>("Drawing", 40, 10);
        picture.size = new Vector2(32, 32);
        // Layer 8 matches drawingLayers (1 << 8); the floor and player are on other layers, so
        // queries with that mask find only the drawing.
        picture.gameObject.layer = 8;
        picture.gameObject.AddComponent<SpriteRenderer>();
        drawing = picture.transform;

        GameObject player = new GameObject("Player");
        player.transform.position = new Vector3(0, -72, 0);
        // The stub BoxCast leaves out layer 2 with the mask ~(1 << 2), so casts never hit the
        // player's own collider.
        player.layer = 2;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(32, 16);
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.groundAcceleration = 2000;
        controller.airAcceleration = 1000;
        controller.groundDamping = 10;
        controller.airDamping = 2;
        controller.jumpSpeed = 300;
        controller.gravity = 1000;
        controller.turnAccelerationBoost = 1000;
        controller.dustParticles = player.AddComponent<ParticleSystem>();
        controller.jumpParticles = player.AddComponent<ParticleSystem>();
        controller.can = Hidden("Can");

        SprayComponent spray = player.AddComponent<SprayComponent>();
        spray.drawingTransform = drawing;
        spray.colors = colors;
        spray.maxDistance = 400;
        spray.distPower = 1;
        spray.nearSpread = 4;
        spray.farSpread = 12;
        spray.nearRadius = 3;
        spray.farRadius = 1;
        spray.randRadius = 1;
        spray.nearDotsPerSec = 400;
        spray.farDotsPerSec = 200;
        spray.percentageBalancer = 1.1f;
        spray.particle = player.AddComponent<ParticleSystem>();
        spray.drawingLayers = new LayerMask { value = 1 << 8 };
        Texture2D original = new Texture2D(32, 32);
        // Pixel i lies in column i % 32, and column / 16 picks the colour: i = 40 is column 8,
        // colors[0]; columns 16 to 31 get colors[1].
        original.SetPixels32(Enumerable.Range(0, 32 * 32).Select(i => (Color32)colors[i % 32 / 16]).ToArray());
        spray.originalSprite = Sprite.Create(original, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 1);

        LevelManager level = Make<LevelManager>("LevelManager");
        level.startSecondsLeft = seconds;
        level.shouldCountTime = countTime;
        level.backgroundSong = song;
        level.rain = Hidden("Rain");
        level.isRaining = raining;

        GameUIManager ui = Make<GameUIManager>("GameUI");
        ui.percentageText = Make<TMP_Text>("Percentage");
        ui.timerLeftText = Make<TMP_Text>("TimerLeft");
        ui.pauseMenu = Hidden("PauseMenu");
        ui.endMenu = Hidden("EndMenu");
        ui.endTitle = Make<TMP_Text>("EndTitle");
        ui.endTitle.text = "Time is up";
        ui.endPercentText = Make<TMP_Text>("EndPercent");
        ui.endTimeLeftText = Make<TMP_Text>("EndTimeLeft");
        ui.endMenuNextLevelBtn = ui.nextLevelBtn = Hidden("NextLevelButton");
        ui.mouseL = Make<Image>("MouseL");
        ui.mouseR = Make<Image>("MouseR");
        ui.green = new Color(0.2f, 0.8f, 0.3f);
        ui.isLastLevel = last;
    }
}
