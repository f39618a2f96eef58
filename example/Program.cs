using System;
using UnityEngine;

/// <summary>
/// Starts the game: builds the scene, then takes one command a line from standard input and
/// writes a status line after each, until the input ends or the game quits.
/// </summary>
public static class Program {
    public static void Main() {
        GameScene scene = new GameScene();
        Console.WriteLine(GameScene.commands);
        Console.WriteLine(scene.status());
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null)
            Console.WriteLine(scene.run(line));
    }
}
