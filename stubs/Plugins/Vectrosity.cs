// Stands in for Vectrosity: lines are kept but never drawn.
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous
    }

    public class VectorLine
    {
        private static Canvas vectorCanvas;

        public bool active = true;
        public float textureScale;

        public VectorLine(string _name, Vector2[] _points, Material _material, float _width)
        {
        }

        public VectorLine(string _name, Vector3[] _points, Material _material, float _width, LineType _lineType)
        {
        }

        /// <summary>
        /// The canvas the lines would be drawn on, made on first use and kept across scenes.
        /// </summary>
        public static Canvas canvas
        {
            get
            {
                if (vectorCanvas == null)
                {
                    GameObject obj = new GameObject("VectorCanvas");
                    Object.DontDestroyOnLoad(obj);
                    vectorCanvas = obj.AddComponent<Canvas>();
                }
                return vectorCanvas;
            }
        }

        public static void Destroy(ref VectorLine _line)
        {
            _line = null;
        }

        public void MakeRect(Rect _rect)
        {
        }

        public void Draw()
        {
        }
    }
}
