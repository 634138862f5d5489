/*
 * Animator state behaviour that shows or hides the left and right weapon trails when layer 1
 * enters a state. OnEnable maps the short-name hashes of five states to TrailToggleEnum values,
 * which index the serialized array of Left/Right flag values. Set supplies the trails and turns
 * the behaviour on. Trails change only when the resolved flags differ from those of the previous
 * state.
 */
using UnityEngine;
using System;

#region my codes
using System.Collections.Generic;

/// <summary>
/// Trail toggle for Allen.
/// </summary>
public class TrailToggle : StateMachineBehaviour 
{
	[EnumFlags]
	[SerializeField]
	protected TrailToggleAction[] action = new TrailToggleAction[5];
	protected int animatorHash_Attack1Tag;
	protected int animatorHash_Attack2Tag;
	protected int animatorHash_Attack3Tag;
	protected int animatorHash_AttackBackTag;
	protected int animatorHash_SuperJumpTag;
	protected Dictionary<int, TrailToggleEnum> stateDic;
	/// <summary>
	/// Starts as Left, so a first state that resolves to Left changes nothing.
	/// </summary>
	protected TrailToggleAction preAction = TrailToggleAction.Left;
	protected bool inited;

	protected Xft.XWeaponTrail trailLeft;
	protected Xft.XWeaponTrail trailRight;
	[Flags]
	protected enum TrailToggleAction
	{
		Left = 1,
		Right = 2
	}
	
	protected void OnEnable()
	{
		// Rebuilt on every enable, so Add never meets a key left from an earlier enable.
		stateDic = new Dictionary<int, TrailToggleEnum>();
		animatorHash_Attack1Tag = Animator.StringToHash("Attack1");
		stateDic.Add(animatorHash_Attack1Tag, TrailToggleEnum.Attack1);
		animatorHash_Attack2Tag = Animator.StringToHash("Attack2");
		stateDic.Add(animatorHash_Attack2Tag, TrailToggleEnum.Attack2);
		animatorHash_Attack3Tag = Animator.StringToHash("Attack3");
		stateDic.Add(animatorHash_Attack3Tag, TrailToggleEnum.Attack3);
		animatorHash_AttackBackTag = Animator.StringToHash("AttackBack");
		stateDic.Add(animatorHash_AttackBackTag, TrailToggleEnum.AttackBack);
		animatorHash_SuperJumpTag = Animator.StringToHash("Jump2");
		stateDic.Add(animatorHash_SuperJumpTag, TrailToggleEnum.Jump2);
	}
	
	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(layerIndex != 1) return;
		if(!inited) return;
		
		TrailToggleAction _action;
		// States missing from the map resolve to 0, which hides both trails.
		if(stateDic.ContainsKey(stateInfo.shortNameHash))
		{
			_action = action[(int)stateDic[stateInfo.shortNameHash]];
		}
		else _action = (TrailToggleAction)0;
		
		if(preAction != _action)
		{
			preAction = _action;
			if((int)_action == 0)
			{
				if(trailLeft != null)
					trailLeft.Hide();
				if(trailRight != null)
					trailRight.Hide();
			}
			// Each side is shown when its bit is set and hidden otherwise, e.g. Left|Right (3)
			// shows both, while Right (2) hides the left and shows the right.
			if((_action & TrailToggleAction.Left) != 0)
			{
				if(trailLeft != null)
					trailLeft.Show();
			}
			else
			{
				if(trailLeft != null)
				trailLeft.Hide();
			}
			
			if((_action & TrailToggleAction.Right) != 0)
			{
				if(trailRight != null)
					trailRight.Show();
			}
			else
			{
				if(trailRight != null)
					trailRight.Hide();
			}
		}
	}
	
	public void Set(Xft.XWeaponTrail _left, Xft.XWeaponTrail _right)
	{
		// Until this call OnStateEnter ignores every state.
		inited = true;
		trailLeft = _left;
		trailRight = _right;
	}
}
#endregion
