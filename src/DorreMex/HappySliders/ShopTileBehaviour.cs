/*
 * Runs one shop tile. It builds an environment backdrop and a lite character model, then picks a
 * status that sets which overlays show and what a click does. Unlocked tiles select the character,
 * shop-locked tiles start a store purchase, and like-locked tiles open a web page and unlock a
 * second later. The current tile and achievement-locked tiles ignore clicks. ShopBehaviour creates
 * the tiles, tracks the current one, and calls Unlock when a character is unlocked while the shop
 * exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DorreMex.Framework.Localization;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.HappySliders
{
	/// <summary>
	/// This component is attached to all the shop tile prefab.
	/// </summary>
	public class ShopTileBehaviour : MonoBehaviour
	{
		#region Nested types
		private enum TileStatus
		{
			Current,
			Unlocked,
			LockedShop,
			LockedAchievement,
			LockedFacebook
		}
		#endregion

		#region Public fields
		public CharacterData m_CharacterData;

		public GameObject m_Lock;
		public GameObject m_CurrentCheckmark;
		public LocalizedText m_PriceText;
		public GameObject m_NewIcon;
		public GameObject m_MysteryCube;
		public GameObject m_FBLike;
		#endregion

		#region Private fields
		private GameObject m_Tile;
		private CharacterShopBehaviour m_Character;

		/// <summary>
		/// Decides how Click responds; SetCurrent, UnsetCurrent, Unlock and the Lock methods keep
		/// it in step.
		/// </summary>
		private TileStatus m_Status;

		private GameIAPManager m_IAPManager;
		private PlayerProfile m_PlayerProfile;

		/// <summary>
		/// Set once and never cleared, so a tile's delayed unlock runs only on the first click.
		/// </summary>
		private bool m_FacebookRoutineStarted;
		#endregion

		#region MonoBehaviour overrides
		private void Awake()
		{
			m_PlayerProfile = PlayerProfile.GetInstance();
		}
		#endregion

		#region Internal methods
		public bool InitializeTile()
		{
			return InitializeTile(ApplicationController.GetEnvironmentData());
		}

		public bool InitializeTile(EnvironmentData environmentData)
		{
			m_IAPManager = GameIAPManager.Instance;
			
			// environment tile
			m_Tile = Instantiate(environmentData.UITile);
			m_Tile.transform.SetParent(transform, false);
			
			// character tile
			m_CharacterData.Load("LitePrefab", false);
			// The LitePrefab loaded just above is released in DestroyTile.
			m_Character = Instantiate(m_CharacterData.LitePrefab).GetComponent<CharacterShopBehaviour>();
			m_Character.transform.SetParent(transform, false);
			
			// organizers should be the latest in hierarchy, but tile shouldn't be in front of them
			m_Character.transform.SetAsFirstSibling();
			// Moving the character first and then the backdrop leaves the backdrop at index 0 and
			// the character at index 1, behind all prefab children.
			m_Tile.transform.SetAsFirstSibling();
			
			string charName = m_CharacterData.Name;
			
			// Unlocked characters get the new icon only if the profile still marks them as new.
			// The profile's current character is selected without animation.
			if (m_PlayerProfile.HasUnlockedCharacter(charName))
			{
				Unlock(m_PlayerProfile.IsNewCharacter(charName));
				
				if (m_PlayerProfile.CurrentCharacter.Equals(charName))
				{
					SetCurrent(false);
				}
				else
				{
					m_Status = TileStatus.Unlocked;
				}
			}
			else
			{
				// The lock kind is chosen in order: a non-empty product ID means a store purchase;
				// otherwise a required achievement shows its objective value; otherwise the tile
				// gets the like lock.
				if (m_CharacterData.ProductID != null && m_CharacterData.ProductID != string.Empty)
				{
					LockShop();
					UpdatePrice();
				}
				else if (m_CharacterData.RequiredAchievement != null)
				{
					LockAchievement(m_CharacterData.RequiredAchievement.ObjectiveValue);
				}
				else
				{
					LockFacebook();
				}
			}
						
			// Tells CreateShopTile which container to use; achievement characters return false.
			return m_CharacterData.RequiredAchievement == null;
		}

		public void DestroyTile()
		{
			m_CharacterData.Unload("LitePrefab");
			Destroy(gameObject);
		}

		public void UpdatePrice()
		{
			if (m_IAPManager.IsInitialized)
			{
				m_PriceText.ForceText(GameIAPManager.Instance.GetPrice(m_CharacterData.ProductID));
			}
			else
			{
				// No price is requested from the IAP manager until it is initialized, so the price
				// text stays blank until then.
				m_PriceText.ForceText(string.Empty);
			}
		}

		public void SetCurrent(bool triggerAnimation)
		{
			m_Status = TileStatus.Current;
			
			m_CurrentCheckmark.SetActive(true);
			m_NewIcon.SetActive(false);
			
			// ShopBehaviour clears the previous current tile before this one takes over.
			ShopBehaviour.Instance.SetCharacterAsCurrent(this);
			
			m_PlayerProfile.SetCurrentCharacter(m_CharacterData.Name);
			
			m_Character.Select(triggerAnimation);
		}

		public void UnsetCurrent()
		{
			m_Character.Unselect();

			m_Status = TileStatus.Unlocked;
			m_CurrentCheckmark.SetActive(false);
		}
		#endregion

		#region Private methods
		private void LockAchievement(int level)
		{
			BaseLock();

			m_Lock.SetActive(true);
			m_PriceText.gameObject.SetActive(true);
			m_MysteryCube.SetActive(false);
			m_FBLike.SetActive(false);
			
			m_PriceText.SetVariable(GameLocalization.c_Level, "" + level);
			m_PriceText.Localize();
			m_Status = TileStatus.LockedAchievement;
		}

		private void LockShop()
		{
			BaseLock();

			m_Lock.SetActive(true);
			m_PriceText.gameObject.SetActive(true);
			m_MysteryCube.SetActive(false);
			m_FBLike.SetActive(false);
			m_Status = TileStatus.LockedShop;
		}

		private void LockFacebook()
		{
			BaseLock();

			m_Lock.SetActive(false);
			m_MysteryCube.SetActive(true);
			m_FBLike.SetActive(true);
			m_PriceText.gameObject.SetActive(false);
			m_Status = TileStatus.LockedFacebook;
		}

		private void BaseLock()
		{
			m_NewIcon.SetActive(false);
			m_CurrentCheckmark.SetActive(false);
			m_Character.Lock();
			// Locked tiles dim the backdrop to half opacity; Unlock restores full opacity.
			m_Tile.GetComponent<CanvasGroup>().alpha = 0.5f;
		}

		public void Unlock(bool isNew)
		{
			m_Lock.SetActive(false);
			m_PriceText.gameObject.SetActive(false);
			m_CurrentCheckmark.SetActive(false);
			m_NewIcon.SetActive(isNew);
			m_FBLike.SetActive(false);
			m_MysteryCube.SetActive(false);
			m_Character.Unlock();
			m_Tile.GetComponent<CanvasGroup>().alpha = 1f;
			m_Status = TileStatus.Unlocked;
			
			// Refreshes the shop's unlocked count after every unlock, including the ones made
			// during tile creation.
			ShopBehaviour.Instance.UpdateCharacterUnlockedCount();
		}

		public void Click()
		{
			switch (m_Status)
			{
				case TileStatus.Unlocked:
					SetCurrent(true);
					break;
				
				case TileStatus.LockedShop:
					
					// Clicks made before the IAP manager is initialized do nothing.
					if (m_IAPManager.IsInitialized)
					{
						m_IAPManager.BuyProduct(m_CharacterData.ProductID);
					}
					
					break;
				
				case TileStatus.LockedFacebook:
					Application.OpenURL("https://www.facebook.com/HappySliders/");
					StartCoroutine(UnlockFBRoutine());
					break;
			}
		}

		private IEnumerator UnlockFBRoutine()
		{
			if(!m_FacebookRoutineStarted)
			{
				m_FacebookRoutineStarted = true;
				 
				yield return new WaitForSeconds(1);
				// The unlock goes through ShopBehaviour, so the profile records it and this tile's
				// Unlock runs.
				ShopBehaviour.Instance.UnlockCharacter(m_CharacterData.Name, false);
			}
		}
		#endregion
	}
}
