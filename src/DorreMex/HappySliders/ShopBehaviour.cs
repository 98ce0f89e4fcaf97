/*
 * Owns the character roster for the shop and the gacha. CreateShop builds the tiles once into a
 * dictionary keyed by character name, and UnloadShop tears them down. While the tiles exist,
 * UnlockCharacter and SetCharacterAsCurrent keep the profile and the tiles in step. Gacha and
 * reminder code query the roster through GetAllGachaCharacters and HasCharactersToUnlock.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using DorreMex.Framework.GUITools;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Analytics;

namespace DorreMex.HappySliders
{
	public class ShopBehaviour : SingletonMonoBehaviour<ShopBehaviour>
	{
		#region Public fields
		[HeaderAttribute("Prefab references")]
		public GameObject m_ShopUITilePrefab;

		[HeaderAttribute("Material references")]
		public Material m_CharacterUnlockedMaterial;
		public Material m_CharacterLockedMaterial;

		[HeaderAttribute("Game object references")]
		public Text m_CharacterCount;
		public Transform m_ShopTilesTransform;
		public Transform m_AchievementTilesTransform;
		public ShopScrollBehaviour m_ShopScroll;
		#endregion

		#region Internal fields
		[HideInInspector]
		public List<CharacterData> m_CharacterList;
		#endregion

		#region Private fields
		private Dictionary<string, ShopTileBehaviour> m_Tiles;
		private ShopTileBehaviour m_CurrentTile;
		private UIFlowScreen m_FlowScreen;
		#endregion

		#region MonoBehaviour overrides
		private void Awake()
		{
			m_FlowScreen = GetComponent<UIFlowScreen>();
		}
		#endregion

		#region Internal methods		
		public List<CharacterData> GetAllGachaCharacters()
		{
			// Returns a new list on each call, so callers such as the gacha draw can remove
			// entries without touching m_CharacterList.
			List<CharacterData> gachaCharacters = new List<CharacterData>();
			
			for (int i = 0; i < m_CharacterList.Count; i++)
			{
				CharacterData data = m_CharacterList[i];
				
				if (data.IncludeInGacha)
				{ 
					gachaCharacters.Add(data);
				}
			}
			
			return gachaCharacters;
		}
		
		public bool HasCharactersToUnlock()
		{
			// True while a gacha character is still locked; characters unlocked otherwise don't count.
			return GetAllGachaCharacters().Exists(data => !PlayerProfile.GetInstance().HasUnlockedCharacter(data.Name));
		}
		
		public void PreloadShop()
		{
			for (int i = 0; i < m_CharacterList.Count; i++)
			{
				CharacterData data = m_CharacterList[i];
				
				// Loads each character's LitePrefab, which each tile instantiates when CreateShop
				// builds it.
				data.Load("LitePrefab", true);
			}
		}

		public void CreateShop()
		{
			// A null dictionary means no tiles exist, so repeated calls don't duplicate tiles.
			// Character names must be unique, because Dictionary.Add throws on a repeated key.
			if (m_Tiles == null)
			{
				m_Tiles = new Dictionary<string, ShopTileBehaviour>();
				
				for (int i = 0; i < m_CharacterList.Count; i++)
				{
					CharacterData data = m_CharacterList[i];
					
					m_Tiles.Add(data.Name, CreateShopTile(data));
				}
								
				UpdateCharacterUnlockedCount();
			}
		}

		public void UnloadShop()
		{
			if (m_Tiles != null)
			{
				foreach (KeyValuePair<string, ShopTileBehaviour> tile in m_Tiles)
				{
					tile.Value.DestroyTile();
				}
				
				// Reset to null so the next CreateShop rebuilds and UnlockCharacter stops reaching
				// destroyed tiles.
				m_Tiles = null;
			}
		}

		public void UpdateCharacterUnlockedCount()
		{
			// Shows unlocked over total; for example, 5 unlocked out of 12 characters reads
			// "5/12".
			m_CharacterCount.text = PlayerProfile.GetInstance().UnlockedCharacterCount + "/" + m_CharacterList.Count;
		}

		public void SetCharacterAsCurrent(ShopTileBehaviour current)
		{
			// Only one tile holds the checkmark, so the previous one is cleared before the new
			// character is built.
			if (m_CurrentTile != null)
			{
				m_CurrentTile.UnsetCurrent();
			}
			
			ApplicationController controller = ApplicationController.Instance;
			controller.CreateAndSetCharacter(current.m_CharacterData);
			// Places the new character at its reset position and hides it, as the gacha does for a
			// won character.
			controller.ResetCharacter();
			controller.HideCharacter();
			
			m_CurrentTile = current;
		}

		public void UnlockCharacter(string characterName, bool fromStore)
		{
			PlayerProfile.GetInstance().UnlockCharacter(characterName, fromStore);
			
			if (m_Tiles != null)
			{
				// Tiles are looked up by name. The profile is updated first, so tiles built later
				// still come up unlocked.
				m_Tiles[characterName].Unlock(true);
			}
		}

		public bool UnlockCharacterFromStoreID(string productID)
		{			
			for (int i = 0; i < m_CharacterList.Count; ++i)
			{
				CharacterData data = m_CharacterList[i];
				
				// The first character with that store product ID wins; no match logs an error and
				// returns false.
				if (data.ProductID == productID)
				{
					UnlockCharacter(data.Name, true);
					return true;
				}
			}
			
			Debug.LogError("Could not find character with ID " + productID);
			return false;
		}

		public static Material GetCharacterMaterial( bool locked )
		{
			return locked ? ShopBehaviour.Instance.m_CharacterLockedMaterial : 
				ShopBehaviour.Instance.m_CharacterUnlockedMaterial;
		}
		#endregion

		#region Private methods
		private ShopTileBehaviour CreateShopTile(CharacterData data)
		{
			GameObject gameObj = Instantiate(m_ShopUITilePrefab);
			ShopTileBehaviour tileBehaviour = gameObj.GetComponent<ShopTileBehaviour>();
			
			tileBehaviour.m_CharacterData = data;
			
			bool isInARow = tileBehaviour.InitializeTile();
			
			// InitializeTile returns true when the character needs no achievement, placing it with
			// the shop tiles; achievement characters go to their own container. Passing false for
			// worldPositionStays keeps the prefab's local layout.
			if (isInARow)
			{
				gameObj.transform.SetParent(m_ShopTilesTransform, false);	
			}
			else
			{
				gameObj.transform.SetParent(m_AchievementTilesTransform, false);
			}
			
			return tileBehaviour;
		}
		#endregion
	}
}
