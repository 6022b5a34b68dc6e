/*
 * Console commands as small objects: each subclass's Execute receives the full typed line, fills
 * the shared name alias list, and acts only if CanExecute matches one alias. Matching is exact and
 * case-sensitive, or, with startsWith, the alias followed by a space, after which the rest of the
 * line is the argument. A matched command reports back by writing
 * Console.instance.tempConsoleOutput. Because name is assigned inside Execute, it stays empty
 * until Execute has run, and CanExecute returns false before that.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Rennotra
{
    public class ConsoleCommand
    {
        public string[] name = new string[] { };
        public string variable = string.Empty;

        public ConsoleCommand() { }

        public virtual void Execute(string inputTxt) { }

        /// <summary>
        /// Checks every alias and returns true if any matches, and false for an empty alias array.
        /// With startsWith, "map" matches "map Level2" but not "map" alone or "mapLevel2", since
        /// the trailing space is required.
        /// </summary>
        public bool CanExecute(string inputTxt, bool startsWith = false)
        {
            if (name.Length == 0)
            {
                return false;
            }

            bool canExecute = false;
            foreach (var alias in name)
            {
                if (startsWith)
                {
                    if (inputTxt.StartsWith(alias + " "))
                    {
                        canExecute = true;
                    }
                }
                else
                {
                    if (alias == inputTxt)
                    {
                        canExecute = true;
                    }
                }
            }
            return canExecute;
        }
    }

    public class ConsoleCommand_Title : ConsoleCommand
    {
        public ConsoleCommand_Title() { }

        public override void Execute(string inputTxt)
        {
            name = new string[] { "title" };
            if (!CanExecute(inputTxt))
            {
                return;
            }

            Console.instance.DrawStartupASCIIArt();
            Console.instance.tempConsoleOutput = "null";
        }
    }

    public class ConsoleCommand_Cls : ConsoleCommand
    {
        public ConsoleCommand_Cls() { }

        public override void Execute(string inputTxt)
        {
            name = new string[] { "cls", "clr" };
            if (!CanExecute(inputTxt))
            {
                return;
            }

            Console.instance.ClearConsoleHistory();
            Console.instance.tempConsoleOutput = "null";
        }
    }

    public class ConsoleCommand_Exit : ConsoleCommand
    {
        public ConsoleCommand_Exit() { }

        public override void Execute(string inputTxt)
        {
            name = new string[] { "/quit", "quit", "exit" };
            if (!CanExecute(inputTxt))
            {
                return;
            }

            Console.instance.tempConsoleOutput = "Quitting the game...";
            Application.Quit();
        }
    }

    public class ConsoleCommand_ResetMap : ConsoleCommand
    {
        public ConsoleCommand_ResetMap() { }

        public override void Execute(string inputTxt)
        {
            name = new string[] { "reset", "restart" };
            if (!CanExecute(inputTxt))
            {
                return;
            }

            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            Console.instance.tempConsoleOutput = "Map " + Console.colorVariable + SceneManager.GetActiveScene().name + Console.endFormat + " restarted";
            // timeScale is global, so it is reset to 1 here; otherwise a paused or slowed speed
            // would carry into the reloaded scene.
            Time.timeScale = 1;
        }
    }

    public class ConsoleCommand_SwitchMap : ConsoleCommand
    {
        public ConsoleCommand_SwitchMap() { }

        public override void Execute(string inputTxt)
        {
            name = new string[] { "map" };
            if (!CanExecute(inputTxt, true))
            {
                return;
            }

            // Strips the alias and its space: "map Level2" loses 4 characters, leaving "Level2" as
            // the scene name passed to LoadScene.
            string subStr = inputTxt.Remove(0, "map".Length + 1);
            // The global timeScale is put back to 1 before loading, as in the reset command.
            Time.timeScale = 1;
            SceneManager.LoadScene(subStr);
            Console.instance.tempConsoleOutput = "null";
        }
    }

    public class ConsoleCommand_ListMaps : ConsoleCommand
    {
        public ConsoleCommand_ListMaps() { }

        public override void Execute(string inputTxt)
        {
            // Several phrases lead to the same action; the repeated entries only add extra passes
            // through CanExecute's loop.
            name = new string[] {
                "list scenes",
                "list all scenes",
                "list maps",
                "list all maps",
                "all scenes",
                "all maps",
                "list scenes",
                "list maps"
            };
            if (!CanExecute(inputTxt))
            {
                return;
            }

            // sceneCountInBuildSettings covers the scenes in the build, and each name is written as
            // its own log line.
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            {
                Console.Log(System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i)));
            }

            Console.instance.tempConsoleOutput = "All scenes listed";
        }
    }

    public class ConsoleCommand_Fps : ConsoleCommand
    {
        public ConsoleCommand_Fps() { }

        public override void Execute(string inputTxt)
        {
            name = new string[] { "toggle fps", "fps" };
            if (!CanExecute(inputTxt))
            {
                return;
            }

            // The current fpsVisible state chooses the branch, so each run flips the counter
            // between shown and hidden.
            if (!Console.instance.fpsVisible)
            {
                Console.instance.DisplayFPS();
                Console.instance.tempConsoleOutput = "FPS counter " + Console.wordEnabled;
            }
            else
            {
                Console.instance.HideFPS();
                Console.instance.tempConsoleOutput = "FPS counter " + Console.wordDisabled;
            }
        }
    }

    public class ConsoleCommand_MaxFps : ConsoleCommand
    {
        public ConsoleCommand_MaxFps() { }

        public override void Execute(string inputTxt)
        {
            name = new string[] { "max fps" };
            if (!CanExecute(inputTxt, true))
            {
                return;
            }

            // "max fps 60" drops 8 characters to leave "60"; int.Parse throws on non-numeric text,
            // so in that case no target rate or message is set.
            string subStr = inputTxt.Remove(0, "max fps".Length + 1);
            Application.targetFrameRate = int.Parse(subStr);
            Console.instance.tempConsoleOutput = "Max FPS set to " + subStr;
        }
    }

    public class ConsoleCommand_TimeScale : ConsoleCommand
    {
        public ConsoleCommand_TimeScale() { }

        public override void Execute(string inputTxt)
        {
            name = new string[] { "time scale", "time speed" };
            if (!CanExecute(inputTxt, true))
            {
                return;
            }

            // Both aliases are 10 characters long, so one removal length serves them: "time speed
            // 0.5" leaves "0.5". float.Parse reads a point as the decimal separator in every
            // locale, throws on non-numeric text, and 0 freezes scaled time.
            string subStr = inputTxt.Remove(0, "time scale".Length + 1);
            Time.timeScale = float.Parse(subStr, System.Globalization.CultureInfo.InvariantCulture);
            Console.instance.tempConsoleOutput = "Time scale set to " + Console.colorVariable + subStr + Console.endFormat;
        }
    }
}
