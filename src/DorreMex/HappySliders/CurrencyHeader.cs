/*
 * Shows the player's soft currency and animates gains as coins flying into the header. As a
 * currency listener, registered only while enabled, it takes the value as the new total when no
 * position comes with it, and otherwise as an amount to send as a trail from that position. Each
 * trail item carries part of the amount; on arrival it calls ItemReachedDestination, which adds
 * that part to the shown count, so the text climbs as coins land. Clear, run on disable, lands
 * every item already spawned at once so its value still reaches the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DorreMex.Framework.Extensions;

namespace DorreMex.HappySliders
{
	public class CurrencyHeader : MonoBehaviour, PlayerProfile.ICurrencyListener
	{
		public Text			m_Text;
		public GameObject	m_TrailItemPrefab;
		public GameObject	m_FloatingTextPrefab;
		public RectTransform m_CoreTransform;

		private Animator	m_Animator;
		private PlayerProfile m_PlayerProfile;
		/// <summary>
		/// Count currently shown; it lags behind the profile while trail items are in flight.
		/// </summary>
		private int			m_Value;

		public Transform m_TrailDestinationTransform;

		/// <summary>
		/// Spawn rate for small trails and the item count reached by the largest remapped amounts.
		/// </summary>
		private const int c_CoinPerSecond = 50;
		/// <summary>
		/// Amounts below this spawn one coin per unit; larger amounts are split across a limited
		/// number of burst items.
		/// </summary>
		private const int c_MaxCoinForTrail = 10;

		private List<CurrencyTrailItem> m_Trail = new List<CurrencyTrailItem>();

		private static readonly int c_CoinBumpAnimatorHashID = Animator.StringToHash("CoinBump");

		private void Awake()
		{
			m_Animator = GetComponent<Animator>();
			m_PlayerProfile = PlayerProfile.GetInstance();
			if (m_PlayerProfile.IsInitialized)
			{
				SetCurrencyCount(m_PlayerProfile.SoftCurrency, true);
			}
		}

		private void OnEnable()
		{
			m_PlayerProfile.AddCurrencyListener(this);
			if (m_PlayerProfile.IsInitialized)
			{
				SetCurrencyCount(m_PlayerProfile.SoftCurrency, true);
			}
		}

		private void OnDisable()
		{
			Clear();
			m_PlayerProfile.RemoveCurrencyListener(this);
		}

		public void OnSoftCurrencyChanged(int value, Vector3? position)
		{
			if (position == null)
			{
				SetCurrencyCount(value);
			}
			else
			{
				StartTrail(value, position.Value);
			}
		}

		public void SetCurrencyCount(int count, bool forceUpdateLayout = false)
		{
			// The layout is rebuilt only when the number of digits changes, as in 99 to 100, or
			// when forced; an inactive header is rebuilt by OnEnable instead.
			bool triggerRebuild = gameObject.activeInHierarchy && (forceUpdateLayout || m_Value.ToString().Length != count.ToString().Length);

			m_Value = count;
			m_Text.text = "x" + count;

			if (triggerRebuild)
			{
				StartCoroutine(RebuildLayout());
			}
		}

		private IEnumerator RebuildLayout()
		{
			// Waits for the end of the frame so the new text is in place before the layout is
			// rebuilt.
			yield return new WaitForEndOfFrame();
			LayoutRebuilder.ForceRebuildLayoutImmediate(m_CoreTransform);
		}

		public void StartTrail(int amount, Vector3 position)
		{
			// Example: 4 coins spawn four items worth 1 each, at 0, 0.02, 0.04 and 0.06 seconds.
			if (amount < c_MaxCoinForTrail)
			{
				for (int i = 0; i < amount; i++)
				{
					StartCoroutine(SpawnCoin(i / (float)c_CoinPerSecond, position, 1, false));
				}
			}
			else
			{
				int totalSpent = 0;

				// Maps amounts in the 10 to 150 range onto 10 to 50 trail items; 150 coins gives
				// 50 items.
				int trailItemCount = amount.Remap(c_MaxCoinForTrail, 150, c_MaxCoinForTrail, c_CoinPerSecond);
				// Each item takes the floor of its running share. For 25 coins, with 14 items at a
				// step of about 1.79, the values add up to exactly 25, because the last share is the
				// whole amount (step*count may round just below it).
				float step = amount / (float)trailItemCount;

				for (int i = 0; i < trailItemCount; i++)
				{
					float currentCount = step * (i + 1);
					int floorCount = i == trailItemCount - 1 ? amount : (int)Mathf.Floor(currentCount);
					int trailValue = floorCount - totalSpent;
					totalSpent += trailValue;
					// Burst items all start at once with no delay; CurrencyTrailItem scatters them
					// with random offsets.
					StartCoroutine(SpawnCoin(0, position, trailValue, true));
				}

				// A single floating label shows the whole amount at the trail's origin.
				GameObject floatingText = Instantiate(m_FloatingTextPrefab);
				floatingText.GetComponent<CurrencyFloatingText>().SetValue(amount);
				floatingText.transform.SetParent(transform, false);
				floatingText.transform.position = position;
			}
		}

		public IEnumerator SpawnCoin(float delay, Vector3 position, int coinValue, bool burst)
		{
			yield return new WaitForSeconds(delay);
			GameObject newItem = Instantiate(m_TrailItemPrefab);
			newItem.transform.SetParent(transform, false);
			CurrencyTrailItem item = newItem.GetComponent<CurrencyTrailItem>();
			item.Initialize(this, position, m_TrailDestinationTransform, coinValue, burst);
			m_Trail.Add(item);
		}

		public void ItemReachedDestination(CurrencyTrailItem item)
		{
			m_Animator.SetTrigger(c_CoinBumpAnimatorHashID);
			// The item is removed from m_Trail before its value is added; Clear relies on this to
			// shrink the list while walking it.
			Destroy(item.gameObject);
			m_Trail.Remove(item);

			SetCurrencyCount(m_Value + item.CoinValue);
		}

		public void Clear()
		{
			// Walks backward because each call removes the current item from m_Trail.
			for (int i = m_Trail.Count - 1; i >= 0; i--)
			{
				ItemReachedDestination(m_Trail[i]);
			}
		}
	}
}
