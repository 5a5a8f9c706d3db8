using UnityEngine;

/// <summary>
/// Empty behaviour; it adds nothing beyond being attachable to a water object.
/// </summary>
public class MyWater : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
