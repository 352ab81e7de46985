/*
 * Animator state behaviour holding a public Flag; its enter, update and exit callbacks are empty.
 */
using UnityEngine;

public class CityStateHook : StateMachineBehaviour
{
	public bool Flag;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
