using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The example's scene in a fresh world with its own PlayerPrefs folder; what the game prints is
/// captured. Restart() starts the game again on the same saved data, as a new launch does.
/// </summary>
public sealed class GameSession : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    Host host;

    /// <summary>A first launch, or one that resumes at a saved checkpoint.</summary>
    public GameSession(int level = 0, int seed = 1, Action prefs = null)
    {
        Application.persistentDataPath = folder;
        Console.SetOut(output);
        Engine.Reset();
        if (level > 0)
        {
            PlayerPrefs.SetInt("FlagCount", level);
            PlayerPrefs.SetInt("TargetLevel", level);
        }
        prefs?.Invoke();
        PlayerPrefs.Save();
        Start(seed);
    }

    void Start(int seed)
    {
        Engine.Reset();
        Globals.firstLaunch = true;
        UnityEngine.Random.InitState(seed);
        host = new Host();
        Scene.Load();
    }

    /// <summary>Quits as the example does at the end of input, then launches again, the saved data changed first by prefs.</summary>
    public void Restart(Action prefs = null, int seed = 1)
    {
        host.Finish();
        Engine.Reset();
        prefs?.Invoke();
        PlayerPrefs.Save();
        Start(seed);
    }

    public GameController Gc { get { return GameObject.Find("GameController").GetComponent<GameController>(); } }
    public Sun Sun { get { return GameObject.Find("CircleSun").GetComponent<Sun>(); } }
    public string Output { get { return output.ToString(); } }

    public void Run(params string[] commands)
    {
        foreach (string command in commands) host.Execute(command);
    }

    /// <summary>Boot and the intro's end, then that many seconds.</summary>
    public void EndIntro(float seconds)
    {
        Run("frames 10", "send /Canvas/tutorial/Boxes/Intro OnAnimDone", "wait " + Num(seconds));
    }

    /// <summary>A tap in the middle of the screen, and a frame.</summary>
    public void Tap()
    {
        Run("press 900 300", "release", "frames 1");
    }

    /// <summary>Boot, the intro's end and the launch, with the level 0 hints closed.</summary>
    public void Launch()
    {
        EndIntro(6);
        Run("press 900 300", "release", "wait 6");
        CloseHints();
    }

    /// <summary>The first laid blocks from the left, feathers left out (they are caught, not bounced on).</summary>
    public BlockBase[] FirstBlocks(int count)
    {
        return Active<BlockBase>().Where(b => !(b is Feather)).OrderBy(b => b.transform.position.x).Take(count).ToArray();
    }

    /// <summary>Taps away the tutorial boxes that pause the game, each once its timer has run.</summary>
    public void CloseHints()
    {
        while (Time.timeScale == 0f) Run("press 900 300", "release", "wait 6");
    }

    /// <summary>Warps onto a block's top and bounces on it once.</summary>
    public void Bounce(GameObject block)
    {
        string kind = block.name.Replace("(Clone)", "");
        Bounds top = block.GetComponent<BlockBase>().GetCollider().bounds;
        Run("warp " + Num(top.center.x) + " " + Num(top.max.y + 0.5f), "touch " + kind, "frames 1", "leave " + kind);
    }

    static string Num(float f) { return f.ToString(System.Globalization.CultureInfo.InvariantCulture); }

    /// <summary>Active components of that type in the scene, pooled copies left out.</summary>
    public T[] Active<T>()
    {
        return Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    public string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
    public bool Shown(string path) { return GameObject.Find(path) != null; }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Empty(Engine.errors);
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}
