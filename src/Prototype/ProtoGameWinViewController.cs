/*
 * ShowWin logs the victory, and the restart button reloads the ExpeditionProto scene, with its
 * listener bound only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
	public class ProtoGameWinViewController : MonoBehaviour {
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

		public void ShowWin() {
			EventLog.I.Log("<b><size=+5>YOU WIN!!</size></b>");
		}
	}
}
