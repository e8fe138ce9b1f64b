/*
 * Runs a turn-based fight against one generated beast, using the player's stats from the shared
 * ExpeditionProto stats table and writing every outcome to the event log. Each player turn hooks
 * the buttons, and each ability click spends an action and resolves swings against scales, core
 * and shards. Ending the turn unhooks the buttons and lets the beast attack. After each side acts,
 * EndFight runs if the player, the beast or the flee counter is empty.
 */
using System.Collections.Generic;
using BeastBreaker.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
	public class ProtoBeastViewController : MonoBehaviour {

		/// <summary>
		/// This is the amount of the cost stat an ability needs before it can be used, and the
		/// amount it then spends.
		/// </summary>
		public const int kCostCount = 2;

		public ProtoBeastView view { get; private set; }

		public ProtoBeastGenerator beastGenerator;
		public List<AbilityView> abilityButtons;
		public Button endTurnButton;
		public Button aimButton;

		public ProtoBeast beast { get; private set; }

		/// <summary>
		/// Each of these shortcuts looks its stat up again by name in the shared table on every
		/// access.
		/// </summary>
		Resource damage => ExpeditionProto.I.stats["Damage"].value;
		Resource speed => ExpeditionProto.I.stats["Speed"].value;
		Resource actions => ExpeditionProto.I.stats["Actions"].value;
		Resource health => ExpeditionProto.I.stats["Health"].value;
		Resource block => ExpeditionProto.I.stats["Block"].value;
		Resource aoe => ExpeditionProto.I.stats["AOE"].value;
		Resource stun => ExpeditionProto.I.stats["Stun"].value;
		Resource parry => ExpeditionProto.I.stats["Parry"].value;
		Resource pierce => ExpeditionProto.I.stats["Pierce"].value;
		Resource pickup => ExpeditionProto.I.stats["Pickup"].value;
		Resource money => ExpeditionProto.I.stats["Shards"].value;

		void Awake() {
			view = GetComponent<ProtoBeastView>();
		}

		public void LoadBeast(BeastData data, int difficulty) {
			beast = beastGenerator.GenerateBeast(data, difficulty);
			view.ShowBeast(beast);
			StartFight();
		}

		/// <summary>
		/// Order matters here: the aim resets to Safety, the expedition and the beast get their
		/// start-of-fight calls, and only then does the first player turn begin.
		/// </summary>
		private void StartFight() {
			LogInfo($"Encountered <b>{beast.name}</b> with the following tags:");
			foreach(var tag in beast.tags) {
				LogInfo($"<b>{tag.displayName}</b>: {tag.displayHint}");
			}
			LogInfo("");
			SetAimGoal(AimGoal.Safety);
			ExpeditionProto.I.StartFight();
			beast.StartFight();
			StartPlayerTurn(true);
		}

		/// <summary>
		/// Player health is checked first, so if both sides are empty at once the expedition ends
		/// in defeat. An empty flee counter also ends it.
		/// </summary>
		private void EndFight() {
			if (health.isEmpty) {
				LogError("<b><size=+5>You have fainted! Expedition Over.</size></b>");
				ExpeditionProto.I.ShowGameOver();
				return;
			}
			if (beast.health.isEmpty) {
				LogSuccess($"<b>~~ You defeated the {beast.name}! Claim your reward. ~~</b>");
				ExpeditionProto.I.ShowRewards(beast);
				return;
			}
			if (beast.flee.isEmpty) {
				LogError("<b><size=+5>The beast has fled towards a nearby village. You chase it down and have to end your expedition. Expedition Over.</size></b>");
				ExpeditionProto.I.ShowGameOver();
				return;
			}
		}

		/// <summary>
		/// This must be paired with EndPlayerTurn, otherwise the handlers stack up and a single
		/// click runs them more than once.
		/// </summary>
		private void StartPlayerTurn(bool isFirstTurn = false) {
			beast.StartPlayerTurn(isFirstTurn);
			actions.FillToMax();
			ShowTurnPrompt();
			endTurnButton.onClick.AddListener(OnEndTurn);
			aimButton.onClick.AddListener(OnChangeAim);
			foreach (var abilityButton in abilityButtons) {
				abilityButton.onClick += OnSelectAbility;
			}
		}

		private void EndPlayerTurn() {
			endTurnButton.onClick.RemoveListener(OnEndTurn);
			aimButton.onClick.RemoveListener(OnChangeAim);
			foreach (var abilityButton in abilityButtons) {
				abilityButton.onClick -= OnSelectAbility;
			}
		}

		/// <summary>
		/// This spends one action and raises type1 and type2 by 1 plus the current combo stat, so a
		/// combo stat of 2 adds 3 to each. A costed ability needs at least kCostCount of its cost
		/// stat, and it loses that amount after the gains.
		/// </summary>
		private void OnSelectAbility(AbilityDefinition abilityDef) {
			if (actions.isEmpty) {
				LogError("You are out of actions! Click the <b>Beast Turn</b> button.");
				return;
			}
			if (abilityDef.hasCost && (int)ExpeditionProto.I.stats[abilityDef.cost].value < kCostCount) {
				LogError($"You do not have enough <b>{abilityDef.cost}</b> to use <b>{abilityDef.name}</b>");
				return;
			}
			actions.Lose(1);
			var valueToGain = 1;
			if (abilityDef.hasCombo) {
				valueToGain += (int)ExpeditionProto.I.stats[abilityDef.combo].value;
			}
			if (abilityDef.hasType1) {
				ExpeditionProto.I.stats[abilityDef.type1].value.Gain(valueToGain);
			}
			if (abilityDef.hasType2) {
				ExpeditionProto.I.stats[abilityDef.type2].value.Gain(valueToGain);
			}
			if (abilityDef.hasCost) {
				ExpeditionProto.I.stats[abilityDef.cost].value.Lose(kCostCount);
			}
			// Each point of speed is one swing, and CoveredInChambers doubles it, so speed 3 gives
			// 6 swings. The swings stop early once either side is out of health.
			int actualSpeed = (int)speed;
			if (beast.HasTag(BeastTag.CoveredInChambers)) {
				actualSpeed *= 2;
			}
			for (int i = 0; i < actualSpeed; ++i) {
				if (beast.health.isEmpty || health.isEmpty) {
					break;
				}
				if ((int)pierce > 0) {
					LogInfo($"<b>~PIERCE!~</b>");
				}
				else {
					LogInfo($"<b>~BOUNCE!~</b>");
				}
				// A swing strips 1 scale plus the AOE stat, capped by the scales left; for
				// example, 3 scales with AOE 1 lose 2. Each removed scale rolls a 10% hit-back on
				// ScalesThatDamage beasts.
				var aoeAmnt = Mathf.Min(beast.scaleCount, 1 + (int)aoe);
				if (aoeAmnt > 0) {
					beast.scaleCount.Lose(aoeAmnt);
					LogInfo($"  Removed <b>{aoeAmnt}</b> {(aoeAmnt > 1 ? "scales" : "scale")}!");
					for (int j = 0; j < aoeAmnt; ++j) {
						if (beast.HasTag(BeastTag.ScalesThatDamage) && Random.value <= 0.1f) {
							DamagePlayer(1, "Scale hit back");
						}
					}
				}
				// Any remaining pierce forces a core hit. Each hit lowers the damage stat by one,
				// but never below 1.
				if (Random.value <= beast.hitCoreChance || (int)pierce > 0) {
					beast.health.Lose((int)damage);
					LogSuccess($"  <b>Hit core!</b> Dealt <b>{damage.amount}</b> damage! ({beast.health.amount} health remaining)");
					if (damage.amount > 1) {
						damage.Lose(1);
					}
					if (beast.HasTag(BeastTag.CoresThatDamage) && Random.value <= 0.1f) {
						DamagePlayer(1, "Core hit back");
					}
					// A stun trades one stun point for one attack slot: the attack maximum drops
					// by one, and the slot is held in stunAttackCount until ResolveBeastTurn gives
					// it back.
					if ((int)stun > 0 && beast.attackCount.max > 0) {
						stun.Lose(1);
						beast.attackCount.LoseMax(1, ResourceMaxBehaviour.KeepAmount);
						beast.stunAttackCount.Gain(1);
						LogSuccess("  <b>Stun!</b> Removed one attack.");
					}
				}
				else {
					if (beast.HasTag(BeastTag.ShootsBullets) && Random.value <= 0.1f) {
						DamagePlayer(1, "Hit a bullet");
					}
				}
				// The pickup is capped by both the pickup stat and the shards on the ground; for
				// example, pickup 3 with 2 shards on the ground grabs 2.
				if (beast.moneyOnGround > 0 && Random.value <= beast.pickupMoneyChance) {
					var moneyAmnt = Mathf.Min((int)pickup, (int)beast.moneyOnGround);
					money.Gain(moneyAmnt);
					beast.moneyOnGround.Lose(moneyAmnt);
					LogSuccess($"  Grabbed <b>{moneyAmnt}</b> shards!");
				}
				if ((int)pierce > 0) {
					pierce.Lose(1);
				}
			}
			// A knockout ends the turn at once; otherwise the turn stays open for more abilities.
			if (health.isEmpty || beast.health.isEmpty) {
				EndPlayerTurn();
				EndFight();
				return;
			}
			// The threat is rerolled after every ability. Each slot up to the maximum stays active
			// only on a roll above avoidAttackChance, so with 3 slots and 0.4, each slot is kept
			// with a 60% chance.
			beast.attackCount.LoseAll();
			for (int i = 0; i < beast.attackCount.max; ++i) {
				if (Random.value > beast.avoidAttackChance) {
					beast.attackCount.Gain(1);
				}
			}
			ShowTurnPrompt();
		}

		private void ShowTurnPrompt() {
			if (beast.attackCount > 0) {
				LogPrompt($"Your turn. You are threatened by <b>{beast.attackCount.amount}</b> attack zones for <b>{beast.attackDamage.amount}</b> damage each.");
				return;
			}
			LogPrompt("Your turn. You are <b>SAFE</b>.");
		}

		private void OnChangeAim() {
			switch (ExpeditionProto.I.aimGoal) {
			case AimGoal.Safety:
				SetAimGoal(AimGoal.Danger);
				break;
			case AimGoal.Danger:
				SetAimGoal(AimGoal.Money);
				break;
			case AimGoal.Money:
				SetAimGoal(AimGoal.Safety);
				break;
			}
		}

		private void SetAimGoal(AimGoal aimGoal) {
			ExpeditionProto.I.aimGoal = aimGoal;
			view.SetAimGoal(aimGoal);
		}

		private void OnEndTurn() {
			EndPlayerTurn();
			ResolveBeastTurn();
		}

		/// <summary>
		/// Block absorbs up to the incoming amount and is spent by what it absorbs; for example,
		/// block 3 against 2 damage leaves block 1 and no health lost.
		/// </summary>
		private void DamagePlayer(int attackAmnt, string attackName) {
			var blockAmnt = Mathf.Min((int)block, attackAmnt);
			attackAmnt -= blockAmnt;
			block.Lose(blockAmnt);
			if ((int)block > 0 && attackAmnt == 0) {
				LogDamage($"{attackName} <b>blocked!</b>");
			}
			else {
				LogDamage($"{attackName}! You lose <b>{attackAmnt}</b> health.");
				health.Lose(attackAmnt);
			}
		}

		/// <summary>
		/// Each active attack goes through DamagePlayer, and parry hits back for its full value on
		/// every attack. If the fight goes on, the scales refill, the stunned slots return to the
		/// attack maximum before the attacks refill, and flee drops by one.
		/// </summary>
		private void ResolveBeastTurn() {
			if (beast.attackCount > 0) {
				for (int i = 0; i < beast.attackCount; ++i) {
					if (beast.health.isEmpty) {
						break;
					}
					DamagePlayer((int)beast.attackDamage, $"Beast Attack {i + 1}");
					if ((int)parry > 0) {
						LogSuccess($"Parry! Dealt <b>{parry.amount}</b> damage!");
						beast.health.Lose((int)parry);
					}
				}
			}
			else {
				LogSuccess("Beast misses!");
			}
			if (health.isEmpty || beast.health.isEmpty || beast.flee.isEmpty) {
				EndFight();
				return;
			}
			beast.scaleCount.FillToMax();
			beast.attackCount.GainMax(beast.stunAttackCount, ResourceMaxBehaviour.KeepAmount);
			beast.stunAttackCount.LoseAll();
			beast.attackCount.FillToMax();
			beast.flee.Lose(1);
			StartPlayerTurn();
		}

		private void LogInfo(string text) {
			EventLog.I.Log(text);
		}

		private void LogPrompt(string text) {
			EventLog.I.Log("<color=yellow>" + text + "</color>");
		}

		private void LogError(string text) {
			EventLog.I.Log("<color=red>" + text + "</color>");
		}

		private void LogSuccess(string text) {
			EventLog.I.Log("<color=green>" + text + "</color>");
		}

		private void LogDamage(string text) {
			EventLog.I.Log("<color=orange>" + text + "</color>");
		}

		private void LogMoney(string text) {
		}
	}
}
