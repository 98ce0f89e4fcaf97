/*
 * Moves one coin from an origin point to a target transform over m_Duration seconds, using
 * AnimationCurves evaluated on progress from 0 to 1. The speed curve shapes the straight-line
 * move, the two displacement curves scale a random offset across and along the path, and the scale
 * curve sizes the coin. When its clock reaches the duration, it hands itself to its
 * CurrencyHeader, which destroys it and adds CoinValue.
 */
using UnityEngine;

namespace DorreMex.HappySliders
{
	public class CurrencyTrailItem : MonoBehaviour
	{
		public AnimationCurve	m_TrailSpeedCurve;
		public AnimationCurve	m_TrailScaleCurve;
		public AnimationCurve	m_TrailDisplacementXCurve;
		public AnimationCurve	m_TrailDisplacementYCurve;

		public float			m_Duration;

		public int				m_MaxConeAngle;
		public float			m_MaxVelocity;
		public float			m_MaxScaleNoise;
		public float			m_MaxDurationNoise;

		public int				CoinValue
		{
			get { return m_CoinValue; }
		}

		private float			m_Clock;
		private Vector3			m_InitialPosition;
		private Transform		m_TargetTransform;
		private Vector2			m_Displacement = Vector2.zero;
		private float			m_InitialScale = 1;

		private int				m_CoinValue;

		private CurrencyHeader	m_Header;

		/// <summary>
		/// Only burst items get a random extra duration, a smaller scale and an offset; other items
		/// keep a zero offset and scale 1. Place(0) sets the start position before the first frame,
		/// and SetAsFirstSibling draws the coin behind its siblings.
		/// </summary>
		public void Initialize(CurrencyHeader header, Vector3 originPosition, Transform destinationTransform, int coinValue, bool burst)
		{
			m_Header = header;
			m_CoinValue = coinValue;

			m_Clock = 0;
			m_InitialPosition = originPosition;
			m_TargetTransform = destinationTransform;
			if (burst)
			{
				m_Duration += Random.value * m_MaxDurationNoise;
				// The offset direction is a unit vector in a downward cone. Example: a 90 degree
				// cone gives x within plus or minus 0.707; x = 0.6 gives y = 0.8, so the direction
				// is (0.6, -0.8), scaled by a random speed up to m_MaxVelocity.
				float maxX = Mathf.Sin(Mathf.Deg2Rad * m_MaxConeAngle / 2f);
				float x = (Random.value - .5f) * 2 * maxX;
				float y = Mathf.Sqrt(1 - x * x);
				float velocityNoise = Random.Range(0, m_MaxVelocity);
				m_Displacement = new Vector2(x, -y) * velocityNoise;

				m_InitialScale = 1 - Random.value * m_MaxScaleNoise;
			}
			Place(0);
			transform.SetAsFirstSibling();
		}

		private void Update()
		{
			// The position is placed before the clock advances, so every drawn frame has progress
			// below 1, and the item is handed off once the clock reaches the duration.
			Place(m_Clock / m_Duration);
			m_Clock += Time.deltaTime;
			if (m_Clock >= m_Duration)
			{
				m_Header.ItemReachedDestination(this);
			}
		}
		private void Place(float progress)
		{
			// The x offset runs across the path (rotated 90 degrees about z) and the y offset
			// along it, so the scatter follows the path's direction.
			Vector3 normalizedDirection = (m_TargetTransform.position - m_InitialPosition).normalized;
			Vector3 orthoDirection = Quaternion.AngleAxis(90, Vector3.forward) * normalizedDirection;

			Vector3 mainPosition = Vector3.Lerp(m_InitialPosition, m_TargetTransform.position, m_TrailSpeedCurve.Evaluate(progress));
			Vector3 displacementPosition = orthoDirection * m_Displacement.x * m_TrailDisplacementXCurve.Evaluate(progress)
				+ normalizedDirection * m_Displacement.y * m_TrailDisplacementYCurve.Evaluate(progress);
			transform.position = mainPosition + displacementPosition;
			transform.localScale = Vector3.one * m_InitialScale * m_TrailScaleCurve.Evaluate(progress);
		}
	}
}
