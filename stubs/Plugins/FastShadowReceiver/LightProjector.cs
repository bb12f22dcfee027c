// Stand-in for Nyahoon Games' Fast Shadow Receiver: LightProjector, the shadow projector that follows its target.
// Each LateUpdate it keeps the target centred on its light axis, at the distance along that axis it first had.
using System;
using UnityEngine;

namespace FastShadowReceiver
{
    public class LightProjector : MonoBehaviour
    {
        public Transform m_target;

        [NonSerialized] private Transform followed;
        [NonSerialized] private float distance;

        private void LateUpdate()
        {
            if (m_target == null) return;
            Vector3 axis = transform.forward;
            if (m_target != followed)
            {
                followed = m_target;
                distance = Mathf.Max(0f, Vector3.Dot(m_target.position - transform.position, axis));
            }
            transform.position = m_target.position - axis * distance;
        }
    }
}
