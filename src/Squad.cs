using UnityEngine;

//Defines the roles of the squad leader through each level, this script gets attatched to the squad leader but declared from the squad parent
public class Squad : MonoBehaviour {

    //Defines the points in the map that the patrol is going to go to
    public Transform[] patrolPoints;

    //Reference all squad leaders
    public static Squad[] allSquads;

    //flag if the given squad is patroling
    public bool patrolling;

    //Point that the squad is going to visit
    public Vector3 currentPoint;

    //Vision script attatched to a child of this GameObject to determine player being seen
    private Vision squadLeaderVision;

    private int currentIndex;
    private static bool squadsCounted = false;

    void Start () {
        // Requires a first child with a direct child named "Vision" holding a Vision component.
        squadLeaderVision = transform.GetChild(0).FindChild("Vision").GetComponent<Vision>();

        //this static prevents any unecessary droning and only runs once per scene instead of every squad, applies list of squads to every squad (could change which attribute is being assigned)
        // A list that lacks this squad was collected in a scene before, so it is collected again.
        if (!squadsCounted || System.Array.IndexOf(allSquads, this) < 0)
        {
            // Collects every Squad under "Enemy Units"; squads elsewhere are not listed.
            allSquads = GameObject.Find("Enemy Units").transform.GetComponentsInChildren<Squad>();
            squadsCounted = true;
            Debug.Log("Squads Counted");
        }

        //Count how many squads there are and wisper to console window
        Debug.Log (allSquads.Length + " Squads");

        //Initialize patrol points
        if (patrolling)
        {
            currentIndex = 0;
            // Patrolling squads need at least one patrol point.
            currentPoint = patrolPoints[currentIndex].position;
        }
	}

	void Update () {
	
	}

    //Called from Units when they move to the next point, squad leader decides when the next point is in the list based on how patrol is set up
    public Vector3 NextPoint()
    {
        // Wraps to the first point after the last, so patrols loop; with 3 points the order is
        // 0,1,2,0.
        if (currentIndex + 1 < patrolPoints.Length)
        {
            currentIndex += 1;
        }
        else if (currentIndex + 1 >= patrolPoints.Length)
        {
            currentIndex = 0;
        }
        currentPoint = patrolPoints[currentIndex].position;
        return currentPoint;           
    }

    //Show patrol points and patrol area without initializing the game
    void OnDrawGizmos()
    {
        int index = 0;
        foreach(Transform point in patrolPoints)
        {
            index += 1;
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(point.position, 1);
            Gizmos.color = Color.blue;
            // Each point links to the next; the last links back to the first in red to close the
            // loop.
            if (index < patrolPoints.Length)
            {
                Gizmos.DrawLine(point.position, patrolPoints[index].position);
            }
            else
            {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(point.position, patrolPoints[0].position);
            }
        }
    }

    public void AgroSquad()
        //Can't initialize unit patrol without accessing them directly but I need to access the squad leader to immediatly agro upon the first shot without overriding any previous statements
    {
        // Does nothing when no Vision was found.
        if (squadLeaderVision != null)
        {
            squadLeaderVision.Agro();
        }
    }
}
