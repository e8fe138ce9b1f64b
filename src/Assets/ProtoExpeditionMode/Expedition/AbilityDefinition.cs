/*
 * Row type for the ability CSV that ExpeditionProto reads; the comma-separated type column is
 * split on demand into up to two stat names.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.Prototype {
    public class AbilityDefinition {
        public string name { get; set; }
        public string beast { get; set; }
        public AbilityComponent component { get; set; }
        public string type { get; set; }
        public string combo { get; set; }
        public string cost { get; set; }
        public int priceMod { get; set; }
        public Rarity rarity { get; set; }

        /// <summary>
        /// Split again on each access; for "A, B", type1 is "A" and type2 is " B" passed through
        /// RemoveWhitespace.
        /// </summary>
        public string[] types => type.Split(',');

        public bool hasType1 => types != null && types.Length > 0;
        public bool hasType2 => types != null && types.Length > 1;
        public bool hasCombo => !string.IsNullOrEmpty(combo);
        public bool hasCost => !string.IsNullOrEmpty(cost);

        public string type1 => hasType1 ? types[0].RemoveWhitespace() : "";
        public string type2 => hasType2 ? types[1].RemoveWhitespace() : "";



        public override string ToString() {
            return $"Ability( {name}/{component}/{(hasType1 ? type1 : "NO TYPE")} )";
        }
    }
}
