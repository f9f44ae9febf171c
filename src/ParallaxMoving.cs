/*
 * Shifts this layer sideways by MoveVelocity per 60 fps frame; scaling by deltaTime keeps the
 * speed the same at any frame rate.
 */
using UnityEngine;

public class ParallaxMoving : MonoBehaviour {

    public float MoveVelocity;
    public void ParallaxUpdate()
    {
        transform.position = new Vector3(transform.position.x + MoveVelocity * Time.deltaTime * 60, transform.position.y, transform.position.z);
    }
}
