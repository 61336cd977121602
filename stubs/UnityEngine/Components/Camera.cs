// Stand-in for UnityEngine's Camera (engine stand-in; no Unity here): an orthographic, unrotated camera at its transform.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public float farClipPlane { get; set; } = 1000f;

        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        public float aspect
        {
            get { return pixelRect.width / pixelRect.height; }
        }

        // The enabled camera tagged "MainCamera", else the first enabled one.
        public static Camera main
        {
            get
            {
                var cameras = Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
                // Unlike Unity, which gives null when no enabled camera is tagged MainCamera, this
                // falls back to the first enabled camera found.
                return cameras.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            Vector3 eye = transform.position;
            float x = eye.x + ((position.x - pixels.x) / pixels.width * 2f - 1f) * halfWidth;
            float y = eye.y + ((position.y - pixels.y) / pixels.height * 2f - 1f) * halfHeight;
            return new Vector3(x, y, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            Vector3 eye = transform.position;
            float x = pixels.x + ((position.x - eye.x) / halfWidth + 1f) * 0.5f * pixels.width;
            float y = pixels.y + ((position.y - eye.y) / halfHeight + 1f) * 0.5f * pixels.height;
            return new Vector3(x, y, position.z - eye.z);
        }
    }
}
