/*
 * Runs the in-level loop for level 1. Each frame it reads the unit counts that Player recomputes
 * and writes a win, loss or enemies-left message into one Text. On a win it raises the saved
 * "level" progress. Escape pauses the game and shows the pause panel. While paused, each Escape
 * closes the topmost open panel in the order settings, quit prompt, then pause panel. Settings
 * calls are passed to the Settings component on the settings panel.
 */
using UnityEngine;
using UnityEngine.UI;

//Responsible for in-level functionality compared to the levelSelect scene controller
public class LevelManager_Level_1 : MonoBehaviour {

	/// <summary>
	/// Set once in Start. Update reads its enemyUnitCount and playerUnitCount, which Player
	/// recounts from the living Units each frame.
	/// </summary>
	Player player;
	public ParticleSystem particle;
	public Text text;

    //Did the player press esc to open the ingame menus
	private bool paused;
    public GameObject pauseInterface;
    public GameObject settingsInterface;
    public GameObject promptQuitUI;

    //Initializing the Manager
	void Start () 
		//retrive Player from Scene
    {
		// If no object named "Player" exists, this throws, and every Update would then fail on the
		// null reference.
		player = GameObject.Find ("Player").GetComponent<Player>();

        // All three panels start hidden, so the Escape cascade in Update begins from the unpaused
        // state.
        pauseInterface.SetActive(false);
        settingsInterface.SetActive(false);
        promptQuitUI.SetActive(false);
    }

    //Manage the state of the level
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F12))
        {
            GameObject.Find("Canvas").GetComponent<Canvas>().enabled = !GameObject.Find("Canvas").GetComponent<Canvas>().enabled;
        }

        //If player owns the fort, display win condition and save that level was achieved
        if (player.enemyUnitCount == 0)
        {
            text.text = "You Captured the Fort! \n [Enter] to return to level select";
            text.fontSize = 40;
            text.color = Color.green;
            // An unset key reads as 0, so a first win on scene 1 stores 1. The comparison only
            // ever raises the stored index, so replaying an earlier level keeps the higher
            // progress.
            if (PlayerPrefs.GetInt("level") < Application.loadedLevel)
            {
                PlayerPrefs.SetInt("level", Application.loadedLevel);
            }
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Scene index 0 is the same scene Quitlevel loads.
                Application.LoadLevel(0);
            }
        }

        //Display remaining enemies
        else if (player.enemyUnitCount > 0)
        {
            if (text != null)
            {
                text.text = "Enemies Left: " + player.enemyUnitCount;
            }
        }

        //Display loss condition
        if (player.playerUnitCount == 0)
        {
            // This check comes after the win branch. If both counts are zero in one frame, the
            // defeat text overwrites the victory text, but the progress has already been saved.
            text.text = "You have been Defeated! \n [R] to Restart \n ";
            text.fontSize = 40;
            text.color = (Color.red + Color.black) / 2;
        }

        //Freezing game while paused
        if (!paused)
        {
            // After Escape sets paused, this frame still runs at full speed; the freeze comes from
            // the else branch on the next frame.
            Time.timeScale = 1;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                paused = true;
                OpenPauseMenu();
            }
        }

        else if (paused)
        {
            Time.timeScale = 0;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Only one panel closes per press. Only ClosePauseMenu clears paused, so closing
                // settings or the quit prompt leaves the game frozen on the pause panel.
                if (settingsInterface.activeInHierarchy)
                {
                    CloseSettingsMenu();
                }
                else if (promptQuitUI.activeInHierarchy)
                {
                    ClosePromptQuit();
                }
                else if (pauseInterface.activeInHierarchy)
                {
                    ClosePauseMenu();
                }
            }
        }
    }

    public void OpenPauseMenu()
    {
        pauseInterface.SetActive(true);
    }

    public void ClosePauseMenu()
    {
        pauseInterface.SetActive(false);
        paused = false;
    }

    public void OpenSettingsMenu()
    {
        settingsInterface.SetActive(true);
    }

    public void CloseSettingsMenu()
    {
        settingsInterface.SetActive(false);
        // Initialize reloads the values from PlayerPrefs and resets the sliders, so edits not
        // saved through ApplySettings are dropped.
        settingsInterface.GetComponent<Settings>().Initialize();
    }

    public void PromptQuit()
    {
        promptQuitUI.SetActive(true);
    }

    public void ClosePromptQuit()
    {
        promptQuitUI.SetActive(false);
    }

    public void Quitlevel()
    {
        Application.LoadLevel(0);
    }

    public void ApplySettings()
    {
        // Pushes the Settings static values to the screen, camera, quality level and rubble limit,
        // then saves them to PlayerPrefs.
        settingsInterface.GetComponent<Settings>().Apply();
    }
    public void RevertSettings()
    {
        // Sets fixed defaults, applies and saves them, then reloads the UI from the saved values.
        settingsInterface.GetComponent<Settings>().Revert();
    }
}
