// Starts the host's scenes for the tests; each test gets its own data folder.
using System;
using System.IO;

static class Play
{
    // A saved player's start: the start button, then the village.
    public const string Restart = "wait 1\npress MainManager startBtnEvent\nwait 2";
    // From the intro through the tutorial to the play panel.
    public const string ToPlayPanel = "press IntroManager DisplayNextSentence\npress IntroManager DisplayNextSentence\npress IntroManager DisplayNextSentence\n" +
        "press TutorialManager nextPage\npress TutorialManager nextPage\npress TutorialManager nextPage\nwait 1";

    public static string NewDir() => Directory.CreateTempSubdirectory("game-test-").FullName;

    public static GameHost Start(string scene = "main", string dir = null, string platform = null, bool offline = false)
        => new GameHost(scene, dir ?? NewDir(), platform, offline);

    // A new player past the log-in, the intro and the tutorial, on the play panel.
    public static GameHost NewPlayer(string dir = null, string platform = null)
    {
        var host = Start("main", dir, platform);
        host.Run("wait 1\npress MainManager startBtnEvent\nwait 1\npress MainManager loginWithAnonymous\nwait 2\n" + ToPlayPanel);
        return host;
    }

    // A returning player whose save holds what `set` wrote: a new player is changed and saved to the database
    // stand-in, then the game starts again on the same data folder and loads that save.
    public static GameHost Returning(Action<PlayerData> set, string dir = null)
    {
        dir = dir ?? NewDir();
        using (var first = NewPlayer(dir))
        {
            set(first.Find<DataManager>().myPlayerData);
            first.Run("press DataManager SaveJson");
        }
        var host = Start("main", dir);
        host.Run(Restart);
        return host;
    }
}
