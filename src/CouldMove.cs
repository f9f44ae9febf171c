using UnityEngine;

public class CouldMove : MonoBehaviour {
	public float speed;
	private RectTransform rect;
	public float minPosition = 560;
	// Use this for initialization
	void Start () {
		rect = GetComponent <RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(Vector3.left * speed * Time.deltaTime);
		// Once past -minPosition on x, it jumps to +minPosition, so the element keeps looping
		// across.
		if (rect.anchoredPosition.x < -minPosition) {
			rect.anchoredPosition = new Vector2(minPosition, rect.anchoredPosition.y);
		}
	}
}
