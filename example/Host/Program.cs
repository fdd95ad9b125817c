/*
 * The host example: does the engine's part at the start of the game. It builds what the first
 * scene (01_Init) holds, its root object with the context view and the InitView with its camera,
 * wakes it, and runs frames for a few seconds (or until the game quits).
 * Usage: dotnet run --project example/Host [seconds]
 */
using System.Globalization;
using UnityEngine;

public static class HostProgram
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 6f;

        EngineHost.SetActiveScene("01_Init");
        var camera = new GameObject("Main Camera");
        var root = new GameObject("Init");
        root.SetActive(false);
        root.AddComponent<GameContextView>();
        root.AddComponent<InitView>().cameraObject = camera;
        root.SetActive(true);

        EngineHost.Run(seconds);
        Debug.Log(EngineHost.QuitRequested ? "[Host] The game quit." : "[Host] Stopped after " + seconds + " s.");
    }
}
