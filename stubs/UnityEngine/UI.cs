// Stand-in for the Unity engine's UI module (not the engine itself): the components the scripts set.
namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}

	public class Image : Component {
		public Sprite sprite;
	}

	public class Toggle : Component {
		public bool isOn;
	}
}
