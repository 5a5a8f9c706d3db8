/*
 * A fired shot. Its trail material follows its layer every frame. On its first collision it plays
 * the struck GameObj's hit effect and damages it if the target is on layer 9 or the shot itself is
 * on layer 8, shaking the camera whenever it deals damage. It then destroys itself and its trail,
 * whatever it hit.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public int damage;
    public GameObject trail;
    public Material enemyTrail;
    public Material friendlyTrail;

    // Update is called once per frame
    void Update()
    {
        // Layer 8 shows the friendly trail, and any other layer shows the enemy trail.
        trail.GetComponent<TrailRenderer>().material = gameObject.layer == 8 ? friendlyTrail : enemyTrail;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.GetComponent<GameObj>())
        {
            GameObj gameObj = col.gameObject.GetComponent<GameObj>();
            gameObj.playHitEffect(col.contacts[0].point, col.contacts[0].normal);
            if (col.gameObject.layer == 9)
            {
                // The projectile's current velocity is passed on, so a faster hit pushes rubble
                // harder.
                gameObj.Damage(damage, GetComponent<Rigidbody>().velocity);
                EZCameraShake.CameraShaker.Instance.ShakeOnce(1f, 1f, 0.0f, 1f);
            }
            else if (col.gameObject.layer != 9 && gameObject.layer == 8)
            {
                gameObj.Damage(damage, GetComponent<Rigidbody>().velocity);
                EZCameraShake.CameraShaker.Instance.ShakeOnce(1f, 1f, 0.0f, 1f);
            }
        }
        Destroy(trail);
        Destroy(gameObject);
    }
}
