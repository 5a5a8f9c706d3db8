/*
 * Copies the grass distance and density settings onto this object's Terrain every frame, so
 * changes show at once.
 */
using UnityEngine;

//Sets Graphics for terrain
public class TerrainSettings : MonoBehaviour {
    
    Terrain t;

    void Start ()
    {
        t = GetComponent<Terrain>();
    }

    void Update ()
    {
        t.detailObjectDistance = Settings.grassDistance;

        t.detailObjectDensity = Settings.grassDensity;
    }
}
