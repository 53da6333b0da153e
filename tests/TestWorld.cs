using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestWorld
{
    public static string NewDataPath()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, "Game_Data");
    }

    /// <summary>
    /// A fresh world holding only the DataManager object, as the title scene holds it.
    /// </summary>
    public static DataManager NewDataManager(string dataPath = null)
    {
        EngineLoop.Reset();
        Random.InitState(1);
        Application.dataPath = dataPath ?? NewDataPath();
        var go = new GameObject("DataManager");
        var dataManager = go.AddComponent<DataManager>();
        dataManager._BGMManager = go.AddComponent<BGMManager>();
        return dataManager;
    }
}

/// <summary>
/// The host's game, driven by the same commands a player types.
/// </summary>
static class Play
{
    /// <summary>Boots the host on a fresh save folder and waits for the title UI.</summary>
    public static void Title(int seed = 1)
    {
        Random.InitState(seed);
        Application.dataPath = TestWorld.NewDataPath();
        Game.Boot();
        Do("wait 4");
    }

    /// <summary>From a fresh title, drops the given (unlocked) hero: control "Drop",
    /// "DropBattleRoyale" or "DropTeamDeathMatch".</summary>
    public static GameManager Game1(CharacterType hero, string drop = "Drop", int seed = 1)
    {
        Title(seed);
        var dm = DataManager.Instance;
        dm._CurrCharacterInfo = dm._CharacterInfoList.Find(c => c._CharacterType == hero);
        dm._CurrCharacterInfo._IsLocked = false;
        Do("tap " + drop, "wait 2");
        return One<GameManager>();
    }

    public static string Do(params string[] lines)
    {
        var output = new System.Text.StringBuilder();
        foreach (string line in lines)
            output.Append(Game.Execute(line));
        return output.ToString();
    }

    /// <summary>The one live component of the type, active or not.</summary>
    public static T One<T>() where T : Object
    {
        return Assert.Single(Object.FindObjectsOfType<T>(true));
    }

    /// <summary>The text of the active Text object with that name.</summary>
    public static string Text(string name)
    {
        foreach (var text in Object.FindObjectsOfType<UnityEngine.UI.Text>())
            if (text.gameObject.name == name)
                return text.text;
        return null;
    }
}
