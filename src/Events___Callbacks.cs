/*
 * Declares shared delegate signatures for game events and callbacks, small data structs, and a
 * hyperlink callback interface.
 */
using System;
using UnityEngine;

/// <summary>
/// Code in the global namespace resolves Action to this delegate, not System.Action, despite the
/// using directive.
/// </summary>
public delegate void Action();

/// <summary>
/// ConditionalAction calls each subscribed Condition in turn and runs only when all of them return
/// true.
/// </summary>
public delegate bool Condition();

public delegate void UnobtrusiveMessageEvent(UnobtrusiveMessage message);

public delegate void CellUserAction(HexCell cell, EventArgs e);

public delegate void WaveEvent(Wave wave, EventArgs e);

public delegate void PathEvent(GameObject sender, EventArgs e);

public delegate void LevelStatusEvent(Level level, EventArgs e);

public struct TerrainPathCell
{
    public float heightAtCell;

    public Vector2 position;

    public bool isAdded;
}

public struct CellColorToken
{
    public int priority;

    public Color color;

    public HexCellView cellView;

    public CellColorHandler.TransitionType transitionType;
}

public delegate void ClickAction(InspectionItem sender, EventArgs e);

public delegate void EnemyEvent(Enemy sender, EventArgs e);

public delegate void TowerEvent(Tower sender, EventArgs e);

public delegate void ActionDescription(float height);

public interface IHyperlinkCallback
{
	void onHyperlinkEnter(string hyperlink);
	void onHyperLinkActivated (string hyperlink);
	void onHyperlinkLeave(string hyperlink);
}

public delegate void MenuAction();
