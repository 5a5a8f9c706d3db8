using UnityEngine;
using UnityEngine.UI;

//Behaviour for OnScreen Prompt for regeneration progression
public class UnitRegenSlider : MonoBehaviour {
    
    //Accessing the sliders component to manipulate the fill
    Slider _s;

    //Requirement to regen = so many units killed
    //Formula = (number of units on team)^2/2 * 20 + 10

	void Start () {
        _s = GetComponent<Slider>();
    }
	
	// Update is called once per frame
	void Update () {
        //set current value and max value of slider
        _s.value = Player.objectsDestroyed;
        // Looks up "Player" every frame; this must match Player's threshold, e.g. 3 units need
        // 3*3/2*20+10 = 100.
        _s.maxValue = (int)((Mathf.Pow(GameObject.Find("Player").GetComponent<Player>().playerUnitCount, 2) / 2)
                            * 20) + 10; //Formula, same as the player's regeneration requirement

	}
}
