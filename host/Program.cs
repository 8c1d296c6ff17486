// The host's console program: dotnet run --project host -- SCENE [--data DIR] [--platform NAME] [--offline],
// then commands on standard input, one a line, until quit, the game's own quit or the end of the input.
using System;

static class Program
{
    static int Main(string[] args)
    {
        string scene = null, data = "./save", platform = null;
        bool offline = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--offline") offline = true;
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--platform" && i + 1 < args.Length) platform = args[++i];
            else scene = args[i];
        }
        GameHost host;
        try { host = new GameHost(scene, data, platform, offline, Console.WriteLine); }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            Console.Error.WriteLine("usage: SCENE [--data DIR] [--platform NAME] [--offline]   SCENE: main, calculate, coupon, gaf");
            return 2;
        }
        using (host)
        {
            string line;
            while (!host.Ended && (line = Console.ReadLine()) != null) host.Run(line);
        }
        return 0;
    }
}
