// Stands in for the phone in a person's hand: Android opening the app (the Droid head's launcher
// activity) and a screen read and touched through the console.

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Device;

namespace QuavoFen.Device
{
    /// <summary>
    /// Starts the app's launcher activity on a phone, prints the screen, then runs one command a
    /// line from standard input, printing the screen after each, until quit or end of input.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            Type launcher = typeof(QuavoFen.Droid.MainActivity).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            try
            {
                Phone phone = Phone.Start((Activity)Activator.CreateInstance(launcher));
                string screen = Print(phone.Screen);
                reader.Start();
                while (!lines.IsCompleted)
                {
                    if (!lines.TryTake(out string line, 100))
                    {
                        // While the user thinks, the phone runs on; a new page or dialog is printed once settled.
                        phone.Wait(0.1);
                        if (Key(phone.Screen) != Key(screen))
                        {
                            screen = Print(phone.Do("show"));
                        }
                        continue;
                    }
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        continue;
                    }
                    if (Console.IsInputRedirected)
                    {
                        Console.WriteLine("> " + line);
                    }
                    try
                    {
                        screen = Print(phone.Do(line));
                    }
                    catch (ArgumentException e)
                    {
                        Console.WriteLine("? " + e.Message.Split('\n')[0]);
                    }
                    if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                    {
                        break;
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("[crash] " + e);
                return 1;
            }
        }

        static string Print(string screen)
        {
            Console.WriteLine(screen);
            return screen;
        }

        /// <summary>
        /// What makes a new screen: the title line and the open dialog's line.
        /// </summary>
        static string Key(string screen)
        {
            string[] lines = screen.Split('\n');
            return lines[0] + lines.FirstOrDefault(l => l.StartsWith("-- ", StringComparison.Ordinal));
        }
    }
}
