/*
 * Turns the destruction of the attached GameObj into a one-time blast. The first frame it sees the
 * object destroyed, it shakes the camera, damages every GameObj within radius except those on
 * layer 9, and puts every squad into agro. The detonated flag stops later frames from repeating
 * this.
 */
using UnityEngine;

public class Explosive : MonoBehaviour {

    public int damage;
    GameObj gameObj;
    bool detonated;

    public float radius;

	// Use this for initialization
	void Start ()
    {
        gameObj = GetComponent<GameObj>();
	}
	
	// Update is called once per frame
	void Update ()
    {

        if (gameObj.destroyed && !detonated)
        {
            EZCameraShake.CameraShaker.Instance.ShakeOnce(5f, 5f, 0.0f, 4f);

            Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
            foreach (Collider col in colliders)
            {
                // The sphere also contains this object's own collider, so it is damaged again,
                // which can only lower its health because it is already destroyed.
                if(col.GetComponent<GameObj>() != null && col.gameObject.layer != 9)
                {
                    GameObj obj = col.GetComponent<GameObj>();
                    // Knockback scales with damage and points away from the blast.
                    obj.Damage(damage, (obj.transform.position - transform.position).normalized * damage);
                    
                }
            }

            foreach(Squad s in Squad.allSquads)
            {
                s.AgroSquad();
            }
            detonated = true;
        }	
	}
}
