// Stand-in for Cinemachine: FreeLook and virtual cameras (priority, follow and look-at targets, the
// FreeLook's two axes and three orbits), and the brain on the main camera, which after the frame's
// updates turns the live camera's axes by the mouse and gives the main camera that camera's pose.
// A camera that goes live is cut to at once.
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct AxisState
    {
        public float Value;
        public float m_MaxSpeed;
    }

    public abstract class CinemachineVirtualCameraBase : Behaviour
    {
        static int activations;
        internal int activated;
        public int Priority = 10;
        public Transform Follow;
        public Transform LookAt;

        private void OnEnable()
        {
            activated = ++activations;
            foreach (var brain in Engine.behaviours.OfType<CinemachineBrain>().Where(b => b.live)) brain.Cut();
        }

        // Where the main camera goes while this one is live.
        internal abstract void Pose(Transform camera);

        protected void Aim(Transform camera)
        {
            if (LookAt != null) camera.LookAt(LookAt.position);
        }
    }

    public class CinemachineFreeLook : CinemachineVirtualCameraBase
    {
        [Serializable]
        public struct Orbit
        {
            public float m_Radius;
        }

        public AxisState m_XAxis;
        public AxisState m_YAxis;
        public Orbit[] m_Orbits = new Orbit[3];

        // The mouse turns the axes at their max speeds; Y stays within 0 to 1.
        internal void Turn()
        {
            m_XAxis.Value += Input.mouse.x * m_XAxis.m_MaxSpeed * Time.deltaTime;
            m_YAxis.Value = Mathf.Clamp(m_YAxis.Value + Input.mouse.y * m_YAxis.m_MaxSpeed * Time.deltaTime, 0f, 1f);
        }

        // Around Follow at the middle orbit's radius: heading m_XAxis.Value degrees (0 looks toward
        // +z, 90 toward +x), higher by the radius times m_YAxis.Value (0 to 1).
        internal override void Pose(Transform camera)
        {
            if (Follow == null) return;
            float radius = m_Orbits[1].m_Radius, heading = m_XAxis.Value * Mathf.Deg2Rad;
            camera.position = Follow.position + new Vector3(-MathF.Sin(heading) * radius, m_YAxis.Value * radius, -MathF.Cos(heading) * radius);
            Aim(camera);
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        const float Distance = 3f;

        // Behind Follow, turned with it.
        internal override void Pose(Transform camera)
        {
            if (Follow == null) return;
            camera.rotation = Follow.rotation;
            camera.position = Follow.position - Follow.forward * Distance;
            Aim(camera);
        }
    }

    public class CinemachineBrain : Behaviour
    {
        // The live camera is the active one with the highest Priority, of equal ones the last activated.
        static CinemachineVirtualCameraBase Live() => Engine.behaviours.OfType<CinemachineVirtualCameraBase>()
            .Where(c => c.live).OrderByDescending(c => c.Priority).ThenByDescending(c => c.activated).FirstOrDefault();

        internal void Cut() => Live()?.Pose(transform);

        internal override void Tick()
        {
            if (Live() is CinemachineFreeLook freeLook) freeLook.Turn();
            Cut();
        }
    }
}
