/*
 * Opens a linked gate by disabling its collider, shrinking it to nothing over 0.2 seconds and
 * destroying it after one second.
 */
using UnityEngine;

public class GateController : MonoBehaviour {

    public GameObject linkedGate;
    public bool isVertical;

    public void OpenGate()
    {
        linkedGate.collider2D.enabled = false;

        var gateInfo = linkedGate.GetComponent<MovingQueue>();
        // The coroutine runs on the gate itself, so it ends when the gate is destroyed.
        gateInfo.StartCoroutine(gateInfo.scaleTo(Vector3.zero, 0.2f));
        Destroy(linkedGate, 1);
    }
}
