/*
 * Spell component that makes the GameCharacter on its GameObject invincible from Start until the
 * component is disabled.
 */
using PelreVio;

namespace SpellNodeDetail
{
    public class SpellExtraCode_Protection : SpellExtraCodeBase
    {
        public override void Effect()
        {
            GetComponent<GameCharacter>().isInvincible = true;
        }

        public override void UnEffect()
        {
            GetComponent<GameCharacter>().isInvincible = false;
        }
    }
}
