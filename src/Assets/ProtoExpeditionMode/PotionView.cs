/*
 * Shows one potion slot and reports clicks with the stored potion, which is null for an empty
 * slot; the button listener follows the component's enable state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
    public class PotionView : MonoBehaviour {
        public System.Action<PotionDefinition> onClick;

        public PotionDefinition potion { get; private set; }

        public GameObject fullObject;
        public TMP_Text nameField;
        public TMP_Text detailField;
        public TMP_Text priceField;

        public Button button;

        private void OnEnable() {
            button.onClick.AddListener(OnClick);
        }

        private void OnDisable() {
            button.onClick.RemoveListener(OnClick);
        }

        private void OnClick() {
            onClick?.Invoke(potion);
        }

        public void SetPotion(PotionDefinition potion) {
            this.potion = potion;

            // An empty slot only hides fullObject; the text fields inside it keep their old
            // values.
            if(potion == null) {
                fullObject.SetActive(false);
                return;
            }

            fullObject.SetActive(true);

            nameField.text = potion.name;
            // For modAmnt 3 with doesModMax this reads "+3  Max"; otherwise it reads "+3 " with a
            // trailing space.
            detailField.text = $"+{potion.modAmnt} {(potion.doesModMax ? " Max" : "")}";
        }
    }
}
