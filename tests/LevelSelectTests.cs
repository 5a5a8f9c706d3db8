/*
 * Drives the level-select map through the host's commands: camera movement and zoom, markers
 * coloured by saved progress, the level panel and browsing between levels, loading a level, the
 * pause, quit and settings panels, and clearing saves. Most tests call Start with a save text, so
 * markers and panels reflect the saved level; J5 goes through Game.Level into level 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class LevelSelectTests
{
    [Fact]
    public void J1_WasdMovesByHeightAndSensitivity_RightDragRotates_WheelZoomsWithinLimits()
    {
        Start();
        Run("frames 2");
        Transform view = At("Controller");
        var c = Get<levelSelect_Controller>("Controller");
        Run("hold W; frames 10; release W");
        // moveSpeed 10 x height 30 / 10 x sensitivity 1 x 0.02 s: 0.6 a frame, at 30 above the ground.
        Assert.Equal(-14, view.position.z, 2);
        Assert.Equal(30, view.position.y, 2);
        // A right-drag of 60 pixels turns the view 30 degrees, and ten frames of W at 0.6 a frame
        // then cover 6 along the new forward: 6 x sin 30 = 3 in x.
        Run("mouse 500 300; frames 1; hold Mouse1; mouse 560 300; frames 1; release Mouse1; hold W; frames 10; release W");
        // 60 pixels x 0.5: turned 30 degrees to the right.
        Assert.Equal(3, view.position.x, 1);
        // One scroll step lowers the height from 30 to 27, a tenth. Thirty steps out stop between
        // 100 and 110 and forty steps in stop between 9 and 10, so zoom is limited at both ends.
        Run("scroll 1");
        Assert.Equal(27, c.height, 3);
        for (int i = 0; i < 30; i++) Run("scroll -1");
        Assert.InRange(c.height, 100, 110);
        for (int i = 0; i < 40; i++) Run("scroll 1");
        Assert.InRange(c.height, 9, 10);
    }

    [Fact]
    public void J2_MarkersShowSavedProgress()
    {
        // With level 1 saved, marker 1 is Completed and marker 2 Playable; with no save, marker 1
        // is Playable and marker 2 Locked.
        Start("level\ti\t1\n");
        Run("frames 1");
        Assert.Equal("Completed", Get<MeshRenderer>("Level 1").material.name);
        Assert.Equal("Playable", Get<MeshRenderer>("Level 2").material.name);
        Start();
        Run("frames 1");
        Assert.Equal("Playable", Get<MeshRenderer>("Level 1").material.name);
        Assert.Equal("Locked", Get<MeshRenderer>("Level 2").material.name);
    }

    [Fact]
    public void J3_ClickingAMarkerFliesToItsViewpointAndOpensItsDetails()
    {
        Start();
        // Thirty frames after marker 2 is clicked, the controller is within 5 of the marker's
        // first child and the marker is on screen in front of the camera.
        Run("frames 1; mouse Level 2; press Mouse0; frames 30");
        Assert.InRange(Vector3.Distance(At("Controller").position, At("Level 2").GetChild(0).position), 0, 5);
        Vector3 seen = Camera.main.WorldToScreenPoint(At("Level 2").position);
        Assert.True(seen.z > 0 && seen.x > 0 && seen.x < Screen.width && seen.y > 0 && seen.y < Screen.height, "marker off screen at " + seen);
        Assert.Contains("text Level Description: You have not progressed this far into the story", Run("show"));
        Assert.Equal("Level 2 image", Get<Image>("Level Image").sprite.name);
        Assert.Contains("Play can't be clicked", Run("click Play"));
        Start();
        Run("frames 1; mouse Level 1; press Mouse0");
        Assert.Contains("Storm the fort's outer wall.", Run("show"));
        Assert.True(Get<Button>("Play").enabled);
    }

    [Fact]
    public void J4_ArrowsAndButtonsBrowseLevels_EscapeClosesThePanel()
    {
        Start("level\ti\t1\n");
        // RightArrow goes from level 1 to 2 and then stays at 2; Prev, Next and LeftArrow step in
        // the same way.
        Run("frames 1; mouse Level 1; press Mouse0; press RightArrow");
        var lm = Get<LevelsManager>("Controller");
        Assert.Equal(2, lm.selectedLevel.level);
        Assert.Contains("Take the keep.", Run("show"));
        Run("press RightArrow");
        Assert.Equal(2, lm.selectedLevel.level);
        Run("click Prev");
        Assert.Equal(1, lm.selectedLevel.level);
        Run("click Next; press LeftArrow");
        Assert.Equal(1, lm.selectedLevel.level);
        // Escape clears the selection and hides the panel.
        Run("press Escape");
        Assert.Null(lm.selectedLevel);
        Assert.False(Active("Level Panel"));
    }

    [Fact]
    public void J5_PlayLoadsTheSelectedLevel()
    {
        // Scene 1 is loaded and counts four enemies.
        Level(1);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Contains("Enemies Left: 4", Run("show"));
    }

    [Fact]
    public void J6_EscapeOpensPauseAndClosesTheTopPanelFirst_QuitEndsTheGame()
    {
        Start();
        // The view starts at z -20, as J1's -14 after moving 6 shows, so z still at -20 here means
        // W has no effect while paused.
        Run("frames 1; press Escape; hold W; frames 5; release W");
        Assert.True(Active("Pause Panel"));
        Assert.Equal(-20, At("Controller").position.z, 3);
        Run("click Settings; press Escape");
        Assert.False(Active("Settings Panel"));
        Assert.True(Active("Pause Panel"));
        Run("click Quit; press Escape");
        Assert.False(Active("Quit Prompt"));
        Run("press Escape");
        Assert.False(Active("Pause Panel"));
        Assert.True(Get<levelSelect_Controller>("Controller").canMove);
        // Quit followed by No leaves quitRequested false; Quit followed by Yes sets it.
        Run("press Escape; click Quit; click No");
        Assert.False(Engine.quitRequested);
        Run("click Quit; click Yes");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void J7_SettingsApplySaveRevertAndReload()
    {
        Start();
        Run("frames 1");
        Assert.Equal(1080, PlayerPrefs.GetInt("resHeight"));
        // Sliders change their labels at once, with debris 50 shown as 500, but the camera keeps
        // fov 70 until Apply. Apply saves the values and applies them, and dropdown entry 2 gives
        // width 1280.
        Run("press Escape; click Settings; set Debris Slider 50; set FOV Slider 90; set Quality Slider 3; set Resolution Dropdown 2");
        Assert.Contains("text Debris Label: 500", Run("show"));
        Assert.Contains("text Quality Label: Very High", Run("show"));
        Assert.Equal(70, Camera.main.fieldOfView);
        Run("click Apply");
        Assert.Equal(500, PlayerPrefs.GetInt("debris"));
        Assert.Equal(90, Camera.main.fieldOfView);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(1280, Screen.width);
        // An FOV of 100 that was never applied is dropped by Back, so reopening shows 90. Revert
        // saves fov 70 and brings debris back to 200.
        Run("set FOV Slider 100; click Back; click Settings");
        Assert.Contains("text FOV Label: 90", Run("show"));
        Run("click Revert");
        Assert.Equal(70, PlayerPrefs.GetInt("fov"));
        Assert.Contains("text Debris Label: 200", Run("show"));
    }

    [Fact]
    public void J8_ClearOnPlayErasesEverySavedValue()
    {
        // clearSaves erases the given save at start, so level reads 0, fov is 70 again and level 2
        // is Locked.
        Start("level\ti\t2\nfov\ti\t90\n", clearSaves: true);
        Run("frames 1");
        Assert.Equal(0, PlayerPrefs.GetInt("level"));
        Assert.Equal(70, PlayerPrefs.GetInt("fov"));
        Assert.Equal("Locked", Get<MeshRenderer>("Level 2").material.name);
    }
}
