// The example: does the Unity player's part. It runs the intro scene, builds the bar scene, runs
// the frames and turns typed lines from standard input into key presses, drags and clicks.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityStandIn;

public static class Program
{
    public static void Main(string[] args)
    {
        Run(Console.In, args.Length > 0 ? int.Parse(args[0]) : (int?)null);
    }

    /// <summary>
    /// The intro scene: a VideoIntro with its VideoPlayer and a short blank clip.
    /// </summary>
    public static VideoIntro MakeIntro()
    {
        var intro = new GameObject("Intro", typeof(VideoPlayer), typeof(VideoIntro)).GetComponent<VideoIntro>();
        intro.videoPlayer = intro.GetComponent<VideoPlayer>();
        intro.videoPlayer.clip = Engine.Video("Intro", 1.0);
        return intro;
    }

    public static void Run(TextReader input, int? seed)
    {
        if (seed != null)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        VideoIntro intro = MakeIntro();
        for (int frame = 0; frame < 1000 && SceneManager.GetActiveScene().name != intro.nextScene; frame++)
        {
            Engine.Frame();
        }
        var bar = new Bar();
        Engine.Frame();
        Console.WriteLine(bar.Screen());
        for (string line; (line = input.ReadLine()) != null;)
        {
            Console.WriteLine("> " + line);
            string message = bar.Do(line);
            Console.WriteLine(message ?? bar.Screen());
        }
    }
}
