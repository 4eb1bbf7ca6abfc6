// Stand-in for ProCamera2D: the camera follows the influence-weighted mean of its targets, and a shake only prints its preset.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
    }

    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance { get; private set; }

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// duration is ignored here: the target gets its full influence at once, where ProCamera2D
        /// blends it in over that time.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f)
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV };
            CameraTargets.Add(target);
            return target;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);
        }

        void LateUpdate()
        {
            float x = 0, y = 0, h = 0, v = 0;
            foreach (CameraTarget t in CameraTargets)
            {
                if (t.TargetTransform)
                {
                    x += t.TargetTransform.position.x * t.TargetInfluenceH;
                    h += t.TargetInfluenceH;
                    y += t.TargetTransform.position.y * t.TargetInfluenceV;
                    v += t.TargetInfluenceV;
                }
            }
            Vector3 p = transform.position;
            transform.position = new Vector3(h > 0 ? x / h : p.x, v > 0 ? y / v : p.y, p.z);
        }
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        /// <summary>
        /// Only logs the preset name; the camera does not move.
        /// </summary>
        public void Shake(string presetName)
        {
            Debug.Log("Camera shake: " + presetName);
        }
    }
}
