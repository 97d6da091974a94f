using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MyLife
{
    /// <summary>
    /// Unity's part: the scenes of the build, the first scene, and the player loop (the console
    /// player stands in for the screen and touch).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scenes.Register();
            SceneManager.LoadScene("Start");
            ConsolePlayer.Run(Console.In, Console.Out);
        }
    }
}
