// Stand-in for the Unity engine: Camera (perspective projection on the Screen size; main by the MainCamera tag)
using System;
using StandIn;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", in creation order.</summary>
        public static Camera main
        {
            get { return World.MainCamera(); }
        }

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x, y;
            if (orthographic)
            {
                x = local.x / (orthographicSize * aspect);
                y = local.y / orthographicSize;
            }
            else
            {
                float f = 1f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = local.z == 0f ? 1e-6f : local.z;
                x = local.x * f / (aspect * z);
                y = local.y * f / z;
            }
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
