using UnityEngine;
using UnityEngine.UI;

//Handles MISC functions for Level Select Scene
public class LevelsManager : MonoBehaviour {

    //Load how many levels cleared from Build in memory
    public static int levelsCompleted;

    //Call out every level in the editor and apply it to the manager
    public Level[] levels;

    //Info on the selected level
    public Level selectedLevel;

    //Camera control script attached to Scene Controller;
    levelSelect_Controller _controller;

    //Level Interface UI and elements
    public GameObject levelInterface; //(Contains title, image, description, and play button)
    public GameObject previousButtonUI;
    public GameObject nextButtonUI; //Interfaces with buttons to progress through levels
    public GameObject playButtonUI; //Loads the selected level
    public GameObject imageUI;
    public GameObject descriptionUI;//On Screen display for level details
	
    //Initialize
	void Start () {
        //Initialize
        levelsCompleted = PlayerPrefs.GetInt("level");
        // Requires an object named "Controller" with a levelSelect_Controller in the scene.
        _controller = GameObject.Find("Controller").GetComponent<levelSelect_Controller>();
        //Start without level selection UI
        levelInterface.SetActive(false);
    }

    //Interface Prev/Next buttons for scrolling level clicks
    void Update()
    {
        if (selectedLevel != null)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                PreviousLevel();
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                NextLevel();
            }
        }
    }

    //Level is going to be pointed to by levelSelect Monobehaviours attached to the levels themselves
    //Tells this manager which level is currently being selected to display level details
    public void SelectLevel(Level l)
    {
        selectedLevel = l;
        OpenLevelInterface();
    }

    //Tells this manager to close level details
    public void DeselectLevel()
    {
        selectedLevel = null;
        CloseLevelInterface();
    }

    public void NextLevel()
    {
        // Level.level is one-based while levels is zero-based, so levels[level] is the next entry;
        // level 2 gives index 2, the third level.
        if (selectedLevel.level < levels.Length && levels[selectedLevel.level] != null)
        {
            //Get next level in list
            selectedLevel = levels[selectedLevel.level];
            //Move scene Controller to level
            _controller.SetTarget(selectedLevel.transform.GetChild(0));
            //Auto Open Level Details
            OpenLevelInterface();
        }
        
    }

    public void PreviousLevel()
    {
        // Level.level minus 2 is the previous entry's zero-based index; from level 3 this reads
        // index 1, level 2.
        if (selectedLevel.level - 2 >= 0 && levels[selectedLevel.level - 2] != null)
        {
            selectedLevel = levels[selectedLevel.level - 2];
            _controller.SetTarget(selectedLevel.transform.GetChild(0));
            OpenLevelInterface();
        }
    }

    public void PlayLevel()
    {
        // Level numbers double as build indices, index 0 being this selection scene.
        Application.LoadLevel(selectedLevel.level);
    }

    private void OpenLevelInterface()
    {
        //if a valid level is attempting to be loaded, apply that info to the UI
        if (selectedLevel != null)
        {
            levelInterface.SetActive(true);
            // Locked levels still show their image but replace the description and disable the
            // play button.
            if (selectedLevel.playable == true)
            {
                imageUI.GetComponent<Image>().sprite = selectedLevel.sprite;
                descriptionUI.GetComponent<Text>().text = selectedLevel.description;
                playButtonUI.GetComponent<Button>().enabled = true;
            }
            else if (selectedLevel.playable == false)
            {
                imageUI.GetComponent<Image>().sprite = selectedLevel.sprite;
                descriptionUI.GetComponent<Text>().text = "You have not progressed this far into the story";
                playButtonUI.GetComponent<Button>().enabled = false;
            }
        }

    }

    private void CloseLevelInterface()
    {
        if (selectedLevel != null)
        {
            // Clears the selection so arrow keys stop moving through levels.
            selectedLevel = null;
        }
        levelInterface.SetActive(false);
    }
}
