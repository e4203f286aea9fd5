using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example host does, on a fresh save, and types the player's commands.
/// </summary>
static class Game
{
    public static void Launch()
    {
        PlayerPrefs.DeleteAll();
        Time.time = 0;
        Time.timeScale = 1;
        Application.quitRequested = false;
        Social.localUser = new LocalUser();
        Social.reported.Clear();
        LevelManager.isFromPlayMenu = false;
        Program.Start();
    }

    // Opens Play2 from Home on the given level and mode and runs its first frame.
    public static void Level(int id, int mode = 1)
    {
        Launch();
        PlayerPrefs.SetInt("ArrivalLevelID", id);
        PlayerPrefs.SetInt("Mode", mode);
        Run("call MainMenu.LoadLevel 1", "wait 0.04");
    }

    public static string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines)
        {
            Program.Run(line, output);
        }
        Assert.DoesNotContain("error", output.ToString());
        return output.ToString();
    }

    public static GameObject Obj(string name) => Engine.Objects.First(o => o.name == name);

    public static bool Active(string name) => Obj(name).activeSelf;

    public static string TextOf(string name) => Obj(name).GetComponent<Text>().text;

    public static T Get<T>() where T : Object => Object.FindObjectOfType<T>();
}
