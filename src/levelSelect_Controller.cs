/*
 * Drives the level-select camera: WASD moves it through a CharacterController, a right-button drag
 * turns it, the scroll wheel changes its hover height over the ground below, and Escape opens or
 * closes the menus. canMove gates all free roam; SetTarget turns it off and glides the camera to a
 * level's transform. The Escape handling and ClosePauseMenu turn it back on. Settings.sensitivity
 * scales both movement and rotation.
 */
using UnityEngine;

public class levelSelect_Controller : MonoBehaviour {

    public float moveSpeed;                 //How fast the player moves in the world
    public float rotationSensitivity;       //Mouse drag sensitivity for rotation
    public float height;                    //The height from the world surface
    public float smoothing;                 //The camera's smooth lag
    public bool canMove;                    //Whether or not the camera can be controlled by the player
    private Transform target;
    private bool moveToTarget;

    //Cache
    private Transform _transform;
    private Vector2 lastMousePos;           //Last mouse location for click-drag
    private LevelsManager _lm;
    private CharacterController _cc;

    //UI
    public GameObject pauseInterface;
    public GameObject settingsInterface;
    public GameObject promptQuitUI;

    void Start () {
        _lm = GameObject.Find("Controller").GetComponent<LevelsManager>();
        _cc = GetComponent<CharacterController>();
        pauseInterface.SetActive(false);
        promptQuitUI.SetActive(false);
        _transform = transform;
        canMove = true;
        Time.timeScale = 1;
    }
	
	void Update () {
		//Move to Target
        if(target != null && moveToTarget) {
            // Each frame covers 20% of the remaining gap, so the glide slows as it nears the
            // target and stops within 1 unit; canMove stays false afterwards.
            if (Vector3.Distance(_transform.position, target.position) >= 1) {
                _transform.position = Vector3.Lerp(_transform.position, target.position, 0.2f);
                _transform.rotation = Quaternion.Lerp(_transform.rotation, target.rotation, 0.2f);
            } else {
                if(Vector3.Distance(_transform.position, target.position) < 1) {
                    moveToTarget = false;
                }
            }
        }
        //Free Roam
        if (canMove) {
            MoveWASD();
            //Camera CharacterController 'smooth' height
            RaycastHit terrain;
            // Casts a ray straight down and eases toward height units above the hit point; with
            // nothing below, the height is left as is.
            if (Physics.Raycast(_transform.position, new Vector3(0, -1, 0), out terrain)) {
                _transform.position = Vector3.Lerp(_transform.position, new Vector3(_transform.position.x, terrain.point.y + height, _transform.position.z), smoothing);
            }
            //Set z and x rotations to zero
            _transform.rotation = Quaternion.Lerp(_transform.rotation, new Quaternion(0, _transform.rotation.y, 0, transform.rotation.w), smoothing);
            //Right click to rotate
            if (Input.GetKey(KeyCode.Mouse1)) {
                // Turns by the horizontal mouse travel since the last frame; lastMousePos is
                // updated every frame even without the button held, so a new drag starts without a
                // jump.
                _transform.Rotate(0, ((Input.mousePosition.x - lastMousePos.x) * rotationSensitivity) * Settings.sensitivity, 0);
            }
            //Keep track of mouse
            lastMousePos = Input.mousePosition;
            //Scroll to zoom
            float newHeight = -Input.mouseScrollDelta.y * (height / 10);
            // Scrolling up gives a negative step of a tenth of height for each unit of wheel
            // delta. Inside the 10 to 100 band any step applies; at or past a limit only a step
            // back toward the band applies. At height 100, delta -1 gives +10 and is blocked,
            // while delta +1 takes height to 90. A step can overshoot a limit: 95 becomes 104.5.
            if ((height >= 100 && newHeight < 0) || (height <= 10 && newHeight > 0)) {
                height += newHeight;
            } else {
                if (height < 100 && height > 10) {
                    height += newHeight;
                }
            }
            
            //ESC to open pause
            if (Input.GetKeyDown(KeyCode.Escape)) {
                canMove = false;
                OpenPauseMenu();
            }

        } else {
            //Esc when something else is on screen
            if (!canMove) {
                // Escape closes only one open layer, checked in this order: level panel, settings,
                // quit prompt, pause menu. Only the level panel and the pause menu give movement
                // back.
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    if (_lm.levelInterface.activeInHierarchy) {
                        canMove = true;
                        _lm.DeselectLevel();
                    } else if (settingsInterface.activeInHierarchy) {
                        CloseSettingsMenu();
                    } else if (promptQuitUI.activeInHierarchy) {
                        ClosePromptQuit();
                    } else if (pauseInterface.activeInHierarchy) {
                        canMove = true;
                        ClosePauseMenu();
                    }
                }
            }
        }
    }

    private void MoveWASD() {
        //Movement
        float moveAmount = Time.deltaTime * moveSpeed * (height / 10) * Settings.sensitivity;
        if (Input.GetKey(KeyCode.W)) {
            _cc.Move(transform.forward * moveAmount);
        }
        if (Input.GetKey(KeyCode.A)) {
            _cc.Move(-transform.right * moveAmount);
        }
        if (Input.GetKey(KeyCode.S)) {
            _cc.Move(-transform.forward * moveAmount);
        }
        if (Input.GetKey(KeyCode.D)) {
            _cc.Move(transform.right * moveAmount);
        }
    }

    /// <summary>
    /// Free roam stays off after the glide ends until something sets canMove again.
    /// </summary>
    public void SetTarget(Transform t) {
        target = t;
        moveToTarget = true;
        canMove = false;
    }

    //Open/Close Interfaces
    public void OpenPauseMenu() {
        pauseInterface.SetActive(true);
    }
    public void ClosePauseMenu() {
        canMove = true;
        pauseInterface.SetActive(false);
    }
    public void OpenSettingsMenu() {
        settingsInterface.SetActive(true);
    }
    public void CloseSettingsMenu() {
        settingsInterface.SetActive(false);
        settingsInterface.GetComponent<Settings>().Initialize();
    }
    public void PromptQuit() {
        promptQuitUI.SetActive(true);
    }
    public void ClosePromptQuit() {
        promptQuitUI.SetActive(false);
    }

    public void QuitGame() {
        Application.Quit();
    }

    //Settings
    public void ApplySettings() {
        settingsInterface.GetComponent<Settings>().Apply();
    }

    public void RevertSettings() {
        settingsInterface.GetComponent<Settings>().Revert();
    }

}
