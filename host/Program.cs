// The start (dotnet run): does the Unity player's part. It loads the first scene, then reads typed
// commands, one a line, each stepping the frame loop; the end of input ends it too.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>The length of one frame, in seconds.</summary>
    public const float Step = 0.05f;

    const string Usage = "; commands: down X Y, move X Y, up, wait SECONDS, click OBJECT METHOD [ARG], show, quit";

    public static void Main()
    {
        Open("Logo");
        for (string line; (line = Console.ReadLine()) != null && Do(line);) { }
    }

    /// <summary>Sets up the screen and loads the scene, as the player does at start.</summary>
    public static void Open(string scene)
    {
        Screen.width = 720;
        Engine.build = Scenes.Build;
        Engine.Load(scene);
        Engine.Frame(0);
    }

    /// <summary>Runs one typed command; false once it is quit.</summary>
    public static bool Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null: break;
                case "down":
                case "move":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    Input.pressed = words[0] == "down";
                    break;
                case "up": Input.released = true; break;
                case "wait":
                    for (int frames = (int)Math.Round(Number(words[1]) / Step); frames > 1; frames--)
                        Engine.Frame(Step);
                    break;
                case "click":
                    GameObject target = GameObject.Find(words[1]);
                    string method = words[2];
                    if (target == null)
                        Console.WriteLine("No object " + words[1]);
                    else
                        Engine.Frame(Step, () => target.SendMessage(method, words.ElementAtOrDefault(3)));
                    return true;
                case "show":
                    Engine.Frame(Step);
                    Show();
                    return true;
                case "quit": return false;
                default:
                    Console.WriteLine("Unknown command " + words[0] + Usage);
                    return true;
            }
            Engine.Frame(Step);
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("Cannot read " + line + Usage);
        }
        return true;
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>The chips on the board, leaving out those tagged "destroyed" that are still shrinking.</summary>
    public static Cell[] Chips() => Engine.objects.Where(g => g.tag != "destroyed").Select(g => g.GetComponent<Cell>()).Where(c => c != null).ToArray();

    /// <summary>Prints the board, the texts, the UI sprites and the animators of the current scene.</summary>
    static void Show()
    {
        Console.WriteLine("Scene " + Engine.scene + ", mode " + GameParams.Instance.gameType);
        Cell[] chips = Chips();
        float[] columns = chips.Select(c => c.transform.position.x).Distinct().OrderBy(x => x).ToArray();
        if (chips.Length > 0)
            Console.WriteLine("chips (kind and bonus), columns at x = " + string.Join(" ", columns));
        foreach (float y in chips.Select(c => c.transform.position.y).Distinct().OrderByDescending(y => y))
            Console.WriteLine("y " + y.ToString().PadLeft(6) + ":  " + string.Concat(columns.Select(x =>
                (chips.FirstOrDefault(c => c.transform.position.x == x && c.transform.position.y == y) is Cell c ? c.type + c.bonus : ".").PadRight(6))));
        foreach (GameObject g in Engine.objects)
        {
            string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TextMeshProUGUI>()?.text;
            if (text != null)
                Console.WriteLine(g.name + ": " + text);
            if (g.GetComponent<AudioSource>()?.isPlaying == true)
                Console.WriteLine(g.name + " has played its sound");
            if (g.GetComponent<Image>() is Image image)
                Console.WriteLine(g.name + " shows " + image.sprite?.name);
            if (g.GetComponent<Animator>() is Animator animator && (animator.bools.Count > 0 || animator.trigger != null))
                Console.WriteLine(g.name + " animator: " + string.Join(", ", animator.bools.Select(b => b.Key + " = " + b.Value)) + " last " + animator.trigger);
        }
    }
}
