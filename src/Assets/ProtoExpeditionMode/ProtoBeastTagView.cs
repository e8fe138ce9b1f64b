/*
 * Displays a beast tag by writing its displayName into the text field.
 */
using TMPro;
using UnityEngine;

namespace BeastBreaker.Prototype {
    public class ProtoBeastTagView : MonoBehaviour {
        public TMP_Text textField;

        public void ShowTag(BeastTagData tagData) {
            textField.text = tagData.displayName;
        }
    }
}
