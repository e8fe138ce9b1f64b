/*
 * Lists potions and abilities with their prices as pooled buttons, and reports purchases and the
 * finish button through three callbacks. The choice lists are kept next to the buttons because a
 * click reports only the definition, so the handlers look up the full choice with its price.
 * Showing a list again unhooks and despawns the old buttons first. Single bought items can be
 * despawned with RemovePotion or RemoveAbility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
	public class ProtoShopView : MonoBehaviour {
		public Action<AbilityChoice> onAbilityChoice;
		public Action<PotionChoice> onPotionChoice;
		public Action onFinish;

		public PrefabPool potionPool;
		public PrefabPool abilityPool;
		public Button finishButton;

		List<PotionView> potionButtons;
		List<AbilityView> abilityButtons;

		List<PotionChoice> potionChoices;
		List<AbilityChoice> abilityChoices;

		void OnEnable() {
			finishButton.onClick.AddListener(OnClickFinish);
		}

		void OnDisable() {
			finishButton.onClick.RemoveListener(OnClickFinish);
		}

		public void ShowPotions(List<PotionChoice> choices) {
			if (potionButtons != null) {
				HidePotions();
			}
			potionChoices = choices;
			potionButtons = new List<PotionView>();
			foreach (var choice in choices) {
				var button = potionPool.Spawn<PotionView>();
				button.SetPotion(choice.potion);
				button.priceField.text = $"{choice.price} Shards";
				button.onClick += OnClickPotion;
				potionButtons.Add(button);
			}
		}

		public void HidePotions() {
			if (potionButtons == null) {
				return;
			}
			foreach (var button in potionButtons) {
				button.onClick -= OnClickPotion;
			}
			potionPool.DespawnAll();
		}

		/// <summary>
		/// The match is by definition, so only the first button showing this potion is despawned.
		/// </summary>
		public void RemovePotion(PotionDefinition potion) {
			var button = potionButtons.FirstOrDefault(b => b.potion == potion);
			potionPool.Despawn(button);
		}

		public void ShowAbilities(List<AbilityChoice> choices) {
			if (abilityButtons != null) {
				HideAbilities();
			}
			abilityChoices = choices;
			abilityButtons = new List<AbilityView>();
			foreach (var choice in choices) {
				var button = abilityPool.Spawn<AbilityView>();
				button.SetAbility(choice.ability);
				button.priceField.text = $"{choice.price} Shards";
				button.onClick += OnClickAbility;
				abilityButtons.Add(button);
			}
		}

		public void HideAbilities() {
			if (abilityButtons == null) {
				return;
			}
			foreach (var button in abilityButtons) {
				button.onClick -= OnClickAbility;
			}
			abilityPool.DespawnAll();
		}

		public void RemoveAbility(AbilityDefinition ability) {
			var button = abilityButtons.FirstOrDefault(b => b.ability == ability);
			abilityPool.Despawn(button);
		}

		private void OnClickPotion(PotionDefinition potion) {
			// If one definition is listed twice, FirstOrDefault maps both clicks to the first
			// choice and its price.
			onPotionChoice?.Invoke(potionChoices.FirstOrDefault(c => c.potion == potion));
		}

		private void OnClickAbility(AbilityDefinition ability) {
			onAbilityChoice?.Invoke(abilityChoices.FirstOrDefault(c => c.ability == ability));
		}

		private void OnClickFinish() {
			onFinish?.Invoke();
		}
	}

	/// <summary>
	/// A potion offered in the shop, with its price in shards.
	/// </summary>
	public class PotionChoice {
		public PotionDefinition potion;
		public int price;
	}

	/// <summary>
	/// An ability offered in the shop, with its price in shards.
	/// </summary>
	public class AbilityChoice {
		public AbilityDefinition ability;
		public int price;
	}
}
