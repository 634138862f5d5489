using UnityEngine;

namespace PelreVio
{
    /// <summary>
    /// Base of everything with health that casts spells: the player, enemies and clickable spell objects.
    /// </summary>
    public abstract class GameCharacter : MonoBehaviour
    {
        //a critical hit is carried as this bit of the int spell parameter
        private const int criticleByte = 1 << 30;

        public int hp;
        public int curHp;
        protected int level;
        public float speed;
        public int phyDamage;
        //fraction of physical damage taken away
        public float phyDefence;
        public float magDefence;
        //hp healed (or lost when negative) each second
        public int hpRestore;
        public bool isInvincible;

        private Transform transformCache;
        private GameObject objectCache;
        private Collider colliderCache;

        //cached on first use, since subclasses may override Awake without calling base
        public Transform cachedTransform
        {
            get
            {
                if (transformCache == null)
                    transformCache = transform;
                return transformCache;
            }
        }

        public GameObject cachedObject
        {
            get
            {
                if (objectCache == null)
                    objectCache = gameObject;
                return objectCache;
            }
        }

        public Collider cachedCollider
        {
            get
            {
                if (colliderCache == null)
                    colliderCache = GetComponent<Collider>();
                return colliderCache;
            }
        }

        public virtual int Level
        {
            get { return level; }
            set { level = value; }
        }

        //distance along the track where this character stands
        public virtual float AtDistance
        {
            get { return 0; }
        }

        protected virtual void Awake()
        {
            ResetAttribute();
        }

        //back to full health
        protected virtual void ResetAttribute()
        {
            curHp = hp;
        }

        /// <summary>
        /// Returns true only on the hit that kills. Hits are ignored while invincible, after death and for no damage.
        /// </summary>
        public virtual bool GetInjured(int _damage, GameCharacter _attacker, bool _isCritical = false)
        {
            if (isInvincible || curHp <= 0 || _damage <= 0)
                return false;
            curHp -= _damage;
            return curHp <= 0;
        }

        //the damage never takes health below _safeHealth
        public virtual bool GetInjured(int _damage, int _safeHealth, GameCharacter _attacker)
        {
            return GetInjured(Mathf.Min(_damage, curHp - _safeHealth), _attacker);
        }

        public virtual void Heal(int _heal)
        {
            curHp = Mathf.Min(curHp + _heal, hp);
        }

        //changes max health; a gain is also healed, a loss only caps current health
        public virtual void ChangeHpRange(int _hpChanged)
        {
            hp += _hpChanged;
            curHp = Mathf.Min(curHp + Mathf.Max(_hpChanged, 0), hp);
        }

        public virtual void Kill()
        {
            GetInjured(hp, null);
        }

        public virtual void CastSpell(int _id, int _param = 0, object _enhance = null)
        {
            PELVITIXContainer.CastSpell(_id, this, _param, _enhance);
        }

        public virtual void CastSpell(int _id, GameCharacter _target, int _param = 0, object _enhance = null)
        {
            PELVITIXContainer.CastSpell(_id, this, _target, _param, _enhance);
        }

        /// <summary>
        /// Ends the spell's pending cast and its lasting state (the calls SpellNode keys by this character);
        /// with _act their end actions run now.
        /// </summary>
        public virtual void CancelSpell(int _id, bool _act)
        {
            InvokeController.RemoveCall(cachedObject.GetHashCode().ToString() + _id, _act);
            InvokeController.RemoveCall(GetHashCode().ToString() + _id, _act);
        }

        //a State spell lasts until cancelled
        public bool IsCastingSpell(int _id)
        {
            return InvokeController.IsCalling(GetHashCode().ToString() + _id);
        }

        public Vector3 GetCurrentCenterPosition()
        {
            Collider c = cachedCollider;
            if (c != null && c.enabled)
                return c.bounds.center;
            return cachedTransform.position;
        }

        //alert tag over this character on the UI
        public void ShowAlert()
        {
            Vector3 pos = GetCurrentCenterPosition();
            MessageExchanger.SendToUI("show_alerttag=" + pos.x + "_" + pos.y + "_" + pos.z);
        }

        public void SetActiveCollider(bool _active)
        {
            cachedCollider.enabled = _active;
        }

        //places an item _z ahead on the track, _y up and _x to the side
        public void DropItem(int _itemID, int _z, int _y, int _x = 0)
        {
            CollectiveItem item = CollectiveItemContainer.instance.GetItem(_itemID);
            if (item == null)
                return;
            Vector3 pos, dir;
            item.standingDistance = AtDistance + _z;
            GroundController.instance.GetCurrentGroundCube(item.standingDistance).GetPositionForNonePlayer(item.standingDistance, new Vector3(_x, _y, 0), out pos, out dir);
            item.cachedTransform.position = pos;
            item.spellParam = Level;
            item.Active();
        }

        public virtual void Speak(string _message)
        {
            MessageExchanger.SendToUI("show_text=value:" + _message + ";color:white", GetCurrentCenterPosition());
        }

        public static void ContainsCriticleByte(ref int _value)
        {
            _value |= criticleByte;
        }

        public static bool StripeCriticleByte(ref int _value)
        {
            bool isCritical = (_value & criticleByte) != 0;
            _value &= ~criticleByte;
            return isCritical;
        }
    }
}
