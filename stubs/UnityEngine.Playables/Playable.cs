// Stand-in for Unity's UnityEngine.Playables value types (Playable, PlayableGraph, FrameData, ScriptPlayable<T>), written from their callers in src/.
namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
    }

    public struct FrameData
    {
        public enum EvaluationType
        {
            Evaluate,
            Playback
        }

        /// <summary>Set by whoever drives the playables in Timeline's place.</summary>
        public EvaluationType evaluationType { get; set; }
    }

    internal class PlayableNode
    {
        public PlayableBehaviour behaviour;
        public double time;
        public double duration = double.MaxValue;
    }

    public struct Playable
    {
        internal PlayableNode m_Node;

        internal Playable(PlayableNode node)
        {
            m_Node = node;
        }

        public double GetTime() => m_Node.time;

        public void SetTime(double value) => m_Node.time = value;

        public double GetDuration() => m_Node.duration;

        public void SetDuration(double value) => m_Node.duration = value;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private PlayableNode m_Node;

        /// <summary>The playable gets its own copy of the template (a new T when there is none).</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template != null ? (T)template.Clone() : new T();
            return new ScriptPlayable<T> { m_Node = new PlayableNode { behaviour = behaviour } };
        }

        public T GetBehaviour() => (T)m_Node.behaviour;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.m_Node);

        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T> { m_Node = playable.m_Node };
    }
}
