/*
 * Helpers for random order and random picks, both using UnityEngine.Random, plus an inverse lerp
 * and whitespace removal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vo {
    public static class VoHelp {
        // Where value lies between min and max, from 0 to 1.
        public static float Delerp(float min, float max, float value) {
            // The result is not clamped: min 2, max 6, value 3 gives 0.25, and value 8 gives 1.5.
            return (value - min) / (max - min);
        }

        public static List<T> ShuffleList<T>(List<T> list) {
            for(int i = list.Count - 1; i > 0; i--) {
                // Range's max is exclusive, so j runs from 0 to i, as the Fisher–Yates shuffle
                // needs.
                int j = Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }

            return list;
        }

        public static T PickRandom<T>(this List<T> list) {
            return list[Random.Range(0, list.Count)];
        }

        public static string RemoveWhitespace(this string text) {
            return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
