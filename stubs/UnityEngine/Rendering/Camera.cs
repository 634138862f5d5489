// Stands in for the Unity engine: cameras (a plain perspective projection over Screen's size), canvases and the graphics statics; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> cameras = new List<Camera>();

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public float[] layerCullDistances = new float[32];

        public Camera()
        {
            cameras.Add(this);
        }

        /// <summary>
        /// The first enabled camera tagged "MainCamera", or else the first enabled camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                cameras.RemoveAll(c => c == null);
                return cameras.Find(c => c.isActiveAndEnabled);
            }
        }

        private float FocalLength
        {
            get { return Screen.height * 0.5f / (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        /// <summary>
        /// x and y in pixels from the bottom left, z the depth in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 _position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (_position - transform.position);
            float f = FocalLength;
            float z = Mathf.Abs(local.z) < 1E-06f ? 1E-06f : local.z;
            return new Vector3(Screen.width * 0.5f + local.x * f / z, Screen.height * 0.5f + local.y * f / z, local.z);
        }

        public Ray ScreenPointToRay(Vector3 _position)
        {
            float f = FocalLength;
            Vector3 dir = transform.rotation * new Vector3((_position.x - Screen.width * 0.5f) / f, (_position.y - Screen.height * 0.5f) / f, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1f;

        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Where the ray through the screen point meets the plane of the rect; without a camera the point is
        /// taken straight on, as an overlay canvas sees it.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform _rect, Vector2 _screenPoint, Camera _cam, out Vector3 _worldPoint)
        {
            Ray ray = _cam != null ? _cam.ScreenPointToRay(_screenPoint) : new Ray(new Vector3(_screenPoint.x, _screenPoint.y, -100f), Vector3.forward);
            Vector3 normal = _rect.rotation * -Vector3.forward;
            float denom = Vector3.Dot(normal, ray.direction);
            _worldPoint = Vector2.zero;
            if (Mathf.Abs(denom) < 1E-06f) return false;
            float t = Vector3.Dot(_rect.position - ray.origin, normal) / denom;
            if (t < 0f) return false;
            _worldPoint = ray.GetPoint(t);
            return true;
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture _source, RenderTexture _dest, Material _mat)
        {
        }

        public static void Blit(Texture _source, RenderTexture _dest)
        {
        }
    }

    public static class GUILayout
    {
        public static Vector2 BeginScrollView(Vector2 _scrollPosition, bool _alwaysShowHorizontal, bool _alwaysShowVertical)
        {
            return _scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void Label(string _text)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        OpenGLES2 = 8,
        OpenGLES3 = 11
    }
}
