using System;
using UnityEngine;

public delegate void ClickAction(InspectionItem sender, EventArgs e);

/// <summary>
/// Senders are typed, so handlers need no cast from object.
/// </summary>
public delegate void EnemyEvent(Enemy sender, EventArgs e);

public delegate void TowerEvent(Tower sender, EventArgs e);
