// Stand-in for UnityEngine.Playables: a director that plays a timeline as one graph a track (mixer, clip inputs) driven by scaled time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    /// <summary>
    /// A timeline player built as one graph per output track. The track's mixer is the root node,
    /// and each clip's playable is one input. Play builds the graphs and calls OnGraphStart on
    /// every node. Each Step then adds scaled delta time to each root and calls its ProcessFrame,
    /// until the root time passes the end of the last clip.
    /// </summary>
    public interface IPlayableBehaviour
    {
    }

    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    public struct FrameData
    {
    }

    public class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable)
        {
        }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }
    }

    internal class PlayableNode
    {
        public PlayableGraph graph;
        public PlayableBehaviour behaviour;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public double time;
    }

    public struct Playable
    {
        internal PlayableNode node;

        public int GetInputCount() => node.inputs.Count;

        public Playable GetInput(int index) => new Playable { node = node.inputs[index] };

        public PlayableGraph GetGraph() => node.graph;

        public double GetTime() => node.time;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        internal PlayableNode node;

        /// <summary>
        /// inputCount is ignored. Unity creates that many empty inputs, while here a node only has
        /// the inputs later added to its inputs list.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, new T());

        /// <summary>
        /// The behaviour is a copy of the template.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template)
        {
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            var node = new PlayableNode { graph = graph, behaviour = (T)clone.Invoke(template, null) };
            graph.nodes.Add(node);
            return new ScriptPlayable<T> { node = node };
        }

        public T GetBehaviour() => (T)node.behaviour;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable { node = playable.node };

        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T> { node = playable.node };
    }

    public class PlayableGraph
    {
        internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
        internal IExposedPropertyTable resolver;
        internal PlayableNode root;

        public IExposedPropertyTable GetResolver() => resolver;

        /// <summary>
        /// index is ignored, and the track's single mixer node is always returned.
        /// </summary>
        public Playable GetRootPlayable(int index) => new Playable { node = root };
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid)
                {
                    return value as T;
                }
            }
            return defaultValue as T;
        }
    }

    /// <summary>
    /// Plays its timeline until the last clip's end; plays on awake when playOnAwake is set.
    /// </summary>
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        public PlayableAsset playableAsset;
        public bool playOnAwake = true;

        readonly Dictionary<string, Object> references = new Dictionary<string, Object>();
        readonly List<PlayableGraph> graphs = new List<PlayableGraph>();
        bool started;
        double duration;

        public void SetReferenceValue(string id, Object value)
        {
            references[id] = value;
        }

        public Object GetReferenceValue(string id, out bool idValid)
        {
            idValid = id != null && references.ContainsKey(id);
            return idValid ? references[id] : null;
        }

        public void Play()
        {
            started = true;
            graphs.Clear();
            duration = 0;
            var timeline = playableAsset as TimelineAsset;
            if (timeline == null)
            {
                return;
            }
            foreach (TrackAsset track in timeline.GetOutputTracks())
            {
                var graph = new PlayableGraph { resolver = this };
                TimelineClip[] clips = track.GetClips();
                Playable mixer = track.CreateTrackMixer(graph, gameObject, clips.Length);
                graph.root = mixer.node;
                foreach (TimelineClip clip in clips)
                {
                    Playable input = ((PlayableAsset)clip.asset).CreatePlayable(graph, gameObject);
                    mixer.node.inputs.Add(input.node);
                    duration = Math.Max(duration, clip.start + clip.duration);
                }
                foreach (PlayableNode node in graph.nodes)
                {
                    node.behaviour.OnGraphStart(new Playable { node = node });
                }
                graphs.Add(graph);
            }
        }

        internal void Step()
        {
            if (!started && playOnAwake)
            {
                Play();
            }
            foreach (PlayableGraph graph in graphs)
            {
                if (graph.root.time > duration)
                {
                    continue;
                }
                graph.root.time += Time.deltaTime;
                // Unity passes the object bound to the track as playerData, and that value is
                // always null here. Only the root's time advances, so GetTime on a clip input
                // always reads 0, where Unity gives the clip's local time.
                graph.root.behaviour.ProcessFrame(new Playable { node = graph.root }, new FrameData(), null);
            }
        }
    }
}
