// The host's part of the Unity player: the project has no scene files, so each scene's objects are built
// here in code, in their plainest working form, with the inspector fields wired. Sprites and clips are
// blank placeholders with names.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Builds the scene by the name that the scripts load it by.</summary>
    public static void Build(string scene)
    {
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
        LogoController logo = Add<LogoController>(new GameObject("logo"));
        // A private [SerializeField], set as the inspector does.
        typeof(LogoController).GetField("sound", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(logo, Add<AudioSource>(logo.gameObject));
        Preloader();
    }

    static void Menu()
    {
        Add<GPSConnect>(new GameObject("gps"));
        GameModeController modes = Add<GameModeController>(new GameObject("modes"));
        Add<Animator>(modes.gameObject);
        modes.fallingBtn = Button("falling", modes.transform);
        modes.nofallingBtn = Button("nofalling", modes.transform);
        SoundBtn sound = Add<SoundBtn>(Button("sound", null));
        sound.spriteOn = new Sprite { name = "soundOn" };
        sound.spriteOff = new Sprite { name = "soundOff" };
        Add<Animator>(Add<InfoController>(Button("info", null)).gameObject);
        Add<LeaderBoardController>(Button("leaderboard", null));
        Preloader();
    }

    static void Game()
    {
        GameController game = Add<GameController>(new GameObject("game"));
        // In the order Start reads them: timer, drop, double, then eat sound.
        for (int i = 0; i < 4; i++)
            Add<AudioSource>(game.gameObject);
        game.eatAudio = new[] { new AudioClip { name = "eat" } };
        game.fieldLayer = new GameObject("field");
        game.fieldPrefab = Prefab("fieldCell");
        game.chipsPrefab = Prefab("chip");
        Cell cell = Add<Cell>(game.chipsPrefab);
        cell.sprites = Sprites("cookie0", "cookie1", "cookie2", "cookie3", "cookie4");
        cell.bonusSprites = Sprites("x2", "x3", "t15", "t30");
        Add<BoxCollider2D>(game.chipsPrefab).size = new Vector2(50, 50);
        GameObject bonus = Prefab("bonus");
        bonus.transform.parent = game.chipsPrefab.transform;
        game.scorePrefab = Prefab("scorePopup");
        Add<TextMeshPro>(game.scorePrefab);
        game.score = Label("score", "0");
        game.timer = Label("timer", "");

        game.traceLine = Add<LineController>(new GameObject("trace"));
        Add<AudioSource>(game.traceLine.gameObject);
        Add<LineRenderer>(game.traceLine.gameObject);
        game.traceLine.lineDot = Prefab("dot");
        game.traceLine.lineStart = Add<SpriteRenderer>(new GameObject("lineStart")).gameObject;
        game.traceLine.lineEnd = Add<SpriteRenderer>(new GameObject("lineEnd")).gameObject;

        game.pauseMenu = new GameObject("pause");
        Add<Animator>(game.pauseMenu);
        game._firstGameAnimator = Add<Animator>(new GameObject("intro"));
        game.endGameMenu = new GameObject("endMenu");
        game._endGameAnimator = Add<Animator>(game.endGameMenu);
        // In the order EndGame reads them.
        foreach (string name in new[] { "totalTime", "pieces", "chains", "totalScore" })
        {
            GameObject text = new GameObject(name);
            text.transform.parent = game.endGameMenu.transform;
            Add<TextMeshProUGUI>(text);
        }
        Preloader();
        Add<MoveToBtn>(new GameObject("moveTo"));
    }

    static T Add<T>(GameObject gameObject) where T : Component, new() => gameObject.AddComponent<T>();

    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    /// <summary>A sprite object kept out of the scene, for Instantiate to copy.</summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = Add<SpriteRenderer>(new GameObject(name)).gameObject;
        Engine.objects.Remove(prefab);
        return prefab;
    }

    static Text Label(string name, string text)
    {
        GameObject label = new GameObject(name);
        Add<RectTransform>(label);
        Add<Animator>(label);
        Text component = Add<Text>(label);
        component.text = text;
        return component;
    }

    static GameObject Button(string name, Transform parent)
    {
        GameObject button = new GameObject(name);
        Add<RectTransform>(button);
        Add<Image>(button).sprite = new Sprite { name = name };
        Add<UIBtnResize>(button);
        button.transform.parent = parent;
        return button;
    }

    static void Preloader()
    {
        ScenesPreloader preloader = Add<ScenesPreloader>(new GameObject("preloader"));
        preloader.anim = Add<Animator>(preloader.gameObject);
    }
}
