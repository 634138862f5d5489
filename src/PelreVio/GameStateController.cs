/*
 * Drives the match flow as a small state machine. InitAI wires six BasicAINode objects with
 * index-matched arrays of targets, conditions and actions, and Update replaces the current node
 * with whatever its Check returns each frame. The checkers read shared state on Player, Enemy and
 * PELVITIXContainer. The actions set currentGameState, whose setter raises on_StateChanged, and
 * push UI, camera, ground and audio changes. The single instance is published through a static
 * field that Awake sets and OnDestroy clears.
 */
using UnityEngine;
using System;
using Incoming.AIExtension;

namespace PelreVio
{
    public enum GameState
    {
        DefaultCombating,
        GenerateBoss,
        BossCombating,
        Victory,
        PlayerDead,
        Defeated
    }

	public sealed class GameStateController : MonoBehaviour {

        /// <summary>
        /// Raised on every assignment to currentGameState, even when the value is unchanged.
        /// </summary>
        static public event Action on_StateChanged;
        static void TriggerEvent()
        {
            if (on_StateChanged != null)
                on_StateChanged();
        }

        #region Members
        static public GameStateController instance;
        /// <summary>
        /// Distance the player must exceed before CheckDistance1 asks for a boss: 2500 in Endless
        /// and MakerTest, int.MaxValue in Story and Epic, and moved forward by Action2 after each
        /// boss fight.
        /// </summary>
        public int targetDistanceToAnotherBoss;

        GameState _currentGameState;
        public GameState currentGameState
        {
            get
            {
                return _currentGameState;
            }

            private set
            {
                _currentGameState = value;
                TriggerEvent();
            }
        }

        #region Interal AI
        /// <summary>
        /// These node objects share names with GameState values but are separate; the node in
        /// curAINode and the published state are set independently.
        /// </summary>
        BasicAINode DefaultCombating = new BasicAINode();
        BasicAINode BossCombating = new BasicAINode();
        BasicAINode PlayerDead = new BasicAINode();
        BasicAINode Victory = new BasicAINode();
        BasicAINode Defeated = new BasicAINode();
        BasicAINode GenerateBoss = new BasicAINode();
        BasicAINode curAINode;
        #endregion

        /// <summary>
        /// Countdown in seconds for CheckTime1; Action3 and Action5 reset it to 3.
        /// </summary>
        float timer;
        #endregion

        #region functions
        void OnDestroy()
        {
            instance = null;
        }

        void Update()
        {
            // Transitions happen only here, once per frame, so a condition is evaluated only while
            // its node is current.
            if (curAINode != null) curAINode = curAINode.Check();
        }

        void Awake()
        {
            instance = this;

            // InitAI runs first, so DefaultCombating is published before the mode switch.
            // PELVITIXContainer.instance must already exist here.
            InitAI();

            // Each listed mode sets targetDistanceToAnotherBoss here; any other mode leaves it at
            // the int default of 0.
            switch(PELVITIXContainer.instance.curGameMode)
            {
                case GameMode.Endless:
                case GameMode.MakerTest:
                    targetDistanceToAnotherBoss = 2500;
                    break;

                case GameMode.Story:
                case GameMode.Epic:
                    {
                        targetDistanceToAnotherBoss = int.MaxValue;

                        // In Story and Epic this adds a mission whose event is OnGameEnd with a
                        // Progress handler of "1", giving CheckMission one more entry that must
                        // reach its target.
                        PELVITIXNode_TempTask task = new PELVITIXNode_TempTask(
                            0,
                            null,
                            "JustWaitForEnd",
                            null,
                            new PELVITIXNode_Task.Condition[] { PELVITIXNode_Task.Condition.CurrentPattern },
                            new string[] { "Any" },
                            new PELVITIXNode_Task.Event[] { PELVITIXNode_Task.Event.OnGameEnd },
                            new string[] { "Any" },
                            new PELVITIXNode_Task.Handler[] { PELVITIXNode_Task.Handler.Progress },
                            new string[] { "1" },
                            1,
                            Currency.gold,
                            0);

                        task.BeginListen();
                        PELVITIXContainer.instance.gameMission.Add(task);
                    }
                    break;
            }
        }

        /// <summary>
        /// Skips the distance check: it starts the boss ground at once and jumps the machine to
        /// GenerateBoss, which then waits for the boss to be ready.
        /// </summary>
        public void SwitchToBossInmediatly()
        {
            GiveMeBoss();
            curAINode = GenerateBoss;
        }

        #region AI compose
        void InitAI()
        {
            #region DefaultCombating
            // Entries share an index across targets, conditions and actions: here death pairs
            // PlayerDead with Action3, all missions done pairs Victory with Action8, and the boss
            // distance pairs GenerateBoss with GiveMeBoss.
            DefaultCombating.targets = new BasicAINode[3] { PlayerDead, Victory, GenerateBoss };
            DefaultCombating.conditions = new Predicate[3][];
            DefaultCombating.conditions[0] = new Predicate[1];
            DefaultCombating.conditions[1] = new Predicate[1];
            DefaultCombating.conditions[2] = new Predicate[1];

            DefaultCombating.conditions[0][0] = CheckHP;
            DefaultCombating.conditions[1][0] = CheckMission;
            DefaultCombating.conditions[2][0] = CheckDistance1;

            DefaultCombating.actions = new Action[3];

            DefaultCombating.actions[0] = new Action(Action3);
            DefaultCombating.actions[1] = new Action(Action8);
            DefaultCombating.actions[2] = new Action(GiveMeBoss);
            #endregion

            #region BossCombating
            // During a boss fight, death leads to PlayerDead through Action5, finished missions to
            // Victory, and a missing or dead boss back to DefaultCombating through Action2.
            BossCombating.targets = new BasicAINode[3] { PlayerDead, Victory, DefaultCombating };
            BossCombating.conditions = new Predicate[3][];
            BossCombating.conditions[0] = new Predicate[1];
            BossCombating.conditions[1] = new Predicate[1];
            BossCombating.conditions[2] = new Predicate[1];

            BossCombating.conditions[0][0] = CheckHP;
            BossCombating.conditions[1][0] = CheckMission;
            BossCombating.conditions[2][0] = CheckCondition2;

            BossCombating.actions = new Action[3];
                
            BossCombating.actions[0] = new Action(Action5);
            BossCombating.actions[1] = new Action(Action8);
            BossCombating.actions[2] = new Action(Action2);
            #endregion

            #region PlayerDead
            // While dead, reviving without a ready boss returns to normal combat, reviving with a
            // ready boss returns to the boss fight, and the countdown running out leads to
            // Defeated.
            PlayerDead.targets = new BasicAINode[3] { DefaultCombating, BossCombating, Defeated };
            PlayerDead.conditions = new Predicate[3][];
            PlayerDead.actions = new Action[3];

            PlayerDead.targets[0] = DefaultCombating;
            PlayerDead.targets[1] = BossCombating;
            PlayerDead.targets[2] = Defeated;

            PlayerDead.conditions[0] = new Predicate[1];
            PlayerDead.conditions[0][0] = CheckHp2;
            PlayerDead.conditions[1] = new Predicate[1];
            PlayerDead.conditions[1][0] = CheckHp3;
            PlayerDead.conditions[2] = new Predicate[1];
            PlayerDead.conditions[2][0] = CheckTime1;

            PlayerDead.actions[0] = new Action(Action4);
            PlayerDead.actions[1] = new Action(Action6);
            PlayerDead.actions[2] = new Action(Action7);
            #endregion

            #region Victory
            // Victory has no exits, so the machine stays here once it is reached.
            Victory.targets = new BasicAINode[0];
            Victory.conditions = new Predicate[0][];
            Victory.actions = new Action[0];
            #endregion

            #region Defeated
            // Defeated keeps the two revival exits of PlayerDead but has no timer exit.
            Defeated.targets = new BasicAINode[2] { DefaultCombating, BossCombating };
            Defeated.conditions = new Predicate[2][];
            Defeated.conditions[0] = new Predicate[1];
            Defeated.conditions[1] = new Predicate[1];
            Defeated.actions = new Action[2];

            Defeated.conditions[0][0] = CheckHp2;
            Defeated.conditions[1][0] = CheckHp3;

            Defeated.actions[0] = new Action(Action4);
            Defeated.actions[1] = new Action(Action6);
            #endregion

            #region GenerateBoss
            // GenerateBoss waits for the boss to be ready, through Action1, unless the player dies
            // first, through Action3.
            GenerateBoss.targets = new BasicAINode[2] { BossCombating, PlayerDead };

            GenerateBoss.conditions = new Predicate[2][];
            GenerateBoss.conditions[0] = new Predicate[1];
            GenerateBoss.conditions[1] = new Predicate[1];
            GenerateBoss.actions = new Action[2];

            GenerateBoss.conditions[0][0] = CheckCondition1;
            GenerateBoss.conditions[1][0] = CheckHP;

            GenerateBoss.actions[0] = new Action(Action1);
            GenerateBoss.actions[1] = new Action(Action3);
            #endregion

            // The starting node and the published state are set together, and this assignment
            // raises on_StateChanged once during Awake.
            curAINode = DefaultCombating;
            currentGameState = GameState.DefaultCombating;
        }
        #endregion

        #region checkers
        bool CheckDistance1()
        {
        	// Both a live boss flag and the distance are needed, so in Story and Epic, with a
        	// target of int.MaxValue, this switch is in practice off.
        	if(Enemy.doesBossExist && Player.instance.DistanceHasRan > targetDistanceToAnotherBoss)
        		return true;
        	else
        		return false;
        }
        void GiveMeBoss()
        {
			currentGameState = GameState.GenerateBoss;
			// The ground type is changed before PlaceGround is called, so the newly placed ground
			// uses the BossCameout type.
			GroundController.instance.currentGroundType = GroundController.GroundType.BossCameout;
			GroundController.instance.PlaceGround(true);
        }
        bool CheckCondition1()
        {
            if(Enemy.doesBossExist && Enemy.isBossReadyToFight)
                return true;
            else
                return false;
        }

        bool CheckHP()
        {
            // Zero counts as dead, as do negative values.
            if(Player.instance.curHp <= 0)
                return true;
            else 
                return false;
        }

        bool CheckMission()
        {
            // Returns true only when every mission's progress equals its target; an empty list
            // returns false, so Victory is never reached without missions. For example, missions
            // at 3/3 and 1/2 give false.
            int targetCount = PELVITIXContainer.instance.gameMission.Count;
            if(targetCount > 0)
            {
                for(int i=0; i!=targetCount; ++i)
                {
                    if(PELVITIXContainer.instance.gameMission[i].curProgressCount != PELVITIXContainer.instance.gameMission[i].targetCount)
                        return false;
                }

                return true;
            }

            return false;
        }
        #endregion

        #region actions
        void Action1()
        {
            ((Boss)EnemyContainer.instance.curBoss).CameoutSetting();
            InvokeController.Call("IntoBossFight", 1f, () =>
            {
                // The state is only promoted if nothing changed it during the one-second delay, so
                // a death in that second keeps PlayerDead.
                if (currentGameState == GameState.GenerateBoss)
                    currentGameState = GameState.BossCombating;
                // The current ground cube's Animator, if it has one, gets State 1.
                Animator temp = GroundController.instance.GetCurrentGroundCube().GetComponent<Animator>();
                if(temp != null)
                {
                    temp.SetInteger("State", 1);
                }
            }, false);
        }

        void Action3()
        {
            currentGameState = GameState.PlayerDead;
            // Starts the three-second countdown that PlayerDead uses to decide on Defeated.
            timer = 3f;
            // Closing the shop is best effort: any exception from the lookup or the button is
            // swallowed, and the finally block restores normal time scale in every case.
            try
            {
                //close shop
                var item = Incoming.UIExtension.UIComponentSearcher.instance.Get("SHOPITEMS");
                if (item.gameObject.activeInHierarchy)
                    Incoming.UIExtension.UIComponentSearcher.instance.Get("SHOPBAG").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

            }
            catch(System.Exception)
            {
            }
            finally
            {
                Time.timeScale = 1f;
            }
            // Input is blocked, the screen is turned grey and the loss sound is played.
            MessageExchanger.SendToUI("raycaster=deactive");
            Incoming.PostEffect.MobileGrayScale.ChangeGrayScale(1f);
            DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("OnLoose", Vector3.zero);
        }

        void Action8()
        {
			MessageExchanger.SendToUI("raycaster=deactive");
            currentGameState = GameState.Victory;
			Player.instance.Victory();
            // The camera state is picked from index 2 and the current star.
            CameraController.instance.CurrentStatesIndex = CameraController.GetStatesIndex(2, PELVITIXContainer.instance.curStarID);
			// After two seconds the system end message is sent and input is restored.
			InvokeController.Call("toEnd", 2f, () =>
			{
                MessageExchanger.SendToSystem("end");
                MessageExchanger.SendToUI("raycaster=active");
			}, false);
        }
        #endregion

        #region trash
        bool CheckCondition2()
        {
            // True when no boss exists or the boss is dead; both flags are logged each time it
            // succeeds.
            if(Enemy.doesBossExist == false || Enemy.isBossDead == true)
            {
                Debug.Log("Does Boss Exist : " + Enemy.doesBossExist);
                Debug.Log("Is Boss Dead : " + Enemy.isBossDead);
                return true;
            }
            else
            {
                return false;
            }
        }

        void Action5()
        {
            // Does the same as Action3, but for a death during a boss fight.
            currentGameState = GameState.PlayerDead;
            timer = 3f;
            try
            {
                //close shop
                var item = Incoming.UIExtension.UIComponentSearcher.instance.Get("SHOPITEMS");
                if (item.gameObject.activeInHierarchy)
                    Incoming.UIExtension.UIComponentSearcher.instance.Get("SHOPBAG").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

            }
            catch(System.Exception)
            {
            }
            finally
            {
                Time.timeScale = 1f;
            }
            MessageExchanger.SendToUI("raycaster=deactive");
            Incoming.PostEffect.MobileGrayScale.ChangeGrayScale(1f);
            DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("OnLoose", Vector3.zero);
        }

        void Action2()
        {
            currentGameState = GameState.DefaultCombating;
            switch(PELVITIXContainer.instance.curGameMode)
            {
                case GameMode.Endless:
                    // In Endless the next boss is 2000 units ahead, e.g. 3100.7 run gives
                    // (int)3100 + 2000 = 5100.
                    targetDistanceToAnotherBoss = (int)Player.instance.DistanceHasRan + 2000;
                    GroundController.instance.currentGroundType = GroundController.GroundType.Default;
                    break;

                case GameMode.MakerTest:
                    // In MakerTest and the story modes no further boss is triggered by distance;
                    // only story modes switch to Safety ground.
                    targetDistanceToAnotherBoss = int.MaxValue;
                    GroundController.instance.currentGroundType = GroundController.GroundType.Default;
                    break;

                case GameMode.Story:
                case GameMode.Epic:
                    targetDistanceToAnotherBoss = int.MaxValue;
                    GroundController.instance.currentGroundType = GroundController.GroundType.Safety;
                    break;
            }
        }

        bool CheckHp2()
        {
            // Alive, not resurrecting, and no boss ready to fight: the machine resumes normal
            // combat.
            if(Player.instance.curHp > 0 && Enemy.isBossReadyToFight == false && Player.instance.isResurrecting == false)
                return true;
            else
                return false;
        }

        bool CheckHp3()
        {
            // Alive, not resurrecting, and a boss exists and is ready: the machine resumes the
            // boss fight.
            if(Player.instance.curHp > 0 && Enemy.doesBossExist == true && Enemy.isBossReadyToFight == true && Player.instance.isResurrecting == false)
                return true;
            else
                return false;
        }

        bool CheckTime1()
        {
            // The countdown only advances while PlayerDead is current and this condition is
            // checked; time scale was reset to 1, so it lasts about three seconds.
            timer -= Time.deltaTime;
            if(timer <= 0)
                return true;
            else
                return false;
        }

        void Action4()
        {
            currentGameState = GameState.DefaultCombating;
        }

        void Action6()
        {
            currentGameState = GameState.BossCombating;
        }

        void Action7()
        {
            currentGameState = GameState.Defeated;
            // Input is enabled again before the end message is sent to the system.
            MessageExchanger.SendToUI("raycaster=active");
            MessageExchanger.SendToSystem("end");
        }
        #endregion

        #endregion
    }
}
