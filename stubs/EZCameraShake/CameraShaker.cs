// A small working replacement for the EZCameraShake library, written from the game's calls:
// ShakeOnce shakes the object this sits on with a fading, roughness-paced offset of its local
// position, which returns to rest when every shake is over.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        static CameraShaker instance;
        public Vector3 restPosition;
        List<Shake> shakes = new List<Shake>();

        class Shake { public float magnitude, roughness, fadeInTime, fadeOutTime, age, seed; }

        // The CameraShaker of the loaded scene.
        public static CameraShaker Instance
        {
            get
            {
                if (instance == null)
                {
                    Object[] found = FindObjectsOfType(typeof(CameraShaker));
                    instance = found.Length > 0 ? (CameraShaker)found[0] : null;
                }
                return instance;
            }
        }

        void Start()
        {
            restPosition = transform.localPosition;
        }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            shakes.Add(new Shake { magnitude = magnitude, roughness = roughness, fadeInTime = fadeInTime, fadeOutTime = fadeOutTime, seed = Random.value * 100 });
        }

        void Update()
        {
            Vector3 offset = Vector3.zero;
            for (int i = shakes.Count - 1; i >= 0; i--)
            {
                Shake s = shakes[i];
                s.age += Time.deltaTime;
                float fade = s.age < s.fadeInTime ? s.age / s.fadeInTime : 1 - (s.age - s.fadeInTime) / s.fadeOutTime;
                if (fade <= 0) { shakes.RemoveAt(i); continue; }
                float t = s.seed + s.age * s.roughness * 10;
                offset += new Vector3(Mathf.PerlinNoise(t, 0) - 0.5f, Mathf.PerlinNoise(0, t) - 0.5f, Mathf.PerlinNoise(t, t) - 0.5f) * s.magnitude * fade;
            }
            transform.localPosition = restPosition + offset;
        }
    }
}
