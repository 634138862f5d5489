/*
 * Holds one parsed buff definition and turns it into live buffs and tooltip text. The constructor
 * reads a row of string fields into a buff kind, an effect mode (add, percentage or override),
 * value and duration formulas, a prefab name, optional extra data and a stack cap. Regist and
 * UnRegist reference-count the prefab's loaded resource and its effect object pool, and GetBuff
 * takes effect objects from that pool, so effects exist only between a first Regist and the
 * matching last UnRegist. GetBuff and GetDescribe evaluate the same formulas against a spell's
 * formula value and pick the Buff subclass by kind and mode.
 */
namespace PelreVio
{
	using Incoming.Script;
	using System;
	using UnityEngine;

	public class PELVITIXNode_Buff : PELVITIXNode
	{
		/// <summary>
		/// Buff kind chosen from _params[1] in the constructor; it stays at the enum's default
		/// value when the name matches none of the known names or is null.
		/// </summary>
		public BuffType type;

		/// <summary>
		/// Chosen from _params[2] by exact, case-sensitive match, so "add" or an unknown name
		/// leaves the enum's default value in place.
		/// </summary>
		public BuffEffectType effectType;

		/// <summary>
		/// Evaluated once per buff with the spell's formula value; some kinds use the int overload
		/// of GetValue and others the float one, so the stored buffValue holds an int or a float
		/// depending on kind and mode.
		/// </summary>
		public PELVITIXFormula value;

		/// <summary>
		/// Always evaluated through the float overload; built from the expression "1 / 0" when the
		/// row says MAX instead of giving a formula.
		/// </summary>
		public PELVITIXFormula duration;

		/// <summary>
		/// Resource name, empty when the buff has no effect object; Regist registers it under the
		/// key "sp_" plus this name, loaded from "Spell/" plus this name.
		/// </summary>
		public string prefab;

		public string icon;

		/// <summary>
		/// Kind-specific extras: for ExtraCode a code enum, two formulas and a string; for
		/// OverrideItemBuff one parsed int. It stays null for every other kind.
		/// </summary>
		public object[] otherProperties;

		/// <summary>
		/// Stack cap copied onto each buff GetBuff creates; 1 when _params[7] is empty.
		/// </summary>
		public ushort maxCount;

		/// <summary>
		/// Number of Regist calls not yet matched by UnRegist; the pool is created when this goes
		/// from 0 to 1 and disposed when it returns to 0.
		/// </summary>
		private int registedReferenceCount;

		/// <summary>
		/// Null until the first Regist with a non-empty prefab, and null again after the last
		/// UnRegist.
		/// </summary>
		public GameObjectPool<Transform> prefabPool;

		/// <summary>
		/// Parses one definition row. It needs at least nine entries: id, kind name, effect name,
		/// value formula, duration formula or MAX, prefab, extra data, stack cap and icon. Fewer
		/// entries throw IndexOutOfRangeException at the first missing index, and a non-numeric id
		/// throws from int.Parse.
		/// </summary>
		public PELVITIXNode_Buff(string[] _params)
		{
			this.registedReferenceCount = 0;
			this.id = int.Parse(_params[0]);
			string typeName = _params[1];
			string str = typeName;
			// Several row names differ from the enum names they select: Hp gives Health, Damage
			// gives PhysicalDamage, SeeTrough gives SeeThrough, OverrideItemSpell gives
			// OverrideItemBuff, Ability gives AttachAbility and GoldMult gives Benefit.
			if (str != null)
			{
				if (!(str == "Hp"))
				{
					if (!(str == "Jump"))
					{
						if (!(str == "Speed"))
						{
							if (!(str == "Damage"))
							{
								if (!(str == "LockInput"))
								{
									if (!(str == "Invincible"))
									{
										if (!(str == "FastFallToggle"))
										{
											if (!(str == "RestoreHP"))
											{
												if (!(str == "Fly"))
												{
													if (!(str == "InputDelay"))
													{
														if (!(str == "SeeTrough"))
														{
															if (!(str == "Gold"))
															{
																if (!(str == "Exp"))
																{
																	if (!(str == "Critical"))
																	{
																		if (!(str == "PhyDefence"))
																		{
																			if (!(str == "MagDefence"))
																			{
																				if (!(str == "ExtraCode"))
																				{
																					if (!(str == "OverrideItemSpell"))
																					{
																						if (!(str == "AttackInAir"))
																						{
																							if (!(str == "Blink"))
																							{
																								if (!(str == "Ability"))
																								{
																									// GoldMult is the last name tested; any other string
																									// falls out of the chain with type unchanged.
																									if (str == "GoldMult")
																									{
																										this.type = BuffType.Benefit;
																									}
																								}
																								else
																								{
																									this.type = BuffType.AttachAbility;
																								}
																							}
																							else
																							{
																								this.type = BuffType.Blink;
																							}
																						}
																						else
																						{
																							this.type = BuffType.AttackInAir;
																						}
																					}
																					else
																					{
																						this.type = BuffType.OverrideItemBuff;
																					}
																				}
																				else
																				{
																					this.type = BuffType.ExtraCode;
																				}
																			}
																			else
																			{
																				this.type = BuffType.MagDefence;
																			}
																		}
																		else
																		{
																			this.type = BuffType.PhyDefence;
																		}
																	}
																	else
																	{
																		this.type = BuffType.Critical;
																	}
																}
																else
																{
																	this.type = BuffType.Exp;
																}
															}
															else
															{
																this.type = BuffType.Gold;
															}
														}
														else
														{
															this.type = BuffType.SeeThrough;
														}
													}
													else
													{
														this.type = BuffType.InputDelay;
													}
												}
												else
												{
													this.type = BuffType.Fly;
												}
											}
											else
											{
												this.type = BuffType.RestoreHP;
											}
										}
										else
										{
											this.type = BuffType.FastFallToggle;
										}
									}
									else
									{
										this.type = BuffType.Invincible;
									}
								}
								else
								{
									this.type = BuffType.LockInput;
								}
							}
							else
							{
								this.type = BuffType.PhysicalDamage;
							}
						}
						else
						{
							this.type = BuffType.Speed;
						}
					}
					else
					{
						this.type = BuffType.Jump;
					}
				}
				else
				{
					this.type = BuffType.Health;
				}
			}
			string effectName = _params[2];
			string str2 = effectName;
			if (str2 != null)
			{
				if (!(str2 == "Add"))
				{
					if (!(str2 == "Percentage"))
					{
						if (str2 == "Override")
						{
							this.effectType = BuffEffectType.Override;
						}
					}
					else
					{
						this.effectType = BuffEffectType.Percentage;
					}
				}
				else
				{
					this.effectType = BuffEffectType.Add;
				}
			}
			this.value = new PELVITIXFormula(_params[3]);
			// MAX is matched exactly and replaced by the expression "1 / 0" rather than a number;
			// GetDescribe drops the duration suffix whenever the evaluated duration is infinite.
			if (_params[4] != "MAX")
			{
				this.duration = new PELVITIXFormula(_params[4]);
			}
			else
			{
				this.duration = new PELVITIXFormula("1 / 0");
			}
			this.prefab = _params[5];
			// Only ExtraCode and OverrideItemBuff read _params[6]; for other kinds that entry is
			// ignored but must still be present because indices 7 and 8 are read afterwards.
			switch (this.type)
			{
			case BuffType.ExtraCode:
			{
				// The extra field is split on semicolons into the code name, two formula texts and
				// a trailing string. Any code name other than FastFallGoldAndBlood leaves
				// otherProperties null, while GetBuff and GetDescribe cast otherProperties[0] for
				// this kind, so they rely on this branch having filled the array.
				string[] extraParams = _params[6].Split(new char[]{ ';' });
				string extraCode = extraParams[0];
				string extraCodeName = extraCode;
				if (extraCodeName != null && extraCodeName == "FastFallGoldAndBlood")
				{
					this.otherProperties = new object[4];
					this.otherProperties[0] = BuffExtraCodeType.FastFallGoldAndBlood;
					this.otherProperties[1] = new PELVITIXFormula(extraParams[1]);
					this.otherProperties[2] = new PELVITIXFormula(extraParams[2]);
					this.otherProperties[3] = extraParams[3];
				}
				break;
			}
			case BuffType.OverrideItemBuff:
				this.otherProperties = new object[1];
				// Stored already parsed so GetBuff and GetDescribe can unbox it with a direct int
				// cast.
				this.otherProperties[0] = int.Parse(_params[6]);
				break;
			}
			// Example: "3" gives maxCount 3 and "" gives 1; a negative value or one above 65535
			// makes ushort.Parse throw OverflowException, and non-numeric text throws
			// FormatException.
			if (!string.IsNullOrEmpty(_params[7]))
			{
				this.maxCount = ushort.Parse(_params[7]);
			}
			else
			{
				this.maxCount = 1;
			}
			this.icon = _params[8];
		}

		/// <summary>
		/// Takes one reference on the prefab resource. Only the call that raises the count from 0
		/// loads the resource and builds the pool with _poolCapacity; later calls ignore
		/// _poolCapacity and just count, so the first caller decides the pool size. Each call is
		/// meant to be balanced by one UnRegist.
		/// </summary>
		public void Regist(int _poolCapacity)
		{
			if (this.registedReferenceCount == 0)
			{
				this.registedReferenceCount = 1;
				// With an empty prefab the count still rises, but no resource or pool is created,
				// so GetBuff attaches no effect object.
				if (!string.IsNullOrEmpty(this.prefab))
				{
					ResourcesRegister.Regist<GameObject>("sp_" + this.prefab, "Spell/" + this.prefab);
					// The origin object is read back under the same key used to register it, so
					// the key strings here and in UnRegist must stay identical.
					GameObject ob = ResourcesRegister.GetOrigin("sp_" + this.prefab) as GameObject;
					this.prefabPool = new GameObjectPool<Transform>(ob, _poolCapacity);
				}
			}
			else
			{
				this.registedReferenceCount++;
			}
		}

		/// <summary>
		/// Releases one reference. The count never drops below zero; when it is zero after the
		/// decrement the pool is disposed and the resource key released. A further call at zero
		/// finds prefabPool null and returns early, so the resource is released once per pool.
		/// </summary>
		public void UnRegist()
		{
			if (this.registedReferenceCount > 0)
			{
				this.registedReferenceCount--;
			}
			if (this.registedReferenceCount == 0)
			{
				if (this.prefabPool == null)
				{
					return;
				}
				this.prefabPool.ClearAndDispose();
				this.prefabPool = null;
				ResourcesRegister.UnRegist("sp_" + this.prefab);
			}
		}

		/// <summary>
		/// Builds a new Buff for _target: it picks the subclass for type and effectType, evaluates
		/// value and duration with _spellFormulaValue, then fills the shared fields. It returns
		/// null for a kind and mode pair with no subclass; some of those pairs log a message, while
		/// the default arms of the inner switches return null silently.
		/// </summary>
		public Buff GetBuff(GameCharacter _target, int _spellFormulaValue)
		{
			Buff buff;
			switch (this.type)
			{
			// Add and Override health use the int GetValue overload and Percentage the float one,
			// so buffValue is an int or a float depending on the mode; the Buff subclass reading
			// it must expect that type.
			case BuffType.Health:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					buff = new Buff_PointHp();
					buff.buffValue = this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Percentage:
					buff = new Buff_PercentHp();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Override:
					buff = new Buff_OverrideHP();
					buff.buffValue = this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				default:
					buff = null;
					break;
				}
				break;
			case BuffType.Jump:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					buff = new Buff_PointJump();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Percentage:
					buff = new Buff_PercentJump();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Override:
					buff = new Buff_OverrideJump();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				default:
					buff = null;
					break;
				}
				break;
			case BuffType.Speed:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					buff = new Buff_PointSpeed();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Percentage:
					buff = new Buff_PercentSpeed();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Override:
					buff = new Buff_overrideSpeed();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				default:
					buff = null;
					break;
				}
				break;
			// Like Health, Add and Override use the int overload while Percentage uses the float
			// one.
			case BuffType.PhysicalDamage:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					buff = new Buff_PointPhyDamage();
					buff.buffValue = this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Percentage:
					buff = new Buff_PercentPhyDamage();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Override:
					buff = new Buff_OverridePhyDamage();
					buff.buffValue = this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				default:
					buff = null;
					break;
				}
				break;
			// The evaluated int is cast straight to TouchInputType, so the value formula must
			// produce one of that enum's numeric values; only Override is accepted.
			case BuffType.LockInput:
				if (this.effectType == BuffEffectType.Override)
				{
					buff = new Buff_LockInput();
					buff.buffValue = (TouchInputType)this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					buff = null;
					Debug.LogError("Lock input buff's effect type can only be BuffEffectType.Overrided! BuffID = " + this.id);
				}
				break;
			case BuffType.Invincible:
				if (this.effectType == BuffEffectType.Override)
				{
					buff = new Buff_Invincible();
					// Only an evaluated value of exactly 1 gives true; 0, 2 or -1 all give false.
					buff.buffValue = ((this.value.GetValue(_spellFormulaValue) != 1) ? false : true);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					buff = null;
					Debug.LogError("Invincible buff's effect type can only be BuffEffectType.Override! : BuffID = " + this.id);
				}
				break;
			case BuffType.RestoreHP:
				if (this.effectType == BuffEffectType.Add)
				{
					buff = new Buff_PointHPRestore();
					buff.buffValue = this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					buff = null;
					Debug.LogError("RestoreHP buff's effect type can only be BuffEffectType.Add! : BuffID = " + this.id);
				}
				break;
			case BuffType.FastFallToggle:
				if (this.effectType == BuffEffectType.Override)
				{
					buff = new Buff_FastFallToggle();
					buff.buffValue = ((this.value.GetValue(_spellFormulaValue) != 1) ? false : true);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					buff = null;
					Debug.LogError("FastFallToggle buff's effect type can only be BuffEffectType.Override! : BuffID = " + this.id);
				}
				break;
			// Unpacks the extras stored by the constructor: both formulas are evaluated with the
			// same spell value, and the trailing string is passed through unevaluated, all in one
			// object array in that order.
			case BuffType.ExtraCode:
			{
				BuffExtraCodeType buffExtraCodeType = (BuffExtraCodeType)this.otherProperties[0];
				if (buffExtraCodeType == BuffExtraCodeType.FastFallGoldAndBlood)
				{
					buff = new Buff_OnFastFall_InjuredAndGetGold();
					int bloodValue = ((PELVITIXFormula)this.otherProperties[1]).GetValue(_spellFormulaValue);
					int goldValue = ((PELVITIXFormula)this.otherProperties[2]).GetValue(_spellFormulaValue);
					string buffType = (string)this.otherProperties[3];
					buff.buffValue = new object[]{ bloodValue, goldValue, buffType };
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					buff = null;
				}
				break;
			}
			// effectType is not checked for this kind; buffValue is an int array holding the item
			// spell id from _params[6] followed by the evaluated value.
			case BuffType.OverrideItemBuff:
			{
				buff = new Buff_OverrideItemSpell();
				int itemSpellId = (int)this.otherProperties[0];
				int value = this.value.GetValue(_spellFormulaValue);
				buff.buffValue = new int[]
				{
					itemSpellId,
					value
				};
				buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				break;
			}
			case BuffType.AttackInAir:
				if (this.effectType == BuffEffectType.Add)
				{
					buff = new Buff_PointAttackInAir();
					buff.buffValue = this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else if (this.effectType == BuffEffectType.Override)
				{
					buff = new Buff_OverrideAttackInAir();
					buff.buffValue = this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					// Percentage is rejected with Debug.Log here, not Debug.LogError as for
					// LockInput, Invincible, RestoreHP and FastFallToggle.
					Debug.Log("Attack in air's effect type can't be Percentage!");
					buff = null;
				}
				break;
			// The duration formula is not used: a Blink buff always gets float.PositiveInfinity as
			// its duration.
			case BuffType.Blink:
				if (this.effectType == BuffEffectType.Override)
				{
					buff = new Buff_Blink();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = float.PositiveInfinity;
				}
				else
				{
					Debug.Log("Blink's effect type must be Override!");
					buff = null;
				}
				break;
			case BuffType.Exp:
				if (this.effectType == BuffEffectType.Add)
				{
					buff = new Buff_PointExpMult();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else if (this.effectType == BuffEffectType.Override)
				{
					buff = new Buff_OverrideExpMult();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					Debug.Log("EXP's effect type can't be percentage!");
					buff = null;
				}
				break;
			case BuffType.Critical:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					buff = new Buff_PointCritical();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Percentage:
					buff = new Buff_PercentCritical();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Override:
					buff = new Buff_OverrideCritical();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				default:
					buff = null;
					break;
				}
				break;
			case BuffType.Gold:
				if (this.effectType == BuffEffectType.Add)
				{
					buff = new Buff_PointGold();
					buff.buffValue = this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else if (this.effectType == BuffEffectType.Override)
				{
					buff = new Buff_OverrideGold();
					buff.buffValue = this.value.GetValue(_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					Debug.Log("Gold's effect type can't be Percentage!");
					buff = null;
				}
				break;
			case BuffType.InputDelay:
				if (this.effectType == BuffEffectType.Override)
				{
					buff = new Buff_InputDelay();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					buff = null;
					Debug.Log("Input Delay's effect type must be Override");
				}
				break;
			case BuffType.Fly:
				if (this.effectType == BuffEffectType.Override)
				{
					buff = new Buff_Fly();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				}
				else
				{
					buff = null;
					Debug.Log("Fly's effect type must be override");
				}
				break;
			// Any effectType is accepted and buffValue is left unset; only the duration is
			// evaluated.
			case BuffType.SeeThrough:
				buff = new Buff_SeeThrough();
				buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				break;
			case BuffType.PhyDefence:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					buff = new Buff_PointPhysicalDefence();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Percentage:
					buff = new Buff_PercentPhysicalDefence();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Override:
					buff = new Buff_OverridePhysicalDefence();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				default:
					buff = null;
					break;
				}
				break;
			case BuffType.MagDefence:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					buff = new Buff_PointMagicalDefence();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Percentage:
					buff = new Buff_PercentMagicalDefence();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Override:
					buff = new Buff_OverrideMagicalDefence();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				default:
					buff = null;
					break;
				}
				break;
			// effectType is ignored for this kind, and the value uses the int overload.
			case BuffType.AttachAbility:
				buff = new Buff_AttachAbility();
				buff.buffValue = this.value.GetValue(_spellFormulaValue);
				buff.duration = this.duration.GetValue((float)_spellFormulaValue);
				break;
			// Benefit is selected by the GoldMult row name; Override has no subclass here and
			// falls to the silent null default.
			case BuffType.Benefit:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					buff = new Buff_PointGoldMult();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				case BuffEffectType.Percentage:
					buff = new Buff_PercentGoldMult();
					buff.buffValue = this.value.GetValue((float)_spellFormulaValue);
					buff.duration = this.duration.GetValue((float)_spellFormulaValue);
					break;
				default:
					buff = null;
					break;
				}
				break;
			default:
				buff = null;
				break;
			}
			// Shared fields are set only on a non-null buff. An effect object is taken from the
			// pool only while Regist has created one, so buffs made before the first Regist or
			// after the last UnRegist have no fxObj. curCount starts at 1 and maxCount is this
			// row's stack cap.
			if (buff != null)
			{
				if (this.prefabPool != null)
				{
					GameObject gameObject = this.prefabPool.GetObject();
					buff.fxObj = gameObject;
				}
				buff.maxCount = this.maxCount;
				buff.curCount = 1;
				buff.buffID = this.id;
				buff.holder = _target;
			}
			return buff;
		}

		/// <summary>
		/// Builds tooltip text without creating a Buff: it calls the matching subclass's static
		/// GetDescribe with the same evaluated value GetBuff would store, then appends the
		/// duration. Unsupported pairs give a fixed placeholder text, some with the id appended,
		/// rather than null, so the result is never null.
		/// </summary>
		public string GetDescribe(int _spellFormulaValue)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			string str;
			switch (this.type)
			{
			case BuffType.Health:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					str = Buff_PointHp.GetDescribe(this.value.GetValue(_spellFormulaValue));
					break;
				case BuffEffectType.Percentage:
					str = Buff_PercentHp.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Override:
					str = Buff_OverrideHP.GetDescribe(this.value.GetValue(_spellFormulaValue));
					break;
				default:
					str = "Has not override this type!";
					break;
				}
				break;
			case BuffType.Jump:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					str = Buff_PointJump.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Percentage:
					str = Buff_PercentJump.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Override:
					str = Buff_OverrideJump.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				default:
					str = "Has not override this type!";
					break;
				}
				break;
			case BuffType.Speed:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					str = Buff_PointSpeed.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Percentage:
					str = Buff_PercentSpeed.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Override:
					str = Buff_overrideSpeed.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				default:
					str = "Has not override this type!";
					break;
				}
				break;
			case BuffType.PhysicalDamage:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					str = Buff_PointPhyDamage.GetDescribe(this.value.GetValue(_spellFormulaValue));
					break;
				case BuffEffectType.Percentage:
					str = Buff_PercentPhyDamage.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Override:
					str = Buff_OverridePhyDamage.GetDescribe(this.value.GetValue(_spellFormulaValue));
					break;
				default:
					str = "Has not override this type!";
					break;
				}
				break;
			case BuffType.LockInput:
				if (this.effectType == BuffEffectType.Override)
				{
					str = Buff_LockInput.GetDescribe((TouchInputType)this.value.GetValue(_spellFormulaValue));
				}
				else
				{
					str = "Has not override this type!";
				}
				break;
			case BuffType.Invincible:
				if (this.effectType == BuffEffectType.Override)
				{
					str = Buff_Invincible.GetDescribe((this.value.GetValue(_spellFormulaValue) != 1) ? false : true);
				}
				else
				{
					str = "Has not override this type!";
				}
				break;
			case BuffType.RestoreHP:
				if (this.effectType == BuffEffectType.Add)
				{
					str = Buff_PointHPRestore.GetDescribe(this.value.GetValue(_spellFormulaValue));
				}
				else
				{
					str = "Has not override this type!";
				}
				break;
			case BuffType.FastFallToggle:
				if (this.effectType == BuffEffectType.Override)
				{
					str = Buff_FastFallToggle.GetDescribe((this.value.GetValue(_spellFormulaValue) != 1) ? false : true);
				}
				else
				{
					str = "Has not override this type!";
				}
				break;
			// Only the two formula values reach the description; the trailing string from the
			// extras is not passed.
			case BuffType.ExtraCode:
			{
				BuffExtraCodeType buffExtraCodeType = (BuffExtraCodeType)this.otherProperties[0];
				if (buffExtraCodeType == BuffExtraCodeType.FastFallGoldAndBlood)
				{
					str = Buff_OnFastFall_InjuredAndGetGold.GetDescribe(((PELVITIXFormula)this.otherProperties[1]).GetValue(_spellFormulaValue), ((PELVITIXFormula)this.otherProperties[2]).GetValue(_spellFormulaValue));
				}
				else
				{
					str = "Has not override this type!";
				}
				break;
			}
			case BuffType.OverrideItemBuff:
				str = Buff_OverrideItemSpell.GetDescribe((int)this.otherProperties[0], this.value.GetValue(_spellFormulaValue));
				break;
			case BuffType.AttackInAir:
				if (this.effectType == BuffEffectType.Add)
				{
					str = Buff_PointAttackInAir.GetDescribe(this.value.GetValue(_spellFormulaValue));
				}
				else if (this.effectType == BuffEffectType.Override)
				{
					str = Buff_OverrideAttackInAir.GetDescribe(this.value.GetValue(_spellFormulaValue));
				}
				else
				{
					str = "Has not override this type!  ID = " + this.id;
				}
				break;
			// Unlike GetBuff, Blink is described whatever effectType is, and its value comes from
			// the int overload cast to float.
			case BuffType.Blink:
				str = Buff_Blink.GetDescribe((float)this.value.GetValue(_spellFormulaValue));
				break;
			case BuffType.Critical:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					str = Buff_PointCritical.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Override:
					str = Buff_OverrideCritical.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Percentage:
					str = Buff_PercentCritical.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				default:
					str = "Has not override this type!  ID = " + this.id;
					break;
				}
				break;
			case BuffType.Gold:
				if (this.effectType == BuffEffectType.Add)
				{
					str = Buff_PointGold.GetDescribe(this.value.GetValue(_spellFormulaValue));
				}
				else if (this.effectType == BuffEffectType.Override)
				{
					str = Buff_OverrideGold.GetDescribe(this.value.GetValue(_spellFormulaValue));
				}
				else
				{
					str = "Has not override this type!  ID = " + this.id;
				}
				break;
			// InputDelay, Fly and SeeThrough are likewise described for every effectType, though
			// GetBuff accepts only Override for InputDelay and Fly.
			case BuffType.InputDelay:
				str = Buff_InputDelay.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
				break;
			case BuffType.Exp:
				if (this.effectType == BuffEffectType.Add)
				{
					str = Buff_PointExpMult.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
				}
				else if (this.effectType == BuffEffectType.Override)
				{
					str = Buff_OverrideExpMult.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
				}
				else
				{
					str = "Has not override this type!  ID = " + this.id;
				}
				break;
			case BuffType.PhyDefence:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					str = Buff_PointPhysicalDefence.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Override:
					str = Buff_OverridePhysicalDefence.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Percentage:
					str = Buff_PercentPhysicalDefence.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				default:
					str = "Has not override this type!  ID = " + this.id;
					break;
				}
				break;
			case BuffType.MagDefence:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					str = Buff_PointMagicalDefence.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Override:
					str = Buff_OverrideMagicalDefence.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Percentage:
					str = Buff_PercentMagicalDefence.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				default:
					str = "Has not override this type!  ID = " + this.id;
					break;
				}
				break;
			case BuffType.Fly:
				str = Buff_Fly.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
				break;
			case BuffType.SeeThrough:
				str = Buff_SeeThrough.GetDescribe(true);
				break;
			case BuffType.Benefit:
				switch (this.effectType)
				{
				case BuffEffectType.Add:
					str = Buff_PointGoldMult.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				case BuffEffectType.Percentage:
					str = Buff_PercentGoldMult.GetDescribe(this.value.GetValue((float)_spellFormulaValue));
					break;
				default:
					str = "Has not override this type!  ID = " + this.id;
					break;
				}
				break;
			default:
				str = "Has not override this type!  ID = " + this.id;
				break;
			}
			stringBuilder.Append(str);
			// The suffix uses the duration formula for every kind, including Blink, whose GetBuff
			// duration is always infinite. Example: a duration evaluating to 5 appends " for 5s"
			// wrapped in a rich-text color tag; an infinite duration adds nothing.
			float value = this.duration.GetValue((float)_spellFormulaValue);
			if (!float.IsInfinity(value))
			{
				stringBuilder.Append(" for ");
				stringBuilder.Append("<color=#618ef9ff>");
				// Append(float) formats with the current culture, so 2.5 can appear as "2,5" under
				// some locales.
				stringBuilder.Append(value);
				stringBuilder.Append("s</color>");
			}
			return stringBuilder.ToString();
		}
	}
}
