/*
 * Runs one configured cut-scene action on a target object: setting movement speed, moving the main
 * camera's follow target, driving animations, toggling renderers, changing time scale or advancing
 * the plot. Each action reads its arguments from the eventValues string, with fields split on ';'.
 * Most actions fall back to the player when no target is set. Parse calls throw on malformed or
 * missing fields, so the string must match what the selected case reads.
 */
using System;
using UnityEngine;

namespace PelreVio
{
	/// <summary>
	/// One serializable pair of target and action. TakeAction chooses a branch by eventType and
	/// parses eventValues for that branch each time it is called.
	/// </summary>
	[Serializable]
	public class CutSceneEventPairs
	{
		[SerializeField]
		public GameObject target;//不是角色也是可以的。
		[SerializeField]
		public CutSceneEventType eventType;
		[SerializeField]
		public string eventValues;//格式根据事件类型而定
		
		public CutSceneEventPairs(){}
		
		/// <summary>
		/// Runs the action for eventType once. Its effects go through shared singletons (Player,
		/// CameraController, TimeController) or through components on target.
		/// </summary>
		public void TakeAction()
		{
			switch(eventType)
			{
				case CutSceneEventType.GameCharacterSpeed:{
					float newSpeed;
					// "@" means "remove the override" and is turned into NaN. Any other text must
					// parse as a float, for example "3.5".
					if(eventValues == "@")
						newSpeed = float.NaN;
					else
						newSpeed = float.Parse(eventValues);
					if(target != null)
					{
						GameCharacter obj = target.GetComponent<GameCharacter>();
						if(obj != null)
						{
							if(obj is BuffableGameCharacter)
							{
								if(!float.IsNaN(newSpeed))
								{
									// The override is an endless single-stack buff with ID -1, the
									// same ID the "@" path passes to RemoveBuff to undo it.
									Buff buff = new Buff_overrideSpeed();
									buff.buffID = -1;
									buff.duration = float.PositiveInfinity;
									buff.buffValue = newSpeed;
									buff.holder = obj;
									buff.maxCount = 1;
									buff.curCount = 1;
									((BuffableGameCharacter)obj).AddBuff(buff);
								}
								else
								{
									((BuffableGameCharacter)obj).RemoveBuff(-1);
								}
							}
							else
							{
								// Characters that are not buffable get the value written straight
								// to their speed field.
								obj.speed = newSpeed;
							}
						}
					}
					else
					{
						// With no target, the same add or remove is applied to Player.instance.
						if(!float.IsNaN(newSpeed))
						{
							Buff buff = new Buff_overrideSpeed();
							buff.buffID = -1;
							buff.duration = float.PositiveInfinity;
							buff.buffValue = newSpeed;
							buff.holder = Player.instance;
							buff.maxCount = 1;
							buff.curCount = 1;
							Player.instance.AddBuff(buff);
						}
						else
						{
							Player.instance.RemoveBuff(-1);
						}
					}
					break;
				}case CutSceneEventType.MainCameraAttachment:{
					// The fields are "attach;smoothness;keepNull". Only the first is required;
					// smoothness defaults to 1 and keepNull to false. An example is "true;0.5".
					string[] values = eventValues.Split(';');
					bool startAttach = bool.Parse(values[0]);
					float smoothness;
					if(values.Length > 1)
						smoothness = float.Parse(values[1]);
					else
						smoothness = 1f;
					bool keepNull;
					if(values.Length > 2)
						keepNull = bool.Parse(values[2]);
					else
						keepNull = false;
					if(startAttach)
					{
						if(target != null)
						{
							CameraController.instance.smoothFollowTarget = target.transform;
							// A smoothness of zero or less snaps the camera parent to the target's
							// pose and then counts as 1.
							if(smoothness <= 0)
							{
								CameraController.instance.mainCameraParentTransform.position = CameraController.instance.smoothFollowTarget.position;
								CameraController.instance.mainCameraParentTransform.rotation = CameraController.instance.smoothFollowTarget.rotation;
								smoothness = 1;
							}
							CameraController.instance.smoothFollowPositionDampingHorizontal = 50;
							CameraController.instance.smoothFollowPositionDampingVertical = 50;
							// The caps scale with smoothness: 0.5 gives 100 and 1 gives 200.
							CameraController.instance.maxSmoothFollowPositionDeltaHorizontal = 200 * smoothness;
							CameraController.instance.maxSmoothFollowPositionDeltaVertical = 200 * smoothness;
						}
					}
					else
					{
						// The player is set as the follow target first, so the snap branch reads
						// the player's transform. keepNull then clears the target instead.
						CameraController.instance.smoothFollowTarget = Player.instance.cachedTransform;
						if(keepNull)
						{
							CameraController.instance.smoothFollowTarget = null;
						}
						else
						{
							if(smoothness <= 0)
							{
								CameraController.instance.mainCameraParentTransform.position = CameraController.instance.smoothFollowTarget.position;
								CameraController.instance.mainCameraParentTransform.rotation = CameraController.instance.smoothFollowTarget.rotation;
							}
							else
							{
								Vector3 diff = Player.instance.cachedTransform.position + CameraController.instance.smoothFollowPositionOffset - CameraController.instance.mainCameraTransform.position;
								// The wait is the distance to the offset player position divided
								// by 20 × smoothness. A distance of 40 with smoothness 1 gives 2
								// seconds, and then the follow parameters are reset.
								float time = diff.magnitude / (20 * smoothness);
								InvokeController.Call("Smoothly", time, 
									(System.Action)delegate
									{
										CameraController.instance.ResetSmoothFollowParams();
									}, false);
							}
						}
					}
					break;
				}case CutSceneEventType.PlayAnimatorState:{
					// This writes the player into the serialized field, so later calls on this
					// pair also use the player.
					if(target == null) target = Player.instance.gameObject;
					if(target != null)
					{
						Animator animComp = target.GetComponent<Animator>();
						if(animComp != null)
						{
							// The format is "stateName;layer", such as "Run;0". The layer is
							// required.
							string[] values = eventValues.Split(';');
							animComp.Play(values[0], int.Parse(values[1]));
						}
					}
					break;
				}case CutSceneEventType.PlayLegacyAnimation:{
					if(target != null)
					{
						Animation animComp = target.GetComponent<Animation>();
						if(animComp != null)
						{
							// eventValues is the clip name. There is no player fallback here.
							animComp.Play(eventValues);
						}
					}
					break;
				}case CutSceneEventType.RendererToggle:{
					if(target != null)
					{
						// eventValues must be "true" or "false". Renderers on inactive children
						// are included.
						bool val = bool.Parse(eventValues);
						MeshRenderer[] renderers = target.GetComponentsInChildren<MeshRenderer>(true);
						if(renderers != null)
							for(int i=0; i<renderers.Length; i++)
								renderers[i].enabled = val;
					}
					else
					{
						bool val = bool.Parse(eventValues);
						MeshRenderer[] renderers = Player.instance.GetComponentsInChildren<MeshRenderer>(true);
						if(renderers != null)
							for(int i=0; i<renderers.Length; i++)
								renderers[i].enabled = val;
					}
					break;
				}case CutSceneEventType.SetAnimatorState:{
					if(target == null) target = Player.instance.gameObject;
					if(target != null)
					{
						Animator animComp = target.GetComponent<Animator>();
						if(animComp != null)
						{
							// The format is "type;parameter;value", such as "float;Speed;2.5".
							// "trigger" needs only two fields, and unknown types do nothing.
							string[] values = eventValues.Split(';');
							switch(values[0])
							{
								case "int":
									animComp.SetInteger(values[1], int.Parse(values[2]));
									break;
								case "float":
									animComp.SetFloat(values[1], float.Parse(values[2]));
									break;
								case "bool":
									animComp.SetBool(values[1], bool.Parse(values[2]));
									break;
								case "trigger":
									animComp.SetTrigger(values[1]);
									break;
							}
						}
					}
					break;
				}case CutSceneEventType.TimeScale:{
					string[] values = eventValues.Split(';');
					// Both fields are required floats.
					TimeController.instance.ChangeTimeScaleSmoothly(float.Parse(values[0]), float.Parse(values[1]));
					break;
				}case CutSceneEventType.PlotProceed:{
					// Neither target nor eventValues is used.
					PlotNode.TriggerEndEvent();
					break;
				}
			}
			
		}
	}
}
