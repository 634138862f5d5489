/*
 * A lazily created singleton behind static methods keeps two sprite caches. Registering a
 * Resources path loads every sprite under it into one name-keyed dictionary, and unregistering
 * reloads the same path to find which names and texture to drop and unload. Temp sprites are
 * separate, caller-keyed copies of a sprite's rect on a new texture, and they live until the
 * caller unloads them or reuses the key.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Incoming.UIExtension
{
    public sealed class AdvancedSpriteContainer
    {
        #region Private

        /// <summary>
        /// Created on first use through Instance and never reset.
        /// </summary>
        private static AdvancedSpriteContainer instance;

        /// <summary>
        /// Keyed by sprite name alone, so names must be unique across every registered path.
        /// </summary>
        private Dictionary<string, Sprite> loadedSprite;

        /// <summary>
        /// Paths already loaded, so registering or unregistering the same path twice does nothing.
        /// </summary>
        private HashSet<string> registedTextureNames;

        /// <summary>
        /// Each value owns a texture built in CrateTempSprite and destroyed in UnloadTempSprite.
        /// </summary>
        private Dictionary<string, Sprite> tempSprites;

        #endregion

        #region Constructors and Destructors

        private AdvancedSpriteContainer()
        {
            loadedSprite = new Dictionary<string, Sprite>(64);
            registedTextureNames = new HashSet<string>();
            tempSprites = new Dictionary<string, Sprite>(4);
        }

        #endregion

        #region Properties

        static AdvancedSpriteContainer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AdvancedSpriteContainer();
                }

                return instance;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///  _texturePath : reference from Texture Path, without extension name
        /// </summary>
        public static void RegistSprite(string _texturePath)
        {
            if (Instance.registedTextureNames.Contains(_texturePath))
            {
                return;
            }
            // The path is marked before loading, so if a duplicate name throws, the sprites before
            // it stay loaded, those after it are skipped, and the path still counts as registered.
            Instance.registedTextureNames.Add(_texturePath);
            Sprite[] sp = Resources.LoadAll<Sprite>(_texturePath);
            try
            {
                for (int i = 0; i < sp.Length; i++)
                {
                    // Dictionary.Add throws ArgumentException on a name that is already present.
                    Instance.loadedSprite.Add(sp[i].name, sp[i]);
                }
            }
            catch (System.ArgumentException e)
            {
                Debug.LogError("精灵图集有重复命名的情况！");
                Debug.LogError(e.Message);
            }
        }

        public static void UnRegistSprite(string _texturePath)
        {
            if (!Instance.registedTextureNames.Contains(_texturePath))
            {
                return;
            }
            Instance.registedTextureNames.Remove(_texturePath);
            Sprite[] sp = Resources.LoadAll<Sprite>(_texturePath);
            // The texture is taken from the first sprite at the path and unloaded after all of its
            // sprites.
            Texture2D tex = sp[0].texture;

            for (int i = 0; i < sp.Length; i++)
            {
                Instance.loadedSprite.Remove(sp[i].name);
                Resources.UnloadAsset(sp[i]);
            }
            sp = null;
            Resources.UnloadAsset(tex);
            System.GC.Collect();
        }

        public static void UnRegistAll()
        {
            // The names are copied first because the set is changed inside the loop.
            string[] _registedTextureNames = new string[Instance.registedTextureNames.Count];
            Instance.registedTextureNames.CopyTo(_registedTextureNames);

            foreach (string item in _registedTextureNames)
            {
                Instance.registedTextureNames.Remove(item);
                Sprite[] sp = Resources.LoadAll<Sprite>(item);
                try
                {
                    // A path with no sprites throws here; the catch logs it and moves on to the
                    // next path, which is already removed from the set.
                    Texture2D tex = sp[0].texture;

                    for (int i = 0; i < sp.Length; i++)
                    {
                        Instance.loadedSprite.Remove(sp[i].name);
                        Resources.UnloadAsset(sp[i]);
                    }

                    sp = null;
                    Resources.UnloadAsset(tex);
                }
                catch
                {
                    sp = null;
                    Debug.LogError("贴图没有Sprite，这怎么可能发生呢.. TexName:" + item);
                    continue;
                }
            }
        }

        public static Sprite GetSprite(string _name)
        {
            // Unregistered names give null.
            if (Instance.loadedSprite.ContainsKey(_name))
            {
                return Instance.loadedSprite[_name];
            }
            return null;
        }

        /// <summary>
        /// 获取临时Sprite，使用者要在使用完毕之后自行清理，否则之前的会被冲掉。
        /// 建议不要在这里存动态数据， 一次只存一个
        /// </summary>
        public static Sprite GetTempSprite(string _name)
        {
            if (Instance.tempSprites.ContainsKey(_name))
            {
                return Instance.tempSprites[_name];
            }
            return null;
        }

        /// <summary>
        /// 创建临时Sprite
        /// </summary>
        public static void CrateTempSprite(string _key, Sprite _sp)
        {
            // The count before this add only numbers the names; with two temps stored, this one is
            // TempTexture_2.
            string _num = Instance.tempSprites.Count.ToString();
            int width = (int)_sp.rect.width;
            int height = (int)_sp.rect.height;
            Texture2D tempTex = new Texture2D(width, height, TextureFormat.RGBA32, false, true);
            tempTex.name = "TempTexture_" + _num;

            int _x = (int)_sp.rect.x;
            int _y = (int)_sp.rect.y;
            try
            {
                // Reading needs a readable source texture; on failure a warning is logged and the
                // sprite is still built on the new texture without the copied pixels.
                Color[] sourceData = _sp.texture.GetPixels(_x, _y, width, height);
                tempTex.SetPixels(0, 0, width, height, sourceData);
                tempTex.Apply(false, false);
            }
            catch
            {
                Debug.LogWarning("Create Temp Texture Failed");
                tempTex.Apply(false, false);
            }

            // Centre pivot, 100 pixels per unit, full-rect mesh and no border.
            Sprite newSprite = Sprite.Create(tempTex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100f, 0u, SpriteMeshType.FullRect, Vector4.zero);
            newSprite.name = "TempSprite_" + _num;

            // A reused key first destroys the old sprite and texture, so Add below does not throw.
            if (Instance.tempSprites.ContainsKey(_key))
            {
                UnloadTempSprite(_key);
            }

            Instance.tempSprites.Add(_key, newSprite);
        }

        /// <summary>
        /// 释放临时Sprite，使用者要在使用完毕之后自行调用。
        /// </summary>
        public static void UnloadTempSprite(string _key)
        {
            // Unknown keys are ignored.
            if (Instance.tempSprites.ContainsKey(_key))
            {
                Sprite tempSprite = Instance.tempSprites[_key];
                Instance.tempSprites.Remove(_key);
                Texture2D tempTex = tempSprite.texture;
                // Both the sprite and its texture are destroyed because this class created both.
                Object.Destroy(tempSprite);
                tempSprite = null;
                Object.Destroy(tempTex);
                tempTex = null;
            }
        }

        public static void UnloadAllTempSprites()
        {
            string[] _tempSpriteKeys = new string[Instance.tempSprites.Count];
            // The keys are copied because UnloadTempSprite removes entries while the loop runs.
            Instance.tempSprites.Keys.CopyTo(_tempSpriteKeys, 0);
            foreach (var item in _tempSpriteKeys)
            {
                UnloadTempSprite(item);
            }
        }

        #endregion
    }
}
