/*
 * Moves the map sideways at a fixed rate per second and advances every parallax layer on each
 * UpdateMapMoving call; SetDefaultMapTransformPosition puts the map back at its start.
 */
using UnityEngine;

public class MapController : MonoBehaviour {

    public float mapStartX;
    public float mapEndX;
    public float mapLocationY;
    public float playerStartY;
    public float mapMovingRateX;

    public Transform mapTransform;
    public ParallaxMoving[] parallaxes;

    public void SetDefaultMapTransformPosition()
    {
        // Resets local x and y while keeping the current depth.
        mapTransform.localPosition = new Vector3(mapStartX, mapLocationY, mapTransform.localPosition.z);
    }

    public void UpdateMapMoving()
    {
        // mapMovingRateX is in units per second; at a rate of 2 and 60 fps, the map moves about
        // 0.033 units per frame.
        mapTransform.position = new Vector3(mapTransform.position.x + mapMovingRateX * Time.deltaTime , mapTransform.position.y, mapTransform.position.z);
        foreach(ParallaxMoving item in parallaxes)
            item.ParallaxUpdate(); 
    }
}
