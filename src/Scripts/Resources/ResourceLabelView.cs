/*
 * Shows a Resource in one text field, as amount/max when it has a max and the bare amount
 * otherwise, and redraws on each onChangeAmount.
 */
using TMPro;
using UnityEngine;

namespace BeastBreaker.Resources {
    public class ResourceLabelView : MonoBehaviour {
        public TMP_Text textField;

        private Resource resource;

        public void SetResource(Resource resource) {
            // Unsubscribes from the previous resource, so its later changes stop redrawing this
            // label.
            if(this.resource != null) {
                this.resource.onChangeAmount -= OnChangeAmount;
            }

            this.resource = resource;
            resource.onChangeAmount += OnChangeAmount;

            UpdateView();
        }

        private void OnChangeAmount(ResourceChangeRecord record) {
            UpdateView();
        }

        private void UpdateView() {
            textField.text = resource.hasMax ? $"{resource.amount}/{resource.max}" : $"{resource.amount}";
        }
    }
}
