/*
 * Shows a "+amount" label with a coin sprite tag and destroys its own object when EndOfAnimation
 * is called.
 */
using UnityEngine;
using TMPro;

namespace DorreMex.HappySliders
{
	public class CurrencyFloatingText : MonoBehaviour
	{
		public void SetValue(int val)
		{
			GetComponentInChildren<TextMeshProUGUI>().SetText("+" + val + " <sprite name=\"Coin_White\">");
		}

		public void EndOfAnimation()
		{
			Destroy(gameObject);
		}
	}
}
