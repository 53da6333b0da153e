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
        Application.dataPath = dataPath ?? NewDataPath();
        var go = new GameObject("DataManager");
        var dataManager = go.AddComponent<DataManager>();
        dataManager._BGMManager = go.AddComponent<BGMManager>();
        return dataManager;
    }
}
