// The start: does Unity's part for the game's scripts. It builds the scene, then reads typed commands
// until the input ends or the game quits, running frames between them.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string Help = "commands: wait SECONDS | click OBJECT METHOD | tap X Y | touch X Y | drag N DX DY | release N | key escape | show";

    static void Main()
    {
        GameScene.Build();
        Console.WriteLine(Help);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("cannot do '" + line + "': " + e.Message + "\n" + Help);
            }
        }
    }

    // Each command but wait and show is followed by one frame, in which its input takes effect.
    public static void Command(string line)
    {
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0) return;
        switch (word[0])
        {
            case "wait": Engine.Run(Number(word[1])); return;
            case "show": Show(); return;
            // A button press: its onClick sends the method to the object that holds the script.
            case "click": GameObject.Find(word[1]).SendMessage(word[2]); break;
            case "tap": Input.ReleaseMouse(new Vector3(Number(word[1]), Number(word[2]))); break;
            case "touch": Console.WriteLine("finger " + Input.TouchDown(new Vector2(Number(word[1]), Number(word[2])))); break;
            case "drag": Input.TouchMove(int.Parse(word[1]), new Vector2(Number(word[2]), Number(word[3]))); break;
            case "release": Input.TouchUp(int.Parse(word[1])); break;
            case "key" when word[1] == "escape": Input.PressEscape(); break;
            default: throw new ArgumentException("unknown command");
        }
        Engine.Run(Engine.frameTime);
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    // The screen as text: every active object, indented under its parent.
    static void Show()
    {
        Console.WriteLine("time " + Time.time.ToString("F2", CultureInfo.InvariantCulture));
        foreach (GameObject go in Engine.Objects)
            if (go.transform.parent == null) Show(go.transform, "");
    }

    static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf) return;
        string line = indent + t.name + " " + t.position;
        Text text = t.GetComponent<Text>();
        if (text) line += " text \"" + text.text + "\" " + text.color;
        Slider slider = t.GetComponent<Slider>();
        if (slider) line += " value " + slider.value;
        Sprite sprite = t.GetComponent<SpriteRenderer>()?.sprite ?? t.GetComponent<Image>()?.sprite;
        if (sprite) line += " sprite " + sprite.name;
        Animator animator = t.GetComponent<Animator>();
        if (animator) line += " animator {" + animator + "}";
        if (t.GetComponent<Camera>()) line += " rotation " + t.eulerAngles;
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
    }
}
