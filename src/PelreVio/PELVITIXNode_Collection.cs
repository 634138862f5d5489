/*
 * Holds a collectible's config row: id, name, prefab, the key of a spell in the container's
 * spellList, and a maximum count. RegistSpell passes maxCount to that spell's Regist, and
 * UnRegistSpell calls its UnRegist with false.
 */
using UnityEngine;
using Incoming.Tools;

namespace PelreVio
{
    public class PELVITIXNode_Collection : Incoming.Script.PELVITIXNode //收集物数据
    {
        /// <summary>
        /// 物品名字.
        /// </summary>
        public string name;
        /// <summary>
        /// 预设.
        /// </summary>
        public string prefab;
        public int triggerSpellID;
        /// <summary>
        /// The default of 40 applies only with the parameterless constructor, because the row
        /// constructor overwrites it.
        /// </summary>
        public int maxCount = 40;

        public PELVITIXNode_Collection() { }

        public PELVITIXNode_Collection(string[] _params)
        {
            this.id = int.Parse(_params[0]);
            this.name = _params[1];
            this.prefab = _params[2];
            this.triggerSpellID = int.Parse(_params[3]);
            this.maxCount = int.Parse(_params[4]);
        }

        public void RegistSpell()
        {
            PELVITIXContainer.instance.spellList[triggerSpellID].Regist(this.maxCount);
        }

        public void UnRegistSpell()
        {
            PELVITIXContainer.instance.spellList[triggerSpellID].UnRegist(false);
        }
    }
}
