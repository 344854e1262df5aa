// Stand-in for the Unity engine's Cinemachine package: virtual cameras, and a brain whose active camera is
// the live one that went live last.
using System.Linq;
using UnityEngine;

namespace Unity.Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        static int s_LiveCount;
        internal int liveSince;

        void OnEnable() => liveSince = ++s_LiveCount;
    }

    public class CinemachineCamera : CinemachineVirtualCameraBase
    {
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineVirtualCameraBase ActiveVirtualCamera =>
            FindObjectsByType<CinemachineVirtualCameraBase>(FindObjectsInactive.Exclude, FindObjectsSortMode.None)
                .Where(camera => camera.isActiveAndEnabled)
                .OrderBy(camera => camera.liveSince)
                .LastOrDefault();

        public void ManualUpdate() { }
    }
}
