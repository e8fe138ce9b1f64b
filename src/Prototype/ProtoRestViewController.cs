/*
 * At the rest stop, ShowChoices logs the scene, and clicking the button heals the player and moves
 * on to the next event.
 */
using BeastBreaker.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
	public class ProtoRestViewController : MonoBehaviour {
		public Button button;


		void OnEnable() {
			button.onClick.AddListener(OnClickRest);
		}

		void OnDisable() {
			button.onClick.RemoveListener(OnClickRest);
		}

		private void OnClickRest() {
			var health = ExpeditionProto.I.stats["Health"].value;
			// This heals half of maximum health, rounded up, so a maximum of 7 gives 4.
			health.Gain(Mathf.CeilToInt(health.max * 0.5f));
			EventLog.I.Log("You heal 50% of your health.");
			ExpeditionProto.I.GotoNextEvent();
		}

		public void ShowChoices() {
			EventLog.I.Log("You find a hot spring perfect for some serious self-care.");
		}
	}
}
