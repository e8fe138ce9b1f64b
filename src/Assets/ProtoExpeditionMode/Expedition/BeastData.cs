/*
 * Inspector-editable name and type pair that a beast encounter is built from.
 */
using UnityEngine;

namespace BeastBreaker.Prototype {
    [System.Serializable]
    public class BeastData {
        public string name;
        public BeastType type;
    }
}
