/*
 * Static structure enemy whose AI is one node with no conditions, actions or targets, and whose
 * resource registering and unregistering do nothing.
 */
using System;
using UnityEngine;
using PelreVio;
using Incoming.AIExtension;

namespace PelreVio.Enemies {
	public class EnemyStructure :  Enemy {
		protected override void InitAI() {
			curAINode = new BasicAINode();
			curAINode.conditions = new Predicate[0][];
			curAINode.actions = new Action[0];
			curAINode.targets = new BasicAINode[0];
		}

		public override void Regist() {; }
		public override void UnRegist() {; }
	}
}
