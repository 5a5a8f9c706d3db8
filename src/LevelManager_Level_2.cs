/*
 * Runs the in-level loop for level 2, the same as level 1 except for its messages and that a win
 * gives no key to leave. Each frame it reads Player's unit counts and shows win, loss or
 * enemies-left text. On a win it raises the saved "level" progress. Escape pauses the game and
 * shows the pause panel. Later presses close the open panels from the top down before unpausing.
 */
using UnityEngine;
using UnityEngine.UI;

//Responsible for in-level functionality compared to the levelSelect scene controller
public class LevelManager_Level_2 : MonoBehaviour {

	Player player;
	public ParticleSystem particle;
	public Text text;

    //Did the player press esc to open the ingame menus
	private bool paused = false;
    public GameObject pauseInterface;
    public GameObject settingsInterface;
    public GameObject promptQuitUI;

    //Initializing the Manager
	void Start () 
		//retrive Player from Scene
    {
		player = GameObject.Find ("Player").GetComponent<Player>();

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
            // No key is handled here after a win; the restart prompt relies on Player, which
            // reloads the current scene when R is pressed.
            text.text = "You Captured the Fort! \n Shift + R to Restart";
            text.fontSize = 80;
            text.color = Color.blue;
            // An unset key reads as 0. On scene 2, a stored value of 1 becomes 2, and a stored 3
            // is left unchanged.
            if (PlayerPrefs.GetInt("level") < Application.loadedLevel)
            {
                PlayerPrefs.SetInt("level", Application.loadedLevel);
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
            // This runs after the win branch, so if both counts are zero the defeat text replaces
            // the victory text.
            text.text = "You have been Defeated! \n Shift + R to Restart";
            text.fontSize = 60;
            text.color = Color.red;
        }

        //Freezing game while paused
        if (!paused)
        {
            Time.timeScale = 1;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                paused = true;
                OpenPauseMenu();
            }
        }

        else if (paused)
        {
            // A time scale of 0 stops scaled time, but Update keeps running, so Escape still works
            // while paused.
            Time.timeScale = 0;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Closing settings or the quit prompt leaves paused set; only ClosePauseMenu
                // clears it.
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
        // Reloads the saved values from PlayerPrefs, which drops any slider changes that were not
        // applied.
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
        settingsInterface.GetComponent<Settings>().Apply();
    }
    public void RevertSettings()
    {
        settingsInterface.GetComponent<Settings>().Revert();
    }
}
