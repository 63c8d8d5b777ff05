// The start: does the Unity player's part. Builds the scene (Scene.cs), runs frames of 0.1 s game time
// and reads typed commands from standard input, one a line (see README.md).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public const float FRAME = 0.1f;

    public static int Main(string[] args)
    {
        string data = "save";
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--data") data = args[i + 1];
        Directory.CreateDirectory(data);
        Scene.Build(Path.GetFullPath(data));
        Scene.Frames(1);

        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Console.Write(Scene.Command(line)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        Scene.Quit();
        return 0;
    }
}
