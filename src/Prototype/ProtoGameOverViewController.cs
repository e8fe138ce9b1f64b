/*
 * The game-over restart button reloads the ExpeditionProto scene, and its listener is bound only
 * while the object is enabled, so it is never doubled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
	public class ProtoGameOverViewController : MonoBehaviour {
		public Button button;

		void OnEnable() {
			button.onClick.AddListener(OnClickRestart);
		}

		void OnDisable() {
			button.onClick.RemoveListener(OnClickRestart);
		}

		private void OnClickRestart() {
			SceneManager.LoadScene("ExpeditionProto");
		}
	}
}
