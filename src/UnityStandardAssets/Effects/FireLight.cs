/*
 * Makes a light flicker and drift around one unit above its parent's origin by sampling Perlin
 * noise over time, until Extinguish stops the updates and switches the light off.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class FireLight : MonoBehaviour
    {
        private float m_Rnd;
        private Light m_Light;
        private bool m_Burning = true;


        private void Start ()
        {

            // A random offset for each instance keeps several fires from flickering in step.
            m_Rnd = Random.value*100;
            m_Light = GetComponent<Light> ();

        }


        private void Update ()
        {
          
            if (m_Burning) {
                // set the light range and position to a perlin noise function for subtle changes based on time
                m_Light.intensity = 2*Mathf.PerlinNoise (m_Rnd + Time.time, m_Rnd + 1 + (Time.time*1f));
                // Each axis samples the noise at its own offset and at twice the speed of the
                // intensity, and subtracting 0.5 centres the jitter on the point above the origin.
                float r = Mathf.PerlinNoise (m_Rnd + (Time.time*2f), m_Rnd+1 + (Time.time*2f))-0.5f;
                float y = Mathf.PerlinNoise (m_Rnd + 2 + (Time.time*2f), m_Rnd + 3 + (Time.time*2f)) - 0.5f;
                float p = Mathf.PerlinNoise (m_Rnd + 4 + (Time.time*2f), m_Rnd + 5 + (Time.time*2f)) - 0.5f;
                transform.localPosition = Vector3.up + new Vector3 (r, y, p) * 1;

            }

        }
        

        
        public void Extinguish() {
            m_Burning = false;
            m_Light.enabled = false;
        }

       
    }
}
