// The host's part of the Unity player: the project has no scene files, so each scene's objects are built
// here in code, in their plainest working form, with the inspector fields wired. Sprites and clips are
// blank placeholders with names.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every scene built here also gets a preloader, made last or next to last, so its behaviours start
/// after the scene's main scripts in the same frame.
/// </summary>
public static class Scenes
{
    /// <summary>Builds the scene by the name that the scripts load it by.</summary>
    public static void Build(string scene)
    {
        // An unknown name builds nothing, and Engine.Load has already cleared the old objects, so
        // the scene is left empty.
        switch (scene)
        {
            case "Logo": Logo(); break;
            case "Menu": Menu(); break;
            case "Game": Game(); break;
            default: Debug.Log("No scene " + scene); break;
        }
    }

    static void Logo()
    {
        // If the private field is renamed, GetField returns null and SetValue throws, so the Logo
        // scene fails to build.
        LogoController logo = new GameObject("logo").AddComponent<LogoController>();
        // A private [SerializeField], set as the inspector does.
        typeof(LogoController).GetField("sound", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(logo, logo.gameObject.AddComponent<AudioSource>());
        Preloader();
    }

    static void Menu()
    {
        new GameObject("gps").AddComponent<GPSConnect>();
        GameModeController modes = new GameObject("modes").AddComponent<GameModeController>();
        modes.gameObject.AddComponent<Animator>();
        // Both mode buttons sit under the modes object, so they belong to its Tree and are found
        // by GetComponentsInChildren on it.
        modes.fallingBtn = Button("falling", modes.transform);
        modes.nofallingBtn = Button("nofalling", modes.transform);
        SoundBtn sound = Button("sound", null).AddComponent<SoundBtn>();
        sound.spriteOn = new Sprite { name = "soundOn" };
        sound.spriteOff = new Sprite { name = "soundOff" };
        GameObject info = Button("info", null);
        info.AddComponent<InfoController>();
        info.AddComponent<Animator>();
        Button("leaderboard", null).AddComponent<LeaderBoardController>();
        Preloader();
    }

    static void Game()
    {
        GameController game = new GameObject("game").AddComponent<GameController>();
        // In the order Start reads them: timer, drop, double, then eat sound.
        for (int i = 0; i < 4; i++)
            game.gameObject.AddComponent<AudioSource>();
        game.eatAudio = new[] { new AudioClip { name = "eat" } };
        game.fieldLayer = new GameObject("field");
        // The prefabs are kept out of Engine.objects, so they get no Start or Update, cannot be
        // hit by Physics2D.Raycast and are not found by GameObject.Find; only their Instantiate
        // copies join the scene.
        game.fieldPrefab = Prefab("fieldCell");
        game.chipsPrefab = Prefab("chip");
        // A copy's Cell is a memberwise clone, so every chip shares these two arrays: with five
        // sprites, init picks type 0 to 4, and bonusSprites follows the same order as Cell's bonus
        // names.
        Cell cell = game.chipsPrefab.AddComponent<Cell>();
        cell.sprites = Sprites("cookie0", "cookie1", "cookie2", "cookie3", "cookie4");
        cell.bonusSprites = Sprites("x2", "x3", "t15", "t30");
        // A hit needs the pointer within half the size times the scale of the centre: 25 units at
        // full size, and 0.25 once Remove has shrunk the chip to 0.01.
        game.chipsPrefab.AddComponent<BoxCollider2D>().size = new Vector2(50, 50);
        // This must be the chip's first child, because Cell.init sets the bonus sprite on
        // GetChild(0); Copy rebuilds it under each chip.
        GameObject bonus = Prefab("bonus");
        bonus.transform.parent = game.chipsPrefab.transform;
        game.scorePrefab = Prefab("scorePopup");
        game.scorePrefab.AddComponent<TextMeshPro>();
        game.score = Label("score", "0");
        game.timer = Label("timer", "");

        game.traceLine = new GameObject("trace").AddComponent<LineController>();
        game.traceLine.gameObject.AddComponent<AudioSource>();
        game.traceLine.gameObject.AddComponent<LineRenderer>();
        game.traceLine.lineDot = Prefab("dot");
        game.traceLine.lineStart = new GameObject("lineStart").AddComponent<SpriteRenderer>().gameObject;
        game.traceLine.lineEnd = new GameObject("lineEnd").AddComponent<SpriteRenderer>().gameObject;

        game.pauseMenu = new GameObject("pause");
        game.pauseMenu.AddComponent<Animator>();
        game._firstGameAnimator = new GameObject("intro").AddComponent<Animator>();
        game.endGameMenu = new GameObject("endMenu");
        game._endGameAnimator = game.endGameMenu.AddComponent<Animator>();
        // In the order EndGame reads them.
        foreach (string name in new[] { "totalTime", "pieces", "chains", "totalScore" })
        {
            // Each text becomes a child of the end menu in this order, which is the order of its
            // Tree and of GetComponentsInChildren.
            GameObject text = new GameObject(name);
            text.transform.parent = game.endGameMenu.transform;
            text.AddComponent<TextMeshProUGUI>();
        }
        Preloader();
        // Made after the game object, so in the first frame its OnEnable and Start run after
        // GameController's.
        new GameObject("moveTo").AddComponent<MoveToBtn>();
    }

    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    /// <summary>A sprite object kept out of the scene, for Instantiate to copy.</summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name).AddComponent<SpriteRenderer>().gameObject;
        // Removed right away, before it gets components or children that a Frame could reach.
        Engine.objects.Remove(prefab);
        return prefab;
    }

    static Text Label(string name, string text)
    {
        GameObject label = new GameObject(name);
        // Takes the place of the plain Transform that the constructor added.
        label.AddComponent<RectTransform>();
        label.AddComponent<Animator>();
        Text component = label.AddComponent<Text>();
        component.text = text;
        return component;
    }

    static GameObject Button(string name, Transform parent)
    {
        GameObject button = new GameObject(name);
        button.AddComponent<RectTransform>();
        // The sprite has the button's name, so the show command prints each button as showing
        // itself.
        button.AddComponent<Image>().sprite = new Sprite { name = name };
        button.AddComponent<UIBtnResize>();
        button.transform.parent = parent;
        return button;
    }

    static void Preloader()
    {
        ScenesPreloader preloader = new GameObject("preloader").AddComponent<ScenesPreloader>();
        preloader.anim = preloader.gameObject.AddComponent<Animator>();
    }
}
