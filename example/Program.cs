// The host's part: starts the game as the phone's Unity player would (scenes built by Scenes.cs).
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        return Host.Run(args, Console.In, Console.Out, "Weather");
    }
}
