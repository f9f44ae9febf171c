// Stand-in for the studio's cross-promotion: a blank promotion image, its link and the promoted apps.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MoreVo {
	public string title, description, star, thumbnailUrl, appUrl;
}

public class PelneVia {
	static PelneVia current;
	public static PelneVia pelneVia { get { return current ?? (current = new PelneVia()); } }

	public Texture2D FullSceenImage = new Texture2D(1, 1) { name = "Promotion" };
	public MoreVo dataInfo = new MoreVo { appUrl = "https://apps.example/promoted" };
	public List<MoreVo> moreApps = new List<MoreVo>();

	public PelneVia () {
		// The thumbnail is a blank placeholder image that ships beside the program.
		string thumbnail = "file://" + Path.Combine(AppContext.BaseDirectory, "stubs", "thumbnail.png");
		moreApps.Add(new MoreVo { title = "Bouncing Bricks Adventure", description = "Stack the bricks as high as the clouds and keep them standing when the wind blows.", star = "4", thumbnailUrl = thumbnail, appUrl = "https://apps.example/bricks" });
		moreApps.Add(new MoreVo { title = "Tiny Racer", description = "One thumb, one lane.", star = "1", thumbnailUrl = thumbnail, appUrl = "https://apps.example/racer" });
	}

	public void HideBanner () { Debug.Log("Promotion: banner hidden"); }
}
