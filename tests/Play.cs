using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene of the start, with an empty PlayerPrefs file unless told to keep the last one, and
/// commands run through the start's own reader.
/// </summary>
public class Play
{
    public readonly StringWriter Out = new StringWriter();
    public Scene Scene { get; private set; }
    private readonly Commands commands;

    public Play(Action beforeLaunch = null, bool keepPrefs = false)
    {
        if (!keepPrefs)
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
        EngineHost.Reset();
        EngineHost.Out = Out;
        ResetGameStatics();
        TimeWorker.timeServerUrl = "http://127.0.0.1:1/";
        UnityEngine.Random.InitState(7);
        if (beforeLaunch != null) beforeLaunch();
        Scene = Scene.Build();
        commands = new Commands(Scene);
    }

    /// <summary>A relaunch of the game on the same PlayerPrefs.</summary>
    public Play Relaunch(Action beforeLaunch = null)
    {
        return new Play(beforeLaunch, true);
    }

    /// <summary>The game keeps static delegates and flags that a new scene's Start would add to.</summary>
    private static void ResetGameStatics()
    {
        foreach (Type t in typeof(GameController).Assembly.GetTypes())
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly)
                    f.SetValue(null, null);
        FieldController.isIncreaseMoneyForAdv = false;
        GameController.isCanShowCheckRateMsg = false;
        PlayerController.isAllowedFlip = true;
        PlayerControlStyle.CurrentPlayerControl.isTouch = true;
    }

    public Play Run(params string[] lines)
    {
        foreach (string line in lines)
            commands.Run(line);
        return this;
    }

    /// <summary>Starts a run, past the coins offer of the first start.</summary>
    public Play StartRun()
    {
        return Run("answer no", "click Scripts StartNewGame");
    }

    /// <summary>The player touches a new object of that prefab, through the `hit` command.</summary>
    public Play Hit(string prefab)
    {
        Run("hit " + SpawnOnPlayer(prefab).tag);
        return this;
    }

    public GameObject Obj(string name) { return Scene.Find(name); }
    public T Get<T>(string name) { return Scene.Find(name).GetComponent<T>(); }
    public string Text(string name) { return Get<Text>(name).text; }
    public bool Active(string name) { return Scene.Find(name).activeInHierarchy; }
    public GameController Game { get { return Scene.Scripts.GetComponent<GameController>(); } }
    public float Energy { get { return Game.Energy.value; } }
    public string Printed { get { return Out.ToString(); } }

    /// <summary>The live objects of the field with that tag.</summary>
    public GameObject[] Live(string tag)
    {
        return EngineHost.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    /// <summary>Spawns a prefab of the scene on the player, as FieldController.FillField would.</summary>
    public GameObject SpawnOnPlayer(string prefab)
    {
        FieldController field = Game.field;
        Vector3 at = Scene.Player.transform.position;
        field.Spawn(Obj(prefab), at.x, at.y, field.backgroundScript.Layers.OrderBy(l => Math.Abs(l.position.y - at.y)).First());
        return EngineHost.Objects.Last(g => g.name == prefab + "(Clone)");
    }
}
