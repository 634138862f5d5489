/*
 * Loads enemy prefabs by ID into per-ID object pools and hands out instances. Loading runs as a
 * coroutine, sets up each prefab's Enemy and registers its spells, then raises
 * OnEnemyLoadingCompleted when all are done. Unloading reverses this for every loaded ID. One boss
 * ID is remembered so curBoss can reach the boss's pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Incoming.Script ;

namespace PelreVio {
	public sealed class EnemyContainer : MonoBehaviour {
		public static event Action OnEnemyLoadingCompleted;
		public static event Action OnEnemyUnloadingCompleted;

		public static EnemyContainer instance;

		private Dictionary<int, GameObjectPool<Enemy>> pools;

		/// <summary>
		/// 0 means no boss is loaded.
		/// </summary>
		private int bossId = 0;
		#region MonoBehaviour Callback
		void Awake() {
			instance = this;

			Enemy.doesBossExist = false;
			Enemy.isBossReadyToFight = false;
			Enemy.isBossDead = false;
		}

		void OnDestroy() {
			instance = null;
		}
		#endregion

		#region 从内存中载入/卸载敌人
        public void LoadEnemiesIntoMemory(int _enemyId, bool _shouldAsyncLoading = true) {
			StartCoroutine(_LoadEnemiesIntoMemory(new int[1] { _enemyId }, _shouldAsyncLoading));
		}

		public void LoadEnemiesIntoMemory(int[] _enemyId, bool _shouldAsyncLoading = true) {
			StartCoroutine(_LoadEnemiesIntoMemory(_enemyId, _shouldAsyncLoading));
		}

		/// <summary>
		/// Resource keys are "E_" plus the enemy ID, and the same key is used to unload.
		/// </summary>
		IEnumerator _LoadEnemiesIntoMemory(int[] _enemyId, bool _shouldAsyncLoading) {
			if (pools == null)
				pools = new Dictionary<int, GameObjectPool<Enemy>>();

			for (int i = 0; i < _enemyId.Length; i++) {
				var enemyInfo = PELVITIXContainer.instance.enemyList[_enemyId[i]];

				string key = "E_" + enemyInfo.id;

                if(_shouldAsyncLoading) {
					yield return StartCoroutine(ResourcesRegister.RegistAsync<GameObject>(key, "Enemies/" + enemyInfo.prefab));
				} else {
					ResourcesRegister.Regist<GameObject>(key, "Enemies/" + enemyInfo.prefab);
				}

                // The Enemy is looked up on the prefab itself, or on the companion's enemy field
                // when the prefab root carries a FriendlyAIForTukeBoss instead. Attributes are
                // then set on that prefab copy at level 1 plus levelPlus.
                var tempEnemy = (ResourcesRegister.GetOrigin(key) as GameObject).GetComponent<Enemy>();
                if(tempEnemy==null)
                {
                    var ai = (ResourcesRegister.GetOrigin(key) as GameObject).GetComponent<FriendlyAI>();
                    if (ai is FriendlyAIForTukeBoss)
                    {
                        tempEnemy = ((FriendlyAIForTukeBoss)(ai)).enemy;
                        Debug.Log("LOGLOGLOG : ENEMYCODE :"+ enemyInfo.id);
                    }
                }
                    tempEnemy.SetAttributes(1 + Enemy.levelPlus, _enemyId[i]);
				tempEnemy.Regist();

				if (enemyInfo.enemyType == EnemyType.Boss) {
					if (bossId != 0)
						Debug.Log("Wo kao? 怎么能同时出现两个Boss?");

					bossId = enemyInfo.id;
					Enemy.doesBossExist = true;
					Enemy.isBossReadyToFight = false;

					// Boss pools are built with 1 and other pools with 40. Dictionary.Add throws
					// if the same ID is loaded twice without an unload in between.
					pools.Add(enemyInfo.id, new GameObjectPool<Enemy>(ResourcesRegister.GetOrigin(key) as GameObject, 1));
				} else {
					pools.Add(enemyInfo.id, new GameObjectPool<Enemy>(ResourcesRegister.GetOrigin(key) as GameObject, 40));
				}

                if(_shouldAsyncLoading) {
					// The async path also waits half a second after each enemy before loading the
					// next.
					yield return new WaitForSeconds(0.5f);
				}
			}

            if(OnEnemyLoadingCompleted!=null) { OnEnemyLoadingCompleted(); }
        }

		public void UnloadEnemiesFormMemory() {
			if (pools == null)
				return;

			int count = pools.Count;
			int[] _enemyId = new int[count];
			// The keys are copied into an array before the loop, and the dictionary is cleared
			// only after it.
			pools.Keys.CopyTo(_enemyId, 0);

			for (int i = 0; i < _enemyId.Length; i++) {
				string key = "E_" + _enemyId[i];

				pools[_enemyId[i]].ClearAndDispose();
				var tempEnemy = (ResourcesRegister.GetOrigin(key) as GameObject).GetComponent<Enemy>();
				if (tempEnemy == null) {
					var ai = (ResourcesRegister.GetOrigin(key) as GameObject).GetComponent<FriendlyAI>();
					if (ai is FriendlyAIForTukeBoss)
						tempEnemy = ((FriendlyAIForTukeBoss)(ai)).enemy;
				}
				tempEnemy.UnRegist();
				ResourcesRegister.UnRegist("E_" + _enemyId[i]);

				if (_enemyId[i] == this.bossId)
					this.bossId = 0;
			}
			pools.Clear();

            if(OnEnemyUnloadingCompleted!=null) { OnEnemyUnloadingCompleted(); }
        }
		#endregion

		#region 获取敌人
		public Enemy GetEnemy(int _id) {
			// Returns null for IDs that were never loaded; pools exists only after a load has
			// started.
			if (pools.ContainsKey(_id)) {
				Enemy enemy;
				pools[_id].GetObject(out enemy);

				return enemy;
			}

			return null;
		}

		public Enemy curBoss {
			get {
				// Takes an object from the boss's pool on every read, and Enemy_TukeBumb reads it
				// once per activation.
				if (bossId != 0) {
					Enemy enemy;
					pools[bossId].GetObject(out enemy);

					return enemy;
				} else
					return null;
			}
		}
		#endregion
	}
}
