// dotnet run --project example [--data DIR] [COMMAND_FILE]: starts the game and reads typed commands from stdin or the file.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataDir = Path.Combine(Environment.CurrentDirectory, "save");
            TextReader input = Console.In;
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    dataDir = args[++i];
                }
                else
                {
                    input = new StreamReader(args[i]);
                }
            }
            // Unity's player log: every message and exception goes to Player.log in the data folder.
            Directory.CreateDirectory(dataDir);
            Debug.Output = new StreamWriter(Path.Combine(dataDir, "Player.log")) { AutoFlush = true };
            Boot.Start(dataDir);
            // The first scene opens over its first second.
            EngineHost.RunFor(1f);
            Console.WriteLine(Commands.Help);
            Console.WriteLine(Commands.Show());
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                string output = Commands.Run(line);
                if (output == null)
                {
                    break;
                }
                Console.WriteLine(output);
            }
            EngineHost.Clear();
            return 0;
        }
    }
}
