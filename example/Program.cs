// The start: the engine's part. It builds the scene, then maps each typed command to a click, a
// dropdown choice or a swipe, runs the frames and prints the screen.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            Application.persistentDataPath = args[0];
        }
        Scene scene = new Scene();
        Console.WriteLine("Commands: start settings ok cancel up down left right | swipe BAR left|right |");
        Console.WriteLine("  language|mode|difficulty|quality N  sound  settingsok newgame loadgame  yes no |");
        Console.WriteLine("  wait [SECONDS] (or an empty line)  quit");
        Console.WriteLine(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(scene.Command(line));
        }
    }
}
