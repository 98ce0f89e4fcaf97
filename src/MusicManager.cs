/*
 * Layers the music by turning the SoundManager's music sources up or down. Each c_Groups entry
 * lists the source indices played at full volume, and every other source is set to 0. Update
 * watches the first music source's playback time; when it goes backward, CycleEnded picks a random
 * group other than the current one within the range the level allows. NotifyLevelReached widens
 * that range as levels rise, and ResetMusic and Refresh pick a group directly.
 */
using System.Collections.Generic;
using DorreMex.Framework.Audio;
using DorreMex.Framework.Math;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

public class MusicManager : SingletonMonoBehaviour<MusicManager>
{
	private SoundManager m_SoundManager;
	private List<AudioSource> m_AudioSources;

	private LehmerRandom m_RNG;

	private float m_LastKnownTime;

	private int m_CurrentGroup;

	public int CurrentGroup
	{
		get { return m_CurrentGroup; }
	}

	private int m_MinAllowedGroup;
	private int m_MaxAllowedGroup;

	private void Awake()
	{
		m_SoundManager = GetComponent<SoundManager>();

		m_RNG = new LehmerRandom();
		m_RNG.SetSeedFromTime();
	}
	
	private void Start()
	{
		m_AudioSources = m_SoundManager.GetAudioSources(SoundManager.AudioType.Music);
	}

	/// <summary>
	/// Indices are positions in the list of music sources from SoundManager.
	/// </summary>
	readonly static List<int>[] c_Groups = new[]
		{
			new List<int>(new[] {0, 1}),
			new List<int>(new[] {0, 1, 3}),
			new List<int>(new[] {0, 2, 3}),
			new List<int>(new[] {0, 1, 3, 6}),
			new List<int>(new[] {0, 2, 3, 6}),
			new List<int>(new[] {0, 1, 2, 3, 6}),
			new List<int>(new[] {0, 3, 5, 7}),
			new List<int>(new[] {0, 1, 3, 6, 7}),
			new List<int>(new[] {0, 3, 5, 6, 7})
		};

	private void Update()
	{
		// A time below last frame's means the source wrapped or restarted, for example 0.1 after
		// 31.9.
		float time = m_AudioSources[0].time;
		if (time < m_LastKnownTime)
		{
			CycleEnded();
		}
		m_LastKnownTime = time;
	}

	/// <summary>
	/// Will return true once the sound manager has been found
	/// </summary>
	public bool IsReady()
	{
		return m_SoundManager != null;
	}

	public void ResetMusic()
	{
		m_CurrentGroup = 0;
		m_MinAllowedGroup = 0;
		m_MaxAllowedGroup = 0;
		PlayGroup(c_Groups[0]);
	}

	public void Refresh(int group = -1)
	{
		if (group > -1)
		{
			m_CurrentGroup = group;
		}
		PlayGroup(c_Groups[m_CurrentGroup]);
	}

	public void NotifyLevelReached(int level)
	{
		// Example: level 10 gives group 3 (10 / 3 = 3) and allows groups 1-3; level 2 allows only
		// group 0; level 24 and above are capped at group 8.
		m_MaxAllowedGroup = Mathf.Min(Mathf.FloorToInt(level / 3), c_Groups.Length - 1);
		m_MinAllowedGroup = m_MaxAllowedGroup > 0 ? 1 : 0;
	}

	private void CycleEnded()
	{
		// Get possible groups
		List<int> possibleGroups = new List<int>();
		// The current group is left out so a change is forced when another group is allowed; with
		// both bounds at 1 and group 1 current, the list is empty and group 0 plays.
		for (int iGroup = m_MinAllowedGroup; iGroup <= m_MaxAllowedGroup; iGroup++)
		{
			if (iGroup != m_CurrentGroup)
			{
				possibleGroups.Add(iGroup);
			}
		}

		// At least group 0 should be available
		if (possibleGroups.Count == 0)
		{
			possibleGroups.Add(0);
		}

		m_CurrentGroup = DorreMex.Framework.Math.MathTools.GetRandomNonDuplicates(possibleGroups, 1, m_RNG)[0];

		// Play next group
		PlayGroup(c_Groups[m_CurrentGroup]);
	}

	private void PlayGroup(List<int> group)
	{
		List<AudioSource> audios = m_SoundManager.GetAudioSources(SoundManager.AudioType.Music);

		// Every source is set, so sources not in the group are muted; group indices past the
		// source count have no effect.
		for (int iPlay = 0; iPlay < audios.Count; iPlay++)
		{
			if (group.Contains(iPlay))
			{
				m_SoundManager.SetSourceVolume(audios[iPlay], SoundManager.AudioType.Music, 1);
			}
			else
			{
				m_SoundManager.SetSourceVolume(audios[iPlay], SoundManager.AudioType.Music, 0);
			}
		}
	}
}
