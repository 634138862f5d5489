/*
 * Box-shaped spell collision holding a target layer, a center offset and a size.
 * CreateConstantCollision builds its collision at the caster position plus that offset.
 */
using UnityEngine;

namespace SpellNodeDetail
{
	public class SpellCollisionInfo_Box : SpellCollisionInfo
	{
		public Vector3 centerPosition;

		public Vector3 size;

		//Constructor

		//Attention! centerPos is local position!!!

		public SpellCollisionInfo_Box(int _target, Vector3 _pos, Vector3 _size)
		{
			layer = _target;
			centerPosition = _pos;
			size = _size;
		}

		public override GameObject[] GetTargets(Vector3 _casterPos)
		{
			return base.GetTargets(_casterPos);
		}

		public override PelreVio.SpellConstantCollision CreateConstantCollision(Vector3 _casterPos,
			System.Action<GameObject> _delegate, Transform _parent)
		{
			// Plain vector addition with no rotation applied. For example, caster (1,0,0) plus
			// (0,1,2) gives (1,1,2).
			_casterPos += centerPosition;

			return PelreVio.SpellConstantCollision.Create(_casterPos, Vector3.forward, size,
				_delegate, layer, _parent);
		}
	}
}
