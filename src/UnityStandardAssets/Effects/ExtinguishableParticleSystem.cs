using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ExtinguishableParticleSystem : MonoBehaviour
    {
        // a list of all the particle systems in this object
        private ParticleSystem[] m_Systems;
        public float multiplier = 1;
        
        void Start()
        {
            m_Systems = GetComponentsInChildren<ParticleSystem>();
           
        }

        /// <summary>
        /// Stops new particles only, and running it before Start leaves m_Systems null.
        /// </summary>
        public void Extinguish()
        {
            // disable emission in all child particle systems
            foreach (var ps in m_Systems)
            {
                var emission = ps.emission;
                emission.enabled = false;
            }
        }
    }
}
