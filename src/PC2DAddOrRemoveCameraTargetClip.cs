/*
 * Timeline clip asset that creates a behaviour from template. It passes that behaviour the clip
 * reference set by the track and resolves the exposed camera target through the graph's resolver.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class PC2DAddOrRemoveCameraTargetClip : PlayableAsset, ITimelineClipAsset
{
	public PC2DAddOrRemoveCameraTargetBehaviour template = new PC2DAddOrRemoveCameraTargetBehaviour ();
	public ExposedReference<Transform> cameraTarget;

	public TimelineClip ClipReference { get; set; }

	public ClipCaps clipCaps
	{
		// ClipCaps.None declares no blending, looping or speed-change support for these clips.
		get { return ClipCaps.None; }
	}

	public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
	{
		// Create works from a copy of template, so per-clip values are set on the returned
		// behaviour rather than on the shared template.
		var playable = ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>.Create(graph, template);
		var clone = playable.GetBehaviour();
		clone.ClipReference = ClipReference;
		
		clone.cameraTarget = cameraTarget.Resolve(graph.GetResolver ());

		return playable;
	}
}
