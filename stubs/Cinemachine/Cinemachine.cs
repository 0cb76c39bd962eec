// Stand-in for Cinemachine's cameras as data: priority, follow and look-at targets, the FreeLook's
// two axes and three orbits. No brain moves the main camera here.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct AxisState
    {
        public float Value;
        public float m_MaxSpeed;
    }

    public class CinemachineFreeLook : Behaviour
    {
        [Serializable]
        public struct Orbit
        {
            public float m_Radius;
        }

        public int Priority = 10;
        public Transform Follow;
        public Transform LookAt;
        public AxisState m_XAxis;
        public AxisState m_YAxis;
        public Orbit[] m_Orbits = new Orbit[3];
    }

    public class CinemachineVirtualCamera : Behaviour
    {
        public int Priority = 10;
        public Transform Follow;
        public Transform LookAt;
    }
}
