using System;
using System.IO;

namespace Host
{
    /// <summary>
    /// The start command: runs the game with its save folder (default ./save), reading one command a line from
    /// standard input and printing the game's log and each command's answer.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var saveDir = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
            var session = new Session(saveDir, Console.Out) { realTime = true };
            session.Start();
            Console.WriteLine("ready: lobby open; save folder " + saveDir);
            string line;
            while (!session.hasQuit && (line = Console.ReadLine()) != null)
            {
                try
                {
                    var answer = session.Execute(line);
                    if (answer.Length > 0)
                        Console.WriteLine(answer);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            Console.WriteLine("quit");
            return 0;
        }
    }
}
