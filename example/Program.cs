/*
 * Runs the game scene as a console session: Scene.Build creates everything, Engine.Frame is called
 * once, and each non-empty input line then becomes a command. Screen turns the scene into a map
 * from object path to a text of its transform and visible components. That map is taken before and
 * after every command, and the difference is printed: new or changed entries with their text,
 * vanished ones as hidden. Command gets the earlier map, so show lists the state as it stood
 * before the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, then reads commands from standard input, one a line, and prints
/// what each changed on screen and what the game logs.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var scene = Scene.Build();
        Engine.Frame(1f / 60);
        Console.WriteLine("started; commands are listed in README.md");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            var before = Screen();
            bool known;
            // Parse failures count as an unknown command rather than ending the program: wait
            // without a number throws FormatException, an unknown car state throws
            // ArgumentException, and car without a height throws IndexOutOfRangeException. The
            // diff below still runs, so changes made before the throw are printed.
            try
            {
                known = Command(scene, words, before);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                known = false;
            }
            if (!known)
            {
                Console.WriteLine("unknown command or name: " + line);
            }
            var after = Screen();
            // A path counts as changed when it is new or its text differs, e.g. the Buy button
            // turning non-interactable prints Garage/Buy with button not interactable in its text.
            foreach (var change in after.Where(a => !before.TryGetValue(a.Key, out var old) || old != a.Value))
            {
                Console.WriteLine("  " + change.Key + ": " + change.Value);
            }
            // Screen drops an inactive object together with its whole subtree, so deactivating a
            // parent prints a hidden line for it and for each descendant.
            foreach (var gone in before.Keys.Except(after.Keys))
            {
                Console.WriteLine("  " + gone + ": hidden");
            }
            // quit has already sent OnApplicationQuit inside Command, so it returns here instead
            // of reaching the send after the loop, which only end of input reaches.
            if (words[0] == "quit")
            {
                return;
            }
        }
        Engine.Send("OnApplicationQuit");
    }

    static bool Command(Scene scene, string[] words, Dictionary<string, string> screen)
    {
        // With no second word the argument is "", which no guarded case accepts, so garage, daily
        // or ads alone return false.
        var argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "show":
                foreach (var shown in screen)
                {
                    Console.WriteLine(shown.Key + ": " + shown.Value);
                }
                return true;
            case "wait":
                Engine.Run(float.Parse(argument));
                return true;
            case "garage" when argument == "open":
                scene.OpenGarage();
                return true;
            case "garage" when argument == "close":
                scene.GarageScreen.OnHideScreen();
                return true;
            case "tap":
                // Matches active objects by name with (Clone) removed, so copies made from a
                // prefab answer to the prefab's name. The optional third word picks which match,
                // counted from 0 in Engine.Objects order, e.g. tap World 1 taps the second World
                // object. No match, an index outside the matches, or no IPointerClickHandler gives
                // null and so false.
                var handler = Engine.Objects.Where(go => go.activeInHierarchy && go.name.Replace("(Clone)", "") == argument)
                    .ElementAtOrDefault(words.Length > 2 ? int.Parse(words[2]) : 0)?.GetComponent<IPointerClickHandler>();
                handler?.OnPointerClick(new PointerEventData());
                return handler != null;
            case "fling":
                scene.CarsScroll.velocity = new Vector2(float.Parse(argument), 0);
                return true;
            case "car":
                // e.g. car WaitForStop 2 sets the state and puts the car at (0, 2, 0); the height
                // word is required.
                scene.Car.CurrentState = Enum.Parse<PlayerCar.State>(argument);
                scene.Car.transform.position = new Vector3(0, float.Parse(words[2]), 0);
                return true;
            case "daily" when argument == "check":
                Console.WriteLine(scene.DailyCheck());
                return true;
            case "daily" when argument == "collect":
                Console.WriteLine(scene.DailyCollect());
                return true;
            case "ads" when argument == "on" || argument == "off":
                BaiduAdManager.Instance.HasRewardVideo = argument == "on";
                return true;
            case "pause":
                Engine.Send("OnApplicationPause", true);
                return true;
            case "unfocus":
                Engine.Send("OnApplicationFocus", false);
                return true;
            case "quit":
                Engine.Send("OnApplicationQuit");
                return true;
        }
        return false;
    }

    /// <summary>
    /// Each active object by its path (name#k where siblings share a name) with what it shows.
    /// </summary>
    static Dictionary<string, string> Screen()
    {
        var screen = new Dictionary<string, string> { ["coins"] = GameData.Instance.Coins.ToString() };
        Describe(Engine.Objects.Where(go => go.transform.parent == null), "", screen);
        return screen;
    }

    /// <summary>
    /// Each active sibling gets path plus name, with #k when siblings share the name. k is its
    /// index among all of them, inactive ones included, so the numbers stay put when one is hidden.
    /// </summary>
    static void Describe(IEnumerable<GameObject> siblings, string path, Dictionary<string, string> screen)
    {
        var all = siblings.ToList();
        foreach (var go in all.Where(go => go.activeSelf))
        {
            var same = all.Where(other => other.name == go.name).ToList();
            var name = path + go.name + (same.Count > 1 ? "#" + same.IndexOf(go) : "");
            screen[name] = Describe(go);
            Describe(go.transform.Cast<Transform>().Select(child => child.gameObject), name + "/", screen);
        }
    }

    static string Describe(GameObject go)
    {
        var transform = go.transform;
        var parts = new List<string>();
        if (transform.position.magnitude > 0) parts.Add("at " + transform.position);
        if (transform.eulerAngles.y != 0) parts.Add($"angle {transform.eulerAngles.y:0.#}");
        if ((transform.localScale - Vector3.one).magnitude > 0) parts.Add("scale " + transform.localScale);
        if (go.layer != 0) parts.Add("layer " + go.layer);
        foreach (var component in go.GetComponents<Component>())
        {
            // Text, Image, Button, Camera and ScrollRect are Behaviours too, so their arms must
            // come before the Behaviour arm, which reports only other disabled behaviours.
            // Unmatched components give null, which the Join drops.
            parts.Add(component switch
            {
                Text text => $"\"{text.text}\" {text.color}",
                Image image => image.enabled ? $"image {image.color} {image.sprite?.name}".TrimEnd() : "image off",
                RawImage raw => "texture " + (raw.texture?.name ?? "none"),
                Button button => button.interactable ? "button" : "button not interactable",
                UIButton button => button.Interactable ? "button" : "button not interactable",
                Camera camera => camera.enabled ? "camera on" : "camera off",
                ScrollRect scroll => $"scroll {scroll.horizontalNormalizedPosition:0.###}",
                ParticleSystem particles => Particles(particles),
                Behaviour behaviour when !behaviour.enabled => behaviour.GetType().Name + " off",
                TrailRenderer trail when !trail.enabled => "TrailRenderer off",
                _ => null
            });
        }
        return string.Join(", ", parts.Where(part => part != null));
    }

    /// <summary>
    /// Reports the live count and mean position, e.g. particles at (0, 0, 0) and (2, 0, 0) give 2
    /// around (1, 0, 0). With no particles it returns null, so the part is left out.
    /// </summary>
    static string Particles(ParticleSystem system)
    {
        var particles = new ParticleSystem.Particle[system.particleCount];
        system.GetParticles(particles);
        var sum = particles.Aggregate(Vector3.zero, (total, particle) => total + particle.position);
        return particles.Length == 0 ? null : $"{particles.Length} particles around {sum * (1f / particles.Length)}";
    }
}
