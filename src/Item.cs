/*
 * Fills one UI list entry from a MoreVo record: trims the title and description, adds star copies
 * and downloads the thumbnail into the image. SetItem must run first, since the image loader and
 * ItemClick both read the stored record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
public class Item : MonoBehaviour
{
    private MoreVo item;
    private const int TITLE_CHAR_LIMIT = 15;
    private const int DES_CHAR_LIMIT = 60;
    public Text Description;
    public Text Title;
    public Image image;
    public GameObject Star;
    Sprite sprite;
    Texture2D text2d;
	WWW www;
    public void SetItem(MoreVo _item)
    {
        this.item = _item;
        Description.text =getLimit( item.description, DES_CHAR_LIMIT);
        Title.text =getLimit( item.title, TITLE_CHAR_LIMIT);
        // int.Parse throws if star is not an integer string.
        setStar(int.Parse(item.star));
        StartCoroutine(LoadImage());

    }
    private void setStar(int stars)
    {
        
        // The loop starts at 1, so a rating of 3 adds two copies, raised 15 and 30 units above the
        // template star's position.
        for (int i = 1; i < stars; i++)
        {
            GameObject star = GameObject.Instantiate(Star) as GameObject;
            star.transform.SetParent(this.transform, false);
            RectTransform rt = star.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x,rt.anchoredPosition.y+(TITLE_CHAR_LIMIT*i));
        }
    }
	private IEnumerator LoadImage()
	{
	    string URL = item.thumbnailUrl;
		if (URL.LastIndexOf('.') ==4)
		{
		    URL = string.Empty;
		}
		www = new WWW(URL);
		yield return www;
		// On error no sprite is set, but the request is still disposed.
		if (www.error == null)
		{
			text2d = new Texture2D(1, 1, TextureFormat.ATC_RGB4, false);
			text2d.LoadImage(www.bytes);
			yield return new WaitForSeconds(0.5f);
		    sprite = Sprite.Create(text2d, new Rect(0, 0, text2d.width, text2d.height), new Vector2(0.5f, 0.5f));
		    sprite.name = item.title;
			this.image.sprite = sprite;
            // The second child is removed only after the sprite is assigned.
            Destroy(this.transform.GetChild(1).gameObject);
		    
		}
		www.Dispose();
	}
    private string getLimit(string input, int limit)
    {
        // Equal length also truncates: a 15-character title becomes those 15 characters plus
        // "...".
        if (input.Length >= limit)
        {
            return input.Substring(0, limit) + "...";
        }
        else {
            return input;
        }

    }
    public void DestroyItem()
    {
        // The texture and sprite were created at runtime, so they are destroyed explicitly along
        // with the entry.
        Destroy(sprite);
        Destroy(text2d);
        Destroy(gameObject);
    }
    public  void ItemClick()
    {
        Application.OpenURL(item.appUrl);
    }
}
