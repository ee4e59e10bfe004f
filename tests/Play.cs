using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in is static, like Unity's: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the start's scene and plays it through the start's own commands, as a player would.
public abstract class Play : IDisposable
{
    readonly StringWriter log = new StringWriter();

    protected Play()
    {
        Console.SetOut(log);
        GameScene.Build();
    }

    // No callback may have thrown along the way.
    public void Dispose() => Assert.DoesNotContain("Exception", Log);

    protected string Log => log.ToString();
    protected int Count(string line) => Regex.Matches(Log, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;
    protected static void Do(params string[] commands) => Array.ForEach(commands, Program.Command);
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static gunInfo Browser => Find("Canvas").GetComponent<gunInfo>();
    protected static touchScript Range => Find("RangeCamera").GetComponent<touchScript>();
    protected static string GunName => Browser.gunNameText.text;

    protected static string[] Children(GameObject parent) =>
        Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i))
            .Select(t => t.name + " " + t.localPosition.x).ToArray();

    protected static void Load() => Do("wait 4");
    protected static void LoadGun() => Do("wait 4", "tap 640 360", "wait 1.5");
    protected static void EnterRange() => Do("wait 4", "click Canvas taskButtonClick");
    // Each round waits for the fire animation that lets the next one go.
    protected static void Fire(int times)
    {
        for (int i = 0; i < times; i++) Do("click Canvas fireButtonClick", "wait 0.2");
    }

    protected static void Aim(int dx, int dy) => Do("touch 300 200", $"drag 0 {dx} {dy}", "release 0");
    // One round: the finger is lifted right after the shot, and the recoil settles.
    protected static void Shoot() => Do("touch 900 200", "release 0", "wait 0.7");
}
