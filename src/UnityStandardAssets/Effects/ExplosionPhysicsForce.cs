/*
 * Waits one frame so debris spawned by the explosion exists, then gives each rigidbody with a
 * collider inside a sphere around this object one explosion impulse, scaling the radius, force and
 * upward lift by the multiplier on this object's ParticleSystemMultiplier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : MonoBehaviour
    {
        public float explosionForce = 4;

        private IEnumerator Start()
        {
          
            // wait one frame because some explosions instantiate debris which should then
            // be pushed by physics force
            yield return null;

            float multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;
            // With multiplier 2 the radius is 20, the force 8 and the upward modifier 2.
            float r = 10 * multiplier;
            var cols = Physics.OverlapSphere(transform.position, r);
            var rigidbodies = new List<Rigidbody>();
            foreach (var col in cols)
            {
                // Several colliders can share one rigidbody, so each rigidbody is kept once and
                // pushed only once.
                if (col.attachedRigidbody != null && !rigidbodies.Contains(col.attachedRigidbody))
                {
                    rigidbodies.Add(col.attachedRigidbody);
                }
            }
            foreach (var rb in rigidbodies)
            {
                rb.AddExplosionForce(explosionForce * multiplier, transform.position, r, 1 * multiplier, ForceMode.Impulse);
            }
        }
    }
}
