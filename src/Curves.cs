/*
 * Holds animation curves set in the Inspector, which the ball and camera components look up on the
 * Game Manager to shape movement, height and zoom.
 */
using UnityEngine;

public class Curves : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve curve_BallMovement;
    [SerializeField]
    public AnimationCurve curve_PawnMovement;
    [SerializeField]
    public AnimationCurve curve_PawnAnimSpeedFactor;
    [SerializeField]
    public AnimationCurve curve_BallHeight;
    [SerializeField]
    public AnimationCurve cameraFocus_Level1;
}
