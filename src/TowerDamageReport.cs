/*
 * Carries the damaged tower and the damage amount for DamageDelt handlers.
 */
using System;
using UnityEngine;

public class TowerDamageReport : EventArgs
{
  
  public Tower tower;
  public float amount;
  
  public TowerDamageReport(Tower tower, float amount)
  {
    this.tower = tower;
    this.amount = amount;
  }
}
