/*
 * A destructible scene object with health. Damage lowers health, and Update watches the
 * foundations. When health drops below zero, or enough foundations are destroyed, Destroy runs
 * once. Destroy turns the object into loose rubble: it adds a Rigidbody pushed by the given
 * velocity, removes its nav-mesh obstacle, reparents it under the Rubble object, whitens it,
 * counts it in Player.objectsDestroyed and plays its destroy sound. playHitEffect spawns the
 * particle and sound prefabs at a struck point. Other scripts react to the public destroyed flag.
 */
using UnityEngine;

[System.Serializable]
public class GameObj : MonoBehaviour
{

    [HideInInspector]
    public int health;
    [HideInInspector]
    public bool damageable;
    [HideInInspector]
    public bool burnable;
    /// <summary>
    /// These are the objects this one rests on. An empty array turns off the collapse check in
    /// Update.
    /// </summary>
    public GameObj[] foundations;
    [HideInInspector]
    public int destroyThreshold;
    [HideInInspector]
    public bool destroyed;
    [HideInInspector]
    public bool structure;
    [HideInInspector]
    public bool useSnap;
    [HideInInspector]
    public float size;
    [HideInInspector]
    public float mass;

    [HideInInspector]
    public GameObject hitParticle;
    [HideInInspector]
    public GameObject hitSound;
    [HideInInspector]
    public float pitchRange;

    [HideInInspector]
    public GameObject destroySound;

    MeshRenderer _mr;
    
    Transform _rubble;

    NavMeshObstacle _nmo;

    AudioSource _destroySound;

    void Start()
    {
        _mr = GetComponent<MeshRenderer>();
        if (GetComponent<NavMeshObstacle>() != null)
        {
            _nmo = GetComponent<NavMeshObstacle>(); 
        }
    
        // A scene object named Rubble must exist, or reading transform on the null result throws.
        _rubble = GameObject.Find("Rubble").transform;
        if(destroySound != null)
        {
            _destroySound = destroySound.GetComponent<AudioSource>();
        }
    }

    void Update()
    {
        if (foundations.Length > 0)
        {
            int foundationsDestroyed = 0;
            foreach (GameObj g in foundations)
            {
                if (g.destroyed)
                {
                    foundationsDestroyed += 1;
                }
            }
            // For example, three foundations with destroyThreshold 2 collapse once any two are
            // destroyed, and a threshold of 0 collapses on the first frame. Vector3.zero gives the
            // rubble no push. After that, Destroy returns at once on every later frame.
            if (foundationsDestroyed >= destroyThreshold)
            {
                Destroy(Vector3.zero);
            }
       

        }
    }

    void OnDrawGizmos()
    {
        if (structure)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position, size / 2);
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, size / 2);
        }
    }

    public void Damage(int damage, Vector3 velocity)
    {
        if (damageable)
        {
            health -= damage;
        }

        // Health must fall below zero, so an object at exactly 0 still stands. A non-damageable
        // object's health never changes here.
        if (health < 0 && !destroyed)
        {
            Destroy(velocity);
        }
    }

    public void Destroy(Vector3 velocity)
    {
        if (!destroyed)
        {
            destroyed = true;
            gameObject.layer = 10;
            Rigidbody _rb =  gameObject.AddComponent<Rigidbody>();
            if (_nmo != null)
            {
                _nmo.carving = false;
                Destroy(_nmo);
            }
            // The force is ten times the velocity passed in. An Explosive with damage 20 passes a
            // vector of length 20, which gives a push of 200.
            _rb.AddForce(velocity * 10);
            transform.parent = _rubble;
            if (_mr != null)
            {
                _mr.material.color = Color.white;
                _mr.material.SetColor("_EmissionColor", Color.white / 2);
            }

            // Fairly hackish
            if (Player.objectsDestroyed % 4 == 0)
            {
                // The counter is tested before it is incremented below, so a shake fires at counts
                // 0, 4, 8 and so on: one in every four destructions.
                EZCameraShake.CameraShaker.Instance.ShakeOnce(1f, 1f, 0.0f, 1f);
            }
            Player.objectsDestroyed += 1;

            if (_destroySound != null)
            {
                // This pitch range is fixed, unlike hit sounds, which use pitchRange.
                _destroySound.pitch = Random.Range(0.6f, 1.4f);
                _destroySound.Play();
            }
        }
    }

    public void playHitEffect(Vector3 point, Vector3 normal)
    {
        GameObject particleObject = (GameObject)Instantiate(hitParticle, point, Quaternion.identity);
        AudioSource source = (Instantiate(hitSound, point, Quaternion.identity) as GameObject).GetComponent<AudioSource>();
        if (particleObject != null)
        {
            // Looking at a point one normal-length away points the particle's forward axis along
            // the surface normal.
            particleObject.transform.LookAt(normal + particleObject.transform.position);
            particleObject.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            print(gameObject.name + " is missing a particle effect.");
        }

        if (source != null && source.isActiveAndEnabled)
        {
            // With a pitchRange of 0.2, the pitch falls between 0.8 and 1.2.
            source.pitch = Random.Range(1f - pitchRange, 1f + pitchRange);
            source.Play();
        }
        else
        {
            print(gameObject.name + " is missing a sound effect.");
        }
    }
}
