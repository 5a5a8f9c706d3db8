using UnityEngine;

/// <summary>
/// A trigger that alerts every Unit under its grandparent once, when an object on layer 8, 9 or 12
/// enters it, and plays the player's alert sound.
/// </summary>
public class Vision : MonoBehaviour {

    private Unit[] unitsToAgro;
    private Player p;
    public bool agro;

	void Start () {
        p = GameObject.Find("Player").GetComponent<Player>();
        unitsToAgro = transform.parent.parent.GetComponentsInChildren<Unit>();
    }
	
	
	void OnTriggerEnter(Collider col) {
        if (col.gameObject.layer == 9 || col.gameObject.layer == 8 || col.gameObject.layer == 12) {
            Agro();
        }
    }

    public void Agro() {
        if(!agro) {
            foreach(Unit u in unitsToAgro) {
                u.Agro();
                foreach (Transform t in u.transform) {
                    // Marking the other Vision triggers in the group as alerted makes their Agro
                    // do nothing, so the group is not alerted twice and the sound does not play
                    // again.
                    if (t.gameObject.name == "Vision") {
                        t.GetComponent<Vision>().agro = true;
                    }
                }
            }
            p.alertSound.Play();
            agro = true;
        }
    }
}
