/*
 * Shows branch choices as pooled buttons and passes the clicked one on through onChoice.
 * ShowChoices first hides any earlier set, and HideChoices unhooks each button before despawning
 * them.
 */
using System;
using System.Collections.Generic;
using BeastBreaker.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {

	public class ProtoBranchView : MonoBehaviour {
		public Action<BranchChoice> onChoice;

		public PrefabPool branchPool;

		List<BranchButtonView> buttons;

		public void ShowChoices(List<BranchChoice> choices) {
			if (buttons != null) {
				HideChoices();
			}
			buttons = new List<BranchButtonView>();
			foreach (var choice in choices) {
				var button = branchPool.Spawn<BranchButtonView>();
				button.ShowChoice(choice);
				button.onClick += OnClickChoice;
				buttons.Add(button);
			}
		}

		public void HideChoices() {
			if (buttons == null) {
				return;
			}
			foreach (var button in buttons) {
				button.onClick -= OnClickChoice;
			}
			branchPool.DespawnAll();
		}

		public void OnClickChoice(BranchChoice choice) {
			onChoice?.Invoke(choice);
		}
	}

	/// <summary>
	/// A branch option is either a beast with its difficulty, or a non-fight option named in
	/// otherOption.
	/// </summary>
	public class BranchChoice {
		public string otherOption;
		public BeastData beast;
		public int beastDifficulty;
	}
}
