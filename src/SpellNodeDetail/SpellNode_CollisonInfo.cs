/*
 * Turns target names into layer masks and defines the shapes a spell node uses to find targets. A
 * shape finds targets either once at the caster's position through GetTargets, or as a lasting
 * SpellConstantCollision through CreateConstantCollision. The Line and Sphere shapes add their
 * stored offset to the caster's position and filter by the layer mask given at construction. The
 * base methods return null, which callers treat as no hits.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using PelreVio;

namespace SpellNodeDetail
{
	public abstract class SpellCollisionInfo {

		/// <summary>
		/// Each constant has one bit set, so names can be OR-ed together into a single mask for the
		/// physics queries.
		/// </summary>
		const int layerindex_enemy  = 0x200;
		const int layerindex_player = 0x400;
		const int layerindex_boss   = 0x800;
		const int layerindex_friend = 0x1000;
		const int layerindex_spell  = 0x2000;
		const int layerindex_items = 0x4000;
		const int layerindex_walls = 0x8000;

		protected int layer;

		protected SpellCollisionInfo() {

		}

		public virtual GameObject[] GetTargets(Vector3 _casterPos) {
			return null;
		}
		public virtual SpellConstantCollision CreateConstantCollision(Vector3 _casterPos, Action<GameObject> _delegate, Transform _parent) {
			return null;
		}

		/// <summary>
		/// "All" and "None" return at once and discard any names before them; other known names add
		/// their bit, and unknown names add nothing. Example: {"Player", "Wall"} gives 0x400 |
		/// 0x8000 = 0x8400, and {"Enemy", "None"} gives 0.
		/// </summary>
		public static int GetLayer(params string[] _layers) {
			int target = 0;
			for (int i = 0; i < _layers.Length; i++) {
				switch (_layers[i]) {
				case "All":
					target =  layerindex_player | layerindex_enemy | layerindex_boss | 
						layerindex_friend | layerindex_spell | layerindex_walls | layerindex_items;
					return target;
				case "None":
					target =  0;
					return target;
				case "Enemy":
					target |= layerindex_enemy;
					break;
				case "Player":
					target |= layerindex_player;
					break;
				case "Boss":
					target |= layerindex_boss;
					break;
				case "Friend":
					target |= layerindex_friend;
					break;
				case "Spell":
					target |= layerindex_spell;
					break;
				case "Item":
					target |= layerindex_items;
					break;
				case "Wall":
					target |= layerindex_walls;
					break;
				default:
					break;
				}
			}
			return target;
		}
		
		private static Dictionary<string, int> layerDict;
	}

	/// <summary>
	/// Shape for nodes without collision; both queries return null.
	/// </summary>
	public class SpellCollisionInfo_NoNeed : SpellCollisionInfo {
		public SpellCollisionInfo_NoNeed() {}

		public override GameObject[] GetTargets(Vector3 _casterPos) {
			return null;
		}
		public override SpellConstantCollision CreateConstantCollision(Vector3 _casterPos, Action<GameObject> _delegate, Transform _parent) {
			return null;
		}
	}


	public class SpellCollisionInfo_Line : SpellCollisionInfo {
		public Vector3 centerPosition;
		public Vector3 direction;
		public float length;
		public SpellCollisionInfo_Line(int _layer, Vector3 _pos, Vector3 _dir, float _len) {
			layer = _layer;
			centerPosition = _pos;
			direction = _dir;
			length = _len;
		}

		/// <summary>
		/// Physics.Raycast reports only the first hit along the ray, so a line hits at most one
		/// object; with no hit it returns null.
		/// </summary>
		public override GameObject[] GetTargets(Vector3 _casterPos) {
			_casterPos += centerPosition;
			RaycastHit hit;
			if (Physics.Raycast(_casterPos, direction, out hit, length, layer)) {
				return new GameObject[]{hit.collider.gameObject};
			}
			return null;
		}
		/// <summary>
		/// The lasting line starts from the same offset point as the one-time query.
		/// </summary>
		public override SpellConstantCollision CreateConstantCollision(Vector3 _casterPos, Action<GameObject> _delegate, Transform _parent) {
			_casterPos += centerPosition;
			return SpellConstantCollision.Create(_casterPos, direction, length, _delegate, layer, _parent);
		}
	}


	public class SpellCollisionInfo_Sphere : SpellCollisionInfo {
		public Vector3 centerPosition;
		public float radius;
		public SpellCollisionInfo_Sphere(int _target, Vector3 _pos, float _rad) {
			layer = _target;
			centerPosition = _pos;
			radius = _rad;
		}
		public override GameObject[] GetTargets(Vector3 _casterPos) {
			_casterPos += centerPosition;
			// Every collider within the radius is returned; when nothing overlaps, OverlapSphere
			// gives an empty array, so the result is an empty array rather than null.
			Collider[] inClq = Physics.OverlapSphere(_casterPos, radius, layer);
			if (inClq != null) {
				GameObject[] outQue = new GameObject[inClq.Length];
				for (int i = 0; i < outQue.Length; i++) {
					outQue[i] = inClq[i].gameObject;
				}
				return outQue;
			}
			return null;
		}
		public override SpellConstantCollision CreateConstantCollision(Vector3 _casterPos, Action<GameObject> _delegate, Transform _parent) {
			_casterPos += centerPosition;
			return SpellConstantCollision.Create(_casterPos, radius, _delegate, layer, _parent);
		}
	}


	public class SpellCollisionInfo_PartSphere : SpellCollisionInfo {
		public Vector3 centerPosition;
		public Vector3 direction;
		public float radius;
		public float angle;
		public SpellCollisionInfo_PartSphere(int _target, Vector3 _pos, Vector3 _dir, float _rad, float _ang) {
			layer = _target;
			centerPosition = _pos;
			direction = _dir;
			radius = _rad;
			angle = _ang;
		}
		public override GameObject[] GetTargets(Vector3 _casterPos) {
			return base.GetTargets(_casterPos);
		}
		public override SpellConstantCollision CreateConstantCollision(Vector3 _casterPos, Action<GameObject> _delegate, Transform _parent) {
			return base.CreateConstantCollision(_casterPos, _delegate, _parent);
		}
	}
}
