// The start: does the engine player's part. It makes the boot object with ApplicationScene (what the
// boot scene holds), then reads commands, one a line, from standard input; at their end it quits as
// the player does.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Runs a whole scripted session: first it builds the boot object, then it runs each non-blank
    /// input line as one command, in order. Every line is echoed before it runs, so the output
    /// reads as a transcript. When input ends, it quits.
    /// </summary>
    public static void Main()
    {
        new GameObject("ApplicationScene").AddComponent<ApplicationScene>();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line splits into at most two parts: the first word is the command and the rest
            // is its argument. For example, "hold btn_back 1.5" gives "hold" and "btn_back 1.5". A
            // blank line gives no words and is skipped.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // The echo is printed before the command runs, so any output the command writes
            // appears under its own line.
            Console.WriteLine("> " + line.Trim());
            Run(words[0], words.Length > 1 ? words[1] : string.Empty);
        }
        EnginePlayer.Quit();
    }

    /// <summary>
    /// Maps one command word to EnginePlayer calls. Numbers are parsed with the invariant culture,
    /// so "1.5" means one and a half on any machine locale.
    /// </summary>
    static void Run(string command, string argument)
    {
        switch (command)
        {
            case "wait":
                EnginePlayer.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "click":
                // The release is sent only when the press was accepted.
                if (EnginePlayer.Press(argument))
                {
                    EnginePlayer.Release(argument);
                }
                break;
            case "press":
                EnginePlayer.Press(argument);
                break;
            case "release":
                EnginePlayer.Release(argument);
                break;
            case "hold":
                // The last space splits the argument into target and seconds: "btn_back 1.5" gives
                // target "btn_back" and 1.5 seconds. With no space, cut is -1, so the target is
                // empty and the whole argument is parsed as the time.
                int cut = argument.LastIndexOf(' ');
                string target = argument.Substring(0, Math.Max(cut, 0));
                if (EnginePlayer.Press(target))
                {
                    EnginePlayer.Run(float.Parse(argument.Substring(cut + 1), CultureInfo.InvariantCulture));
                    EnginePlayer.Release(target);
                }
                break;
            case "background":
                EnginePlayer.Focus(false);
                break;
            case "foreground":
                EnginePlayer.Focus(true);
                break;
            case "screen":
                // Write, not WriteLine, so the screen text is printed exactly as Screen returns
                // it.
                Console.Write(EnginePlayer.Screen());
                break;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
    }
}
