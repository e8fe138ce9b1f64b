/*
 * Appends lines to a scrolling text log and keeps it scrolled to the newest line.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
    public class EventLog : VoSingleton<EventLog> {
        public TMP_Text logField;
        public ScrollRect scrollRect;

        private int dirty;

        public void Log(string newLine) {
            logField.text = logField.text + "\n" + newLine;

            // Scrolls to the bottom, (0,0) in normalizedPosition, during each of the next two
            // LateUpdate calls.
            dirty = 2;
        }

        private void LateUpdate() {
            if(dirty > 0) {
                scrollRect.normalizedPosition = new Vector2(0f, 0f);

                dirty--;
            }
        }
    }
}
