/*
 * Runs a shop event. ShowChoices builds rarity-weighted decks of potion and ability definitions,
 * draws three of each, prices them by rarity and passes them to the view. The view's choice events
 * are handled only while the component is enabled. A purchase checks the Shards stat, places the
 * potion in an empty slot or equips the ability, deducts the price and removes the item from the
 * view. Finishing moves the expedition on to its next event.
 */
using System.Collections.Generic;
using BeastBreaker.Resources;
using UnityEngine;

namespace BeastBreaker.Prototype
{
	public class ProtoShopViewController : MonoBehaviour
	{
		public int commonPotionCost = 5;
		public int uncommonPotionCost = 15;
		public int rarePotionCost = 15;

		public int commonAbilityCost = 15;
		public int uncommonAbilityCost = 20;
		public int rareAbilityCost = 25;

		private VoDeck<PotionDefinition> potionDeck;
		private VoDeck<AbilityDefinition> abilityDeck;

		public ProtoShopView view { get; private set; }

		/// <summary>
		/// Looked up on every access rather than cached, so it always reads whatever Resource the
		/// Shards stat holds at that moment.
		/// </summary>
		public Resource money => ExpeditionProto.I.stats["Shards"].value;

		private void Awake()
		{
			view = GetComponent<ProtoShopView>();
		}

		private void OnEnable()
		{
			view.onAbilityChoice += OnSelectAbility;
			view.onPotionChoice += OnSelectPotion;
			view.onFinish += OnFinish;
		}

		private void OnDisable()
		{
			view.onAbilityChoice -= OnSelectAbility;
			view.onPotionChoice -= OnSelectPotion;
			view.onFinish -= OnFinish;
		}

		public void ShowChoices()
		{
			EventLog.I.Log($"Frogbert has set up a small shop here.");

			// Built only on the first ShowChoices call; later visits to this controller keep
			// drawing from the same deck.
			if (potionDeck == null)
			{
				potionDeck = new VoDeck<PotionDefinition>();
				foreach (var def in ExpeditionProto.I.potionDefs)
				{
					// The cast sets the copy count: Common adds 4 copies, Uncommon 2, Rare 1, and
					// None 0, so a None definition never enters the deck.
					for (int i = 0; i < (int)def.rarity; i++)
						potionDeck.Add(def);
				}

				potionDeck.Shuffle();
			}

			if (abilityDeck == null)
			{
				abilityDeck = new VoDeck<AbilityDefinition>();
				foreach (var def in ExpeditionProto.I.abilityDefs)
				{
					for (int i = 0; i < (int)def.rarity; i++)
						abilityDeck.Add(def);
				}

				abilityDeck.Shuffle();
			}

			List<PotionChoice> potions = new List<PotionChoice>();
			List<AbilityChoice> abilities = new List<AbilityChoice>();

			for (int i = 0; i < 3; i++)
			{
				var potionChoice = new PotionChoice();
				potionChoice.potion = potionDeck.Draw();
				switch (potionChoice.potion.rarity)
				{
					case Rarity.Common:
						potionChoice.price = commonPotionCost;
						break;
					case Rarity.Uncommon:
						potionChoice.price = uncommonPotionCost;
						break;
					case Rarity.Rare:
						potionChoice.price = rarePotionCost;
						break;
				}

				potions.Add(potionChoice);
			}

			for (int i = 0; i < 3; i++)
			{
				var abilityChoice = new AbilityChoice();
				abilityChoice.ability = abilityDeck.Draw();
				// Redraws while the expedition already owns the drawn ability, so every offer is
				// unowned. Two offers can still be the same ability, because the deck holds
				// several copies of it.
				while (ExpeditionProto.I.HasAbility(abilityChoice.ability))
					abilityChoice.ability = abilityDeck.Draw();
				switch (abilityChoice.ability.rarity)
				{
					case Rarity.Common:
						abilityChoice.price = commonAbilityCost;
						break;
					case Rarity.Uncommon:
						abilityChoice.price = uncommonAbilityCost;
						break;
					case Rarity.Rare:
						abilityChoice.price = rareAbilityCost;
						break;
				}

				abilities.Add(abilityChoice);
			}

			view.ShowPotions(potions);
			view.ShowAbilities(abilities);
		}

		private void OnSelectPotion(PotionChoice choice)
		{
			// Affordability is checked before room, and money is only taken once a slot has been
			// found.
			if (money >= choice.price)
			{
				int id = -1;
				// Picks the lowest-indexed empty slot among the first three; id stays -1 when all
				// three are filled.
				for (int i = 0; i < 3; i++)
				{
					if (ExpeditionProto.I.potions[i] != null)
						continue;
					id = i;
					break;
				}

				if (id == -1)
				{
					EventLog.I.Log($"<color=red>You have no room for <b>{choice.potion.name}</b></color>");
				}
				else
				{
					ExpeditionProto.I.potions[id] = choice.potion;
					ExpeditionProto.I.potionViews[id].SetPotion(choice.potion);
					money.Lose(choice.price);
					view.RemovePotion(choice.potion);

					EventLog.I.Log($"Purchased <b>{choice.potion.name}</b>!");
				}
			}
			else
			{
				EventLog.I.Log($"<color=red>You cannot afford <b>{choice.potion.name}</b></color>");
			}
		}

		private void OnSelectAbility(AbilityChoice choice)
		{
			if (money >= choice.price)
			{
				// Goes into the slot named by the ability's own component; unlike potions, no room
				// check is made first.
				ExpeditionProto.I.Equip(choice.ability.component, choice.ability);
				money.Lose(choice.price);
				view.RemoveAbility(choice.ability);

				EventLog.I.Log($"Purchased <b>{choice.ability.name}</b>!");
			}
			else
			{
				EventLog.I.Log($"<color=red>You cannot afford <b>{choice.ability.name}</b></color>");
			}
		}

		private void OnFinish()
		{
			ExpeditionProto.I.GotoNextEvent();
		}
	}
}
