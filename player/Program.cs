// The start: loads a scene (default "main") and reads commands from standard input until quit or end of input.
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var scene = args.Length > 0 ? args[0] : "main";
            if (!Scenes.Load(scene))
            {
                Console.Error.WriteLine("no scene " + scene + " (scenes: " + string.Join(", ", Scenes.Names) + ")");
                return 1;
            }
            string line;
            while (!StubEngine.QuitRequested && (line = Console.ReadLine()) != null)
                if (!Commands.Execute(line, Console.Out)) break;
            return 0;
        }
    }
}
