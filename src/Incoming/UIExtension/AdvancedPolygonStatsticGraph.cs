/*
 * Draws a hexagonal stat chart as a sprite whose geometry is six triangles fanned around a center
 * vertex, colored by a 2x2 texture of graphColor. Each of the six values moves one outer corner
 * along its spoke in proportion to value / maxValue: 0 pulls it onto the center and maxValue
 * leaves it on the full hexagon. Init builds the texture, sprite and vertex arrays once, on first
 * use from Start or SetValue. OnDestroy destroys the texture and sprite that Init created.
 */
using UnityEngine;

namespace Incoming.UIExtension
{
    public class AdvancedPolygonStatsticGraph : MonoBehaviour
    {
        public float graphSize = 2;
        public int maxValue = 10;
        public Color graphColor;

        [System.NonSerialized]
        public int[] values = new int[6] { 10, 10, 10, 10, 10, 10 };

        public SpriteRenderer cacheRenderer;

        private Texture2D staticColorTexture;
        private Sprite cachedSprite;
        private Vector2[] fullverts;
        private Vector2[] curVerts;

        private void Start()
        {
            if (fullverts == null)
            {
                Init();
            }
        }

        private void OnDestroy()
        {
            if (cachedSprite != null)
            {
                Destroy(cachedSprite);
                cachedSprite = null;
            }

            if (staticColorTexture != null)
            {
                Destroy(staticColorTexture);
                staticColorTexture = null;
            }
        }

        private void Init()
        {
            staticColorTexture = new Texture2D(2, 2, TextureFormat.RGB24, false, true);
            staticColorTexture.name = "PurePink";

            Color[] allColor = new Color[4];
            for (int i = 0; i < 4; i++)
            {
                allColor[i] = graphColor;
            }
            staticColorTexture.SetPixels(allColor);
            staticColorTexture.Apply(true, false);

            // The sprite spans the 2x2 texture with 2/graphSize pixels per unit, so it is
            // graphSize world units wide, and the vertex coordinates below lie in the texture's
            // 0..2 pixel space.
            cachedSprite = Sprite.Create(staticColorTexture, new Rect(0, 0, 2f, 2.0f), new Vector2(0.5f, 0.5f), 2f/graphSize);
            cachedSprite.name = "PolygonStatistic_" + GetHashCode();

            fullverts = new Vector2[7];
            curVerts = new Vector2[7];
            // Index 0 is the center (1,1), and indices 1 to 6 are hexagon corners about 1 unit
            // from it.
            fullverts[0] = new Vector2(1, 1);
            fullverts[1] = new Vector2(1, 0);
            fullverts[2] = new Vector2(1.86f, 0.5f);
            fullverts[3] = new Vector2(1.86f, 1.5f);
            fullverts[4] = new Vector2(1, 2);
            fullverts[5] = new Vector2(0.14f, 1.5f);
            fullverts[6] = new Vector2(0.14f, 0.5f);
           
            fullverts.CopyTo(curVerts,0);

            // Each triangle runs from the center through two neighbouring corners, and the last
            // one closes from corner 6 back to corner 1.
            ushort[] allTriangles = { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5, 0, 5, 6, 0, 6, 1 };
            cachedSprite.OverrideGeometry(fullverts, allTriangles);

            cacheRenderer.sprite = cachedSprite;
        }

        public void SetValue(int _index, int _value)
        {
            if (fullverts == null)
            {
                Init();
            }

            // _index must be 0 to 5; it maps to vertex _index + 1 because vertex 0 is the center.
            values[_index] = _value;
            // For example, with maxValue 10, a value of 5 at index 0 moves corner (1,0) to
            // (1,0.5). The result is not clamped, so a value above maxValue pushes the corner
            // outside the hexagon.
            curVerts[_index + 1] = (fullverts[_index + 1] - new Vector2(1, 1))*((float)_value/ (float)maxValue)+ new Vector2(1, 1);
            // The existing triangle list is reused, so only vertex positions change.
            cachedSprite.OverrideGeometry(curVerts, cachedSprite.triangles);
        }
    }
}
