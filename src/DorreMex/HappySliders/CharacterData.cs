/*
 * Character asset loaded by name from Resources under "CharacterData/". Its full and lite prefabs
 * are referenced by path and filled into non-serialized fields on demand, much as AchievementData
 * does with Load and Unload. GetCharacterSprite reads from CharacterPrefab, so that prefab must be
 * loaded first.
 */
using UnityEngine;
using DorreMex.Framework.EditorTools;
using DorreMex.Framework.Rendering;

namespace DorreMex.HappySliders
{
    public class CharacterData : ScriptableObjectExtended
    {
        /// <summary>
        /// These hide the base class constants with new, so GetCharacterData uses this folder.
        /// </summary>
        public new const string c_ObjectResourcePath = "CharacterData/";
        public new const string c_ObjectFullPath = "Assets/Graphics/Characters/Resources/CharacterData/";
        public string ProductID;
        public AchievementData RequiredAchievement;
        public bool IncludeInGacha;

        [System.NonSerialized]
        public GameObject CharacterPrefab;
        [SerializeField]
        [LoadOnDemand("CharacterPrefab")]
        private string m_CharacterPrefabPath;

        [System.NonSerialized]
        public GameObject LitePrefab;
        [SerializeField]
        [LoadOnDemand("LitePrefab")]
        private string m_LitePrefabPath;

        public bool IsFacebookCharacter;

        public static CharacterData GetCharacterData(string name)
        {
            // Example: the name "Cat" loads "CharacterData/Cat".
            return (CharacterData)Resources.Load(c_ObjectResourcePath + name);
        }

        public Sprite GetCharacterSprite(string expression)
        {
            return CharacterPrefab.GetComponent<AnimationSpriteSheetOverride>().GetSprite(expression);
        }
    }
}
