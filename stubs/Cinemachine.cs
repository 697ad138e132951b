// Stand-in for the Cinemachine package: only the members the game calls. A virtual camera with a
// framing transposer follows its target; the brain names the live camera.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineComponentBase : Behaviour { }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_DeadZoneWidth, m_DeadZoneHeight;
    }

    public class CinemachineVirtualCamera : Behaviour
    {
        public LensSettings m_Lens;
        public int Priority = 10;
        public Transform Follow { get; set; }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();

        internal override void EngineUpdate()
        {
            var body = GetCinemachineComponent<CinemachineFramingTransposer>();
            if (Follow == null || body == null) return;
            // The target is kept inside the dead zone, a fraction of the lens's height around the centre.
            float halfWidth = body.m_DeadZoneWidth * m_Lens.OrthographicSize, halfHeight = body.m_DeadZoneHeight * m_Lens.OrthographicSize;
            var offset = Follow.position - transform.position;
            float x = offset.x > halfWidth ? offset.x - halfWidth : offset.x < -halfWidth ? offset.x + halfWidth : 0;
            float y = offset.y > halfHeight ? offset.y - halfHeight : offset.y < -halfHeight ? offset.y + halfHeight : 0;
            transform.position += new Vector3(x, y, 0);
        }
    }

    /// <summary>Sits on the main camera: the live camera is the active one of highest priority.</summary>
    public class CinemachineBrain : Behaviour
    {
        public CinemachineVirtualCamera ActiveVirtualCamera =>
            FindObjectsOfType<CinemachineVirtualCamera>().Where(c => c.enabled).OrderByDescending(c => c.Priority).FirstOrDefault();
    }
}
