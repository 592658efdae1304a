// The start program: boots the game in real time and reads commands from standard input, one a line, while the
// frames run: press <name>[#n], type <field> <text>, back, wait <seconds>, show, quit. End of input quits too.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static void Main()
        {
            var game = new Game { RealTime = true };
            // Set when the game prints the screen on its own during a command, so the loop does
            // not print it a second time.
            bool printed = false;
            game.ScreenChanged += screen => { Console.Write(screen + "\n"); printed = true; };
            var lines = new BlockingCollection<string>();
            // Standard input is read on a background thread so frames keep running while no line
            // arrives; CompleteAdding marks the end of input.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            game.Boot();
            while (!Engine.QuitRequested)
            {
                string line;
                // With no line waiting, one frame runs; once input has ended and every line is
                // taken, the loop stops.
                if (!lines.TryTake(out line))
                {
                    if (lines.IsCompleted) break;
                    game.Frame();
                    continue;
                }
                // At most three words: the third keeps the rest of the line, so "type name John
                // Smith" gives field "name" and text "John Smith".
                var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                printed = false;
                string error = null;
                float seconds;
                switch (words[0])
                {
                    case "press":
                        // Button names may contain spaces; the words after press are joined back
                        // before the lookup.
                        if (words.Length < 2 || !game.Press(string.Join(" ", words, 1, words.Length - 1))) error = "no active button or toggle of that name on the screen, or a form over it takes the press";
                        break;
                    case "type":
                        if (words.Length < 2 || !game.Type(words[1], words.Length > 2 ? words[2] : "")) error = "no active input field of that name on the screen";
                        break;
                    case "back":
                        game.Back();
                        break;
                    case "wait":
                        // The invariant culture makes "0.5" parse the same under any system
                        // locale.
                        if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) error = "wait <seconds>";
                        else game.Wait(seconds);
                        break;
                    case "show":
                        break;
                    case "quit":
                        return;
                    default:
                        error = "commands: press <name>[#n], type <field> <text>, back, wait <seconds>, show, quit";
                        break;
                }
                // Errors echo the command after "> "; otherwise the screen is printed unless the
                // game already printed it, and show always prints it.
                if (error != null) Console.Write("> " + line.Trim() + ": " + error + "\n");
                else if (!printed || words[0] == "show") Console.Write(game.Screen() + "\n");
            }
        }
    }
}
