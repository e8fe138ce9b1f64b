/*
 * Displays a stat's amount, or amount/max when its definition has a max, and refreshes the text
 * each time the value raises onChangeAmount. Unless alwaysShow is set, it hides itself while the
 * value is zero.
 */
using BeastBreaker.Resources;
using TMPro;
using UnityEngine;

namespace BeastBreaker.Prototype
{
	public class StatView : MonoBehaviour
	{
		public TMP_Text valueText;

		private Stat stat;
		bool alwaysShow;

		public void SetStat(Stat stat, bool alwaysShow)
		{
			this.stat = stat;
			this.alwaysShow = alwaysShow;

			stat.value.onChangeAmount += OnChangeAmount;

			UpdateView();
		}

		private void OnDestroy()
		{
			// Covers destruction before SetStat was ever called, when there is nothing to
			// unsubscribe from.
			if (stat == null)
				return;

			stat.value.onChangeAmount -= OnChangeAmount;
		}

		private void OnChangeAmount(ResourceChangeRecord record)
		{
			UpdateView();
		}

		private void UpdateView()
		{
			valueText.text = stat.def.hasMax ? $"{stat.value.amount}/{stat.value.max}" : $"{stat.value.amount}";

			if (!alwaysShow)
				gameObject.SetActive(stat.value != 0);
		}
	}
}
