// The start: does the Unity player's part and no more. It sets where the data paths lie, saves the
// server the client talks to as the server-select screen would, creates the first scene's object
// "Boot" with Torravan.Boot, then steps frames until Boot's start-up ends or stops.
using System;
using System.IO;
using Torravan;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Returns 0 when every start-up step is reached, 1 when a logged exception stops it first, and
    /// 2 when the frame limit runs out.
    /// </summary>
    static int Main(string[] args)
    {
        string server = "http://127.0.0.1:8080/";
        string data = Path.Combine(Path.GetTempPath(), "juegomatch-player");
        // At the fixed 1/30 s step, 1800 frames make 60 seconds of simulated time.
        int frames = 1800;
        // Arguments are read in pairs; an unknown flag is skipped with its value, a lone last
        // argument is ignored, and int.Parse throws on a non-number after --frames.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--server") server = args[i + 1];
            else if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
        }
        StandIn.DataRoot = data;
        Console.WriteLine("data root: " + StandIn.DataRoot);

        string missing = null, failure = null;
        // Hooked before UserData or Boot exist, so their logs are seen; failure keeps the first
        // exception, missing the latest Missing asset message.
        Application.logMessageReceived += (message, stackTrace, type) =>
        {
            if (message.StartsWith("Missing asset")) missing = message;
            if (type == LogType.Exception && failure == null) failure = message;
        };

        // UserData is made on a throwaway object only to load, change and save the server
        // settings; that object is destroyed before Boot is created.
        var select = new GameObject("ServerSelect");
        UserData user = UserData.Create(select);
        user.Load();
        user.serverKey = "local";
        user.serverShortName = "local";
        user.serverUrl = server;
        user.serverUrlVersion = "1.7.1";
        user.ForceSave();
        UnityEngine.Object.DestroyImmediate(select);
        Console.WriteLine("server: " + server);

        // Steps are checked in order, so a step counts only after every earlier step has been
        // reached.
        var steps = new (string name, Func<bool> reached)[]
        {
            ("UserData.Load", () => SingletonMono<UserData>.instance != null),
            ("UIManager", () => SingletonMono<UIManager>.instance != null),
            ("Resident.InitBeforeInitialScene", () => SingletonMono<Resident>.instance != null),
            ("TransitionManager", () => SingletonMono<TransitionManager>.instance != null),
            ("SceneManager and the first scene", () => SingletonMono<Torravan.SceneManager>.instance != null),
            ("InitAfterInitialScene", () => SingletonMono<Boot>.instance.IsInit()),
        };
        int next = 0;
        new GameObject("Boot").AddComponent<Boot>();
        Console.WriteLine("created the first scene's object: Boot with Torravan.Boot");
        for (int frame = 0; frame < frames; frame++)
        {
            StandIn.Step(1f / 30f);
            // The while reports several steps in one frame, e.g. steps 1 to 4 all reached on frame
            // 1.
            while (next < steps.Length && steps[next].reached())
                Console.WriteLine("reached: " + steps[next++].name);
            if (next == steps.Length)
            {
                Console.WriteLine("start-up finished after " + (frame + 1) + " frames");
                return 0;
            }
            // Success is checked first, so a frame that both ends start-up and logs an exception
            // counts as finished.
            if (failure != null)
            {
                Console.WriteLine("start-up stopped at frame " + (frame + 1) + ": " + failure);
                Console.WriteLine(missing != null
                    ? "the engine asset that stopped it: " + missing + " (engine prefabs and scenes are not in the source)"
                    : "no missing engine asset was reported");
                return 1;
            }
        }
        // Reaching every step returns earlier, so next is below steps.Length here and steps[next]
        // is in range.
        Console.WriteLine("start-up did not end within " + frames + " frames; next step: " + steps[next].name);
        Console.WriteLine(missing != null ? "last missing engine asset: " + missing : "no missing engine asset was reported");
        return 2;
    }
}
