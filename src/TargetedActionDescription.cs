using UnityEngine;

/// <summary>
/// Description attached to targeted abilities, found by type from the inspection window.
/// </summary>
public class TargetedActionDescription:TowerDescription
{

}//end TargetedAction
