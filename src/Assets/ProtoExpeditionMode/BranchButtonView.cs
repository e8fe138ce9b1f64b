/*
 * Button for one branch choice: ShowChoice stores the choice and shows either a fight label with
 * the beast's name and type or the choice's otherOption text, and a click hands the stored choice
 * to onClick.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
    public class BranchButtonView : MonoBehaviour {
        public System.Action<BranchChoice> onClick;

        public TMP_Text textField;
        public Button button;

        private BranchChoice choice;

        private void OnEnable() {
            button.onClick.AddListener(OnClickButton);
        }

        private void OnDisable() {
            button.onClick.RemoveListener(OnClickButton);
        }

        public void ShowChoice(BranchChoice choice) {
            this.choice = choice;

            // A beast takes priority over otherOption.
            if(choice.beast != null) {
                textField.text = $"Fight\n{choice.beast.name}\n<b>({choice.beast.type})</b>";
                return;
            }

            textField.text = choice.otherOption;
        }

        private void OnClickButton() {
            onClick?.Invoke(choice);
        }
    }
}
