using System;

/// <summary>
/// The start: builds the scene, then reads commands from standard input and prints what the user
/// would see and hear.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string timeServer = Environment.GetEnvironmentVariable("TIME_SERVER_URL");
        if (!string.IsNullOrEmpty(timeServer))
            TimeWorker.timeServerUrl = timeServer;

        // A fixed seed, so that a session replays the same field
        UnityEngine.Random.InitState(7);
        Scene scene = Scene.Build();
        new Commands(scene).RunAll(Console.In);
    }
}
