// The start: builds the game's scene on the stand-in engine and plays it from commands typed on standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine(Game.Start());
        string line;
        while (!StandIn.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            Console.Write("> " + line + "\n" + Game.Run(line));
        }
        StandIn.Shutdown();
    }
}
