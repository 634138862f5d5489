/*
 * Plays texture-offset keyframe animations on one material slot of a renderer. Data is loaded by
 * name from Resources/MaterialAnimations into a static dictionary shared by all instances. Awake
 * adds one reference per listed name, and OnDestroy releases them, removing an entry when none
 * remain. Play runs a coroutine that applies each node's offset and waits its time.
 */
namespace PelreVio
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public struct MaterialAnimationNode
    {
        private float x, y;
        public Vector2 mainTextureOffset
        {
            get { return new Vector2(x, y); }
            set
            {
                x = value.x;
                y = value.y;
            }
        }
        public float time;
    }

    [System.Serializable]
    public class MaterialAnimationInfo
    {
        /// <summary>
        /// Runtime-only count of live components using this entry; kept out of serialized data.
        /// </summary>
        [System.NonSerialized]
        public int refCount = 0;
        public string animationName;
        public MaterialAnimationNode[] nodes;
    }

    public class MaterialAnimation : MonoBehaviour
    {
        #region 序列化字段
        public string[] animationName;
        public Renderer attachedRenderer;
        public int materialIndex;
        #endregion

        #region 私有成员
        private Material copyMaterial;
        #endregion

        #region 静态字段
        private static Dictionary<string, MaterialAnimationInfo> allAnimations = new Dictionary<string, MaterialAnimationInfo>();
        #endregion

        #region 挂载时初始化成员
        private void Awake()
        {
            for (int i = 0; i < animationName.Length; i++)
            {
                if (!allAnimations.ContainsKey(animationName[i]))
                {
                    TextAsset _asset = Resources.Load<TextAsset>("MaterialAnimations/" + animationName[i]);
                    allAnimations.Add(animationName[i], Incoming.Tools.Serialization.Deserialize<MaterialAnimationInfo>(_asset));
                    Resources.UnloadAsset(_asset);
                }
                allAnimations[animationName[i]].refCount++;
            }
            // Renderer.materials returns per-renderer instances, so this component owns the copy
            // and destroys it in OnDestroy.
            copyMaterial = attachedRenderer.materials[materialIndex];
        }
        #endregion
        #region 卸载时销毁成员
        private void OnDisable()
        {
            StopAllCoroutines();
        }
        private void OnDestroy()
        {
            Destroy(copyMaterial);
            for (int i = 0; i < animationName.Length; i++)
            {
                MaterialAnimationInfo _info = allAnimations[animationName[i]];
                _info.refCount--;
                if (_info.refCount <= 0)
                {
                    allAnimations.Remove(animationName[i]);
                }
            }
        }
        #endregion

        #region 类成员

        #region 公用
        /// <summary>
        /// Unknown names are ignored; a known name stops any running animation first, so Play
        /// restarts rather than interleaving.
        /// </summary>
        public void Play(string _animationName)
        {
            if (allAnimations.ContainsKey(_animationName))
            {
                StopAllCoroutines();
                StartCoroutine(_PlayAnimation(allAnimations[_animationName]));
            }
        }
        #endregion

        #region 私有
        private IEnumerator _PlayAnimation(MaterialAnimationInfo _info)
        {
            for (int i = 0; i < _info.nodes.Length; i++)
            {
                copyMaterial.mainTextureOffset = _info.nodes[i].mainTextureOffset;
                // Waits in scaled seconds; the last node's offset stays after the loop ends.
                yield return new WaitForSeconds(_info.nodes[i].time);
            }
        }
        #endregion

        #endregion
    }
}
