/*
 * Base for scene tests: Start writes the given JSON save into a temporary folder owned by the test
 * instance, points PERSISTENT_DATA_PATH there, resets the engine and the game's static state,
 * builds the scene and steps one frame. The other helpers read the save back, build timestamps,
 * find objects by name and tap them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the start's scene anew on a save file of its own; the engine and the game's
/// singletons are static, so tests run one at a time.
/// </summary>
public abstract class SceneTest
{
    /// <summary>
    /// A new GUID folder for each test instance keeps save files apart between tests.
    /// </summary>
    readonly string file = Path.Combine(Path.GetTempPath(), "cargame-" + Guid.NewGuid(), "GameData.json");

    protected Scene Start(string save = "{}")
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.GetDirectoryName(file));
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, save);
        Engine.Reset();
        // Clears GameData's private static instance field, so no GameData left over from an
        // earlier test is used.
        typeof(GameData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        PlayerProxy.Instance.CurrentPlayer = new ReactiveProperty<PlayerCar>();
        // Videos start as available, because a test may have turned them off.
        BaiduAdManager.Instance.HasRewardVideo = true;
        var scene = Scene.Build();
        Engine.Frame(1f / 60);
        return scene;
    }

    /// <summary>
    /// The file is parsed again on each read, so it always shows the latest write.
    /// </summary>
    protected JObject Saved => JObject.Parse(File.ReadAllText(file));

    /// <summary>
    /// The "s" format gives yyyy-MM-ddTHH:mm:ss with no zone, so only the UTC form gets a Z.
    /// </summary>
    protected static string Ago(double hours, bool utc = false) =>
        (utc ? DateTime.UtcNow : DateTime.Now).AddHours(-hours).ToString("s") + (utc ? "Z" : "");

    /// <summary>
    /// ElementAt throws if fewer than index + 1 objects have that name.
    /// </summary>
    protected static GameObject Find(string name, int index = 0) => Engine.Objects.Where(go => go.name == name).ElementAt(index);

    /// <summary>
    /// Enumerating a Transform goes through its direct children only.
    /// </summary>
    protected static T Get<T>(Component parent, string child) =>
        parent.transform.Cast<Transform>().First(t => t.gameObject.name == child).gameObject.GetComponent<T>();

    protected static void Tap(GameObject go) => go.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData());
}
