/*
 * Turns one row of text parameters into a SpellNode with effect type, amount formula, collision
 * shape, timing and cooldown, and manages the runtime assets the spell needs. Regist and UnRegist
 * form a reference count. The first Regist loads the cast and hit prefabs into GameObjectPools and
 * registers what the spell depends on: buffs, a sub-spell or summoned enemies. Later calls only
 * grow the pools, and the UnRegist that brings the count to zero disposes the pools and releases
 * the buff and sub-spell dependencies. ShowParticle, GetParticle and GetHitParticle draw from the
 * pools and return null when a pool was never created.
 */
using UnityEngine;
using Incoming.Script;

namespace PelreVio {
    public class PELVITIXNode_Spell : PELVITIXNode {
        public string name;
        public string describe;
        public string icon;
        public int maxLevel;
        public string prefab;
        public string hitPrefab;
        
        /// <summary>
        /// Created on the first Regist only when the matching prefab name is non-empty, and set
        /// back to null when the count returns to zero.
        /// </summary>
        GameObjectPool<Transform> pool;
        GameObjectPool<Transform> hitPool;

        /// <summary>
        /// Number of unmatched Regist calls; assets are loaded when it leaves zero and released
        /// when it returns to zero.
        /// </summary>
        int registedReferenceCount;

        public SpellNode spellNode;

        public PELVITIXNode_Spell (string[] _params) {
            registedReferenceCount = 0;
            
            id = int.Parse(_params[0]);
            name = _params[1];
            describe = _params[2];
            icon = _params[3];
            // An empty level column defaults to a single level.
            if (string.IsNullOrEmpty(_params[4])) { maxLevel = 1; } else { maxLevel = int.Parse(_params[4]); }
            prefab = _params[5];
            hitPrefab = _params[6];
            PELVITIXFormula _cdFormula;
            // An empty cooldown column leaves the formula null.
            if (!string.IsNullOrEmpty(_params[7])) { _cdFormula = new PELVITIXFormula(_params[7]); } else { _cdFormula = null; }
            float _HitDelay;
            if (!string.IsNullOrEmpty(_params[8])) { _HitDelay = float.Parse(_params[8], System.Globalization.CultureInfo.InvariantCulture); } else { _HitDelay = 0; }
            float _surviveTime = 0f;
            // An empty survive time stays 0; the literal MAX makes it infinite, otherwise the
            // number is read with invariant culture.
            if (!string.IsNullOrEmpty(_params[9])) { _surviveTime = _params[9] == "MAX" ? float.PositiveInfinity : float.Parse(_params[9], System.Globalization.CultureInfo.InvariantCulture); }
            SpellNode.ValueType _effectType;
            // Effect names map directly onto SpellNode.ValueType, except that JumpUpward becomes
            // PushUpward; an unknown name falls back to Hp.
            switch (_params[10]) {
                case "None":
                    _effectType = SpellNode.ValueType.None;
                    break;
                case "Hp":
                    _effectType = SpellNode.ValueType.Hp;
                    break;
                case "Heal":
                    _effectType = SpellNode.ValueType.Heal;
                    break;
                case "Protection":
                    _effectType = SpellNode.ValueType.Protection;
                    break;
                case "Follow":
                    _effectType = SpellNode.ValueType.Follow;
                    break;
                case "Absorb":
                    _effectType = SpellNode.ValueType.Absorb;
                    break;
                case "Resurrect":
                    _effectType = SpellNode.ValueType.Resurrect;
                    break;
                case "Kill":
                    _effectType = SpellNode.ValueType.Kill;
                    break;
                case "Summon":
                    _effectType = SpellNode.ValueType.Summon;
                    break;
                case "PushForward":
                    _effectType = SpellNode.ValueType.PushForward;
                    break;
                case "JumpUpward":
                    _effectType = SpellNode.ValueType.PushUpward;
                    break;
                case "Buff":
                    _effectType = SpellNode.ValueType.Buff;
                    break;
                case "Buffs":
                    _effectType = SpellNode.ValueType.Buffs;
                    break;
                case "State":
                    _effectType = SpellNode.ValueType.State;
                    break;
                case "RandomBuff":
                    _effectType = SpellNode.ValueType.RandomBuff;
                    break;
                case "DeleteBuffs":
                    _effectType = SpellNode.ValueType.DeleteBuffs;
                    break;
                case "Star":
                    _effectType = SpellNode.ValueType.Star;
                    break;
                default:
                    _effectType = SpellNode.ValueType.Hp;
                    break;
            }
            PELVITIXFormula _effectAmount = new PELVITIXFormula(_params[11]);
            bool _applyToSpellSource;
            // Only the exact upper-case text TRUE applies the effect to the caster; anything else,
            // including "true", gives false.
            if (_params[12] == "TRUE") { _applyToSpellSource = true; } else { _applyToSpellSource = false; }
            int _layer;
            // Layer names are separated by '|', and the whole array is handed to GetLayer to
            // produce one layer value.
            string[] _layerStrArr = _params[13].Split('|');
            _layer = SpellNodeDetail.SpellCollisionInfo.GetLayer(_layerStrArr);
            // The shape column picks the SpellNode overload: Sphere reads an optional x,y,z offset
            // from column 15 and a radius from column 18; Line reads the same offset, an end point
            // from 16 and a radius from 17; None or any other text builds a node without collision
            // data.
            switch (_params[14]) {
                case "Sphere":
                    Vector3 _schemeOffset = Vector3.zero;
                    if (!string.IsNullOrEmpty(_params[15])) {
                        string[] _schemeStrOffsetXYZArr = _params[15].Split(',');
                        _schemeOffset = new Vector3(float.Parse(_schemeStrOffsetXYZArr[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(_schemeStrOffsetXYZArr[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(_schemeStrOffsetXYZArr[2], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    float _schemeRadiusSphere = float.Parse(_params[18], System.Globalization.CultureInfo.InvariantCulture);
                    spellNode = SpellNode.CreateSpellNode(id.ToString(), _effectType, _effectAmount, _layer, _schemeOffset, _schemeRadiusSphere, _HitDelay, _surviveTime, _applyToSpellSource, _cdFormula);
                    break;
                case "Line":
                    Vector3 _schemeOffset2 = Vector3.zero;
                    if (!string.IsNullOrEmpty(_params[15])) {
                        string[] _schemeStrOffsetXYZArr = _params[15].Split(',');
                        _schemeOffset2 = new Vector3(float.Parse(_schemeStrOffsetXYZArr[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(_schemeStrOffsetXYZArr[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(_schemeStrOffsetXYZArr[2], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    string[] _schemeStrOffsetPointArr = _params[16].Split(',');
                    Vector3 _schemeEndPoint = new Vector3(float.Parse(_schemeStrOffsetPointArr[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(_schemeStrOffsetPointArr[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(_schemeStrOffsetPointArr[2], System.Globalization.CultureInfo.InvariantCulture));
                    float _schemeRadiusLine = float.Parse(_params[17], System.Globalization.CultureInfo.InvariantCulture);
                    spellNode = SpellNode.CreateSpellNode(id.ToString(), _effectType, _effectAmount, _layer, _schemeOffset2, _schemeEndPoint, _schemeRadiusLine, _HitDelay, _surviveTime, _applyToSpellSource, _cdFormula);
                    break;
                case "None":
                    spellNode = SpellNode.CreateSpellNode(id.ToString(), _effectType, _effectAmount, _applyToSpellSource, _HitDelay, _surviveTime, _cdFormula);
                    break;
                default:
                    spellNode = SpellNode.CreateSpellNode(id.ToString(), _effectType, _effectAmount, _applyToSpellSource, _HitDelay, _surviveTime, _cdFormula);
                    break;
            }

            // A non-empty column 19 sets subSpellID, which Regist uses as a buff index for Buff,
            // as the value passed to LoadEnemiesIntoMemory for Summon, and as a sub-spell index
            // otherwise.
            if (!string.IsNullOrEmpty(_params[19])) {//effects
                spellNode.subSpellID = int.Parse(_params[19]);
            }
            // List-style effects read semicolon-separated integers from column 20 into
            // otherProperties as boxed ints, so "3;7" becomes {3, 7}; for Buffs, State and
            // RandomBuff, Regist and UnRegist cast them back to buff indices.
            switch (_effectType) {
                case SpellNode.ValueType.Buffs:
                case SpellNode.ValueType.State:
                case SpellNode.ValueType.RandomBuff:
                case SpellNode.ValueType.DeleteBuffs:
                    string[] _strParams = _params[20].Split(';');
                    int _paramLength = _strParams.Length;
                    spellNode.otherProperties = new object[_paramLength];
                    for (int i = 0; i < _paramLength; i++) {
                        spellNode.otherProperties[i] = int.Parse(_strParams[i]);
                    }
                    break;
            }
        }

        //value type
        public SpellNode.ValueType valueType {
            get {
                return spellNode.spellValueType;
            }
        }
        //CD
        public PELVITIXFormula cdTime {
            get {
                return spellNode.cd;
            }
        }

        //为了对象池的GameObject正常销毁，Unity必须执行自己的销毁方法，因此要求将由对象池申请的GameObject全部归还
        //当然了，外部不进行释放不应该的操作也会获得出现问题的报警
        ~PELVITIXNode_Spell () {
            // The pools are non-null only while the reference count is above zero, so a non-null
            // pool here means UnRegist never balanced Regist.
            if (pool != null || hitPool != null) {
                Debug.LogWarning("This node is not unregist. : " + id);
            }
        }

        /// <summary>
        /// _poolCapacity is the minimum number of pooled objects wanted per prefab.
        /// </summary>
        public void Regist (int _poolCapacity = 1) {
            // First registration: load each prefab under the key "sp_" plus its name from the
            // Spell/ resource folder, build its pool, then register dependencies once.
            if (registedReferenceCount == 0) {
                registedReferenceCount = 1;

                if (!string.IsNullOrEmpty(prefab)) {
                    ResourcesRegister.Regist<GameObject>("sp_" + prefab, "Spell/" + prefab);
                    pool = new GameObjectPool<Transform>(ResourcesRegister.GetOrigin("sp_" + prefab) as GameObject, _poolCapacity);
                }
                if (!string.IsNullOrEmpty(hitPrefab)) {
                    ResourcesRegister.Regist<GameObject>("sp_" + hitPrefab, "Spell/" + hitPrefab);
                    hitPool = new GameObjectPool<Transform>(ResourcesRegister.GetOrigin("sp_" + hitPrefab) as GameObject, _poolCapacity);
                }

                // Dependencies are registered with the same capacity so nested buffs and
                // sub-spells get enough pooled objects; DeleteBuffs falls through to the default
                // branch, where subSpellID 0 means no sub-spell.
                switch (spellNode.spellValueType) {
                    case SpellNode.ValueType.Buff:
                        PELVITIXContainer.instance.buffList[spellNode.subSpellID].Regist(_poolCapacity);
                        break;
                    case SpellNode.ValueType.Buffs:
                    case SpellNode.ValueType.State:
                    case SpellNode.ValueType.RandomBuff:
                        for (int i = 0; i < spellNode.otherProperties.Length; i++) {
                            PELVITIXContainer.instance.buffList[(int)spellNode.otherProperties[i]].Regist(_poolCapacity);
                        }
                        break;
                    // Summoned enemies are preloaded here, and UnRegist leaves them loaded.
                    case SpellNode.ValueType.Summon:
                        int call = spellNode.subSpellID;
                        EnemyContainer.instance.LoadEnemiesIntoMemory(call, true);
                        break;
                    default:
                        if (spellNode.subSpellID != 0) {
                            PELVITIXContainer.instance.spellList[spellNode.subSpellID].Regist(_poolCapacity);
                        }
                        break;
                }

            } else {
                // Later registrations only grow the pools: a pool of capacity 2 asked for 5 is
                // expanded by 3, and a smaller request leaves it unchanged.
                registedReferenceCount += 1;
                if (pool != null && pool.capacity < _poolCapacity) {
                    pool.ExpandPool(_poolCapacity - pool.capacity);
                }
                if (hitPool != null && hitPool.capacity < _poolCapacity) {
                    hitPool.ExpandPool(_poolCapacity - hitPool.capacity);
                }
            }
        }

        public GameObject ShowParticle (Vector3 _position) {
            if (pool == null) {
                return null;
            }
            Transform _parent;
            // GetObject also hands back the parent transform, and the parent is what gets
            // positioned.
            GameObject _temp = pool.GetObject(out _parent);

            _parent.position = _position;
            // Activated here, while GetParticle leaves activation to the caller.
            _temp.SetActive(true);

            return _temp;
        }

        public GameObject GetHitParticle () {
            if (hitPool == null) {
                return null;
            }
            // Hit particles come back without positioning or activation.
            GameObject _temp = hitPool.GetObject();

            return _temp;
        }

        public GameObject GetParticle (Vector3 _position) {
            if (pool == null) {
                return null;
            }
            Transform _parent;
            GameObject _temp = pool.GetObject(out _parent);
            _parent.position = _position;

            return _temp;
        }

        public void UnRegist (bool _rightNow = false) {
            // An unbalanced UnRegist is logged only on the normal path; a forced release of a node
            // that is already released stays silent.
            if (registedReferenceCount == 0) {
                if (!_rightNow) { Debug.Log(id + " 注册和注销不一致"); }
                return;
            }
            // _rightNow drops every reference at once, so a count of 3 goes straight to 0 instead
            // of to 2.
            if (!_rightNow) {
                registedReferenceCount -= 1;
            } else {
                registedReferenceCount = 0;
            }

            if (registedReferenceCount == 0) {
                // Each pool is disposed and its resource key released only if that pool was
                // created.
                if (!string.IsNullOrEmpty(prefab) || !string.IsNullOrEmpty(hitPrefab)) {
                    if (pool != null) {
                        pool.ClearAndDispose();
                        pool = null;
                        ResourcesRegister.UnRegist("sp_" + prefab);
                    }
                    if (hitPool != null) {
                        hitPool.ClearAndDispose();
                        hitPool = null;
                        ResourcesRegister.UnRegist("sp_" + hitPrefab);
                    }
                }
                // Each dependency gets one UnRegist, matching the single Regist it received on
                // this node's first registration; a sub-spell is released through its counted path
                // rather than forced.
                switch (spellNode.spellValueType) {
                    case SpellNode.ValueType.Buff:
                        PELVITIXContainer.instance.buffList[spellNode.subSpellID].UnRegist();
                        break;
                    case SpellNode.ValueType.Buffs:
                    case SpellNode.ValueType.State:
                    case SpellNode.ValueType.RandomBuff:
                        for (int i = 0; i < spellNode.otherProperties.Length; i++) {
                            PELVITIXContainer.instance.buffList[(int)spellNode.otherProperties[i]].UnRegist();
                        }
                        break;
                    case SpellNode.ValueType.Summon:
                        //do nothing here
                        break;
                    default:
                        if (spellNode.subSpellID != 0) {
                            PELVITIXContainer.instance.spellList[spellNode.subSpellID].UnRegist(false);
                        }
                        break;
                }
            }
        }

        public string GetDescribe (int _spellFormulaParam) {
            // The stored description text and the formula parameter are both handed to
            // spellNode.GetDescribe, which builds the result.
            return spellNode.GetDescribe(describe, _spellFormulaParam);
        }
    }
}
