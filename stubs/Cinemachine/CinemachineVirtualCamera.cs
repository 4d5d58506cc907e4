// Working replacement for Cinemachine: the virtual camera component and its lens settings (values are kept).
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public static LensSettings Default => new LensSettings { FieldOfView = 40f, NearClipPlane = 0.1f, FarClipPlane = 5000f };

        public float FieldOfView;
        public float NearClipPlane;
        public float FarClipPlane;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = LensSettings.Default;
    }
}
