using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.HappySliders
{
	/// <summary>
	/// This component is to be attached to the scrollrect in the shop.
	/// It makes sure there is no bad offset when the layout is rebuilt.
	/// </summary>
	public class ShopScrollBehaviour : MonoBehaviour
	{
		#region Private methods
		private IEnumerator RebuildLayout()
		{
			yield return new WaitForEndOfFrame();
			
			LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
		}
		#endregion
		
		#region MonoBehaviour overrides
		private void OnEnable()
		{
			// The rebuild waits until end of frame, while the scroll position is set at once.
			StartCoroutine(RebuildLayout());
			ScrollRect scroll = GetComponentInParent<ScrollRect>();
			scroll.verticalNormalizedPosition = 1;
		}
		#endregion
	}
}
