using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class SmokeParticles : MonoBehaviour
    {
        public AudioClip[] extinguishSounds; // the sounds played when the smoke first appears.
     
        private void Start()
        {
            // Random clip per spawn; an empty array makes the index throw.
            GetComponent<AudioSource>().clip = extinguishSounds[Random.Range(0, extinguishSounds.Length)];
            GetComponent<AudioSource>().Play();
          
        }
    }
}
