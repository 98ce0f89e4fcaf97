/*
 * A Serializable, non-generic SerializableDictionary from string keys to UnityEvents.
 */
using System;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine.Events;

namespace DorreMex.Framework.UITimelineAnimation
{
    [Serializable]
    public class StringUnityEventDictionary : SerializableDictionary<string, UnityEvent>
    {
    }
}
