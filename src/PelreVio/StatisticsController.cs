/*
 * Counts per-run statistics from static game events and turns them into a score and rewards when
 * the game ends. Enemy kills and collected items update counters as they happen; OnGameEnd
 * recalculates the score, zeroes stars on death and adds the crystal and gold rewards to the
 * collected totals. The reward properties read the current score, so they change whenever the
 * score does.
 */
using UnityEngine;
using System;

namespace PelreVio
{
    public class StatisticsController : MonoBehaviour
    {
        public static StatisticsController instance;
        [NonSerialized]
        public int score;
        [NonSerialized]
        public int goldCollected;
        public int goldRewarded
        {
            get
            {
                // Integer division, with no reward on death or without a player: score 1050 with
                // reward_Astral 100 gives 10.
                if (Player.instance != null && Player.instance.curHp > 0)
                {
                    return score / PELVITIXContainer.instance.reward_Astral;
                }
                else
                {
                    return 0;
                }
            }
        }
        [NonSerialized]
        public int goldGenerated;
        [NonSerialized]
        public int crystalCollected;

        public int crystalRewarded
        {
            get
            {
                if (Player.instance != null && Player.instance.curHp > 0)
                {
                    return score / PELVITIXContainer.instance.reward_Crystal;
                }
                else
                {
                    return 0;
                }
            }
        }
        [NonSerialized]
        public int enemyKilled;
        [NonSerialized]
        public int enemyGenerated;
        [NonSerialized]
        public int unclearTargetDistance;
        [NonSerialized]
        public int starCount;

        void Awake()
        {
            instance = this;
        }

        void OnEnable()
        {
            // The static events hold this instance until OnDisable unsubscribes. Subscribing
            // happens in OnEnable, so re-enabling subscribes again.
            Enemy.onEnemyKilled += OnEnemyKilled;
            CollectiveItem.OnItemCollected += OnItemCollected;
            PELVITIXContainer.OnGameEnd += OnGameEnd;
        }

        void OnGameEnd()
        {
            // The score must be recalculated first because both reward properties divide it.
            ReculateScore();
            if (Player.instance.curHp <= 0)
            {
                starCount = 0;
            }
            //record
            crystalCollected += crystalRewarded;
            goldCollected += goldRewarded;
        }
        void OnItemCollected(CollectiveItem obj)
        {
            // Items with id 1 are not counted as gold; every other id adds 1 and redraws the score
            // UI.
            if (obj.id != 1)
            {
                goldCollected += 1;
                MessageExchanger.SendToUI("redraw_score="+goldCollected); 
            }
        }
        void OnEnemyKilled(Enemy obj)
        {
            enemyKilled++;
        }

        void OnDisable()
        {
            Enemy.onEnemyKilled -= OnEnemyKilled;
            CollectiveItem.OnItemCollected -= OnItemCollected;
            PELVITIXContainer.OnGameEnd -= OnGameEnd; 
        }

        void OnDestroy()
        {
            instance = null;
        }
        void ReculateScore()
        {
            //作为分数的计算参数。敌人击杀个数/敌人总数；金币收集数/金币总数；剩余距离比例
            float tempF = (float)enemyKilled / (float)enemyGenerated;
            // 0/0 (no enemies generated) yields NaN and counts as full marks; any other ratio is
            // clamped to 0..1, so a positive count over zero, which is infinity, becomes 1.
            if (float.IsNaN(tempF))
            {
                tempF = 1;
            }
            else
            {
                tempF = Mathf.Clamp01(tempF);

            }
            float tempFought = tempF;
            tempF = (float)goldCollected / (float)goldGenerated;
            if (float.IsNaN(tempF))
            {
                tempF = 1;
            }
            else
            {
                tempF = Mathf.Clamp01(tempF);
            }
            float tempGain = tempF;
            // The distance ratio follows the same NaN-to-1 and clamp rule.
            tempF = Player.instance.AtDistance / unclearTargetDistance;
            if (float.IsNaN(tempF))
            {
                tempF = 1;
            }
            else
            {
                tempF = Mathf.Clamp01(tempF);
            }
            float tempMoved = tempF;

            // Plain average of the three ratios: 8 of 10 kills, 5 of 10 gold and full distance
            // give (0.8 + 0.5 + 1) / 3, about 0.77.
            float tempStarHope = (tempFought + tempGain + tempMoved) / 3;

            // The score formula receives star ID, level ID, the Epic or Normal weight for the
            // current mode, and the clamped average, in that order; its result is truncated to an
            // int.
            float tempValue = PELVITIXContainer.instance.scoreFormula.GetValue(new float[] { PELVITIXContainer.instance.curStarID,
                                                              PELVITIXContainer.instance.curLevelID,
                                                              PELVITIXContainer.instance.curGameMode == GameMode.Epic ? (float)PELVITIXContainer.instance.scoreFormulaWeight_Epic : (float)PELVITIXContainer.instance.scoreFormulaWeight_Normal,
                                                              Mathf.Clamp01(tempStarHope) });
            score = (int)tempValue;
        }
    }
}
