// The console start: does Unity's part for the ExpeditionProto scene. Each step runs a frame, then shows
// the event log's new lines, the visible texts and the visible buttons, numbered; typing a number clicks
// that button, and q or the end of input quits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
    public static class Program {
        /// <summary>
        /// Register must come first, because LoadScene looks up the builder by name; LoadScene then
        /// builds the scene at once.
        /// </summary>
        public static void Main() {
            ExpeditionScene.Register();
            SceneManager.LoadScene("ExpeditionProto");
            var screen = new Screen();

            while(true) {
                // Runs one frame, then prints the screen. The button list captured next is the one
                // the typed number indexes, so a number always refers to the listing just printed.
                PlayerLoop.RunFrame();
                var buttons = screen.Buttons();
                Console.WriteLine(screen.NewLogLines());
                Console.WriteLine("----");
                foreach(var text in screen.Texts()) {
                    Console.WriteLine($"{text.gameObject.name}: {Clean(text.text)}");
                }
                for(int i = 0; i < buttons.Count; i++) {
                    Console.WriteLine($"[{i + 1}] {buttons[i].label}");
                }
                Console.Write("> ");

                string line = Console.ReadLine();
                // ReadLine gives null at the end of input.
                if(line == null || line.Trim() == "q") {
                    return;
                }
                Console.WriteLine();
                // Accepted numbers run from 1 to the button count. Any other input prints a hint
                // and loops, which runs one more frame.
                if(int.TryParse(line, out int number) && number >= 1 && number <= buttons.Count) {
                    buttons[number - 1].button.onClick.Invoke();
                }
                else {
                    Console.WriteLine("Type a button's number, or q to quit.");
                }
            }
        }

        /// <summary>
        /// Removes every &lt;...&gt; run: "&lt;b&gt;5&lt;/b&gt; Shards" becomes "5 Shards".
        /// </summary>
        public static string StripTags(string text) {
            return Regex.Replace(text, "<[^>]*>", "");
        }

        public static string Clean(string text) {
            return StripTags(text).Replace("\n", " ");
        }
    }

    public class Screen {
        private TMP_Text shownLog;
        private int shownLength;

        /// <summary>
        /// Returns only the log text added since the last call. A different logField object, as
        /// after a restart rebuilds the scene, starts again from 0. If 10 characters were shown and
        /// the text is now 25 long, the last 15 are returned.
        /// </summary>
        public string NewLogLines() {
            TMP_Text log = EventLog.I.logField;
            if(log != shownLog) {
                shownLog = log;
                shownLength = 0;
            }
            string text = log.text ?? "";
            string lines = text.Substring(shownLength);
            shownLength = text.Length;
            return Program.StripTags(lines).Trim('\n');
        }

        /// <summary>
        /// Only texts on objects active in the hierarchy are listed; button labels are left to
        /// Buttons.
        /// </summary>
        public List<TMP_Text> Texts() {
            return ExpeditionScene.root.GetComponentsInChildren<TMP_Text>()
                .Where(t => t != EventLog.I.logField && !string.IsNullOrEmpty(t.text) && !InButton(t.transform)).ToList();
        }

        public List<(Button button, string label)> Buttons() {
            // Buttons come in hierarchy order, so the numbering follows the order in which Build
            // created them.
            return ExpeditionScene.root.GetComponentsInChildren<Button>().Select(b => (b, Label(b))).ToList();
        }

        /// <summary>
        /// One non-empty text gives its cleaned text, several give name=text pairs joined by two
        /// spaces, and none gives an empty string.
        /// </summary>
        private static string Label(Button button) {
            var texts = button.GetComponentsInChildren<TMP_Text>().Where(t => !string.IsNullOrEmpty(t.text)).ToArray();
            if(texts.Length == 1) {
                return Program.Clean(texts[0].text);
            }
            return string.Join("  ", texts.Select(t => $"{t.gameObject.name}={Program.Clean(t.text)}"));
        }

        private static bool InButton(Transform transform) {
            // The walk starts with the object itself, so a text on a Button's own object counts
            // too.
            for(; transform != null; transform = transform.parent) {
                if(transform.GetComponent<Button>() != null) {
                    return true;
                }
            }
            return false;
        }
    }
}
