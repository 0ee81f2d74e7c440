/*
 * Supplies BaseMenu with a label-to-action map. The tower entries replace controller.ClickAction,
 * so the next hex-cell click builds that tower from the matching factory prefab. Only the most
 * recent choice applies. "Start Level" calls level.StartLevel directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionMenu : BaseMenu{
	public DiffusionTowerFactory factory;
	public CellSelection controller;
	public Level level;
	public DiffusionCellFunctionLibrary cellFunctions;
	public CellSelection cellSelectionController;

    protected override Dictionary<string,MenuAction> DefineMenu(){
        return new Dictionary<string, MenuAction>(){
					{"Church Tower" 	 ,SetChurchType},
					{"Watch Tower"		 ,SetWatchType},
					{"Wizard Tower"  ,SetWizardType},
					{"Houses"        ,delegate{
						// Unlike the other tower entries, this one leaves selectedColor unchanged,
						// so the previous tint carries over.
						controller.ClickAction = 
							delegate(HexCell cell, System.EventArgs e) {
							//add houses here
							cellFunctions.BuildTowerOfType(factory.housesTower,cell);
						};
					}},	
					{"Start Level",    delegate {level.StartLevel();}}
				};
    }
    private void SetChurchType(){
        
        // Each tower type gets its own selection tint at half alpha.
        cellSelectionController.selectedColor=new Color(0,0,0,0.5f);
        controller.ClickAction = 
            delegate(HexCell cell, System.EventArgs e) {
                                                        cellFunctions.BuildTowerOfType(factory.churchTower,cell);
            };   
    }
    private void SetWatchType(){
        cellSelectionController.selectedColor=new Color(0.1f,0.1f,0.65f,0.5f);
        controller.ClickAction = 
            delegate(HexCell cell, System.EventArgs e) {
                                                        cellFunctions.BuildTowerOfType(factory.watchTower,cell);
            };   
    }
    private void SetWizardType(){
        cellSelectionController.selectedColor=new Color(0.65f,0.1f,0.1f,0.5f);
        controller.ClickAction = 
            delegate(HexCell cell, System.EventArgs e) {
                                                        cellFunctions.BuildTowerOfType(factory.wizardTower,cell);
            };   
    }
}//end ActionMenu
