/*
 * Builds the choices offered between events and sends the chosen one to ExpeditionProto. Beasts
 * come from a deck that is filled and shuffled once from ExpeditionProto's beast list, and each
 * ShowBeasts call takes the next entry of difficultyRamp.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.Prototype {
	public class ProtoBranchViewController : MonoBehaviour {
		public ProtoBranchView view { get; private set; }

		private VoDeck<BeastData> beastDeck;
		private int difficultyIndex;
		/// <summary>
		/// This is the difficulty for each ShowBeasts call in order: the first offer is difficulty
		/// 1, and the fourth is difficulty 3.
		/// </summary>
		private int[] difficultyRamp = new[] { 1, 2, 2, 3, 2, 2 };

		void Awake() {
			view = GetComponent<ProtoBranchView>();
		}

		void OnEnable() {
			view.onChoice += OnSelectChoice;
		}

		void OnDisable() {
			view.onChoice -= OnSelectChoice;
		}

		public void ShowCalm() {
			EventLog.I.Log("You find a moment of calm. There are no beasts here. What will you do?");
			var choices = new List<BranchChoice>();
			choices.Add(new BranchChoice() { otherOption = "Rest" });
			choices.Add(new BranchChoice() { otherOption = "Shop" });
			view.ShowChoices(choices);
		}

		public void ShowBeasts() {
			EventLog.I.Log("You spot two beasts in the distance. Which will you confront?");
			if (beastDeck == null) {
				beastDeck = new VoDeck<BeastData>(2);
				foreach (var beast in ExpeditionProto.I.beasts) {
					beastDeck.Add(beast);
				}
				beastDeck.Shuffle();
			}
			var choices = new List<BranchChoice>();
			// Both beasts in one offer share the same difficulty, and the index advances only
			// after the offer is shown.
			for (int i = 0; i < 2; ++i) {
				var choice = new BranchChoice();
				choice.beast = beastDeck.Draw();
				choice.beastDifficulty = difficultyRamp[difficultyIndex];
				choices.Add(choice);
			}
			view.ShowChoices(choices);
			difficultyIndex++;
		}

		/// <summary>
		/// This draws from the deck that ShowBeasts creates, so ShowBeasts must have run first. The
		/// boss is always difficulty 4.
		/// </summary>
		public void ShowBoss() {
			EventLog.I.Log("There is <b>ONE FINAL BEAST</b> standing in your way.");
			var choices = new List<BranchChoice>();
			var choice = new BranchChoice();
			choice.beast = beastDeck.Draw();
			choice.beastDifficulty = 4;
			choices.Add(choice);
			view.ShowChoices(choices);
		}

		/// <summary>
		/// A beast takes priority; otherwise otherOption must match the strings that ShowCalm sets.
		/// </summary>
		private void OnSelectChoice(BranchChoice choice) {
			if (choice.beast != null) {
				ExpeditionProto.I.FightBeast(choice.beast, choice.beastDifficulty);
			}
			else if (choice.otherOption == "Rest") {
				ExpeditionProto.I.GoResting();
			}
			else if (choice.otherOption == "Shop") {
				ExpeditionProto.I.GoShopping();
			}
			else {
				EventLog.I.Log("<color=red>INVALID CHOICE</color>");
			}
		}
	}
}
