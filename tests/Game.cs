using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game for each test: the engine reset, its own data folder, the Graph data loaded
/// afresh at start, English unless a test says otherwise, and the printed lines kept.
/// </summary>
public abstract class Game : IDisposable {
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected Game() {
        Player.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Console.SetOut(output);
        Scenes.Register();
    }

    public void Dispose() {
        Console.SetOut(console);
        Directory.Delete(data, true);
    }

    protected static void Tap(string name) {
        Player.Tap(GameObject.Find(name).transform.position);
    }

    protected static T Find<T>() where T : UnityEngine.Object {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    protected static string Text(string name) {
        return GameObject.Find(name).GetComponent<TextMesh>()?.text ?? GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    protected void SkipTutorial() {
        File.Create(Path.Combine(data, "tut.bin")).Close();
    }

    // The menu, logged in with the connect button.
    protected static void LogIn() {
        Scenes.Start(0);
        Scenes.Wait(1.1f);
        Tap("btFacebook");
        Scenes.Wait(0.5f);
    }

    /// <summary>
    /// Plays as a player: before the lowest ball reaches the bar, taps until the bar's colour
    /// matches it (or, with match false, until it differs); stops when done says so or after
    /// 60 s.
    /// </summary>
    protected static void Play(bool match, Func<bool> done) {
        for (int i = 0; i < 3600 && !done(); i++) {
            B_BtColor bar = Find<B_BtColor>();
            B_Ball ball = UnityEngine.Object.FindObjectsOfType<B_Ball>().Where(b => !b.processed).OrderBy(b => b.transform.position.y).FirstOrDefault();
            if (bar && ball && !bar.gameCore.dying && ball.transform.position.y < -2f && (ball.colorIndex == bar.currentColor) != match) {
                Player.Tap(Vector3.zero);
            }else {
                Player.Frame();
            }
        }
    }

    // From the menu or the game over: Play, a round of that many points, then the game over.
    protected static void Round(int points) {
        Tap("btPlay");
        Scenes.Wait(1.1f);
        Play(true, () => Find<B_GameCore>().score >= points);
        Play(false, () => Player.Level == 2);
        Scenes.Wait(1.1f);
    }
}
