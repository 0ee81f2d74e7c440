using UnityEngine;

public delegate void ActionDescription(float height);

/// <summary>
/// Each method receives the same hyperlink string as entered, activated and left.
/// </summary>
public interface IHyperlinkCallback
{
	void onHyperlinkEnter(string hyperlink);
	void onHyperLinkActivated (string hyperlink);
	void onHyperlinkLeave(string hyperlink);
}

public delegate void MenuAction();
