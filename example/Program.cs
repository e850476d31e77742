/*
 * Registers the level builders before anything loads, opens the chosen level, then turns each
 * input line into one call on Player or Scenes. Player.Quit is tested before each read, so a
 * command that quits the game ends the loop without reading more input.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's start: opens a level (0, the menu, unless another is given), then plays the commands
/// read from standard input until they end or the game quits.
/// </summary>
static class Program {

    static void Main(string[] args) {
        Scenes.Register();
        Scenes.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while (!Player.Quit && (line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The name is everything after the first word, trimmed, so names with spaces work. The
            // lookup runs for any line of two or more words, but only the tap branch uses it.
            GameObject target = words.Length > 1 ? GameObject.Find(line.Trim().Substring(words[0].Length).Trim()) : null;
            if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
                Scenes.Wait(seconds);
            }else if (words.Length == 3 && words[0] == "tap" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) {
                Player.Tap(new Vector3(x, y));
            }else if (target && words[0] == "tap") {
                Player.Tap(target.transform.position);
            }else if (line.Trim() == "key escape") {
                Player.Key(KeyCode.Escape);
            }else if (line.Trim() == "show") {
                Console.Write(Player.Describe());
            }else {
                Console.WriteLine("Commands: wait SECONDS | tap NAME | tap X Y | key escape | show (a tap names an active object)");
            }
        }
    }
}
