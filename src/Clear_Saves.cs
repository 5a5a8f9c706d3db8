using UnityEngine;

/// <summary>
/// Set clearOnPlay to erase all PlayerPrefs, including level progress, when the scene starts.
/// </summary>
public class Clear_Saves : MonoBehaviour
{
    public bool clearOnPlay;
    
    void Start()
    {
        if (clearOnPlay)
        {
            PlayerPrefs.DeleteAll();         
        }               
    }



    // Update is called once per frame
    void Update()
    {
        
    }
}
