// Starts the host's scenes for the tests; each test gets its own data folder.
using System.IO;

static class Play
{
    public const string NewPlayerCommands =
        "wait 1\npress MainManager startBtnEvent\nwait 1\npress MainManager loginWithAnonymous\nwait 2\n" +
        "press IntroManager DisplayNextSentence\npress IntroManager DisplayNextSentence\npress IntroManager DisplayNextSentence\n" +
        "press TutorialManager nextPage\npress TutorialManager nextPage\npress TutorialManager nextPage\nwait 1";

    public static string NewDir() => Directory.CreateTempSubdirectory("game-test-").FullName;

    public static GameHost Start(string scene = "main", string dir = null, string platform = null, bool offline = false)
        => new GameHost(scene, dir ?? NewDir(), platform, offline);

    // A new player past the log-in, the intro and the tutorial, on the play panel.
    public static GameHost NewPlayer(string dir = null, string platform = null)
    {
        var host = Start("main", dir, platform);
        host.Run(NewPlayerCommands);
        return host;
    }
}
