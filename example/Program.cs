// The host's part that Unity plays: loads the title, feeds the pads from typed lines and prints the
// screen after each line. A line is "<frames> [held KeyCode names...] [Axis=value...] [mouse=x,y]".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Maps each object to the look it had at the last print, so PrintScreen can report only
    /// changes; PrintScreen replaces the whole map each time.
    /// </summary>
    static Dictionary<GameObject, string> shown = new Dictionary<GameObject, string>();

    public static void Main()
    {
        Scenes.Register();
        // LoadScene only marks scene 0 as pending, and the frame loads it at its end, so the Title
        // scene's objects exist and have started before the first line is read.
        SceneManager.LoadScene(0);
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Run(line))
            {
                PrintScreen();
            }
            else
            {
                Console.WriteLine("cannot read: " + line);
            }
        }
    }

    /// <summary>Holds what the line names for its frames, then releases it; false when it cannot be read.</summary>
    public static bool Run(string line)
    {
        // Empty entries are dropped, so runs of spaces between words are harmless.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var keys = new List<KeyCode>();
        var axes = new Dictionary<string, float>();
        Vector3 mouse = new Vector3();
        // Zero frames is accepted: the keys are held and released with no frame in between, so
        // they reach no script, but the mouse position still changes.
        if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0)
        {
            return false;
        }
        foreach (string word in words.Skip(1))
        {
            string[] pair = word.Split('=');
            // For "mouse=3,4" this gives [3, 4]. For "Speed=x" it gives [NaN]. A word with no "="
            // gives an empty array. The last two cases leave numbers false.
            float[] values = pair.Length == 2 ? pair[1].Split(',').Select(Number).ToArray() : new float[0];
            bool numbers = values.Length > 0 && !values.Any(float.IsNaN);
            // KeyCode names are tried first and must match exactly, case included. A word that is
            // neither a key, a mouse pair nor a single-valued axis makes the whole line
            // unreadable.
            if (Enum.GetNames(typeof(KeyCode)).Contains(word))
            {
                keys.Add(Enum.Parse<KeyCode>(word));
            }
            else if (pair[0] == "mouse" && numbers && values.Length == 2)
            {
                mouse = new Vector3(values[0], values[1], 0);
            }
            else if (pair[0] != "mouse" && numbers && values.Length == 1)
            {
                // An axis named twice keeps its last value.
                axes[pair[0]] = values[0];
            }
            else
            {
                return false;
            }
        }
        Input.Hold(keys, axes, mouse);
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        // Keys and axes are released, but the mouse stays where the line put it. The release only
        // reaches the scripts on the first frame of the next line, which is where GetKeyUp fires.
        Input.Hold(new KeyCode[0], new Dictionary<string, float>(), mouse);
        return true;
    }

    static float Number(string text)
    {
        // Parsing uses the invariant culture, so "0.5" reads the same on any machine. Text that
        // cannot be parsed gives NaN, which Run treats as unreadable.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : float.NaN;
    }

    /// <summary>A line for each active object whose look changed since the last print, and for each one hidden.</summary>
    public static void PrintScreen()
    {
        var now = new Dictionary<GameObject, string>();
        foreach (GameObject shownObject in Engine.Objects)
        {
            string look = Look(shownObject);
            if (look != null)
            {
                now[shownObject] = look;
            }
        }
        foreach (var (shownObject, look) in now)
        {
            if (!shown.TryGetValue(shownObject, out string before) || before != look)
            {
                Console.WriteLine(shownObject.name + ": " + look);
            }
        }
        // An object that was printed, is still in the scene and now has no look prints "hidden".
        // Objects dropped by a scene load are no longer in Engine.Objects and print nothing.
        foreach (GameObject shownObject in shown.Keys.Where(o => !now.ContainsKey(o) && Engine.Objects.Contains(o)))
        {
            Console.WriteLine(shownObject.name + ": hidden");
        }
        shown = now;
    }

    static string Look(GameObject shownObject)
    {
        // A null look means the object is not shown; PrintScreen leaves it out of the map.
        if (!shownObject.activeInHierarchy)
        {
            return null;
        }
        // Text, then Image, then Slider, then Renderer: the first component found decides the
        // look.
        if (shownObject.GetComponent<Text>() is Text text)
        {
            return text.text;
        }
        if (shownObject.GetComponent<Image>() is Image image)
        {
            // An Image with no sprite gives null, so it counts as hidden.
            return image.sprite?.name;
        }
        if (shownObject.GetComponent<Slider>() is Slider slider)
        {
            // For example, a value of 0.5 prints as "0.50".
            return slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        }
        Renderer renderer = shownObject.GetComponent<Renderer>();
        // For example, a team 1 Sword warrior prints "(-14.0, 0.0, 8.0) Sword1". A disabled
        // renderer, as on a dead warrior, counts as hidden.
        return renderer != null && renderer.enabled ? renderer.transform.position + " " + renderer.material?.name : null;
    }
}
