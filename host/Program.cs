// The start: `dotnet run --project host [input-file]`. Reads one command a line from the file or
// from standard input (see README) and prints the screen after each.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataDir = Game.Setting("GAME_DATA_DIR", Path.Combine(Environment.CurrentDirectory, "userdata"));
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            Game.Start(dataDir);
            Console.WriteLine(Game.Screen());
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                try
                {
                    if (!Game.Do(line)) break;
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }
    }
}
