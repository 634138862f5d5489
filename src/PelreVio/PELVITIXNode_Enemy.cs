/*
 * Builds an enemy's config from a table row. The columns are id, name, icon, prefab, type, kill
 * experience, a health formula, extra properties, the owning chapter id, and a second prefab
 * string from the last column.
 */
using UnityEngine;
using Incoming.Script;
using Incoming.UIExtension;
using Incoming.Tools;

namespace PelreVio
{
    public class PELVITIXNode_Enemy : Incoming.Script.PELVITIXNode//敌人数据
    {
        /// <summary>
        /// 敌人名字.
        /// </summary>
        public string name;
        /// <summary>
        /// 敌人的模型路径.
        /// </summary>
        public string prefab;
        /// <summary>
        /// 敌人图标.
        /// </summary>
        public string icon;
        public EnemyType enemyType;
        /// <summary>
        /// 敌人的生命值，可能根据难度要求变化.
        /// </summary>
        public PELVITIXFormula hp;
        /// <summary>
        /// 击杀奖励经验.
        /// </summary>
        public int exp;

        public string[] otherProerties;

        /// <summary>
        /// 敌人所属的章节，其实所在章节和难度很重要，但是难度是在编辑器中自行制定的，运行时无法制定难度.
        /// </summary>
        public int belongedChapterID;

        public string quickPrefab;

        public PELVITIXNode_Enemy() { }

        public PELVITIXNode_Enemy(string[] _params)
        {
            this.id = int.Parse(_params[0]);
            this.name = _params[1];
            this.icon = _params[2];
            this.prefab = _params[3];
            // Only "Normal", "Epic" and "Boss" match. Any other text leaves enemyType at its
            // default value and raises no error.
            switch (_params[4])
            {
                case "Normal":
                    this.enemyType = EnemyType.Normal;
                    break;
                case "Epic":
                    this.enemyType = EnemyType.Epic;
                    break;
                case "Boss":
                    this.enemyType = EnemyType.Boss;
                    break;
            }
            this.exp = int.Parse(_params[5]);
            // The hp column text goes to PELVITIXFormula, so the value can be computed per level
            // or difficulty instead of being fixed.
            this.hp = new PELVITIXFormula(_params[6]);
            // An empty column leaves otherProerties null, so readers must allow for null. A
            // non-empty column is split on ';'.
            if (!string.IsNullOrEmpty(_params[7]))
            {
                this.otherProerties = _params[7].Split(';');
            }
            this.belongedChapterID = int.Parse(_params[8]);
            this.quickPrefab = _params[9];

        }
    }
}
