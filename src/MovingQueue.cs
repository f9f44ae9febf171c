/*
 * A coroutine that lerps the object's scale toward a target over the given duration, then snaps
 * the scale to zero.
 */
using UnityEngine;
using System.Collections;

public class MovingQueue : MonoBehaviour {

    public IEnumerator scaleTo(Vector3 scale, float duration)
    {
        float timeThrough = 0.0f;
        var initialScale = transform.localScale;

        // The loop ends once the x scale drops below 0.1, which the zero target from
        // GateController reaches before the duration runs out.
        while (transform.localScale.x >= 0.1)
        {
            timeThrough += Time.deltaTime;
            var target = Vector3.Lerp(initialScale, scale, timeThrough / duration);
            transform.localScale = target;
            yield return null;
        }

        transform.localScale = Vector3.zero;
    }
}
