/*
 * Pushes UI control values into an Animator: each public method is meant to be hooked to a slider,
 * toggle or button event, and each call sets one Animator parameter.
 */
using UnityEngine;
using UnityEngine.UI;

// easy debug
public class AnimationTester : MonoBehaviour
{
	[SerializeField]
	private Animator anim;

	[SerializeField]
	private Slider s1;

	[SerializeField]
	private Slider s2;

	[SerializeField]
	private Toggle t1;

	public void ChangeSpeed()
	{
		anim.SetFloat("SpeedFactor",s1.value);
	}

	public void ChangeStrength()
	{
		anim.SetFloat("ShootStrength",s2.value);
	}

	public void Shoot()
	{
		anim.SetTrigger("Shoot");
	}

	public void ChangeIsMoving()
	{
		anim.SetBool("IsMoving",t1.isOn);
	}
}
