using System.Collections.Generic;
using UnityEngine;

public class MoreApp : MonoBehaviour {
	public GameObject itemPrefab;
	private List<Item> items = new List<Item>();

	/// <summary>
	/// One Item per promoted app, each a copy of the item prefab on this panel.
	/// </summary>
	public void ShowMoreApp () {
		foreach (MoreVo app in PelneVia.pelneVia.moreApps) {
			GameObject copy = Instantiate(itemPrefab) as GameObject;
			copy.transform.SetParent(this.transform, false);
			Item item = copy.GetComponent<Item>();
			item.SetItem(app);
			items.Add(item);
		}
	}

	public void HideMoreApp () {
		foreach (Item item in items) {
			item.DestroyItem();
		}
		items.Clear();
		gameObject.SetActive(false);
	}
}
