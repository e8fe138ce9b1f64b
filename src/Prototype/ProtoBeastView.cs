/*
 * Displays one ProtoBeast. ShowBeast stores the beast, writes its name and type, binds each
 * ResourceLabelView to the matching beast resource and rebuilds the tag list from the pool. While
 * a beast is set, Update redraws the three chance values as percentages every frame.
 */
using BeastBreaker.Resources;
using TMPro;
using UnityEngine;

namespace BeastBreaker.Prototype {
	public class ProtoBeastView : MonoBehaviour {
		

		public TMP_Text nameField;
		public ResourceLabelView healthView;
		public ResourceLabelView scalesView;
		public ResourceLabelView fleeView;
		public ResourceLabelView attackCountView;
		public ResourceLabelView attackDamageView;
		public ResourceLabelView moneyView;
		public ResourceLabelView attackCountView2;
		public ResourceLabelView stunAttackCount;
		public TMP_Text coreChanceField;
		public TMP_Text attackChanceField;
		public TMP_Text moneyChanceField;
		public TMP_Text aimGoalField;
		public PrefabPool tagPool;

		public ProtoBeast beast { get; private set; }

		public void ShowBeast(ProtoBeast beast) {
			this.beast = beast;
			nameField.text = $"{beast.name} ({beast.type})";
			healthView.SetResource(beast.health);
			scalesView.SetResource(beast.scaleCount);
			fleeView.SetResource(beast.flee);
			attackCountView.SetResource(beast.attackCount);
			// The attack count appears in two places, so both labels are bound to the same
			// resource.
			attackCountView2.SetResource(beast.attackCount);
			attackDamageView.SetResource(beast.attackDamage);
			moneyView.SetResource(beast.moneyOnGround);
			stunAttackCount.SetResource(beast.stunAttackCount);
			// Despawning first clears the tags of the previous beast before one view is spawned
			// per tag.
			tagPool.DespawnAll();
			foreach (var tag in beast.tags) {
				var tagView = tagPool.Spawn<ProtoBeastTagView>();
				tagView.ShowTag(tag);
			}
		}

		/// <summary>
		/// Chances are re-read every frame so that changes during a fight show up; for example,
		/// 0.25 is shown as 25%.
		/// </summary>
		void Update() {
			if (beast == null)
				return;
			coreChanceField.text = $"{Mathf.RoundToInt(beast.hitCoreChance * 100f)}%";
			attackChanceField.text = $"{Mathf.RoundToInt(beast.avoidAttackChance * 100f)}%";
			moneyChanceField.text = $"{Mathf.RoundToInt(beast.pickupMoneyChance * 100f)}%";
		}

		public void SetAimGoal(AimGoal aimGoal) {
			aimGoalField.text = $"Aiming for {aimGoal}";
		}
	}
}
