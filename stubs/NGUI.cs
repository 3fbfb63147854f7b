// Stand-ins for the NGUI widgets (NGUI is not here): each keeps what the scripts set and says in
// ToString what it shows, for the player's screen dump. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";

	public override string ToString() => text;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";

	public override string ToString() => "sprite " + spriteName;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;

	public override string ToString() =>
		mainTexture == null ? "no texture" : ("texture " + mainTexture.name).Trim() + " " + mainTexture.width + "x" + mainTexture.height;
}

public class UISlider : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
	public AnchorPoint bottomAnchor = new AnchorPoint();

	public class AnchorPoint
	{
		public int absolute;
	}

	public override string ToString() => "bottom anchor " + bottomAnchor.absolute;
}

public class UITextList : MonoBehaviour
{
	public float scrollValue;
	List<string> lines = new List<string>();

	public void Clear() => lines.Clear();
	public void Add(string text) => lines.Add(text);

	public override string ToString() => string.Join(" / ", lines);
}
