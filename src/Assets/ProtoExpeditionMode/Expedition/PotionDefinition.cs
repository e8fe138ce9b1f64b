/*
 * Row type for the potion CSV: stat names the stat to change, and modAmnt is added to its amount
 * or, with doesModMax, to its max.
 */
using UnityEngine;

namespace BeastBreaker.Prototype {
    public class PotionDefinition {
        public string name { get; set; }
        public string stat { get; set; }
        public int modAmnt { get; set; }
        public bool doesModMax { get; set; }
        public int priceMod { get; set; }
        public Rarity rarity { get; set; }
    }
}
