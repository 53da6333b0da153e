// Console start: loads the title scene, then plays one command a line from standard input until
// the input ends, `quit` is given or the game calls Application.Quit().
using System;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Game.Boot();

        while (!Game.Stopped)
        {
            string line = Console.ReadLine();
            if (line == null)
                break;
            if (Console.IsInputRedirected && line.Trim().Length > 0)
                Console.WriteLine("> " + line.Trim());
            Console.Write(Game.Execute(line));
        }

        if (EngineLoop.ErrorCount > 0)
            Console.Error.WriteLine("errors logged: " + EngineLoop.ErrorCount);
        return 0;
    }
}
