/*
 * Stat definitions edited in the inspector, and the runtime pair of resources that ExpeditionProto
 * builds from each one.
 */
using UnityEngine;
using UnityEngine.Events;
using BeastBreaker.Resources;

namespace BeastBreaker.Prototype {
    [System.Serializable]
    public class StatDefinition {
        public string name;
        public Color color;
        public int startingValue;
        public bool hasMax;
        [ShowIfBool("hasMax")]
        public int startingMax;
        [ShowIfBool("hasMax")]
        public bool canGoPastMax;
        public bool isPersistent;
        public bool alwaysShow;
        public StatView statView;
    }

    public class Stat {
        public StatDefinition def;
        /// <summary>
        /// value is the live resource; ResetFightStats copies baseValue back into it for
        /// non-persistent stats.
        /// </summary>
        public Resource value;
        public Resource baseValue;
    }
}
