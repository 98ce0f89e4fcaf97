/*
 * Gives a game object its own audio source from the SoundManager and plays clips on it with a
 * chosen pitch behaviour. Start registers with the manager and keeps the returned source, and
 * OnDestroy unregisters.
 */
using UnityEngine;

namespace DorreMex.Framework.Audio
{
    using PatternsAndStructures;

    public class DedicatedSoundEntity : MonoBehaviour
    {
        public enum PitchMethod
        {
            Classic,
            Random,
            Ascending
        }
        
        public PitchMethod m_PitchMethod;
        public float m_MinPitch;
        public float m_MaxPitch;
        public float m_StepPitch;
        private SoundManager m_SoundManager;
        private AudioSource m_Source;

        public void Start()
        {
            m_SoundManager = SoundManager.Instance;
            // m_Source is only set here, so ResetPitch and PlaySound need Start to have run.
            m_Source = m_SoundManager.RegisterDedicatedEntity(this);
        }

        public void OnDestroy()
        {
            if (m_SoundManager != null)
            {
                m_SoundManager.UnregisterDedicatedEntity(this);
            }
        }

        public void ResetPitch()
        {
            switch (m_PitchMethod)
            {
                case PitchMethod.Classic:
                    m_Source.pitch = 1;
                    break;
                case PitchMethod.Ascending:
                    m_Source.pitch = m_MinPitch;
                    break;
                default:
                    break;
            }
        }

        public void PlaySound(AudioClip clip, bool pitchVariation = true)
        {
            if (pitchVariation)
            {
                switch (m_PitchMethod)
                {
                    case PitchMethod.Random:
                        m_Source.pitch = Random.Range(m_MinPitch, m_MaxPitch);
                        break;
                    case PitchMethod.Ascending:
                        // Ascending grows by one step per play with no cap at m_MaxPitch; only
                        // ResetPitch brings it back to m_MinPitch. For example, with min 1 and
                        // step 0.1, three plays after a reset give 1.1, 1.2 and 1.3.
                        m_Source.pitch += m_StepPitch;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                m_Source.pitch = 1;
            }

            m_SoundManager.PlayDedicatedSound(this, clip);
        }

        public void PlaySoundEvent(AnimationEvent e)
        {
            // Called from an animation event. The clip comes from the event's object parameter and
            // its float parameter goes to the manager; the pitch is left unchanged.
            m_SoundManager.PlayDedicatedSound(this, (AudioClip)e.objectReferenceParameter, e.floatParameter);
        }
    }
}
