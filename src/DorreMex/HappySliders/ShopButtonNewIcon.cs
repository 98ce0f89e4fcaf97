using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.HappySliders
{
	/// <summary>
	/// This component is attached to the shop button in the bottom ui.
	/// It shows an icon when a new character is available in the shop.
	/// </summary>
	public class ShopButtonNewIcon : MonoBehaviour
	{
		/// <summary>
		/// Rechecked each time the button is enabled, so the icon reflects new characters gained
		/// while it was hidden.
		/// </summary>
		private void OnEnable()
		{
			GetComponent<Image>().enabled = PlayerProfile.GetInstance().HasNewCharacters();
		}
	}
}
