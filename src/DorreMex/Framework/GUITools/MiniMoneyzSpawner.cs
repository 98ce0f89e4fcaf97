/*
 * Base for components that turn an amount into a burst of pooled MiniMoneyz flying to
 * m_DestinationTransform. SpawnBurst remaps the amount from the value range to the count range,
 * splits it into whole-number shares and spawns one coin per share. On arrival, each coin calls
 * MoneyzReachedDestination, which returns it to the pool and can be overridden by subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using DorreMex.Framework.Audio;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using Math = System.Math;
using NumberExtensions = DorreMex.Framework.Extensions.NumberExtensions;
using Vector3 = UnityEngine.Vector3;

namespace DorreMex.Framework.GUITools {
    public abstract class MiniMoneyzSpawner : MonoBehaviour {

        [SerializeField, UsedImplicitly] private Transform m_DestinationTransform;
        [SerializeField, UsedImplicitly] private ObjectPool m_MiniMoneyzPool;
        [SerializeField, UsedImplicitly] private AudioClip m_BurstSound;
        [SerializeField, UsedImplicitly] protected int m_MinimumValue;
        [SerializeField, UsedImplicitly] protected int m_MinimumSpawnCount;
        [SerializeField, UsedImplicitly] protected int m_MaximumValue;
        [SerializeField, UsedImplicitly] protected int m_MaximumSpawnCount;

        public virtual void MoneyzReachedDestination(MiniMoneyz money) {
            m_MiniMoneyzPool.PoolReturn(money.gameObject);
        }

        public void SpawnMiniMoneyz(Vector3 position, float direction, double value) {

            // The spawner must sit under a Canvas. The position is treated as an offset from that
            // canvas's camera, so the camera's world position is added; without a camera, the
            // position is used as given.
            Camera camera = GetComponentInParent<Canvas>().worldCamera;
            if (camera != null) {
                position += camera.transform.position;
            }

            GameObject spawnedMoney = m_MiniMoneyzPool.PoolTake();
            spawnedMoney.transform.position = position;
            MiniMoneyz miniMoneyz = spawnedMoney.GetComponent<MiniMoneyz>();
            miniMoneyz.Initialize(this, position, m_DestinationTransform, value, true, direction);
        }

        /// <summary>
        /// The caller must start this with StartCoroutine; the coin is spawned after the delay with
        /// direction 0.
        /// </summary>
        public IEnumerator SpawnMiniMoneyzWithDelay(float delay, Vector3 position, int value) {
            yield return new WaitForSeconds(delay);
            SpawnMiniMoneyz(position, 0, value);
        }

        public void SpawnBurst(double amount, Vector3 position) {
            double spawnAmount = 0;

            // The remapped count is truncated to an int; if it comes out 0, the loop below spawns
            // nothing.
            int quantity = (int)NumberExtensions.Remap(amount, m_MinimumValue, m_MaximumValue, m_MinimumSpawnCount, m_MaximumSpawnCount);
            double eachNewValue = amount / quantity;
            if (m_BurstSound != null) {
                SoundManager.Instance.PlayOneShotFX(m_BurstSound);
            }
            for (int i = 0; i < quantity; i++) {
                // Flooring running totals keeps the shares whole, and the last share takes the
                // rest by ceiling. Example: 10 over 3 coins gives 3.33 each, so the shares are 3,
                // 6-3=3 and 10-6=4, adding to 10.
                double evaluatedAmount = eachNewValue * (i + 1);
                double value;
                if (i < quantity - 1) {
                    value = System.Math.Floor(evaluatedAmount) - spawnAmount;
                }
                else {
                    value = System.Math.Ceiling(evaluatedAmount) - spawnAmount;
                }
                spawnAmount += value;
                SpawnMiniMoneyz(position, 0, value);
            }
        }
    }
}
