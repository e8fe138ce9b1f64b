/*
 * Offers rewards after a won fight, and both picking and skipping then advance the expedition
 * through GotoNextEvent.
 */
using BeastBreaker.Resources;
using UnityEngine;
using UnityEngine.UI;
using Vo;

namespace BeastBreaker.Prototype {
	public class ProtoRewardViewController : MonoBehaviour {
		public ProtoRewardView view { get; private set; }

		void Awake() {
			view = GetComponent<ProtoRewardView>();
		}

		void OnEnable() {
			view.onChooseReward += OnChooseReward;
			view.onSkipReward += OnSkipReward;
		}

		void OnDisable() {
			view.onChooseReward -= OnChooseReward;
			view.onSkipReward -= OnSkipReward;
		}

		public void ShowRewards(ProtoBeast beast) {
			var abilities = ExpeditionProto.I.GetAbilitiesFromBeast(beast.type);
			// This shuffles the abilities for the beast's type and offers the first three.
			var rewards = VoHelp.ShuffleList(abilities).GetRange(0, 3);
			view.ShowRewards(rewards);
		}

		private void OnChooseReward(AbilityDefinition abilityDef) {
			// The ability goes into the slot named by its own component field.
			ExpeditionProto.I.Equip(abilityDef.component, abilityDef);
			LogInfo($"Equipped {abilityDef.name}!");
			ExpeditionProto.I.GotoNextEvent();
		}

		private void OnSkipReward() {
			LogInfo("Skipped Reward");
			ExpeditionProto.I.GotoNextEvent();
		}

		private void LogInfo(string text) {
			EventLog.I.Log(text);
		}
	}
}
