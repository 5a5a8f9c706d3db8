using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour
    {
        public float multiplier = 1;

        private void Start()
        {
            var systems = GetComponentsInChildren<ParticleSystem>();
            foreach (var ps in systems)
            {
                // just multiply all the common values like size, speed etc
                // note, more complex particle systems will need more attention as there are more values to play with
                ps.startSize *= multiplier;
                ps.startSpeed *= multiplier;
                // Lifetime moves only halfway toward the multiplier: multiplier 3 gives double
                // lifetime.
                ps.startLifetime *= Mathf.Lerp(multiplier, 1, 0.5f);
                // Restart so every particle uses the scaled values.
                ps.Clear();
                ps.Play();
            }

        }
    }
}
