/*
 * Marks a level-select node as completed, playable or locked from LevelsManager.levelsCompleted
 * and gives it the matching material. Clicking the node, unless the pause interface is showing,
 * points the controller at its first child and passes the level to LevelsManager.SelectLevel. The
 * scene needs an object named Controller carrying both scripts.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public int level;
    public Sprite sprite;
    public string description;
    public bool completed;
    public bool playable;

    public Material completedMat;
    public Material playableMat;
    public Material unplayableMat;

    levelSelect_Controller _controller;

    LevelsManager _lm;

    MeshRenderer _mr;

    void Start()
    {
        _controller = GameObject.Find("Controller").GetComponent<levelSelect_Controller>();
        _lm = GameObject.Find("Controller").GetComponent<LevelsManager>();
        _mr = GetComponent<MeshRenderer>();

        // With 2 levels completed, levels 1 and 2 count as completed, level 3 is playable and
        // level 4 onward is locked. Level 1 is playable even when none are completed.
        if(LevelsManager.levelsCompleted >= level)
        {
            completed = true;
            playable = true;
            _mr.material = completedMat;
        }
        else if(LevelsManager.levelsCompleted >= level - 1 || level == 1)
        {
            playable = true;
            _mr.material = playableMat;
        }
        else if(LevelsManager.levelsCompleted < level - 1)
        {
            playable = false;
            _mr.material = unplayableMat;
        }
    }

    void Update()
    {
    }

    void OnMouseOver()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0) && !(_controller.pauseInterface.activeInHierarchy))
        {
            _controller.SetTarget(transform.GetChild(0));
            _lm.SelectLevel(this.GetComponent<Level>());
        }
    }
}
