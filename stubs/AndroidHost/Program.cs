// The stand-in device's command line (stubs/AndroidHost): `dotnet run --project stubs/AndroidHost
// -- participant` (or `follower`) starts that app, prints its screen, and reads one command a line
// from standard input until `quit`; after each screen it prints the line "--".
namespace AndroidHost
{
    using System;
    using System.Reflection;

    public static class Program
    {
        public static readonly string[][] Apps =
        {
            new[] { "participant", "Fentavio.WelviTo.Norvevex.Participant.Droid" },
            new[] { "follower", "Fentavio.WelviTo.Norvevex.Follower.Droid" }
        };

        public const string EndOfScreen = "--";

        public static int Main(string[] args)
        {
            var app = Array.Find(Apps, a => args.Length > 0 && a[0] == args[0]);
            if (app == null)
            {
                Console.Error.WriteLine("usage: AndroidHost participant|follower");
                return 2;
            }

            var device = new Device();
            device.Launch(Assembly.Load(app[1]));
            Console.Write(device.Screen());
            Console.WriteLine(EndOfScreen);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    Console.Write(device.Run(line));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("! " + ex.Message);
                }

                Console.WriteLine(EndOfScreen);
            }

            return 0;
        }
    }
}
