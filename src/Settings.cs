using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Settings : MonoBehaviour {

    public bool renderUI;

    //Settings for graphics and hud
    public static int resWidth;
    public static int resHeight;
    public static float grassDensity;
    public static float grassDistance;
    public static float debris;
    public static float quality;
    public static float fov;
    public static bool fullScreen;
    public static float sensitivity;
    public static float gameVol;
    public static float musicVol;

    //UI
    public Slider sensitivityUI;
    public Text sensitivityText;
    public Slider gameVolUI;
    public Text gameVolText;
    public Slider musicVolUI;
    public Text musicVolText;
    public Toggle fullscreenUI;
    public Dropdown resolutionsUI;
    public Resolution[] resolutions;
    public Slider qualityUI;
    public Text qualityText;
    public Slider grassDensityUI;
    public Text grassDensityText;
    public Slider grassDistanceUI;
    public Text grassDistanceText;
    public Slider debrisUI;
    public Text debrisText;
    public Slider fovUI;
    public Text fovText;
    private List<string> allResolutions = new List<string>();
    //This could be automated, but i'm too lazy
    //Furthermore having all these tooltips will make it so that the ui is easier to tweak
    
    //How many different resolutions the computer supports
    private int resCount = 0;

    //Set up default settings
    void Start () {
        // Loads saved preferences into the UI before the saved-data check below.
        Initialize();
        resolutions = Screen.resolutions;

        //If user has played before, grab saved data
        if (PlayerPrefs.GetInt("resHeight") != 0)
        {
            
        }
        //Other wise create defaults and save them
        else
        {
            Revert();
        }
        // Applied on every start, so saved resolution and quality take effect before any menu is
        // opened.
        Apply();
        
        //Find the length of the resolutions array
        foreach (Resolution res in resolutions)
        {
            resCount += 1;
        }
        
        //Backwards for loop to reverse order that resolutions appear in
        for(int i = resCount - 1; i >= 0; i -= 1)
        {
            print(i);
            allResolutions.Add(resolutions[i].width + "x" + resolutions[i].height);
        }

        //Create a list of all info from above, and put it into the UI
        resolutionsUI.AddOptions(allResolutions);

        //Stop SettingsMenu from initially rendering until player presses button to access it
        this.gameObject.SetActive(false);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //Blindly grab the values from the different ways of adjusting settings
    public void GetFullscreen()
    {
        fullScreen = fullscreenUI.isOn;
    }

    //All of the sensitivity settings rounded to the nearest plausible value
    public void GetSensitivity()
    {
        // Rounded to two decimals so the label shows whole percentages, e.g. 0.567 becomes 57%.
        sensitivity = Mathf.Round(sensitivityUI.value * 100) / 100;
        sensitivityText.text = (sensitivity * 100) + "%";
    }

    public void GetGameVolume()
    {
        gameVol = Mathf.Round(gameVolUI.value * 100) / 100;
        gameVolText.text = (gameVol * 100) + "%";
    }

    public void GetMusicVolume()
    {
        musicVol = Mathf.Round(musicVolUI.value * 100) / 100;
        musicVolText.text = (musicVol * 100) + "%";
    }

    public void GetResolution()
    {
        // Undoes the reversed dropdown order: option 0 maps to the last entry of resolutions.
        resHeight = resolutions[resCount - (resolutionsUI.value + 1)].height;
        resWidth = resolutions[resCount - (resolutionsUI.value + 1)].width;
    }

    public void GetGrassDensity()
    {
        grassDensity = Mathf.Round(grassDensityUI.value * 100) / 100;
        // Label doubles the stored density, so 0.15 shows as 30%.
        grassDensityText.text = (grassDensity * 200) + "%";
    }

    public void GetGrassDistance()
    {
        // Slider works in hundreds: a value of 3 gives a distance of 300.
        grassDistance = grassDistanceUI.value * 100;
        grassDistanceText.text = grassDistance.ToString();
    }

    public void GetDebris()
    {
        // Slider works in tens: a value of 20 gives a limit of 200 debris pieces.
        debris = debrisUI.value *10;
        debrisText.text = debris.ToString();
    }

    public void GetQuality()
    {
        quality = qualityUI.value;
        // Quality indices 0 to 2 get names; anything higher shows "Very High".
        qualityText.text = (quality == 0) ? "Low" : (quality == 1) ? "Medium" : (quality == 2) ? "High" : "Very High";
    }

    public void GetFOV()
    {
        fov = Mathf.Round(fovUI.value);
        fovText.text = fov.ToString();
    }

    public void Apply()
    {
        //Set Editor Data
        Screen.SetResolution(resWidth, resHeight, fullScreen);
        Camera.main.fieldOfView = fov;
        QualitySettings.SetQualityLevel((int)quality, true);
        // Debris is truncated to an int for the shared rubble limit.
        RubbleManager.SetMaxRubble((int)debris);

        //Set settings values
        PlayerPrefs.SetInt("resWidth", resWidth);
        PlayerPrefs.SetInt("resHeight", resHeight);
        PlayerPrefs.SetInt("fullScreen", (fullScreen) ? 1 : 0);
        PlayerPrefs.SetInt("fov", (int)fov);
        
        PlayerPrefs.SetFloat("sensitivity", sensitivity);
        PlayerPrefs.SetFloat("gameVol", gameVol);
        PlayerPrefs.SetFloat("musicVol", musicVol);

        PlayerPrefs.SetInt("quality", (int)quality);
        PlayerPrefs.SetFloat("grassDensity", grassDensity);
        PlayerPrefs.SetInt("grassDistance", (int)grassDistance);
        PlayerPrefs.SetInt("debris", (int)debris);
    }

    public void Revert()
    {
        //Dumb Defaults for computers
        resHeight = 1080;
        resWidth = 1920;
        fullScreen = true;
        fov = 70;

        quality = 1;
        grassDensity = .15f;

        sensitivity = 1;
        gameVol = .5f;
        musicVol = .5f;

        grassDistance = 300;
        debris = 200;

        // Defaults are saved before Initialize reads them back, otherwise the UI would load empty
        // preferences.
        Apply();
        Initialize();
    }

    public void Initialize()
    {
        //Get saved settings (NOT editor prefs)
        resWidth = PlayerPrefs.GetInt("resWidth");
        resHeight = PlayerPrefs.GetInt("resHeight");
        // Any non-zero stored value means fullscreen.
        fullScreen = (PlayerPrefs.GetInt("fullScreen") == 0) ? false : true;
        fov = PlayerPrefs.GetInt("fov");
        
        quality = PlayerPrefs.GetInt("quality");
        grassDensity = PlayerPrefs.GetFloat("grassDensity");
        //Grass Distance is determined in terrain bahaviours
        //Debris is determiend in rubble behaviours

        sensitivity = PlayerPrefs.GetFloat("sensitivity");
        gameVol = PlayerPrefs.GetFloat("gameVol");
        musicVol = PlayerPrefs.GetFloat("musicVol");

        grassDistance = PlayerPrefs.GetInt("grassDistance");
        debris = PlayerPrefs.GetInt("debris");

        SetUIValues();
    }

    //This also could be automated I think using transform.getchild.getcomponent().setvalue or something, but like I said currently I don't care due to tooltip toggle
    private void SetUIValues()
    {
        // The dropdown always resets to the first option, whatever was saved.
        resolutionsUI.value = 0;
        fullscreenUI.isOn = fullScreen;

        fovUI.value = fov;
        fovText.text = fov.ToString();

        qualityUI.value = quality;
        qualityText.text = (quality == 0) ? "Low" : (quality == 1) ? "Medium" : (quality == 2) ? "High" : "Very High";

        // Stored values are divided back into slider units: 200 debris gives 20, 300 distance
        // gives 3.
        debrisUI.value = debris / 10;
        debrisText.text = debris.ToString();

        grassDistanceUI.value = grassDistance / 100;
        grassDistanceText.text = grassDistance.ToString();

        grassDensityText.text = (grassDensity * 200) + "%";
        grassDensityUI.value = grassDensity;

        sensitivityUI.value = sensitivity;
        sensitivityText.text = (sensitivity * 100) + "%";
        gameVolUI.value = gameVol;
        gameVolText.text = (gameVol * 100) + "%";
        musicVolUI.value = musicVol;
        musicVolText.text = (musicVol * 100) + "%";
    }
}
