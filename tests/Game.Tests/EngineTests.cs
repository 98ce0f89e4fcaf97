// Tests of the stand-in engine's rules (lifecycle, Instantiate, coroutines, fake null, PlayerPrefs) through the project's own components.
using System;
using DorreMex.Framework.Audio;
using DorreMex.Framework.GUITools;
using DorreMex.Framework.Save;
using DorreMex.HappySliders;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class EngineTests
    {
        private const float c_Dt = 0.1f;

        public EngineTests()
        {
            Player.Reset();
        }

        private static GameObject Child(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        [Fact]
        public void AwakeOnActivationStartOnceBeforeTheFirstUpdateOnDestroyAtFrameEnd()
        {
            GameObject scene = new GameObject("Scene");
            scene.SetActive(false);
            SoundManager manager = Child("Sound", scene.transform).AddComponent<SoundManager>();
            manager.m_MusicStems.Add(AudioClip.Create("Stem1", 44100, 1, 44100, false));
            manager.m_MusicStems.Add(AudioClip.Create("Stem2", 44100, 1, 44100, false));
            DedicatedSoundEntity entity = Child("Entity", scene.transform).AddComponent<DedicatedSoundEntity>();
            Assert.Empty(manager.GetComponents<AudioSource>());

            scene.SetActive(true);
            Assert.Equal(3, manager.GetComponents<AudioSource>().Length);
            Assert.True(manager.GetAudioSources(SoundManager.AudioType.Music)[1].isPlaying);
            Assert.Throws<NullReferenceException>(() => entity.ResetPitch());

            Player.Frame(c_Dt);
            Assert.Equal(4, manager.GetComponents<AudioSource>().Length);
            entity.ResetPitch();

            entity.gameObject.SetActive(false);
            entity.gameObject.SetActive(true);
            Player.Frame(c_Dt);
            Assert.Equal(4, manager.GetComponents<AudioSource>().Length);

            UnityEngine.Object.Destroy(entity.gameObject);
            Assert.Equal(4, manager.GetComponents<AudioSource>().Length);
            Player.Frame(c_Dt);
            Assert.Equal(3, manager.GetComponents<AudioSource>().Length);
        }

        [Fact]
        public void OnEnableRunsOnEveryActivationAndEnable()
        {
            GameObject gacha = new GameObject("Gacha");
            gacha.SetActive(false);
            GachaAnimatorMessenger messenger = gacha.AddComponent<GachaAnimatorMessenger>();
            messenger.m_CrackleSystem = Child("Crackle", gacha.transform).AddComponent<ParticleSystem>();

            gacha.SetActive(true);
            Assert.False(messenger.m_CrackleSystem.gameObject.activeSelf);
            messenger.Crackle();
            Assert.True(messenger.m_CrackleSystem.gameObject.activeInHierarchy);
            messenger.enabled = false;
            messenger.enabled = true;
            Assert.False(messenger.m_CrackleSystem.gameObject.activeSelf);
            messenger.Crackle();
            gacha.SetActive(false);
            gacha.SetActive(true);
            Assert.False(messenger.m_CrackleSystem.gameObject.activeSelf);
        }

        [Fact]
        public void InstantiateRemapsReferencesIntoTheClone()
        {
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject outside = new GameObject("Prop");
            TileBehaviour tile = Child("Tile", prefabs.transform).AddComponent<TileBehaviour>();
            tile.m_TopSide = Child("Top", tile.transform);
            tile.m_Particles = Child("Splash", tile.m_TopSide.transform).AddComponent<ParticleSystem>();
            tile.m_AddedObject = outside;
            tile.m_Above = true;
            Formula form = Child("Form", prefabs.transform).AddComponent<Formula>();
            form.m_Variables = new System.Collections.Generic.List<FormattedInputField>
            {
                Child("A", form.transform).AddComponent<FormattedInputField>(), Child("B", form.transform).AddComponent<FormattedInputField>()
            };

            TileBehaviour tileClone = UnityEngine.Object.Instantiate(tile);
            Formula formClone = UnityEngine.Object.Instantiate(form);

            Assert.True(tileClone.gameObject.activeInHierarchy);
            Assert.True(tileClone.m_Above);
            Assert.Same(tileClone.transform, tileClone.m_TopSide.transform.parent);
            Assert.Same(tileClone.m_TopSide.transform, tileClone.m_Particles.transform.parent);
            Assert.Same(outside, tileClone.m_AddedObject);
            tileClone.SetParticleSystemPosition(2);
            Assert.Equal(Vector3.zero, tile.m_Particles.transform.localPosition);
            Assert.NotEqual(Vector3.zero, tileClone.m_Particles.transform.localPosition);
            Assert.NotSame(form.m_Variables, formClone.m_Variables);
            Assert.Same(formClone.transform.Find("B").GetComponent<FormattedInputField>(), formClone.m_Variables[1]);
        }

        [Fact]
        public void CoroutinesWaitForFrameEndsAndScaledSecondsAndStopWithTheirObject()
        {
            GameObject go = new GameObject("Tile", typeof(Animator));
            Animator animator = go.GetComponent<Animator>();
            TileBehaviour tile = go.AddComponent<TileBehaviour>();
            tile.m_Above = true;
            tile.Initialize(null);
            Player.Frame(c_Dt);
            Assert.True(animator.enabled);
            Player.Frame(c_Dt);
            Assert.False(animator.enabled);

            tile.StartCoroutine(tile.StartFallingAnimation(0.5f));
            Assert.True(animator.enabled);
            Time.timeScale = 0;
            for (int i = 0; i < 10; i++)
            {
                Player.Frame(c_Dt);
            }
            Time.timeScale = 1;
            for (int i = 0; i < 4; i++)
            {
                Player.Frame(c_Dt);
            }
            Assert.False(animator.GetBool("Fall"));
            Player.Frame(c_Dt);
            Assert.True(animator.GetBool("Fall"));

            animator.ResetTrigger("Fall");
            tile.StartCoroutine(tile.StartFallingAnimation(0.1f));
            go.SetActive(false);
            go.SetActive(true);
            Player.Frame(c_Dt);
            Player.Frame(c_Dt);
            Assert.False(animator.GetBool("Fall"));
        }

        [Fact]
        public void DestroyedObjectsCompareEqualToNullAfterTheFrame()
        {
            TileBehaviour tile = new GameObject("Tile").AddComponent<TileBehaviour>();
            tile.m_AddedObject = Child("Prop", tile.transform);
            SoundManager manager = new GameObject("Sound").AddComponent<SoundManager>();
            Assert.Same(manager, SoundManager.Instance);

            tile.TileFallCallback();
            UnityEngine.Object.Destroy(manager.gameObject);
            Assert.True(tile.m_AddedObject != null);
            Assert.Equal(1, tile.transform.childCount);
            Player.Frame(c_Dt);

            Assert.True(tile.m_AddedObject == null);
            Assert.False((bool)tile.m_AddedObject);
            Assert.NotNull((object)tile.m_AddedObject);
            Assert.Equal(0, tile.transform.childCount);
            Assert.Null((object)SoundManager.Instance);
        }

        [Fact]
        public void PlayerPrefsSurviveARestartOnlyWhenSaved()
        {
            PlayerPrefs.DeleteKey("EngineTests.Coins");
            IntPlayerPrefsField coins = new IntPlayerPrefsField("EngineTests.Coins", 10, PlayerPrefsField<int>.MergeMethod.Replace);
            StringPlayerPrefsField unsaved = new StringPlayerPrefsField("EngineTests.Unsaved", "none", PlayerPrefsField<string>.MergeMethod.Replace);
            coins.AlterValue(40);
            unsaved.SetValue("memory only");
            coins.Save();

            Player.Reset();
            Player.ReloadPlayerPrefs();
            Assert.Equal(50, new IntPlayerPrefsField("EngineTests.Coins", 10, PlayerPrefsField<int>.MergeMethod.Replace).GetValue());
            Assert.Equal("none", new StringPlayerPrefsField("EngineTests.Unsaved", "none", PlayerPrefsField<string>.MergeMethod.Replace).GetValue());
            PlayerPrefs.DeleteKey("EngineTests.Coins");
            PlayerPrefs.Save();
        }
    }
}
