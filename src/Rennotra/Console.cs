/*
 * The developer console: rows of text (ConsoleLogEntry copies of a template) under a content
 * transform. A typed line is echoed, then handed to a new instance of every ConsoleCommand subclass;
 * the matching command reports through tempConsoleOutput ("null" = nothing to print, left empty =
 * no command knew the line).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Rennotra
{
    /// <summary>
    /// Log goes through the static instance, so it can be used only after an instance's Awake has
    /// run.
    /// </summary>
    public class Console : MonoBehaviour
    {
        public static Console instance;

        public static string colorVariable = "<color=#FFD54F>";
        public static string endFormat = "</color>";
        public static string wordEnabled = "<color=#81C784>enabled</color>";
        public static string wordDisabled = "<color=#E57373>disabled</color>";

        public Transform content;
        public ConsoleLogEntry entryTemplate;
        public Text fpsText;

        [NonSerialized] public string tempConsoleOutput = string.Empty;
        [NonSerialized] public bool fpsVisible;

        /// <summary>
        /// The cached list of command types is found once, on the first Submit, and shared by all
        /// instances.
        /// </summary>
        static Type[] commands;

        void Awake()
        {
            instance = this;
            // The template is hidden so that only its copies show as rows; Log turns each copy on.
            entryTemplate.gameObject.SetActive(false);
            HideFPS();
        }

        void Start()
        {
            DrawStartupASCIIArt();
        }

        void Update()
        {
            if (fpsVisible)
                fpsText.text = "FPS: " + Mathf.RoundToInt(1f / Time.unscaledDeltaTime);
        }

        public static void Log(string text)
        {
            ConsoleLogEntry entry = Instantiate(instance.entryTemplate, instance.content);
            entry.textField.text = text;
            entry.gameObject.SetActive(true);
            // The flash coroutine starts only on a row that is active in the hierarchy, because a
            // coroutine cannot start on an inactive object; otherwise the row just appears.
            if (entry.gameObject.activeInHierarchy)
                entry.StartCoroutine(entry.FlashSequence());
        }

        public void Submit(string line)
        {
            Log("> " + line);
            // Output is cleared before the commands run, so text left from the previous line
            // cannot count as a match.
            tempConsoleOutput = string.Empty;

            if (commands == null)
                commands = typeof(ConsoleCommand).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ConsoleCommand)) && !t.IsAbstract).ToArray();

            // Every command sees every line. If more than one writes output, the last one wins,
            // and an exception's message replaces any earlier output.
            foreach (Type type in commands)
            {
                try
                {
                    ((ConsoleCommand)Activator.CreateInstance(type)).Execute(line);
                }
                catch (Exception e)
                {
                    tempConsoleOutput = "<color=#E57373>Error: " + e.Message + "</color>";
                }
            }

            if (tempConsoleOutput == string.Empty)
                Log("Unknown command: " + colorVariable + line + endFormat);
            else if (tempConsoleOutput != "null")
                Log(tempConsoleOutput);
        }

        public void ClearConsoleHistory()
        {
            // Destroy removes objects at the end of the frame, so the loop still walks every row.
            foreach (Transform row in content)
                Destroy(row.gameObject);
        }

        public void DrawStartupASCIIArt()
        {
            Log(@"  ___  ___   _  _  ___   ___   _     ___ ");
            Log(@" / __|/ _ \ | \| |/ __| / _ \ | |   | __|");
            Log(@"| (__| (_) || .` |\__ \| (_) || |__ | _| ");
            Log(@" \___|\___/ |_|\_||___/ \___/ |____||___|");
            Log("Type a command, e.g. " + colorVariable + "fps" + endFormat + ", " + colorVariable + "time scale 0.5" + endFormat + ", " + colorVariable + "cls" + endFormat);
        }

        public void DisplayFPS()
        {
            fpsVisible = true;
            fpsText.gameObject.SetActive(true);
        }

        public void HideFPS()
        {
            fpsVisible = false;
            fpsText.gameObject.SetActive(false);
        }
    }
}
