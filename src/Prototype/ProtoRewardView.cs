/*
 * Shows reward abilities as pooled buttons and reports a pick through onChooseReward or a skip
 * through onSkipReward. ShowRewards replaces any earlier set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype {
	public class ProtoRewardView : MonoBehaviour {
		public Action<AbilityDefinition> onChooseReward;
		public Action onSkipReward;

		public PrefabPool rewardPool;
		public Button skipRewardButton;

		public List<AbilityView> rewards { get; private set; }

		void OnEnable() {
			skipRewardButton.onClick.AddListener(OnClickSkip);
		}

		void OnDisable() {
			skipRewardButton.onClick.RemoveListener(OnClickSkip);
		}

		public void ShowRewards(List<AbilityDefinition> abilities) {
			if (rewards != null) {
				RemoveRewards();
			}
			rewards = new List<AbilityView>();
			foreach (var ability in abilities) {
				var rewardButton = rewardPool.Spawn<AbilityView>();
				rewardButton.SetAbility(ability);
				rewardButton.onClick += OnClickReward;
				rewards.Add(rewardButton);
			}
		}

		/// <summary>
		/// Each button is unhooked before despawning, so buttons from an earlier set stop calling
		/// OnClickReward.
		/// </summary>
		public void RemoveRewards() {
			foreach (var reward in rewards) {
				reward.onClick -= OnClickReward;
			}
			rewardPool.DespawnAll();
		}

		public void OnClickReward(AbilityDefinition abilityDef) {
			onChooseReward?.Invoke(abilityDef);
		}

		public void OnClickSkip() {
			onSkipReward?.Invoke();
		}
	}
}
