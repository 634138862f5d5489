/*
 * Describes one configured spell effect and carries it out. The factory methods pair a value
 * formula and an effect kind with a collision shape. CastThisNode schedules Do after the node's
 * delay through InvokeController, under a key made of the caster's hash code plus idstring. Do
 * shows the particle object, finds targets according to the collision type and passes each hit to
 * HandleValueType, which applies the effect. The same key stops a repeat cast while one is
 * pending, and lasting effects reuse it to schedule the shutdown of their constant collision.
 * GetDescribe fills a text template from the same value and cooldown formulas.
 */
using UnityEngine;
using System;
using SpellNodeDetail;
using Incoming.Script;

namespace PelreVio
{
	public class SpellNode {
		
		/// <summary>
		/// Instant is chosen by the constructor when lastingTime is zero and Constant otherwise;
		/// None is set only by the factory that takes no shape.
		/// </summary>
		public enum CollisionType
		{
			Instant,
			Constant,
			None
		}
		public enum Target
		{
			PlayerOnly,
			Alliance,
			Enemy,
			BossOnly,
			All,
			BossAndPlayer,
			EnemyButNotBoss,
			EnemyEvenWalls,
			None
		}
		/// <summary>
		/// Selects the branch of HandleValueType that applies the effect, and how GetDescribe fills
		/// its placeholders.
		/// </summary>
		public enum ValueType
		{
			None,
			Hp,
			Heal,
			Protection,
			Follow,
			Absorb,
			Resurrect,
			Kill,
			Summon,
			PushUpward,
			PushForward,
			Buff,
			Buffs,
			State,
			RandomBuff,
			DeleteBuffs,
			Star	// 吃到Spell Star
		}

		/// <summary>
		/// Suffix of every InvokeController key this node builds, so nodes with different ids on
		/// the same caster get separate pending calls.
		/// </summary>
		protected string idstring;
		/// <summary>
		/// Wait passed to InvokeController.Call before Do runs.
		/// </summary>
		protected float delay;
		/// <summary>
		/// Zero makes the node Instant; any other value makes it Constant and is the wait before
		/// the constant collision is shut down.
		/// </summary>
		protected float lastingTime;
		protected CollisionType type;
		protected ValueType valueType;
		/// <summary>
		/// Evaluated with the cast parameter to get the effect's amount; the constructor throws if
		/// it is null, so later code calls GetValue without a check.
		/// </summary>
		protected PELVITIXFormula value;
		/// <summary>
		/// Optional cooldown formula: GetDescribe appends it only when it is non-null, and the
		/// State effect reads it when its removal call fires.
		/// </summary>
		public PELVITIXFormula cd;
		protected SpellCollisionInfo collision;
		protected bool followCaster;

		/// <summary>
		/// Meaning depends on valueType: a buff index for Buff, an enemy id for Summon, and a spell
		/// index for Follow, PushUpward and Star, where 0 means no follow-up spell for the latter
		/// two.
		/// </summary>
		public int subSpellID;
		/// <summary>
		/// Boxed buff indices read by Buffs, State, RandomBuff, DeleteBuffs and GetDescribe; each
		/// element is unboxed with an (int) cast, so it must hold an int.
		/// </summary>
		public object[] otherProperties;

		/// <summary>
		/// Raised for each Summon effect with the enemy taken from EnemyContainer, before the hit
		/// particle is placed on it.
		/// </summary>
		static public event Action<Enemy> OnEnemyWasSummonedBySpell;

		private SpellNode () {
			type = CollisionType.Instant;
			value = null;
			collision = null;
		}
		/// <summary>
		/// Stores the settings and picks Instant or Constant from lastingTime. The factories then
		/// set collision in an object initializer, which runs after this body, so the no-shape
		/// factory's type = None replaces the choice made here.
		/// </summary>
		private SpellNode (string _idstring, float _delay, float _lastingTime, PELVITIXFormula _cd, ValueType _valueType, PELVITIXFormula _value, bool _followCaster) {
			idstring = _idstring;
			delay = _delay;
			lastingTime = _lastingTime;
			valueType = _valueType;
			value = _value;
			followCaster = _followCaster;
			cd = _cd;
			
			if (value == null) {
				throw new Exception("No value? Are you kidding me ?!");
			}
			if (lastingTime == 0) {
				type = CollisionType.Instant;
			} else {
				type = CollisionType.Constant;
			}
		}
		/// <summary>
		/// Builds a node with no collision shape. Its type is None whatever lastingTime is, so Do
		/// hands the caster straight to HandleValueType with a null target.
		/// </summary>
		public static SpellNode CreateSpellNode(string _idstring, ValueType _valueType, PELVITIXFormula _value, bool _followCaster, 
			float _delay = 0, float _lastingTime = 0, PELVITIXFormula _cd = null) 
		{
			return new SpellNode (_idstring, _delay, _lastingTime, _cd, _valueType, _value, _followCaster) { 
				collision = new SpellCollisionInfo_NoNeed(),
				type = CollisionType.None};
		}
		/// <summary>
		/// Line shape: _tar is the layer mask, _pos an offset added to the caster's position, _dir
		/// the ray direction and _len the ray length.
		/// </summary>
		public static SpellNode CreateSpellNode(string _idstring, ValueType _valueType, PELVITIXFormula _value, int _tar, 
			Vector3 _pos, Vector3 _dir, float _len, float _delay, float _lastingTime, bool _followCaster, PELVITIXFormula _cd) 
		{
			return new SpellNode(_idstring, _delay, _lastingTime, _cd, _valueType, _value, _followCaster) {
				collision = new SpellCollisionInfo_Line(_tar, _pos, _dir, _len)
			};
		}
		/// <summary>
		/// Sphere of radius _rad centred at the caster's position plus _pos, filtered by the layer
		/// mask _tar.
		/// </summary>
		public static SpellNode CreateSpellNode(string _idstring, ValueType _valueType, PELVITIXFormula _value, int _tar, 
			Vector3 _pos, float _rad, float _delay, float _lastingTime, bool _followCaster, PELVITIXFormula _cd) 
		{
			return new SpellNode(_idstring, _delay, _lastingTime, _cd, _valueType, _value, _followCaster) {
				collision = new SpellCollisionInfo_Sphere(_tar, _pos, _rad)
			};
		}
		/// <summary>
		/// Box shape built from the offset _pos and _size, with the layer mask _tar.
		/// </summary>
		public static SpellNode CreateSpellNode(string _idstring, ValueType _valueType, PELVITIXFormula _value, int _tar, 
			Vector3 _pos, Vector3 _size, float _delay, float _lastingTime, bool _followCaster, PELVITIXFormula _cd) 
		{
			return new SpellNode(_idstring, _delay, _lastingTime, _cd, _valueType, _value, _followCaster) {
				collision = new SpellCollisionInfo_Box(_tar, _pos, _size)
			};
		}
		/// <summary>
		/// Partial sphere given by offset, direction, radius and angle, with the layer mask _tar.
		/// </summary>
		public static SpellNode CreateSpellNode(string _idstring, ValueType _valueType, PELVITIXFormula _value, int _tar, 
			Vector3 _pos, Vector3 _dir, float _rad, float _ang, float _delay, float _lastingTime, bool _followCaster, PELVITIXFormula _cd) 
		{
			return new SpellNode(_idstring, _delay, _lastingTime, _cd, _valueType, _value, _followCaster) {
				collision = new SpellCollisionInfo_PartSphere(_tar, _pos, _dir, _rad, _ang)
			};
		}
		/// <summary>
		/// Replaces &amp;n with a line break, then fills the placeholders &amp;0, &amp;1 and so on
		/// from value evaluated at _spellParam. For Buff, &amp;0 takes the description of buff
		/// subSpellID; for State and Buffs, &amp;i takes the description of the buff at
		/// otherProperties[i]; otherwise &amp;0 takes the number itself. Example: Hp with a formula
		/// result of 30 turns "Deals &amp;0" into "Deals 30". A non-null cd appends a coloured
		/// cooldown line ending in "s".
		/// </summary>
		public string GetDescribe(string _templateDescribe, int _spellParam) {
			_templateDescribe = _templateDescribe.Replace("&n", "\r\n");

			int val = value.GetValue(_spellParam);
			switch (valueType) {
			case ValueType.Buff:
				_templateDescribe = _templateDescribe.Replace("&" + 0, PELVITIXContainer.instance.buffList[subSpellID].GetDescribe(val));
				break;
			case ValueType.State:
			case ValueType.Buffs:
				for (int i = 0; i < otherProperties.Length; i++) {
					_templateDescribe = _templateDescribe.Replace("&" + i, PELVITIXContainer.instance.buffList[(int)otherProperties[i]].GetDescribe(val));
				}
				break;
			default:
				_templateDescribe = _templateDescribe.Replace("&" + 0, val.ToString());
				break;
			}
			
			if (cd != null) {
				_templateDescribe += "\r\nCD <color=#618ef9ff>" + cd.GetValue(_spellParam).ToString() + "s" + "</color>";
			}
			return _templateDescribe;
		}

		public ValueType spellValueType {
			get { return valueType; }
		}
		
		/// <summary>
		/// 如果本次开局SpellNode没有产出弹幕粒子特效，那么即使相应参数表格有配置也不再生成特效。
		/// </summary>
		public void CastThisNode(GameCharacter _caster, int _param, object _enhance, GameObject _particleObj, GameObject _hitParticleObj) 
		{
			// The key is the caster object's hash code followed by idstring, so hash 1234 and
			// idstring "fire1" give "1234fire1". While a call under this key is pending, a repeat
			// cast does nothing.
			string key = _caster.cachedObject.GetHashCode().ToString() + idstring;
			if ( ! InvokeController.IsCalling(key)) {
				InvokeController.Call(
					key,
					delay,
					() => {
						Do(_caster, _param, _enhance, _particleObj, _hitParticleObj);
					},
					false
				);
			} else {
				// do nothing.
			}
		}
		public void CastThisNode(GameObject _caster, int _param, object _enhance, GameObject _particleObj, GameObject _hitParticleObj) 
		{
			string key = _caster.GetHashCode().ToString() + idstring;
			if ( ! InvokeController.IsCalling(key)) {
				InvokeController.Call(
					key,
					delay,
					() => {
						Do(_caster, _param, _enhance, _particleObj, _hitParticleObj);
					},
					false
					);
			} else {
				// do nothing.
			}
		}
		/// <summary>
		/// 如果本次开局SpellNode没有产出弹幕粒子特效，那么即使相应参数表格有配置也不再生成特效。
		/// </summary>
		public void CastThisNode(GameCharacter _caster, GameCharacter _target, int _param, object _enhance, GameObject _particleObj, GameObject _hitParticleObj) 
		{
			// Targeted cast: it is scheduled like the untargeted one, but Do skips the collision
			// shape and hits _target directly.
			string key = _caster.cachedObject.GetHashCode().ToString() + idstring;
			if ( ! InvokeController.IsCalling(key)) {
				InvokeController.Call(
					key,
					delay,
					() => {
						Do(_caster, _target, _param, _enhance, _particleObj, _hitParticleObj);
					},
					false
				);
			} else {
				// do nothing.
			}
		}
		/// <summary>
		/// Same as the targeted overload above, but keyed on the GameObject's own hash code.
		/// </summary>
		public void CastThisNode(GameObject _caster, GameCharacter _target, int _param, object _enhance, GameObject _particleObj, GameObject _hitParticleObj) 
		{
			string key = _caster.GetHashCode().ToString() + idstring;
			if ( ! InvokeController.IsCalling(key)) {
				InvokeController.Call(
					key,
					delay,
					() => {
						Do(_caster, _target, _param, _enhance, _particleObj, _hitParticleObj);
					},
					false
					);
			} else {
				// do nothing.
			}
		}

		/// <summary>
		/// Runs once the delay has passed and branches on type; the caster's GameCharacter
		/// component is fetched for each HandleValueType call.
		/// </summary>
		protected void Do(GameObject _caster, int _param, object _enhance, GameObject _particleObj, GameObject _hitParticleObj) {
			switch (type)
			{
			case CollisionType.Instant:
				if (_particleObj != null)
				{
					// With followCaster set, the effect is parented to the caster with its
					// rotation reset, so it moves and turns with the caster; it is activated
					// either way.
					if (followCaster) {
						Transform t = _particleObj.transform;
						t.parent = _caster.transform;
						t.localRotation = Quaternion.identity;
					}
					_particleObj.SetActive(true);
				}
				// Collision类型：Instant
				GameObject[] targets = collision.GetTargets(_caster.transform.position);
				// The shape is queried at the caster's position; a null array means no hits and
				// ends the node here.
				if (targets == null)
					return;
				foreach (GameObject target in targets) {
					GameCharacter gameChar = target.GetComponent<GameCharacter>();
					// Objects on the mask that have no GameCharacter are logged and skipped
					// instead of being passed on.
					if (gameChar == null) {
						// 碰撞体触发逻辑误入
						Debug.LogWarning(target.name + "不属于目标层，不要乱弄！");
						continue;
					}
					HandleValueType(_caster.GetComponent<GameCharacter>(), gameChar, _particleObj, _hitParticleObj, _param, _enhance);
				}
				break;
			case CollisionType.Constant:
				// The cast key is reused for the shutdown timer after RemoveCall. While that timer
				// is pending, IsCalling in CastThisNode is true, so new casts by this caster are
				// ignored until lastingTime elapses.
				string key = _caster.GetHashCode().ToString() + idstring;
				InvokeController.RemoveCall(key, true);
				if (_particleObj != null)
				{
					if (followCaster) {
						Transform t = _particleObj.transform;
						t.parent = _caster.transform;
						t.localRotation = Quaternion.identity;
					}
					_particleObj.SetActive(true);
				}
				// Collision类型：Constant
				SpellConstantCollision scc = collision.CreateConstantCollision(_caster.transform.position, obj=>{
					GameCharacter gameChar = obj.GetComponent<GameCharacter>();
					HandleValueType(_caster.GetComponent<GameCharacter>(), gameChar, _particleObj, _hitParticleObj, _param, _enhance);
				}, followCaster ? _caster.transform : null);
				// The constant collision calls the lambda for each object it reports and is
				// parented to the caster only when followCaster is set; after lastingTime the
				// timer shuts it down.
				InvokeController.Call(key, lastingTime, ()=>{
					scc.ShutDown();
				}, false);
				break;
			// No shape is queried: the effect gets a null target and works from the caster alone.
			case CollisionType.None:
				if (_particleObj != null)
				{
					if (followCaster) {
						Transform t = _particleObj.transform;
						t.parent = _caster.transform;
						t.localRotation = Quaternion.identity;
					}
					_particleObj.SetActive(true);
				}
				// Collision类型：None
				HandleValueType(_caster.GetComponent<GameCharacter>(), null, _particleObj, _hitParticleObj, _param, _enhance);
				break;
			default:
				break;
			}
		}
		/// <summary>
		/// Targeted path: the particle is handled as in the other overloads, and the given target
		/// goes straight to HandleValueType.
		/// </summary>
		protected void Do(GameObject _caster, GameCharacter _target, int _param, object _enhance, GameObject _particleObj, GameObject _hitParticleObj) {
			// 不走Collision，直接命中目标 
			if (_particleObj != null) {
				if (followCaster) {
					Transform t = _particleObj.transform;
					t.parent = _caster.transform;
					t.localRotation = Quaternion.identity;
				}
				_particleObj.SetActive(true);
			}
			HandleValueType(_caster.GetComponent<GameCharacter>(), _target, _particleObj, _hitParticleObj, _param, _enhance);
		}

		/// <summary>
		/// Same as the GameObject overload, but it uses cachedTransform and cachedObject, so its
		/// keys match those built by the GameCharacter CastThisNode overloads.
		/// </summary>
		protected void Do(GameCharacter _caster, int _param, object _enhance, GameObject _particleObj, GameObject _hitParticleObj) {
			switch (type) {
			case CollisionType.Instant:
				if (_particleObj != null) {
					if (followCaster) {
						Transform t = _particleObj.transform;
						t.parent = _caster.cachedTransform;
						t.localRotation = Quaternion.identity;
					}
					_particleObj.SetActive(true);
				}
				// Collision类型：Instant
				GameObject[] targets = collision.GetTargets(_caster.cachedTransform.position);
				if (targets == null)
					return;
				foreach (GameObject target in targets) {
					GameCharacter gameChar = target.GetComponent<GameCharacter>();
					if (gameChar == null) {
						// 碰撞体触发逻辑误入
						Debug.LogWarning(target.name + "不属于目标层，不要乱弄！");
						continue;
					}
					HandleValueType(_caster, gameChar, _particleObj, _hitParticleObj, _param, _enhance);
				}
				break;
			case CollisionType.Constant:
				string key = _caster.cachedObject.GetHashCode().ToString() + idstring;
				InvokeController.RemoveCall(key, true);
				if (_particleObj != null) {
					if (followCaster) {
						Transform t = _particleObj.transform;
						t.parent = _caster.cachedTransform;
						t.localRotation = Quaternion.identity;
					}
					_particleObj.SetActive(true);
				}
				// Collision类型：Constant
				SpellConstantCollision scc = collision.CreateConstantCollision(_caster.cachedTransform.position, obj=>{
					GameCharacter gameChar = obj.GetComponent<GameCharacter>();
					HandleValueType(_caster, gameChar, _particleObj, _hitParticleObj, _param, _enhance);
				}, followCaster ? _caster.cachedTransform : null);
				InvokeController.Call(key, lastingTime, ()=>{
					scc.ShutDown();
				}, false);
				break;
			case CollisionType.None:
				if (_particleObj != null) {
					if (followCaster) {
						Transform t = _particleObj.transform;
						t.parent = _caster.cachedTransform;
						t.localRotation = Quaternion.identity;
					}
					_particleObj.SetActive(true);
				}
				// Collision类型：None
				HandleValueType(_caster, null, _particleObj, _hitParticleObj, _param, _enhance);
				break;
			default:
				break;
			}
		}

		protected void Do(GameCharacter _caster, GameCharacter _target, int _param, object _enhance, GameObject _particleObj, GameObject _hitParticleObj) {
			// 不走Collision，直接命中目标 
			if (_particleObj != null) {
				if (followCaster) {
					Transform t = _particleObj.transform;
					t.parent = _caster.cachedTransform;
					t.localRotation = Quaternion.identity;
				}
				_particleObj.SetActive(true);
			}
			HandleValueType(_caster, _target, _particleObj, _hitParticleObj, _param, _enhance);
		}

		/// <summary>
		/// Applies the effect to one target. Most branches first move the hit particle to the
		/// target's centre, parent it there and activate it. Branches that read _target without a
		/// null check need a non-null target, and the Player casts need a Player.
		/// </summary>
		protected void HandleValueType(GameCharacter _caster, GameCharacter _target, 
			GameObject _particleObj, GameObject _hitParticleObj, int _param, object _enhance) 
		{
			switch (valueType)
			{
			case ValueType.None:
				break;
			case ValueType.Hp:
				if (_target != null) {
					if (_hitParticleObj != null) {
						Transform t = _hitParticleObj.transform;
						t.position = _target.GetCurrentCenterPosition();
						t.parent = _target.cachedTransform;
						t.localRotation = Quaternion.identity;
						_hitParticleObj.SetActive(true);
					}
					// _param is passed by ref and read again after this call, so the damage
					// formula uses whatever value StripeCriticleByte leaves in it.
					bool isCrit = GameCharacter.StripeCriticleByte(ref _param);
					// When present, _enhance is unboxed as an int and added to the damage: a
					// formula result of 50 with an enhance of 10 deals 60.
					if (_enhance == null) {
						
						_target.GetInjured(value.GetValue(_param), _caster, isCrit);
					} else {
						_target.GetInjured(value.GetValue(_param) + (int)_enhance, _caster, isCrit);
					}
				}
				break;
			case ValueType.Heal:
				if (_target != null) {
					if (_hitParticleObj != null) {
						Transform t = _hitParticleObj.transform;
						t.position = _target.GetCurrentCenterPosition();
						t.parent = _target.cachedTransform;
						t.localRotation = Quaternion.identity;
						_hitParticleObj.SetActive(true);
					}
					_target.Heal(value.GetValue(_param));
				}
				break;
			case ValueType.Protection:
				if (_hitParticleObj != null) {
					Transform t = _hitParticleObj.transform;
					t.position = _target.GetCurrentCenterPosition();
					t.parent = _target.cachedTransform;
					t.localRotation = Quaternion.identity;
					_hitParticleObj.SetActive(true);
				}
				int additionalMark = value.GetValue(_param);
				// Uses the negated hash code, so the key differs from the positive-hash cast key:
				// hash 1234 with idstring "shield" gives "-1234shield".
				string key = -_target.cachedObject.GetHashCode() + idstring;
				// A protection from this node already running on the target only has its timer
				// reset to the new duration. Otherwise a SpellExtraCode_Protection component is
				// added, and it is destroyed when the timer fires.
				if (InvokeController.IsCalling(key)) {
					InvokeController.ResetTime(key, additionalMark, true);
				} else {
					SpellExtraCode_Protection ex = _target.cachedObject.AddComponent<SpellExtraCode_Protection>();
					InvokeController.Call(key, additionalMark, ()=>{
						// The component may already be gone when the timer fires, so it is checked
						// before Destroy.
						if (ex != null)
							UnityEngine.Object.Destroy(ex);
					},false);
				}
				break;
			case ValueType.Follow:
				// The hit particle starts at the caster's centre and SpellExtraCode_Follow, reused
				// if present, moves it using the formula value as ratio. Its callback casts spell
				// subSpellID from the particle at the final target with the enhanced value.
				float ratio = value.GetValue(_param);
				Transform trans = _hitParticleObj.transform;
				trans.position = _caster.GetCurrentCenterPosition();
				_hitParticleObj.SetActive(true);
				SpellExtraCode_Follow follow = _hitParticleObj.GetComponent<SpellExtraCode_Follow>();
				if (follow == null)
					follow = _hitParticleObj.AddComponent<SpellExtraCode_Follow>();
				follow.Set(_caster, _target, ratio, (finalTarget, enhancedValue) => {
					// 执行另外一个SpellNode效果
					PELVITIXContainer.CastSpell(subSpellID, _hitParticleObj, finalTarget, _param, enhancedValue);
				});
				break;
			case ValueType.Summon:
				// The enemy is taken from EnemyContainer by subSpellID; neither caster nor target
				// is used.
				Enemy e = EnemyContainer.instance.GetEnemy(subSpellID);
				if (OnEnemyWasSummonedBySpell != null)
					OnEnemyWasSummonedBySpell(e);
				if (_hitParticleObj != null) {
					Transform t = _hitParticleObj.transform;
					t.position = e.GetCurrentCenterPosition();
					t.parent = e.cachedTransform;
					t.localRotation = Quaternion.identity;
					_hitParticleObj.SetActive(true);
				}
				break;
			case ValueType.PushUpward:
				int upValue = value.GetValue(_param);
				Player player = _target as Player;
				player.PushToJump(upValue);
				if (_hitParticleObj != null) {
					Transform t = _hitParticleObj.transform;
					t.position = player.GetCurrentCenterPosition();
					t.parent = player.cachedTransform;
					t.localRotation = Quaternion.identity;
					_hitParticleObj.SetActive(true);
				}
				// A follow-up spell is cast at _target when its node type is None; otherwise it is
				// cast as an area effect from the caster.
				if (subSpellID != 0) { // 针对自身添加另外的SpellNode
					if (PELVITIXContainer.instance.spellList[subSpellID].spellNode.type == CollisionType.None)
						PELVITIXContainer.CastSpell(subSpellID, _caster, _target, _param, null);
					else {
						// 先不再产生粒子效果
						PELVITIXContainer.CastSpell(subSpellID, _caster, _param, null);
					}
				}
				break;
			case ValueType.PushForward:
				int forwardValue = value.GetValue(_param);
				UnityEngine.Debug.Log(_param);
				if (_hitParticleObj != null) {
					Transform t = _hitParticleObj.transform;
					t.position = _target.GetCurrentCenterPosition();
					t.parent = _target.cachedTransform;
					t.localRotation = Quaternion.identity;
					_hitParticleObj.SetActive(true);
				}
				// 暂时 Player专用
				SpellExtraCode_PushFoward pff = _target.cachedObject.AddComponent<SpellExtraCode_PushFoward>();
				// A new push component is added for each hit, with its speed taken from the
				// formula value.
				pff.overrideSpeed = forwardValue;
				break;
			case ValueType.Buff:
				// 假定Player才可被Buff
				int buffWorth = value.GetValue(_param);
				// Buff, Buffs and State cast the target to Player, so they need a Player target.
				Player player2 = _target as Player;
				if (_hitParticleObj != null) {
					Transform t = _hitParticleObj.transform;
					t.position = _target.GetCurrentCenterPosition();
					t.parent = _target.cachedTransform;
					t.localRotation = Quaternion.identity;
					_hitParticleObj.SetActive(true);
				}
				// subSpellID selects the buff and buffWorth, from the formula, sets its strength.
				player2.AddBuff(subSpellID, buffWorth);
				break;
			case ValueType.Buffs:
				int baseValue = value.GetValue(_param);
				Player player3 = _target as Player;
				if (_hitParticleObj != null) {
					Transform t = _hitParticleObj.transform;
					t.position = _target.GetCurrentCenterPosition();
					t.parent = _target.cachedTransform;
					t.localRotation = Quaternion.identity;
					_hitParticleObj.SetActive(true);
				}
				// Every listed buff gets the same base value.
				for (int i = 0; i < otherProperties.Length; i++) {
					player3.AddBuff((int)otherProperties[i], baseValue);
				}
				break;
			case ValueType.State:
				int stateParamValue = value.GetValue(_param);
				Player stateReceiver = _target as Player;
				if (_hitParticleObj != null) {
					Transform t = _hitParticleObj.transform;
					t.position = _target.GetCurrentCenterPosition();
					t.parent = _target.cachedTransform;
					t.localRotation = Quaternion.identity;
					_hitParticleObj.SetActive(true);
				}
				for (int i = 0; i < otherProperties.Length; i++) {
					stateReceiver.AddBuff((int)otherProperties[i], stateParamValue);
				}
				// Keyed on the GameCharacter's own hash code, unlike the cast keys. The buffs
				// persist while this call is pending, and its wait of float.PositiveInfinity gives
				// it no finite timeout.
				string callkey = _caster.GetHashCode().ToString() + idstring;
				InvokeController.Call(
					callkey,
					float.PositiveInfinity,
					() => {
						// When the call fires, the UI is told to redraw spell button 0 as
						// inactive, with the cooldown from cd at stateParamValue, so State nodes
						// need cd set.
						MessageExchanger.SendToUI("redraw_spellbutton=0_cd:" 
						                          + cd.GetValue((float)stateParamValue).ToString()
						                          + ";active:false");
						for (int i = 0; i < otherProperties.Length; i++) {
							stateReceiver.RemoveBuff((int)otherProperties[i]);
						}
					},
                    false
				);
				break;
			case ValueType.RandomBuff:
				int randomBuffParam = value.GetValue(_param);
				// Integer Random.Range excludes its maximum, so the roll is 0 to Length-1 and is
				// then replaced by the buff id stored there: {4, 7, 9} with a roll of 2 gives buff
				// 9.
				int selectedBuffIndex = UnityEngine.Random.Range(0, otherProperties.Length);
				selectedBuffIndex = (int)otherProperties[selectedBuffIndex];
				// Targets that are not a BuffableGameCharacter, including null, are left
				// unchanged.
				if (_target is BuffableGameCharacter) {
					BuffableGameCharacter buffableChar = _target as BuffableGameCharacter;
					if (_hitParticleObj != null) {
						Transform t = _hitParticleObj.transform;
						t.position = _target.GetCurrentCenterPosition();
						t.parent = _target.cachedTransform;
						t.localRotation = Quaternion.identity;
						_hitParticleObj.SetActive(true);
					}
					buffableChar.AddBuff(selectedBuffIndex, randomBuffParam);
				}
				break;
			case ValueType.DeleteBuffs:
				// Removes every listed buff from a buffable target; other targets are left alone.
				if (_target is BuffableGameCharacter) {
					BuffableGameCharacter buffableChar = _target as BuffableGameCharacter;
					if (_hitParticleObj != null) {
						Transform t = _hitParticleObj.transform;
						t.position = _target.GetCurrentCenterPosition();
						t.parent = _target.cachedTransform;
						t.localRotation = Quaternion.identity;
						_hitParticleObj.SetActive(true);
					}
					for (int i = 0; i < otherProperties.Length; i++) {
						buffableChar.RemoveBuff((int)otherProperties[i]);
					}
				}
				break;
			case ValueType.Star:
				// Only the player instance collects the star; after CollectStar, a non-zero
				// subSpellID casts that spell from the player.
				if (_target != null && _target == Player.instance) {
					if (_hitParticleObj != null) {
						Transform t = _hitParticleObj.transform;
						t.position = _target.GetCurrentCenterPosition();
						t.parent = _target.cachedTransform;
						t.localRotation = Quaternion.identity;
						_hitParticleObj.SetActive(true);
					}
					// 玩家吃到Spell Star
					Player.instance.CollectStar();
					if (subSpellID != 0) {
						PELVITIXContainer.CastSpell(subSpellID, Player.instance, _param, null);
					}
				}
				break;

			case ValueType.Kill:
				_target.Kill();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Splits a '|'-separated list and maps the names through SpellCollisionInfo.GetLayer:
		/// "Enemy|Boss" gives 0x200 | 0x800 = 0xA00.
		/// </summary>
		public static int GetLayerMask(string _layer) {
			string[] tars = _layer.Split('|');
			return SpellCollisionInfo.GetLayer(tars);
		}

		/// <summary>
		/// Sets bit LayerMask.NameToLayer(name) for each Unity layer name. A call with a single
		/// string resolves to the '|'-splitting overload above, because C# prefers the non-params
		/// form.
		/// </summary>
		public static int GetLayerMask(params string[] layerNames) {
			int mask = 0;
			for (int i = 0; i < layerNames.Length; i++) {
				mask |= 1 << LayerMask.NameToLayer(layerNames[i]);
			}
			return mask;
		}
	}
}
