// The console start: plays Unity's part for the game. It builds the main scene in code, then reads
// commands from standard input, one a line, until the input ends or the game quits.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Scene.Install(Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt");
        string seed = Environment.GetEnvironmentVariable("SEED");
        if (!string.IsNullOrEmpty(seed))
            UnityEngine.Random.InitState(int.Parse(seed));
        Engine.LoadScene(Scene.MAIN);
        Engine.Frame();
        string line;
        while (!Engine.IsQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try { Commands.Execute(line); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
            }
        }
        Engine.Quit();
        return 0;
    }
}
