/*
 * Timeline track for camera-target clips. Before building its mixer, it gives each clip asset its
 * TimelineClip, so the behaviours can read start times and rename their clips.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(1f, 0f, 0.3403339f)]
[TrackClipType(typeof(PC2DAddOrRemoveCameraTargetClip))]
public class PC2DAddOrRemoveCameraTargetTrack : TrackAsset
{
	public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
	{
		foreach (var clip in GetClips())
		{
			var playable = clip.asset as PC2DAddOrRemoveCameraTargetClip;
			if (playable != null)
			{
				playable.ClipReference = clip;
			}
		}
		return ScriptPlayable<PC2DAddOrRemoveCameraTargetMixerBehaviour>.Create(graph, inputCount);
	}
}
