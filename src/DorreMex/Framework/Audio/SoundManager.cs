using System.Collections.Generic;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.Audio
{
    /// <summary>
    /// Owns the game's audio sources: music stems started together and looping in sync, a shared FX
    /// source, FX sources handed out for good and sources lent to dedicated entities. A source's
    /// volume is its own volume times its type's and the global volume; a global volume of 0 is
    /// the sound setting turned off.
    /// </summary>
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        public enum AudioType
        {
            Music,
            FX
        }

        #region Attributes
        /// <summary>
        /// One looping source per stem, in this order. Stems should share one length.
        /// </summary>
        public List<AudioClip> m_MusicStems = new List<AudioClip>();
        public float m_MusicVolume = 1f;
        public float m_FXVolume = 1f;

        private float m_GlobalVolume = 1f;
        private readonly List<AudioSource> m_MusicSources = new List<AudioSource>();
        private readonly List<AudioSource> m_FXSources = new List<AudioSource>();
        private readonly Dictionary<AudioSource, float> m_SourceVolumes = new Dictionary<AudioSource, float>();
        private readonly Dictionary<DedicatedSoundEntity, AudioSource> m_DedicatedSources = new Dictionary<DedicatedSoundEntity, AudioSource>();
        private AudioSource m_SharedFXSource;
        #endregion

        public float GlobalVolume
        {
            get { return m_GlobalVolume; }
        }

        private void Awake()
        {
            for (int i = 0; i < m_MusicStems.Count; i++)
            {
                AudioSource source = gameObject.AddComponent<AudioSource>();
                source.clip = m_MusicStems[i];
                source.loop = true;
                m_MusicSources.Add(source);
                SetSourceVolume(source, AudioType.Music, 0);
            }
            // Started in one go so every stem keeps the same time.
            for (int i = 0; i < m_MusicSources.Count; i++)
            {
                m_MusicSources[i].Play();
            }
            m_SharedFXSource = GetFreeFXSource();
        }

        public List<AudioSource> GetAudioSources(AudioType type)
        {
            return type == AudioType.Music ? m_MusicSources : m_FXSources;
        }

        public void SetSourceVolume(AudioSource source, AudioType type, float volume)
        {
            m_SourceVolumes[source] = volume;
            source.volume = volume * TypeVolume(type) * m_GlobalVolume;
        }

        public void SetGlobalVolume(float volume)
        {
            m_GlobalVolume = volume;
            for (int i = 0; i < m_MusicSources.Count; i++)
            {
                SetSourceVolume(m_MusicSources[i], AudioType.Music, m_SourceVolumes[m_MusicSources[i]]);
            }
        }

        #region FX
        /// <summary>
        /// A new FX source for the caller to keep; its own volume and pitch stay the caller's.
        /// </summary>
        public AudioSource GetFreeFXSource()
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            m_FXSources.Add(source);
            return source;
        }

        /// <summary>
        /// Plays on the given source, or on the shared FX source when none is given.
        /// </summary>
        public void PlayOneShotFX(AudioClip clip, AudioSource source = null)
        {
            if (clip != null)
            {
                (source != null ? source : m_SharedFXSource).PlayOneShot(clip, m_FXVolume * m_GlobalVolume);
            }
        }
        #endregion

        #region Dedicated entities
        public AudioSource RegisterDedicatedEntity(DedicatedSoundEntity entity)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            m_DedicatedSources[entity] = source;
            return source;
        }

        public void UnregisterDedicatedEntity(DedicatedSoundEntity entity)
        {
            AudioSource source;
            if (m_DedicatedSources.TryGetValue(entity, out source))
            {
                m_DedicatedSources.Remove(entity);
                Destroy(source);
            }
        }

        /// <summary>
        /// Plays on the entity's own source; volume scales this one play.
        /// </summary>
        public void PlayDedicatedSound(DedicatedSoundEntity entity, AudioClip clip, float volume = 1f)
        {
            AudioSource source;
            if (clip != null && m_DedicatedSources.TryGetValue(entity, out source))
            {
                source.PlayOneShot(clip, volume * m_FXVolume * m_GlobalVolume);
            }
        }
        #endregion

        private float TypeVolume(AudioType type)
        {
            return type == AudioType.Music ? m_MusicVolume : m_FXVolume;
        }
    }
}
