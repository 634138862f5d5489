/*
 * Defines an abstract buff contract and a set of sealed buffs that each change one stat of a
 * holder character. Effect changes the stat, UnEffect reverts it, and GetDescribe returns a Unity
 * rich-text line for display. Point variants add an amount scaled by curCount, Percent variants
 * change the stat by a fraction of it, and Override variants set the stat to _value and ignore
 * curCount. Apart from the HP buffs, which work through ChangeHpRange, each variant saves the stat
 * in a field before changing it, and UnEffect writes that saved value back. So Effect must run
 * before UnEffect on the same instance, and any change made to the stat in between is replaced as
 * well. holder and buffValue must be set before Effect, but each static GetDescribe overload
 * formats a value without an instance.
 */
using System.Text;
using UnityEngine;

namespace PelreVio
{
	/// <summary>
	/// Of the public fields, the subclasses here read only curCount. Every subclass implements
	/// Effect and UnEffect as a matched pair over a single stat.
	/// </summary>
	public abstract class Buff
	{
		/// <summary>
		/// Opening rich-text tag placed around favorable numbers. Every description that opens a
		/// color tag closes it with hexColorStringRear.
		/// </summary>
		protected const string hexColorStringFront_Green = "<color=#76d94fff>";

		/// <summary>
		/// Opening rich-text tag placed around unfavorable numbers, chosen when the formatted value
		/// is negative.
		/// </summary>
		protected const string hexColorStringFront_Red = "<color=#df3232ff>";

		protected const string hexColorStringRear = "</color>";

		public float duration;

		public uint index;

		public GameObject fxObj;

		public int buffID;

		public ushort maxCount;

		/// <summary>
		/// Stack multiplier read only at the moment Effect runs. Changing it on an applied buff has
		/// no effect until UnEffect and Effect run again.
		/// </summary>
		public ushort curCount;

		public abstract BuffType buffType { get; }

		/// <summary>
		/// Effect and UnEffect dereference the holder without a null check, so it must be assigned
		/// first. Player-typed subclasses cast in the setter, so a non-Player GameCharacter throws
		/// InvalidCastException there.
		/// </summary>
		public abstract GameCharacter holder { set; get; }

		/// <summary>
		/// Write-only. Each subclass unboxes to its exact type, so passing a boxed float to an int
		/// buff, or an int to a float buff, throws InvalidCastException.
		/// </summary>
		public abstract object buffValue { set; }

		public abstract void Effect();

		public abstract void UnEffect();

		/// <summary>
		/// Every subclass here leaves this empty; none of them changes over time.
		/// </summary>
		public abstract void Update();

		public abstract string GetDescribe();
	}

	/// <summary>
	/// Adds a flat HP amount through ChangeHpRange and remembers exactly how much it added, so
	/// UnEffect can take back that amount only.
	/// </summary>
	public sealed class Buff_PointHp : Buff
	{
		GameCharacter _holder;

		int _value;

		/// <summary>
		/// Amount passed to ChangeHpRange by the last Effect. With _value 10 and curCount 3 this
		/// holds 30, and UnEffect passes -30.
		/// </summary>
		int _appliedChange;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Health; }
		}

		public override object buffValue { set { _value = (int)value; } }

		//Public

		public override void Effect()
		{
			_appliedChange = _value * curCount;
			_holder.ChangeHpRange(_appliedChange);
		}

		public override void UnEffect()
		{
			// Undoes only the amount this buff added, so changes made meanwhile by other buffs stay.
			_holder.ChangeHpRange(-_appliedChange);
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		//Static

		public static string GetDescribe(int _value)
		{
			var strB = new StringBuilder();

			if (_value >= 0)
			{
				strB.Append(" + ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append(" - ");
				strB.Append(hexColorStringFront_Red);
			}

			strB.Append(Mathf.Abs(_value));
			strB.Append(hexColorStringRear);
			strB.Append(" HP");

			return strB.ToString();
		}
	}

	/// <summary>
	/// _value is a fraction of the holder's current hp, and the resulting whole-number change goes
	/// through ChangeHpRange.
	/// </summary>
	public sealed class Buff_PercentHp : Buff
	{
		GameCharacter _holder;

		float _value;

		int _appliedChange;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Health; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			// Uses hp as it is at Effect time, and the int cast truncates toward zero. For
			// example, 0.1 × 2 × 150 gives 30, and -0.25 × 1 × 10 = -2.5 gives -2.
			_appliedChange = (int)(_value * curCount * _holder.hp);

			_holder.ChangeHpRange(_appliedChange);
		}

		public override void UnEffect()
		{
			_holder.ChangeHpRange(-_appliedChange);
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		//Static

		public static string GetDescribe(float _value)
		{
			// Adding 1 and then testing against 1 and subtracting 1 gives the same sign test as
			// _value >= 0. P2 multiplies by 100, so 0.15 prints as about 15.00 %, in the current
			// culture's format.
			_value += 1;

			var strB = new StringBuilder();

			strB.Append("HP is ");

			if (_value >= 1)
			{
				strB.Append("increased by ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append("reduced by ");
				strB.Append(hexColorStringFront_Red);
			}

			strB.Append(Mathf.Abs(_value - 1).ToString("P2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Moves hp to a fixed value by applying the difference through ChangeHpRange, and on UnEffect
	/// applies the difference back to the hp saved at Effect.
	/// </summary>
	public sealed class Buff_OverrideHP : Buff
	{
		GameCharacter _holder;

		int _value;

		int _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Health; }
		}

		public override object buffValue { set { _value = (int)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.hp;

			// For example, hp 80 and _value 200 give a change of +120.
			int change = _value - _oriValue;

			_holder.ChangeHpRange(change);
		}

		public override void UnEffect()
		{
			// Measured from the current hp, not from _value. If hp is 200 and _oriValue is 80,
			// this passes -120.
			int change = _holder.hp - _oriValue;
			_holder.ChangeHpRange(-change);
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		//Static

		public static string GetDescribe(int _value)
		{
			var strB = new StringBuilder();

			strB.Append("HP is overrided to ");
			strB.Append(hexColorStringFront_Green);
			// Prints the magnitude only, so a negative override shows without its sign.
			strB.Append(Mathf.Abs(_value));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = point of speed, float
	/// </summary>
	public sealed class Buff_PointSpeed : Buff
	{
		GameCharacter _holder;

		/// <summary>
		/// Flat speed amount per stack, in the same unit as holder.speed.
		/// </summary>
		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Speed; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			// Snapshot restored as a whole by UnEffect.
			_oriValue = _holder.speed;
			float change = _value * curCount;

			_holder.speed += change;

			// Only the Player.instance holder triggers the camera call. UnEffect makes the
			// matching call with 0.833, which is close to 1/1.2.
			if (_holder == Player.instance) CameraController.instance.ChangeFov(1.2f, 0.5f, false);
		}

		public override void UnEffect()
		{
			_holder.speed = _oriValue;

			if (_holder == Player.instance) CameraController.instance.ChangeFov(0.833f, 0.5f, false);
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		//Static

		public static string GetDescribe(float _value)
		{
			// The capacity of 5 is only an initial size; the builder grows as text is appended.
			// For example, 2.5 gives "speed  + ", the green tag, "2.5 m/s" and the close tag.
			var strB = new StringBuilder(5);

			strB.Append("speed ");
			if (_value >= 0)
			{
				strB.Append(" + ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append(" - ");
				strB.Append(hexColorStringFront_Red);
			}
			strB.Append(Mathf.Abs(_value));
			strB.Append(" m/s");
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = percent of speed, float
	/// </summary>
	public sealed class Buff_PercentSpeed : Buff
	{
		GameCharacter _holder;

		/// <summary>
		/// Fraction of speed per stack; 0.2 means +20 %.
		/// </summary>
		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Speed; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.speed;

			// A curCount of 0 or 1 uses _value unchanged, while higher counts multiply it. For
			// example, 0.2 with 3 stacks gives a factor of 1.6.
			float change = (curCount > 1) ? _value * curCount : _value;

			_holder.speed *= (1 + change);
		}

		public override void UnEffect()
		{
			_holder.speed = _oriValue;
		}

		public override void Update()
		{
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		//Static

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();
			string colorTag;

			if (_value >= 0)
			{
				colorTag = hexColorStringFront_Green;

				strB.Append(colorTag);
				strB.Append("Increases");
				strB.Append(hexColorStringRear);
			}
			else
			{
				colorTag = hexColorStringFront_Red;

				strB.Append(colorTag);
				strB.Append("Reduces");
				strB.Append(hexColorStringRear);
			}

			strB.Append(" speed by ");
			strB.Append(colorTag);
			strB.Append(Mathf.Abs(_value).ToString("P2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	public sealed class Buff_overrideSpeed : Buff
	{
		GameCharacter _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Speed; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			// Replaces speed whatever the stack count, and keeps the previous speed for UnEffect.
			_oriValue = _holder.speed;

			_holder.speed = _value;
		}

		public override void UnEffect()
		{
			_holder.speed = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		//Static

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();

			strB.Append("Speed is overrided to ");
			strB.Append(hexColorStringFront_Green);
			// Appends the raw float, so a negative value keeps its minus sign.
			strB.Append(_value);
			strB.Append(" m/s");
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = point of jump speed, float
	/// </summary>
	public sealed class Buff_PointJump : Buff
	{
		/// <summary>
		/// Typed as Player because startJumpSpeed is read from Player; the holder setter performs
		/// the cast.
		/// </summary>
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Jump; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.startJumpSpeed;

			// Adds _value × curCount. For example, 1.5 with 2 stacks raises startJumpSpeed by 3.
			_holder.startJumpSpeed += _value * curCount;
		}

		public override void UnEffect()
		{
			_holder.startJumpSpeed = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		//Static

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder(5);

			if (_value >= 0)
			{
				strB.Append("+");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append("-");
				strB.Append(hexColorStringFront_Red);
			}

			strB.Append(Mathf.Abs(_value));
			strB.Append(hexColorStringRear);
			// Appended directly after the close tag. For example, 1.5 gives "+", the green tag,
			// "1.5", the close tag and "jumping ability".
			strB.Append("jumping ability");

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = percent of jump speed, float
	/// </summary>
	public sealed class Buff_PercentJump : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Jump; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.startJumpSpeed;

			// Multiplies by 1 + _value × curCount. For example, 0.1 with 3 stacks gives ×1.3,
			// while -0.5 with 2 stacks gives ×0, so startJumpSpeed becomes 0.
			_holder.startJumpSpeed *= (1 + _value * curCount);
		}

		public override void UnEffect()
		{
			_holder.startJumpSpeed = _oriValue;
		}

		public override void Update()
		{
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		//Static

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder(5);

			strB.Append("Jumping ability is ");
			if (_value >= 0)
			{
				strB.Append("increased by ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append("reduced by ");
				strB.Append(hexColorStringFront_Red);
			}

			strB.Append(Mathf.Abs(_value).ToString("P2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// _value = override jump speed, float
	/// </summary>
	public sealed class Buff_OverrideJump : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Jump; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.startJumpSpeed;

			// Sets startJumpSpeed to _value and ignores curCount.
			_holder.startJumpSpeed = _value;
		}

		public override void UnEffect()
		{
			_holder.startJumpSpeed = _oriValue;
		}

		public override void Update()
		{
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		//Static

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();

			strB.Append("Jump ability is overrided to ");
			strB.Append(hexColorStringFront_Green);
			strB.Append(_value);
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = point of physical damage, int
	/// </summary>
	public sealed class Buff_PointPhyDamage : Buff
	{
		GameCharacter _holder;

		int _value;

		/// <summary>
		/// phyDamage as it was before Effect; UnEffect restores it.
		/// </summary>
		int _oriValue2;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.PhysicalDamage; }
		}

		public override object buffValue { set { _value = (int)value; } }

		//Public

		public override void Effect()
		{
			_oriValue2 = _holder.phyDamage;

			// int arithmetic. For example, 5 with 3 stacks adds 15 to phyDamage.
			_holder.phyDamage += _value * curCount;
		}

		public override void UnEffect()
		{
			_holder.phyDamage = _oriValue2;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		public static string GetDescribe(int _value)
		{
			var strB = new StringBuilder(5);

			strB.Append("Attack");
			if (_value >= 0)
			{
				strB.Append(" + ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append(" - ");
				strB.Append(hexColorStringFront_Red);
			}
			strB.Append(Mathf.Abs(_value));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = percent of physical damage, float
	/// </summary>
	public sealed class Buff_PercentPhyDamage : Buff
	{
		GameCharacter _holder;

		float _value;

		int _oriValue2;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.PhysicalDamage; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue2 = _holder.phyDamage;

			// The product is truncated back to int. For example, phyDamage 15 with 0.1 and 1 stack
			// gives 16.5, which is stored as 16.
			_holder.phyDamage = (int)(_holder.phyDamage * (1 + _value * curCount));
		}

		public override void UnEffect()
		{
			_holder.phyDamage = _oriValue2;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		/// <summary>
		/// The +1/-1 round trip only sets the sign test at zero. For example, 0.25 prints "Attack
		/// is increased by " and green "25.00 %".
		/// </summary>
		public static string GetDescribe(float _value)
		{
			_value += 1;

			var strB = new StringBuilder();

			strB.Append("Attack is");
			if (_value >= 1)
			{
				strB.Append(" increased by ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append(" reduced by ");
				strB.Append(hexColorStringFront_Red);
			}
			strB.Append(Mathf.Abs(_value - 1).ToString("P2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// _value = physical Damage
	/// </summary>
	public sealed class Buff_OverridePhyDamage : Buff
	{
		GameCharacter _holder;

		int _value;

		int _oriValue2;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.PhysicalDamage; }
		}

		public override object buffValue { set { _value = (int)value; } }

		//Public

		public override void Effect()
		{
			_oriValue2 = _holder.phyDamage;

			// Sets phyDamage to _value with no scaling by curCount.
			_holder.phyDamage = _value;
		}

		public override void UnEffect()
		{
			_holder.phyDamage = _oriValue2;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		public static string GetDescribe(int _value)
		{
			var strB = new StringBuilder();

			strB.Append("Attack strength is overrided to ");
			strB.Append(hexColorStringFront_Green);
			strB.Append(_value);
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = additional point of exp mult, float
	/// </summary>
	public sealed class Buff_PointExpMult : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Exp; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.expMut;

			// Additive change to expMut. For example, expMut 1 plus 0.25 with 2 stacks gives 1.5.
			_holder.expMut += _value * curCount;
		}

		public override void UnEffect()
		{
			_holder.expMut = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		/// <summary>
		/// The lowercase "p2" formats the same way as "P2". For example, 0.25 gives "Experiece + "
		/// followed by green "25.00 %".
		/// </summary>
		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();

			if (_value >= 0)
			{
				strB.Append("Experiece + ");
				strB.Append(hexColorStringFront_Green);
				strB.Append(Mathf.Abs(_value).ToString("p2"));
				strB.Append(hexColorStringRear);
			}
			else
			{
				strB.Append("Experiece - ");
				strB.Append(hexColorStringFront_Red);
				strB.Append(Mathf.Abs(_value).ToString("p2"));
				strB.Append(hexColorStringRear);
			}

			return strB.ToString();
		}
	}

	/// <summary>
	/// _value = override exp mult, float
	/// </summary>
	public sealed class Buff_OverrideExpMult : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Exp; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.expMut;

			_holder.expMut = _value;
		}

		public override void UnEffect()
		{
			_holder.expMut = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();

			strB.Append("Experiece is overrided to ");
			strB.Append(hexColorStringFront_Green);
			// Prints the magnitude as a percentage, so 1.5 shows as 150.00 %.
			strB.Append(Mathf.Abs(_value).ToString("p2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = point of critical
	/// </summary>
	public sealed class Buff_PointCritical : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Critical; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.critical;

			// Adds _value × curCount to critical as a plain float.
			_holder.critical += _value * curCount;
		}

		public override void UnEffect()
		{
			_holder.critical = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();

			strB.Append("Critical hit ");
			if (_value >= 0)
			{
				strB.Append(" + ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append(" - ");
				strB.Append(hexColorStringFront_Red);
			}
			strB.Append(Mathf.Abs(_value).ToString("p2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = percent of critical
	/// </summary>
	public sealed class Buff_PercentCritical : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Critical; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.critical;

			// Multiplies critical by 1 + _value × curCount. For example, critical 0.2 with 0.5 and
			// 1 stack gives 0.3.
			_holder.critical *= (1 + _value * curCount);
		}

		public override void UnEffect()
		{
			_holder.critical = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		public static string GetDescribe(float _value)
		{
			_value += 1;

			var strB = new StringBuilder();

			strB.Append("Critical hit is ");
			if (_value >= 1)
			{
				strB.Append("increased by ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append("reduced by ");
				strB.Append(hexColorStringFront_Red);
			}
			strB.Append(Mathf.Abs(_value - 1).ToString("p2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// _value = override point of critical
	/// </summary>
	public sealed class Buff_OverrideCritical : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Critical; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.critical;

			// Sets critical to _value and ignores curCount.
			_holder.critical = _value;
		}

		public override void UnEffect()
		{
			_holder.critical = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();

			strB.Append("Critical hit is overrided to ");
			strB.Append(hexColorStringFront_Green);
			strB.Append(Mathf.Abs(_value).ToString("p2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = gold benefit additional param, int
	/// </summary>
	public sealed class Buff_PointGold : Buff
	{
		Player _holder;

		int _value;

		int _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Gold; }
		}

		public override object buffValue { set { _value = (int)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.goldAdd;

			// int addition to goldAdd. For example, 2 with 3 stacks adds 6.
			_holder.goldAdd += _value * curCount;
		}

		public override void UnEffect()
		{
			_holder.goldAdd = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		/// <summary>
		/// The two branches use different wording. For example, -3 gives "Reduces user's obtained
		/// astrals for ", the red tag, "3" and the close tag.
		/// </summary>
		public static string GetDescribe(int _value)
		{
			var strB = new StringBuilder();

			if (_value >= 0)
			{
				strB.Append("Grants user an extra ");
				strB.Append(hexColorStringFront_Green);
				strB.Append(Mathf.Abs(_value));
				strB.Append(hexColorStringRear);
				strB.Append(" astrals for every astral obtained");
			}
			else
			{
				strB.Append("Reduces user's obtained astrals for ");
				strB.Append(hexColorStringFront_Red);
				strB.Append(Mathf.Abs(_value));
				strB.Append(hexColorStringRear);
			}

			return strB.ToString();
		}
	}

	/// <summary>
	/// _value = override gold benefit add, int
	/// </summary>
	public sealed class Buff_OverrideGold : Buff
	{
		Player _holder;

		int _value;

		int _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Gold; }
		}

		public override object buffValue { set { _value = (int)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.goldAdd;

			// Sets goldAdd to _value and ignores curCount.
			_holder.goldAdd = _value;
		}

		public override void UnEffect()
		{
			_holder.goldAdd = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		public static string GetDescribe(int _value)
		{
			var strB = new StringBuilder();

			strB.Append("战斗中每次获取的星光体数量变为 ");
			strB.Append(hexColorStringFront_Green);
			strB.Append(_value);
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = point of gold mult, float
	/// </summary>
	public sealed class Buff_PointGoldMult : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Benefit; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.goldMult;

			// Adds to goldMult. For example, goldMult 1 plus 0.1 with 2 stacks gives 1.2.
			_holder.goldMult += _value * curCount;
		}

		public override void UnEffect()
		{
			_holder.goldMult = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();

			strB.Append("Astral gain");
			if (_value >= 0)
			{
				strB.Append(" + ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append(" - ");
				strB.Append(hexColorStringFront_Red);
			}

			strB.Append(Mathf.Abs(_value).ToString("p2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = percent of gold mult, float
	/// </summary>
	public sealed class Buff_PercentGoldMult : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.Benefit; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.goldMult;

			// Multiplies goldMult by 1 + _value × curCount. For example, goldMult 1.2 with 0.5 and
			// 1 stack gives 1.8.
			_holder.goldMult *= (1 + _value * curCount);
		}

		public override void UnEffect()
		{
			_holder.goldMult = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return Buff_PointGoldMult.GetDescribe(_value);
		}

		public static string GetDescribe(float _value)
		{
			_value += 1;

			var strB = new StringBuilder();

			strB.Append("Astral gain is ");
			if (_value >= 1)
			{
				strB.Append("increased by ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append("reduced by ");
				strB.Append(hexColorStringFront_Red);
			}

			strB.Append(Mathf.Abs(_value - 1).ToString("p2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = phy defence point change
	/// </summary>
	public sealed class Buff_PointPhysicalDefence : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.PhyDefence; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.phyDefence;

			// Adds _value × curCount to phyDefence.
			_holder.phyDefence += _value * curCount;
		}

		public override void UnEffect()
		{
			_holder.phyDefence = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		/// <summary>
		/// The wording is inverted: a nonnegative defence change is described as less damage. For
		/// example, 0.1 gives "Damage  - " and green "10.00 %".
		/// </summary>
		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();

			strB.Append("Damage ");
			if (_value >= 0)
			{
				strB.Append(" - ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append(" + ");
				strB.Append(hexColorStringFront_Red);
			}

			strB.Append(Mathf.Abs(_value).ToString("p2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// Stackable
	/// 
	/// _value = percent of phy defence, float
	/// </summary>
	public sealed class Buff_PercentPhysicalDefence : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.PhyDefence; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.phyDefence;

			// Multiplies phyDefence by 1 + _value × curCount.
			_holder.phyDefence *= (1 + _value * curCount);
		}

		public override void UnEffect()
		{
			_holder.phyDefence = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		/// <summary>
		/// A nonnegative value reads as "reduced by" in green. For example, -0.2 gives "Damage is
		/// increased by " and red "20.00 %".
		/// </summary>
		public static string GetDescribe(float _value)
		{
			_value += 1;

			var strB = new StringBuilder();

			strB.Append("Damage is ");
			if (_value >= 1)
			{
				strB.Append("reduced by ");
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append("increased by ");
				strB.Append(hexColorStringFront_Red);
			}

			strB.Append(Mathf.Abs(_value - 1).ToString("p2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}

	/// <summary>
	/// _value = override phy defence, float
	/// </summary>
	public sealed class Buff_OverridePhysicalDefence : Buff
	{
		Player _holder;

		float _value;

		float _oriValue;

		//Property

		public override GameCharacter holder
		{
			get { return _holder; }
			set { _holder = (Player)value; }
		}

		public override BuffType buffType
		{
			get { return BuffType.PhyDefence; }
		}

		public override object buffValue { set { _value = (float)value; } }

		//Public

		public override void Effect()
		{
			_oriValue = _holder.phyDefence;

			// Sets phyDefence to _value and ignores curCount.
			_holder.phyDefence = _value;
		}

		public override void UnEffect()
		{
			_holder.phyDefence = _oriValue;
		}

		public override void Update()
		{
			return;
		}

		public override string GetDescribe()
		{
			return GetDescribe(_value);
		}

		public static string GetDescribe(float _value)
		{
			var strB = new StringBuilder();

			strB.Append("Damage is overrided to ");
			if (_value >= 0)
			{
				strB.Append(hexColorStringFront_Green);
			}
			else
			{
				strB.Append(hexColorStringFront_Red);
			}

			// Shows 1 − |_value|. For example, 0.3 prints as 70.00 %, and 1.2 prints as -20.00 %.
			strB.Append((1 - Mathf.Abs(_value)).ToString("p2"));
			strB.Append(hexColorStringRear);

			return strB.ToString();
		}
	}
}
