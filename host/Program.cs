using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game as Unity would (registers the scenes and prefabs, loads "Splash"), then runs
/// frames and reads commands from standard input, one a line, until the input ends:
/// tap NAME, drag FROM TO, wait SECONDS, pause, resume, show, quit.
/// The save data goes to the folder given by --data DIR (default: SaveData beside the program);
/// --seed N fixes the random rolls.
/// </summary>
public static class Program
{
    public const float FrameTime = 0.05f;

    public static void Main(string[] args)
    {
        int data = Array.IndexOf(args, "--data");
        if (data >= 0 && data + 1 < args.Length)
            Engine.DataFolder = args[data + 1];
        // A fixed seed makes a session's random rolls repeat, as the README's sample needs.
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0 && seed + 1 < args.Length)
            UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line))
                return;
        }
        Engine.Quit();
    }

    public static void Start()
    {
        GameScenes.Register();
        SceneManager.LoadScene("Splash");
        Wait(1);
    }

    /// <summary>
    /// Runs one command; false once the game has quit.
    /// </summary>
    public static bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        Console.WriteLine("> " + line);
        switch (words[0])
        {
            case "tap":
                var target = Find(words[1]);
                if (target != null && target.GetComponent<Selectable>() != null)
                    target.GetComponent<Selectable>().Press();
                else
                    Console.WriteLine("no button " + words[1]);
                Wait(FrameTime);
                break;
            case "drag":
                Drag(Find(words[1]), Find(words[2]));
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                Wait(FrameTime);
                break;
            case "show":
                Show();
                break;
            case "quit":
                Engine.Quit();
                return false;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
        return true;
    }

    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds - 0.001f; t += FrameTime)
            Engine.RunFrame(FrameTime);
    }

    static GameObject Find(string name)
    {
        var found = GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
        if (found == null)
            Console.WriteLine("no object " + name);
        return found;
    }

    /// <summary>
    /// World objects are dragged with the mouse (press over FROM, move to TO, release); objects
    /// under a canvas get the messages their event triggers would get.
    /// </summary>
    static void Drag(GameObject from, GameObject to)
    {
        if (from == null || to == null)
            return;
        if (from.GetComponentInParent<Canvas>() != null)
        {
            var data = new PointerEventData { pointerDrag = from, position = to.transform.position };
            from.SendMessage("OnBeginDrag", data, SendMessageOptions.DontRequireReceiver);
            Wait(FrameTime);
            from.SendMessage("OnDrag", data, SendMessageOptions.DontRequireReceiver);
            to.SendMessage("OnDrop", data, SendMessageOptions.DontRequireReceiver);
            from.SendMessage("OnDragEnd", data, SendMessageOptions.DontRequireReceiver);
            Wait(FrameTime);
            return;
        }
        Vector3 begin = Camera.main.WorldToScreenPoint(from.transform.position);
        Vector3 end = Camera.main.WorldToScreenPoint(to.transform.position);
        Engine.SetMouse(begin, true);
        Engine.RunFrame(FrameTime);
        for (int i = 1; i <= 5; i++)
        {
            Engine.SetMouse(Vector3.Lerp(begin, end, i / 5f), true);
            Engine.RunFrame(FrameTime);
        }
        Engine.SetMouse(end, false);
        Wait(0.5f);
    }

    public static void Show()
    {
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            Console.WriteLine("text " + text.name + ": " + text.text);
        if (Map.inst == null)
            return;
        foreach (var plate in GameManager.share.GetAllTowerPlates())
        {
            var turret = plate.Target;
            Console.WriteLine(plate.name + ": " + (plate.IsLocked ? "locked" :
                turret != null ? turret.Type + " Lv" + turret.Lv : "empty"));
        }
        foreach (var enemy in GameManager.share.spawnedEnemies)
            Console.WriteLine("enemy " + enemy.name + " hp " + enemy.currentHp);
        Console.WriteLine("level " + Level.CurrentLevel + ", coins " + ItemManager.Coins);
    }
}
