using UnityEngine;

/// <summary>
/// Enter needs a Pawn_FriendlyBasic on the animator or a parent. Exit needs a PawnAnimEvent on the
/// animator's own object. Missing either throws.
/// </summary>
public class ShootBehaviour : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        // 调用基类方法
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);

        // 设置动画参数
        animator.SetBool("IsShooting", true);

        // 调用方法
        animator.GetComponentInParent<Pawn_FriendlyBasic>().OnShootAnimStart();
    }

    // override function OnStateExit

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        // 设置动画参数
        animator.SetBool("IsShooting", false);

        // 调用方法
        animator.GetComponent<PawnAnimEvent>().OnShootEnd();
    }

}
