/*
 * A timeline clip that fires a UnityEvent stored under a GUID on the owner's UTADirector.
 * CreatePlayable gives the clip a new GUID and event on first use, or looks up the existing event,
 * and hands it to a clone of the template behaviour. OnDestroy removes the event from the
 * director.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class UTAEvent : PlayableAsset
    {
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            m_Owner = owner;
            var director = owner.GetComponent<UTADirector>();

            // The owner must carry a UTADirector, otherwise this call throws
            // NullReferenceException.
            director.CheckForDuplicateEvents();

            UnityEvent uEvent = null;

            if (string.IsNullOrEmpty(m_EventUUID))
            {
                m_EventUUID = Guid.NewGuid().ToString();
                uEvent = director.AddEvent(m_EventUUID);
            }
            else
            {
                uEvent = director.GetEvent(m_EventUUID);
            }

            // Create clones the template, so m_Event is set on the clone that the graph will run.
            var playable = ScriptPlayable<UTAEventBehaviour>.Create(graph, template, 0);
            var clone = playable.GetBehaviour();
            clone.m_Event = uEvent;

            return playable;
        }

        public override double duration => 0.2;

        private GameObject m_Owner;

        private UTAEventBehaviour template = new UTAEventBehaviour();

        public string m_EventUUID = string.Empty;

        /// <summary>
        /// The owner is known only once CreatePlayable has run in this session.
        /// </summary>
        public void OnDestroy()
        {
            if (m_Owner != null)
            {
                m_Owner.GetComponent<UTADirector>().DeleteEvent(m_EventUUID);
            }
        }
    }
}
