/*
 * Runs a line-based console over the headless game: a GameHost is booted with the
 * PERSISTENT_DATA_PATH environment value, then each line's first word picks a host call. An
 * exception from a command is printed and reading goes on with the next line.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: does Unity's part for the game and reads a player's commands, one a line, until
    /// `quit`, the end of input, or the game quitting.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = new GameHost();
            host.Boot(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"));
            string line;
            while (!Headless.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Splitting into at most two parts keeps any spaces inside the argument; a bare
                // "tap" leaves no words[1], and that error is printed by the catch.
                string[] words = line.Trim().Split(' ', 2);
                try
                {
                    switch (words[0])
                    {
                        case "screen":
                            Console.Write(host.Screen());
                            break;
                        case "tap":
                            host.Tap(words[1]);
                            break;
                        case "slide":
                            // The value is whatever follows the last space: "slide menu/volume
                            // 0.5" gives the path "menu/volume" and the value 0.5.
                            int space = words[1].LastIndexOf(' ');
                            host.Slide(words[1].Substring(0, space), float.Parse(words[1].Substring(space + 1), CultureInfo.InvariantCulture));
                            break;
                        case "wait":
                            host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                            break;
                        case "back":
                            host.Back();
                            break;
                        default:
                            Console.WriteLine("commands: screen, tap PATH, slide PATH VALUE, wait SECONDS, back, quit");
                            break;
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception);
                }
            }
            // Skipped when the game has already asked to quit.
            if (!Headless.QuitRequested)
                host.Quit();
        }
    }
}
