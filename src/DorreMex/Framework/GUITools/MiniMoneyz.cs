/*
 * Animates one pooled money sprite from a spawn point to a destination, then hands it back to its
 * spawner. Initialize fixes both endpoints in the parent's local space and rolls a random
 * duration, sideways kick and scale. Update advances a clock each frame and calls Place, which
 * combines a curve-eased lerp along the straight path with the kick, expressed in axes aligned to
 * that path. Once the clock reaches the rolled duration, it calls
 * MiniMoneyzSpawner.MoneyzReachedDestination.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools {
    public class MiniMoneyz : MonoBehaviour {

        public AnimationCurve m_TrailSpeedCurve;
        public AnimationCurve m_TrailScaleCurve;
        public AnimationCurve m_InitialDisplacementCurve;

        public float m_Duration;
        public int m_MaxConeAngle;
        public float m_Velocity;

        public float m_MaxScaleNoise;
        public float m_MaxDurationNoise;
        public float m_BaseScale = 1;

        private float m_RolledDuration;
        private float m_Clock;
        private Vector3 m_InitialPosition;
        private Vector2 m_Displacement = Vector2.zero;
        private Vector3 m_TargetPosition;
        private float m_InitialScale = 1;
        private double m_MoneyValue;

        public double MoneyValue { get { return m_MoneyValue; } }

        private MiniMoneyzSpawner m_Spawner;

        public void Initialize(MiniMoneyzSpawner spawner, Vector3 originPosition, Transform destinationTransform, double moneyValue, bool burst, float direction) {
            m_Spawner = spawner;
            m_MoneyValue = moneyValue;
            m_Clock = 0;
            transform.position = originPosition;
            // Each endpoint is set as a world position and read back as localPosition, which
            // converts both endpoints into the parent's local space.
            m_InitialPosition = transform.localPosition;
            transform.position = destinationTransform.position;
            m_TargetPosition = transform.localPosition;
            if (burst) {
                // contrary is 1 for direction 0 and 0 for direction ±1, so duration and scale
                // noise shrink as the direction becomes more one-sided; e.g. direction 0.5 adds up
                // to half of m_MaxDurationNoise.
                float contrary = 1 - Mathf.Abs(direction);
                m_RolledDuration = m_Duration + Random.value * contrary * m_MaxDurationNoise;
                // This is the sine of half the cone angle, and it bounds the sideways component of
                // the unit kick.
                float maxSideways = Mathf.Sin(Mathf.Deg2Rad * m_MaxConeAngle / 2);
                float sideways, along;
                // Directions of exactly -1 or 1 push the kick fully to one side of the cone; any
                // other value picks a random sideways share within ±maxSideways.
                if (direction == -1) {
                    sideways = maxSideways;
                }
                else if (direction == 1) {
                    sideways = -maxSideways;
                }
                else {
                    sideways = (Random.value - 0.5f) * 2 * maxSideways;
                }
                // Picks a random side and completes a unit vector with sideways, so the kick's
                // length is m_Velocity.
                along = Mathf.Sign(Random.value - 0.5f) * Mathf.Sqrt(1 - sideways * sideways);
                // The x component later scales the perpendicular axis and the y component scales
                // the forward axis in Place, so -along sends the kick backward or forward along
                // the path.
                m_Displacement = new Vector2(sideways, -along) * m_Velocity;
                // The scale can only drop below m_BaseScale, by up to contrary times
                // m_MaxScaleNoise.
                m_InitialScale = m_BaseScale - Random.value * contrary * m_MaxScaleNoise;
            }

            Place(0);      // Initial placement
            // Moving to the first sibling draws this coin behind its siblings, so newer coins
            // render under earlier ones.
            transform.SetAsFirstSibling();
        }

        private void Update() {
            // Progress is taken before the clock advances, so the first frame is at 0 and the
            // final placement has progress below 1 when the coin is handed back on that frame.
            float progress = m_Clock / m_RolledDuration;
            Place(progress);
            m_Clock += Time.deltaTime;
            if (m_Clock >= m_RolledDuration) {
                m_Spawner.MoneyzReachedDestination(this);
            }
        }

        private void Place(float progress) {
            float easedProgress = m_TrailSpeedCurve.Evaluate(progress);
            Vector3 forwards = (m_TargetPosition - m_InitialPosition).normalized;
            // Rotating the path direction by 90 degrees about z gives the in-plane perpendicular
            // used for the sideways part of the kick.
            Vector3 cross = Quaternion.AngleAxis(90, Vector3.forward) * forwards;
            Vector3 initialPlacement = Vector3.Lerp(m_InitialPosition, m_TargetPosition, easedProgress);
            // Both kick components fade by the same curve at raw progress. If start and target
            // coincide, forwards is a zero vector and there is no kick.
            Vector3 displacement = cross * m_Displacement.x * m_InitialDisplacementCurve.Evaluate(progress) +
                forwards * m_Displacement.y * m_InitialDisplacementCurve.Evaluate(progress);
            Vector3 totalPosition = initialPlacement + displacement;
            totalPosition.z = 0;
            transform.localPosition = totalPosition;
            // The scale curve is read at eased progress, unlike the displacement curve, so scale
            // follows position along the path.
            transform.localScale = Vector3.one * m_InitialScale * m_TrailScaleCurve.Evaluate(easedProgress);
        }

    }
}
