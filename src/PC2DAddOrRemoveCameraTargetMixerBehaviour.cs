using UnityEngine;
using UnityEngine.Playables;

public class PC2DAddOrRemoveCameraTargetMixerBehaviour : PlayableBehaviour
{
	float _currentTime;

	// NOTE: This function is called at runtime and edit time.  Keep that in mind when setting the values of properties.
	public override void ProcessFrame(Playable playable, FrameData info, object playerData)
	{
		int inputCount = playable.GetInputCount ();

		// Uses the root playable's time, so every clip start is compared against the timeline's
		// own time.
		float currentTime = (float)playable.GetGraph().GetRootPlayable(0).GetTime();

		for (int i = 0; i < inputCount; i++)
		{
			ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour> inputPlayable = (ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>)playable.GetInput(i);
			PC2DAddOrRemoveCameraTargetBehaviour input = inputPlayable.GetBehaviour ();

			// Fires only while playing and only when the timeline crosses a clip start moving
			// forward between two frames; scrubbing in edit mode or jumping backwards never adds
			// or removes a target.
			if (Application.isPlaying && _currentTime <= input.ClipStartTime && currentTime > input.ClipStartTime)
			{
				// Execute action when reaching timeline point while playing, ignore if time is set manually
				if(input.action == PC2DAddOrRemoveCameraTarget.Add)
				{
					Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.AddCameraTarget(input.cameraTarget);
				}
				else
				{
					Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.RemoveCameraTarget(input.cameraTarget);
				}
			}
		}
		// Keeps this frame's time so the next frame can detect a crossing.
		_currentTime = currentTime;
	}
}
