using System;
using UnityEngine;

namespace DorreMex.Framework.Audio.New
{
    /// <summary>
    /// Serialized clip settings that pick a pitch per play and either share the common FX source or
    /// keep one source of their own.
    /// </summary>
    [Serializable]
    public class ExtendedAudioClip
    {
        public enum PitchMethod
        {
            Classic,
            Random,
            Ascending
        }

        public AudioClip m_Clip;
        public bool m_UseDedicatedSource;
        public float m_Volume;

        public PitchMethod m_PitchMethod;
        public float m_BasePitch;
        public float m_MaxPitch;
        public float m_StepPitch;
        
        private float m_Pitch;
        private AudioSource m_Source;

        public ExtendedAudioClip()
        {
            // At construction the serialized fields may not be filled yet, so a base pitch set in
            // the Inspector is not applied until ResetPitch is called again; an ascent starts
            // from it all the same.
            ResetPitch();
        }

        public void ResetPitch()
        {
            m_Pitch = m_BasePitch;
        }

        public void PlaySound()
        {
            switch (m_PitchMethod)
            {
                case PitchMethod.Random:
                    m_Pitch = UnityEngine.Random.Range(m_BasePitch, m_MaxPitch);
                    break;
                case PitchMethod.Ascending:
                    // Ascending adds the step from the last pitch, at least the base pitch, on each
                    // play up to the max pitch; ResetPitch sets it back to the base pitch.
                    m_Pitch = Mathf.Min(Mathf.Max(m_Pitch, m_BasePitch) + m_StepPitch, m_MaxPitch);
                    break;
                default:
                    // Classic always plays at normal pitch, ignoring the base pitch.
                    m_Pitch = 1;
                    break;
            }

            var sm = SoundManager.Instance;
            if (m_UseDedicatedSource)
            {
                // A dedicated source is taken once on the first play and reused afterwards, so
                // pitch and volume stay on this clip's own source.
                if (m_Source == null)
                {
                    m_Source = sm.GetFreeFXSource();
                }

                m_Source.pitch = m_Pitch;
                m_Source.volume = m_Volume;
                sm.PlayOneShotFX(m_Clip, m_Source);
            }
            else
            {
                // The shared path takes no pitch or volume, so the computed pitch and m_Volume
                // apply only with a dedicated source.
                sm.PlayOneShotFX(m_Clip);
            }
        }
    }
}
