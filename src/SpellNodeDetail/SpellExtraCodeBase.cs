/*
 * Base for components that add behaviour to a spell: Effect runs on Start and UnEffect on disable,
 * while Enhance and FightBack are empty hooks for subclasses.
 */
using DarkTonic.MasterAudio;
using PelreVio;

namespace SpellNodeDetail
{
    /// <summary>
    /// Spell node extracode base.
    /// </summary>
    public class SpellExtraCodeBase : UnityEngine.MonoBehaviour
    {
        protected virtual void Start() 
        {
            Effect();
        }

        protected virtual void OnDisable()
        {
            UnEffect();
        }

        public virtual void Enhance(int _paramAdd) { }

        public virtual void Effect() { }

        public virtual void UnEffect() { }

        public virtual void FightBack() { }

    }
}
