// The start command: runs the game in the host, reading one command a line from standard input.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool editor = false;
            bool offline = false;
            // The data folder defaults to "data" under the working directory.
            string data = Path.Combine(Environment.CurrentDirectory, "data");
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--editor": editor = true; break;
                    case "--offline": offline = true; break;
                    // --data takes the next argument; given as the last argument, it falls through
                    // to the usage error.
                    case "--data" when i + 1 < args.Length: data = args[++i]; break;
                    default:
                        Console.Error.WriteLine("usage: Host [--editor] [--offline] [--data DIR]");
                        // Any unknown argument prints the usage and exits with code 2 before the
                        // game starts.
                        return 2;
                }
            }

            var session = new HostSession(data, editor, offline, Console.Out);
            string line;
            // Reads lines until input ends or Execute reports that the session has ended; in both
            // cases the exit code is 0.
            while ((line = Console.ReadLine()) != null)
            {
                if (!session.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
