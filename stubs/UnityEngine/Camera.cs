// Stand-in for UnityEngine.Camera: an orthographic camera on a 1920 x 1080 screen, and RectTransformUtility.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed here, where Unity reads the real screen size.
        /// </summary>
        internal const float ScreenWidth = 1920f;
        internal const float ScreenHeight = 1080f;

        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Behaviours<Camera>(false))
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float UnitsPerPixel => orthographicSize * 2f / ScreenHeight;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(cam.x + (position.x - ScreenWidth / 2) * UnitsPerPixel, cam.y + (position.y - ScreenHeight / 2) * UnitsPerPixel, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3((position.x - cam.x) / UnitsPerPixel + ScreenWidth / 2, (position.y - cam.y) / UnitsPerPixel + ScreenHeight / 2, position.z - cam.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) => ScreenToWorldPoint(new Vector3(position.x * ScreenWidth, position.y * ScreenHeight, position.z));

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), Vector3.forward);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point less the rect's position.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores cam and the rect's rotation and scale and always returns true; Unity
            // projects through the camera onto the rect's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
