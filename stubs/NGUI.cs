// Stand-in for the NGUI widget kit: widgets carry their state (alpha, sprite name, text) and
// draw nothing; the art is blank.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public UIAtlas atlas;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

/// <summary>isEnabled switches the BoxCollider on the button's GameObject.</summary>
public class UIButton : MonoBehaviour
{
	public bool isEnabled {
		get { BoxCollider c = GetComponent<BoxCollider>(); return c != null && c.enabled; }
		set { BoxCollider c = GetComponent<BoxCollider>(); if (c != null) c.enabled = value; }
	}
}

public class UIImageButton : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 960;
}

public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

/// <summary>A blank atlas: its sprite list is empty, so GetSprite finds nothing.</summary>
public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData s in spriteList) {
			if (s.name == name) return s;
		}
		return null;
	}
}
