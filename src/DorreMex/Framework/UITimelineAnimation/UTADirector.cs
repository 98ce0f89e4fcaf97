using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Keeps the events of the timeline's UTAEvent clips, by the id each clip stores.
    /// </summary>
    public class UTADirector : MonoBehaviour
    {
        [SerializeField]
        private StringUnityEventDictionary m_Events = new StringUnityEventDictionary();

        /// <summary>
        /// A duplicated clip shares its original's id: every such copy in the owner's timeline
        /// gets an id and an event of its own.
        /// </summary>
        public void CheckForDuplicateEvents()
        {
            var director = GetComponent<PlayableDirector>();
            var timeline = director != null ? director.playableAsset as TimelineAsset : null;
            if (timeline == null)
            {
                return;
            }

            var ids = new HashSet<string>();
            foreach (var track in timeline.GetOutputTracks())
            {
                foreach (var clip in track.GetClips())
                {
                    var eventClip = clip.asset as UTAEvent;
                    if (eventClip == null || string.IsNullOrEmpty(eventClip.m_EventUUID) || ids.Add(eventClip.m_EventUUID))
                    {
                        continue;
                    }
                    eventClip.m_EventUUID = Guid.NewGuid().ToString();
                    AddEvent(eventClip.m_EventUUID);
                }
            }
        }

        public UnityEvent AddEvent(string uuid)
        {
            var uEvent = new UnityEvent();
            m_Events[uuid] = uEvent;
            return uEvent;
        }

        /// <summary>
        /// An id this director doesn't know yet (the timeline moved to another owner) gets a new event.
        /// </summary>
        public UnityEvent GetEvent(string uuid)
        {
            UnityEvent uEvent;
            return m_Events.TryGetValue(uuid, out uEvent) ? uEvent : AddEvent(uuid);
        }

        public void DeleteEvent(string uuid)
        {
            m_Events.Remove(uuid);
        }
    }
}
