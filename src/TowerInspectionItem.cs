/*
 * Inspection entry for a tower: it offers the three hormone actions for the Tower on this
 * GameObject and lists that tower's cool-down and range.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerInspectionItem : InspectionItem {
	public TowerFunctionLibrary library;
	public PlantPlayerResourceManager resourceManager;

	void Start()
	{
		actions = new List<ClickAction>();
		actions.Add(new ClickAction(ApplyAuxins));
		actions.Add(new ClickAction(ApplyGibberellins));
		actions.Add(new ClickAction(ApplyEthylene));
		
		// Labels pair by index with the values from FindValues: cool-down, then rangeSphere scale
		// x and y.
		labels = new List<string>();
		labels.Add("Cool Down");
		labels.Add ("Land Range");
		labels.Add ("Air Range");
		
		if (resourceManager != null)
			icons = resourceManager.HormoneIcons;
		
		FindValues();
	}
	
	void ApplyAuxins(InspectionItem item, System.EventArgs e)
	{
		library.ApplyAuxins(gameObject.GetComponent<Tower>(), e);
	}
	
	void ApplyGibberellins(InspectionItem item, System.EventArgs e)
	{
		library.ApplyGibberellins(gameObject.GetComponent<Tower>(), e);
	}
	
	void ApplyEthylene(InspectionItem item, System.EventArgs e)
	{
		library.ApplyEthylene(gameObject.GetComponent<Tower>(), e);
	}
	
	void FindValues()
	{
		// Values are read once at Start, so later changes to the tower do not show here.
		values = new List<string>();
		
		values.Add(gameObject.GetComponent<Tower>().coolDown.ToString());
		values.Add(gameObject.GetComponent<Tower>().rangeSphere.transform.localScale.x.ToString());
		values.Add(gameObject.GetComponent<Tower>().rangeSphere.transform.localScale.y.ToString());
	}
}
