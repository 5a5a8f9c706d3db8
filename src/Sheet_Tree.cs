using UnityEngine;

//Methods used to managaged the characters of a sprite sheet
//This script gets attatched to a prefab of the various characters on one page
public class Sheet_Tree : MonoBehaviour {

    //How far apart are they? (testing purposes)
    public float spacing;

    //Do you have to run the application every time you do a minor visual tweak? (testing purposes)
    public bool realtimeEditing;

    // Use this for initialization
    void Start () {
        int index = 0;
        //Position every character in the prefab
        foreach (Transform child in transform)
        {
            // Children stack upward along local y in hierarchy order, one spacing apart.
            child.transform.localPosition = new Vector3(0, index * spacing, 0);
            index += 1;
        }
    }
	
	// Update is called once per frame
	void Update () {
        //Apply positioning to avoid continual running
        if (realtimeEditing) {
            int index = 0;
            foreach (Transform child in transform) {
                child.transform.localPosition = new Vector3(0, index * spacing, 0);
                index += 1;
            }
        }
	}
}
