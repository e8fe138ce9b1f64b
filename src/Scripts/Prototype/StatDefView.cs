/*
 * Shows a stat definition's name and color, and hides its game object when given null.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Prototype
{
	public class StatDefView : MonoBehaviour
	{
		public TMP_Text nameField;
		public Image bg;

		public void SetDef(StatDefinition def)
		{
			if (def == null)
			{
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);

			nameField.text = def.name;
			bg.color = def.color;
		}
	}
}
