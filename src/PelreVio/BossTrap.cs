/*
 * Marks an existing boss as ready to fight when any collider enters this trigger.
 */
using UnityEngine;

namespace PelreVio
{
	public class BossTrap:MonoBehaviour
	{
		void OnTriggerEnter(Collider _collider)
		{
			if (Enemy.doesBossExist)
			{
				Enemy.isBossReadyToFight = true;
			}
		}
	}

}
