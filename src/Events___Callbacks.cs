using System;
using UnityEngine;

/// <summary>
/// Within this code, Action resolves to this parameterless delegate, not System.Action, despite
/// using System.
/// </summary>
public delegate void Action();

public delegate bool Condition();

public delegate void UnobtrusiveMessageEvent(UnobtrusiveMessage message);

public delegate void CellUserAction(HexCell cell, EventArgs e);

public delegate void WaveEvent(Wave wave, EventArgs e);

public delegate void PathEvent(GameObject sender, EventArgs e);

[AddComponentMenu("HexTower/Levels/Level")]
public delegate void LevelStatusEvent(Level level, EventArgs e);

/// <summary>
/// A value type: changing isAdded on a copy leaves the stored element unchanged.
/// </summary>
public struct TerrainPathCell
{
    public float heightAtCell;

    public Vector2 position;

    public bool isAdded;
}

/// <summary>
/// Copied by value, so cellView is the only field shared between copies.
/// </summary>
public struct CellColorToken
{
    public int priority;

    public Color color;

    public HexCellView cellView;

    public CellColorHandler.TransitionType transitionType;
}
