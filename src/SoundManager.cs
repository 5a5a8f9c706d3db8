using UnityEngine;

//Modify the volume of the attached audio source based on the current setting values
public class SoundManager : MonoBehaviour {

    //To help quickly adjust what volume settings are affecting which sounds
    public bool music;
    private AudioSource _as;

	// Use this for initialization
	void Start () {
        _as = GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
        // Volume is reread every frame, so settings changes take effect without restarting the
        // sound.
        if (music)
        {
            _as.volume = Settings.musicVol;
        }
        else
        {
            _as.volume = Settings.gameVol;
        }
    }
}
