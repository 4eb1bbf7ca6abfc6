// Stand-in for UnityEngine.Timeline: a timeline asset of tracks, each holding clips with a start, a duration and a playable asset.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public enum ClipCaps
    {
        None = 0
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    public class TimelineClip
    {
        public double start;
        public double duration;
        public Object asset;
        public string displayName;
    }

    public class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> clips = new List<TimelineClip>();

        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var clip = new TimelineClip { asset = ScriptableObject.CreateInstance<T>(), duration = 1, displayName = typeof(T).Name };
            clips.Add(clip);
            return clip;
        }

        public TimelineClip[] GetClips() => clips.ToArray();

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => ScriptPlayable<PlayableBehaviour>.Create(graph, inputCount);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => ScriptPlayable<PlayableBehaviour>.Create(graph);
    }

    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> tracks = new List<TrackAsset>();

        public T CreateTrack<T>() where T : TrackAsset, new()
        {
            var track = ScriptableObject.CreateInstance<T>();
            tracks.Add(track);
            return track;
        }

        public IEnumerable<TrackAsset> GetOutputTracks() => tracks;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => ScriptPlayable<PlayableBehaviour>.Create(graph);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        /// <summary>
        /// The colour is dropped in this stub, while Timeline's TrackColorAttribute keeps it in its
        /// color field.
        /// </summary>
        public TrackColorAttribute(float r, float g, float b)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass)
        {
        }
    }
}
