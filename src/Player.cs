using UnityEngine;

//Handles Player logic, including mouse position and panning the camera
public class Player : MonoBehaviour {

    //Set public Unit references
	public Transform playerUnits;
    public int playerUnitCount;
    public Vector3 playerUnitsPos;
    public Transform enemyUnits;
    public Vector3 enemyUnitsPos;
    public int enemyUnitCount;

    //Element references
    public AudioSource changeArcSound;
    public AudioSource alertSound;

    //Object spawned at the commander when units regenerate
    public GameObject unitToRegen;

    //Count when the player has destroyed obeject in the world to determine when to regenerate
    public static int objectsDestroyed;

    //Camera Controls
	public float camSmoothing;
	public float zoomSensitivity;
	public float rotationSensitivity;
	public float panSensitivity;
	public float maxZoom;
	public float minZoom;

    //Defining the pointing Layer
    public LayerMask pointerMask;

    //Point player will attack
    public Vector3 attackTarget;
    public Vector3 mouseOverPoint;

    //Storing variables before being worked on
	Vector3 panVector;
	Vector3 lastMousePos;

    //Unit Count Tracking
    int startUnitCount;

    //Storing transform to manipulate player camera before it exists
    Transform cam;
	Transform _transform;

    //Starting class by assigning import references and reseting one time variables
    void Start()
    //no base for this because start exists at the unit level and the player level separately
	{
        // Static counter persists across scene loads, so it must be reset on every level start.
        objectsDestroyed = 0;
	    _transform = transform;

		//reference to camera and units
		cam = transform.GetChild (0);
        // Requires scene objects named "Player Units" and "Enemy Units".
        playerUnits = GameObject.Find("Player Units").transform;
        enemyUnits = GameObject.Find("Enemy Units").transform;
        playerUnitsPos = playerUnits.position;
		
		//Physics engine ignores certain layers, reduces load on physics 
        //Except it removes unit separation
		Physics.IgnoreLayerCollision (8, 9, true);
        Physics.IgnoreLayerCollision (12, 13, true);
        Physics.IgnoreLayerCollision (8, 8, true);
        Physics.IgnoreLayerCollision (12, 12, true);
        Physics.IgnoreLayerCollision (12, 8, true);
        Physics.IgnoreLayerCollision (9, 10, true);
        Physics.IgnoreLayerCollision (13, 10, true);
        Physics.IgnoreLayerCollision (8, 10, true);
        Physics.IgnoreLayerCollision (12, 10, true);
	}

    //Call custom functions in order
	void Update () 
    {
        //Get avg unit positions
		calculatePositions ();

        //Convert Mouse Position to world point
		findMouseOverPoint ();

        //Change camera location and perspective
		camControl ();

        //Reset UnitCount incase of restart
        if (startUnitCount == 0)
        {
            // Captures the first non-zero count, since positions are only tallied once Update
            // runs.
            startUnitCount = playerUnitCount;
        }

        //Unit Regeneration Control
        if(objectsDestroyed >= (Mathf.Pow(playerUnitCount, 2)/2 * 20) + 10)
        {
            //Reset destroyed unit count
            objectsDestroyed = 0;

            //Create new object
            GameObject newDude = Instantiate(unitToRegen, Unit.commanderUnit.position, Quaternion.identity) as GameObject;

            //Orgranize unit in Unit tree
            newDude.transform.parent = playerUnits;

            //Play Audio
            changeArcSound.Play();
            
        }

        //In case something went wrong, manually reset level
        if (Input.GetKeyDown(KeyCode.R))
        {
            // R reloads the level at any time, including while paused.
            Application.LoadLevel(Application.loadedLevel);
        }

        //Centralizing Camera on player forces, takes screenspace away
        if(Vector3.Distance(playerUnitsPos, transform.position) >= 1000)
        {
            transform.position = playerUnitsPos;
        }
	}

    //Manage camera position, rotation and zoom
	void camControl()
    {
        //Follow player units or enemy's based.
        if (playerUnitCount > 0)
            //If the middle mouse button isn't being held, position camera in middle of units.
        {
            // While the middle button is held, pan offset and attack target stay frozen so
            // rotation does not drag them.
            if (!Input.GetKey (KeyCode.Mouse2)) 
            {
                //Adjustment for Panning Target Location
                panVector = (transform.forward * -(Input.mousePosition.y - Screen.height / 2) * panSensitivity +
                            transform.right * -(Input.mousePosition.x - Screen.width / 2) * panSensitivity) / 2;

                //Only move attack target while middle button is up
                attackTarget = mouseOverPoint;
            }
            _transform.position = Vector3.Lerp (_transform.position, playerUnitsPos + panVector, camSmoothing);
        }
        else
        {
            // With no player units, the camera drifts to the "Player Units" parent position
            // instead of a missing average.
            _transform.position = Vector3.Lerp (_transform.position, playerUnits.transform.position, camSmoothing);
        }
        
        //If the middle mouse button is being held, rotate camera left or right.
        if (Input.GetKey (KeyCode.Mouse2)) 
        {
            // Rotation follows horizontal mouse movement since the previous frame, scaled by the
            // saved sensitivity.
            _transform.Rotate (0f, (Input.mousePosition.x - lastMousePos.x) * rotationSensitivity * Settings.sensitivity, 0);
        }

        //Increase the distance from the player based on scrolling the wheel.
        if (cam.localPosition.z < maxZoom && cam.localPosition.y < maxZoom && cam.localPosition.z > minZoom && cam.localPosition.y > minZoom) {
            cam.localPosition = Vector3.Lerp (cam.localPosition, cam.localPosition + new Vector3(0, Input.mouseScrollDelta.y * -zoomSensitivity * Settings.sensitivity, Input.mouseScrollDelta.y * -zoomSensitivity * Settings.sensitivity), camSmoothing);
        }
        else if (cam.localPosition.z >= maxZoom && cam.localPosition.y >= maxZoom)
		{
			cam.localPosition = Vector3.Lerp(cam.localPosition, cam.localPosition - new Vector3(0, 1, 1), camSmoothing);
		}
		else if (cam.localPosition.z <= minZoom && cam.localPosition.y <= minZoom) {
			cam.localPosition = Vector3.Lerp(cam.localPosition, cam.localPosition + new Vector3(0, 1, 1), camSmoothing);
		}

        //Keep track of where the mouse was last
		lastMousePos = Input.mousePosition;
	}

    //For every unit, determine if it's enemy or friendly, then tally them up
	void calculatePositions()
    {
        //storage for running total and reset flags
		Vector3 playerUnitsTotalPos = Vector3.zero;
		Vector3 enemyUnitsTotalPos = Vector3.zero;
		enemyUnitCount = 0;
		playerUnitCount = 0;

        //Look at every unit, determine team, tally positions
		foreach (Unit unit in FindObjectsOfType (typeof(Unit))) {
            if (!unit.destroyed)
            {
                // Units marked destroyed are skipped so they no longer count toward win or loss.
                if (unit.standing == Unit.Standing.Enemy && !unit.destroyed) 
                {
                    enemyUnitsTotalPos += unit.transform.position;
                    enemyUnitCount++;
                } 

                else if (unit.standing == Unit.Standing.Friendly) 
                {
                    playerUnitsTotalPos += unit.transform.position;
                    playerUnitCount++;
                }
            }
		}

        //If unitCount is 0, avoid divide by 0 error
		if (playerUnitCount > 0) {
			playerUnitsPos = playerUnitsTotalPos / playerUnitCount;
		}
        else
        {
            playerUnitsPos = playerUnits.position;
        }
		if (enemyUnitCount > 0) {
			enemyUnitsPos = enemyUnitsTotalPos / enemyUnitCount;
		} 
        else
        {
            enemyUnitsPos = Vector3.zero;
        }
	}

    //Cast sphere around mouse ray to determine if it hits anything but transparent elements of the game like sky box
	void findMouseOverPoint()
    {
		Ray pointerRay = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit pointerHit;
        // Sphere radius 1 out to 1000 units; if nothing in the mask is hit, the point is the
        // default zero vector.
        Physics.SphereCast (pointerRay, 1, out pointerHit, 1000, pointerMask);
		mouseOverPoint = pointerHit.point;
	}
}
