using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as `dotnet run --project example` does, with saved values of its own, and plays
// it through the host's commands.
public static class Game
{
    public static void Start(string saved = "", bool clearSaves = false)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, saved);
        Host.Boot(file, clearSaves);
    }

    public static string Run(string commands) { return Host.Run(commands); }
    public static T Get<T>(string name) { return Host.Find(name).GetComponent<T>(); }
    public static Transform At(string name) { return Get<Transform>(name); }
    public static bool Active(string name) { return Host.Find(name).activeInHierarchy; }

    // Plays level n from the map.
    public static void Level(int n, string saved = "level\ti\t1\n")
    {
        Start(saved);
        Run("frames 1; mouse Level " + n + "; press Mouse0; click Play; frames 3");
    }
}

public static class Units
{
    public static Unit Unit(string name) { return Game.Get<Unit>(name); }
    public static Color Colour(string unit) { return Game.At(unit).FindChild("soldier").GetChild(1).GetComponent<SkinnedMeshRenderer>().material.color; }
}
