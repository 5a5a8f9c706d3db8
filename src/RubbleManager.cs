using UnityEngine;

public class RubbleManager : MonoBehaviour {

    //Create a limit to the amount of satisfying destruction the game can handle simultaniously without overheating processor
    private static int maxRubble;
    public int currentRubble;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        //Physics adjust
        if(transform.childCount != currentRubble)
        {
            currentRubble = transform.childCount;

            //Remove debris if there's too much going on
            if (currentRubble > maxRubble)
            {
                // Removes the oldest child, one per change, so an excess drains over several
                // frames.
                Destroy(transform.GetChild(0).gameObject);
            }
            
            //Each debris governing physics with a rigid body and what not, just override with specified mass
            foreach (Transform child in transform)
            {
                //Determine which game objects are actually falling apart, grass and bushes don't have mass after all
                if (child.GetComponent<Rigidbody>().mass != child.GetComponent<GameObj>().mass)
                {
                    child.GetComponent<Rigidbody>().mass = child.GetComponent<GameObj>().mass;
                }
            }
        }

        //If keypad is adjusted
        if(Input.GetKeyDown(KeyCode.KeypadPlus) && maxRubble < 1000)
        {
            maxRubble += 10;
        }
        //Avoid negatives
        if(Input.GetKeyDown(KeyCode.KeypadMinus) && maxRubble > 0)
        {
            maxRubble -= 10;
        }
	}

    //Setter so that augmenting settings can change the total amount of debris displayed for performance
    public static void SetMaxRubble(int newMaxRubble)
    {
        maxRubble = newMaxRubble;
    }
}
