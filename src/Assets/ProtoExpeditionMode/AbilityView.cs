/*
 * Shows one ability in an equipment slot or card and reports clicks on it. SetAbility stores the
 * definition and switches between the full and empty layouts. It fills each stat icon by looking
 * up the ability's stat names in ExpeditionProto's stats dictionary. The button listener is added
 * and removed with the component's enable state, and a click passes on whichever ability is
 * stored, including null.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
    public class AbilityView : MonoBehaviour {
        /// <summary>
        /// Subscribers receive the stored ability on click; it is null when the slot is empty.
        /// </summary>
        public System.Action<AbilityDefinition> onClick;

        public AbilityDefinition ability { get; private set; }

        public GameObject fullObject;
        public GameObject emptyObject;
        public TMP_Text nameField;
        public StatDefView type1View;
        public StatDefView type2View;
        public StatDefView comboView;
        public StatDefView costView;

        public Button button;
        public TMP_Text slotField;
        public TMP_Text priceField;

        private void OnEnable() {
            button.onClick.AddListener(OnClick);
        }

        private void OnDisable() {
            button.onClick.RemoveListener(OnClick);
        }

        private void OnClick() {
            onClick?.Invoke(ability);
        }

        public void SetAbility(AbilityDefinition ability) {
            this.ability = ability;

            if(ability == null) {
                fullObject.SetActive(false);
                emptyObject.SetActive(true);
                return;
            }

            fullObject.SetActive(true);
            emptyObject.SetActive(false);

            nameField.text = ability.name;

            // Each name must be a key in ExpeditionProto.I.stats or the dictionary indexer throws;
            // a missing type, combo or cost passes null to its view.
            type1View.SetDef(ability.hasType1 ? ExpeditionProto.I.stats[ability.type1].def : null);
            type2View.SetDef(ability.hasType2 ? ExpeditionProto.I.stats[ability.type2].def : null);
            comboView.SetDef(ability.hasCombo ? ExpeditionProto.I.stats[ability.combo].def : null);
            costView.SetDef(ability.hasCost ? ExpeditionProto.I.stats[ability.cost].def : null);

            // slotField is optional; two components get spaced labels and the rest use the enum
            // name.
            if(slotField != null) {
                switch(ability.component) {
                    case (AbilityComponent.OffHand):
                        slotField.text = "Off-Hand";
                        break;
                    case (AbilityComponent.TailCharm):
                        slotField.text = "Tail Charm";
                        break;
                    default:
                        slotField.text = ability.component.ToString();
                        break;
                }
            }
        }
    }
}
