/*
 * Holds one timeline clip's camera target and its add-or-remove action. It exposes the clip's
 * start time through the reference the track assigns, and renames the clip by action when the
 * graph starts.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class PC2DAddOrRemoveCameraTargetBehaviour : PlayableBehaviour
{
	public Transform cameraTarget;
	public PC2DAddOrRemoveCameraTarget action;

	public TimelineClip ClipReference { get; set; }

	public float ClipStartTime
	{
		get { return (float)ClipReference.start; }
	}

	public override void OnGraphStart(Playable playable)
	{
		ClipReference.displayName = action == PC2DAddOrRemoveCameraTarget.Add ? "Add Camera Target" : "Remove Camera Target";
		base.OnGraphStart(playable);
	}
}
