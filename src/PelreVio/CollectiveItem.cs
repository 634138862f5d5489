using System;
using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// An item on the track (Items/ prefabs). The player picking it up casts its spell on the player;
    /// an astral also adds to the run's astrals, or casts the player's override item spell instead.
    /// </summary>
    public class CollectiveItem : MonoBehaviour
    {
        private const int astralID = 1;

        public static event Action<CollectiveItem> OnItemCollected;

        [HideInInspector]
        public int id;
        [HideInInspector]
        public int toCastSpellID;
        [NonSerialized]
        public int spellParam;
        [NonSerialized]
        public float standingDistance;

        private Transform transformCache;
        public Transform cachedTransform
        {
            get
            {
                if (transformCache == null)
                    transformCache = transform;
                return transformCache;
            }
        }

        public void Active()
        {
            gameObject.SetActive(true);
        }

        //astrals gained outside of picking one up
        public static void AddAstral(int _value)
        {
            StatisticsController.instance.goldCollected += Player.instance.CollectAstral(_value);
            MessageExchanger.SendToUI("redraw_score=" + StatisticsController.instance.goldCollected);
            CollectiveItemContainer.instance.PlayAudioAstral();
        }

        void OnTriggerEnter(Collider _collider)
        {
            Player player = Player.instance;
            if (player == null || _collider.GetComponent<Player>() != player)
                return;

            if (id == astralID && player.overrideItemSpellID != 0)
            {
                PELVITIXContainer.CastSpell(player.overrideItemSpellID, gameObject, player, player.overrideItemSpellParam);
                CollectiveItemContainer.instance.PlayAudioBurst();
            }
            else
            {
                PELVITIXContainer.CastSpell(toCastSpellID, gameObject, player, spellParam);
                if (id == astralID)
                    AddAstral(spellParam);
            }
            if (OnItemCollected != null)
                OnItemCollected(this);
            gameObject.SetActive(false);
        }

        void FixedUpdate()
        {
            //left behind by the player
            if (Player.instance != null && Player.instance.DistanceHasRan - standingDistance > 5f)
                gameObject.SetActive(false);
        }
    }
}
