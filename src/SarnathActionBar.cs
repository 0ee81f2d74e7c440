/*
 * Drives a ten-slot action bar. Slots 0–1 arm targeted abilities, 2–5 pick a tower type to build,
 * 6–7 fire quad damage and mana fusion, and 8–9 pause and change game speed. Each slot's hover
 * preview sits at the same index in hoverActions. Arming a slot rewires the shared CellSelection
 * click handler so that InspectionAction runs first and the slot's handler after it. Inspecting a
 * tower resets the handler to inspection alone. OnGUI shows the last slot's preview and draws the
 * health and essence bars.
 */
using UnityEngine;
using System.Collections.Generic;

public class SarnathActionBar : ActionBar {
    public DiffusionTowerFactory factory;

    public CellSelection controller;
    public GameSpeedController gameSpeedController;
    public TargetedAbility knockbackTargetedAbility;
    public TargetedAbility scorchedEarthAbility;
    public ManaFusion manaFusionAbility;
    public QuadDamage quadDamageAbility;

    public DiffusionCellFunctionLibrary cellFunctions;
    public TowerPreviewManager previewManager;

    public Texture2D healthSkin;
    public Texture2D manaSkin;
    public Texture2D gameSpeedFast;
    public Texture2D gameSpeedNormal;

    private Rect healthLayout;
    private Rect essenceLayout;
    private Rect healthBarLayout;
    private Rect essenceBarLayout;

    public Resource health;
    public Resource essence;

    public Rect resourceInset;

    public SarnathInspectionWindow inspectionWindow;

    public float tabTimeout = 2f;
    public float previewTimeout = 2f;

    private float lastInspectionTime = -1;

    /// <summary>
    /// Must match the position of ToggleSpeed in the actions list, which is 9.
    /// </summary>
    public int gameSpeedIconIndex = 9;

    /// <summary>
    /// Latches true once the preview lapses and the pointer is off the inspection window. After
    /// that, hovering the window again does not reopen the preview until another slot is used.
    /// </summary>
    private bool mouseLeftTempMenu;

    /// <summary>
    /// The tower clicked last; a second click on the same tower toggles its mode.
    /// </summary>
    private Tower lastInspectedTower;

    private void Start() {
        // Fills the action lists before the base start-up runs, then makes plain clicks inspect
        // cells.
        DefineActions();
        base.Start();
        controller.ClickAction = InspectionAction;

    }

    private void OnGUI() {
        // Shows the last slot's preview for previewTimeout seconds after use, unless a tower is
        // being inspected. With 2 s, a slot used at t=10 previews until t=12, then stays only
        // while the pointer remains over the window.
        if (Time.realtimeSinceStartup - lastTimeActionTaken[LastActionIndex] < previewTimeout) {
            if (inspectionWindow.InspectedTowers.Count == 0) {
                hoverActions[LastActionIndex]();
            }
            mouseLeftTempMenu = false;
        } else if (inspectionWindow.InspectedTowers.Count == 0 && inspectionWindow.MouseWasOver && !mouseLeftTempMenu) {
            hoverActions[LastActionIndex]();

            mouseLeftTempMenu = false;
        } else {
            mouseLeftTempMenu = true;
        }

        base.OnGUI();

        SetupResources();

        GUI.skin = actionBarSkin;
        // The skin's box style is shared, so its background is swapped for each bar and put back
        // afterwards.
        Texture2D previousBackground = GUI.skin.box.normal.background;

        GUI.skin.box.normal.background = healthSkin;
        GUI.backgroundColor = Color.white;
        // Draws the coloured fill at its scaled width, then the numeric label over the full-width
        // box with a clear background.
        GUI.Box(healthBarLayout, string.Empty);
        GUI.backgroundColor = Color.clear;
        GUI.Box(healthLayout, Mathf.Floor(health.Quantity).ToString() + "/" + health.maxQuantity.ToString());

        GUI.skin.box.normal.background = manaSkin;
        GUI.backgroundColor = Color.white;
        GUI.Box(essenceBarLayout, string.Empty);
        GUI.backgroundColor = Color.clear;
        GUI.Box(essenceLayout, Mathf.Floor(essence.Quantity).ToString() + "/" + essence.maxQuantity.ToString());

        GUI.skin.box.normal.background = previousBackground;
        GUI.skin = buttonSkin;
    }

    /// <summary>
    /// Places health at the left inset and essence mirrored at the right. With a bar spanning x
    /// 0–800 and an inset at x 10 with width 200, health starts at 10 and essence at 590. Each fill
    /// is scaled by quantity over maximum, so 50 of 200 fills a quarter.
    /// </summary>
    private void SetupResources() {
        healthLayout = new Rect(actionBarLayout.xMin + resourceInset.xMin, actionBarLayout.yMin + resourceInset.yMin, resourceInset.width, resourceInset.height);
        healthBarLayout = healthLayout;
        healthBarLayout.width *= health.Quantity / health.maxQuantity;

        essenceLayout = new Rect(actionBarLayout.xMin + actionBarLayout.width - (resourceInset.xMin + resourceInset.width), actionBarLayout.yMin + resourceInset.yMin, resourceInset.width, resourceInset.height);
        essenceBarLayout = essenceLayout;
        essenceBarLayout.width *= essence.Quantity / essence.maxQuantity;
    }

    private void DefineActions() {
        // Order matters: the lastTimeActionTaken checks read indices 2 (watch), 3 (wizard) and 4
        // (church), and gameSpeedIconIndex points at 9.
        actions = new List<MenuAction>() {
            SetScorchedEarth,
            SetTargetedKnockback,
            SetWatchType,
            SetWizardType,
            SetChurchType,
            SetHouseType,
            quadDamageAbility.Activate, 
            manaFusionAbility.Activate,
            gameSpeedController.TogglePause, 
            gameSpeedController.ToggleSpeed
        };

        // Each preview sits at its action's index, and the second argument numbers the slot from
        // 1. The two speed slots preview nothing.
        hoverActions = new List<MenuAction>() {
            delegate {inspectionWindow.PreviewAbility(scorchedEarthAbility, "1"); }, 
            delegate {inspectionWindow.PreviewAbility(knockbackTargetedAbility, "2"); }, 
            delegate {inspectionWindow.PreviewTower(factory.watchTower, "3"); }, 
            delegate {inspectionWindow.PreviewTower(factory.wizardTower, "4"); }, 
            delegate {inspectionWindow.PreviewTower(factory.churchTower, "5"); }, 
            delegate {inspectionWindow.PreviewTower(factory.housesTower, "6"); }, 
            delegate { inspectionWindow.PreviewAbility(quadDamageAbility, "7"); },
            delegate { inspectionWindow.PreviewAbility(manaFusionAbility, "8"); },
            NullAction, 
            NullAction
        };
    }

    /// <summary>
    /// Assigning rather than adding drops the handlers of any slot armed earlier, so only
    /// inspection and this ability answer clicks.
    /// </summary>
    private void SetTargetedKnockback() {
        previewManager.TowerToPreview = null;
        controller.selectedColor = new Color(0f, 0f, 0f, 0.75f);
        controller.ClickAction = InspectionAction;
        controller.ClickAction += knockbackTargetedAbility.HandleCellClick;
    }

    private void SetScorchedEarth() {
        previewManager.TowerToPreview = null;
        controller.selectedColor = new Color(1f, 0.5f, 0f, 0.65f);
        controller.ClickAction = InspectionAction;
        controller.ClickAction += scorchedEarthAbility.HandleCellClick;
    }

    private void NullAction() { }

    private void SetChurchType() {
        controller.selectedColor = new Color(0f, 0f, 0f, 0.25f);
        controller.ClickAction = InspectionAction;
        controller.ClickAction += delegate(HexCell cell, System.EventArgs e) {
            cellFunctions.BuildTowerOfType(factory.churchTower, cell);
        };
        // Clearing the inspected towers lets OnGUI show this tower type's preview.
        inspectionWindow.InspectedTowers = new List<Tower>();

        previewManager.TowerToPreview = factory.churchTower;

        // Choosing the church slot again within tabTimeout seconds of its last use toggles the
        // mode of the factory's church tower.
        if (Time.realtimeSinceStartup - lastTimeActionTaken[4] < tabTimeout) {
            TowerModeManager manager = factory.churchTower.GetComponent<TowerModeManager>();
            if (manager != null) {
                manager.ToggleMode();
            }
        }
    }

    private void SetWatchType() {
        controller.selectedColor = new Color(0.1f, 0.1f, 0.65f, 0.25f);
        controller.ClickAction = InspectionAction;
        controller.ClickAction += delegate(HexCell cell, System.EventArgs e) {
            cellFunctions.BuildTowerOfType(factory.watchTower, cell);
        };
        inspectionWindow.InspectedTowers = new List<Tower>();

        previewManager.TowerToPreview = factory.watchTower;

        if (Time.realtimeSinceStartup - lastTimeActionTaken[2] < tabTimeout) {
            TowerModeManager manager = factory.watchTower.GetComponent<TowerModeManager>();
            if (manager != null) {
                manager.ToggleMode();
            }
        }
    }

    private void SetWizardType() {
        controller.selectedColor = new Color(0.65f, 0.1f, 0.1f, 0.25f);
        controller.ClickAction = InspectionAction;
        controller.ClickAction += delegate(HexCell cell, System.EventArgs e) {
            cellFunctions.BuildTowerOfType(factory.wizardTower, cell);
        };
        inspectionWindow.InspectedTowers = new List<Tower>();

        previewManager.TowerToPreview = factory.wizardTower;

        // The same repeat-selection mode toggle as the other tower slots, here for the wizard
        // tower.
        if ((Time.realtimeSinceStartup - lastTimeActionTaken[3] < tabTimeout) && factory.wizardTower.GetComponent<TowerModeManager>() != null) {
            factory.wizardTower.GetComponent<TowerModeManager>().ToggleMode();
        }
    }

    private void SetHouseType() {
        controller.selectedColor = new Color(0.85f, 0.85f, 0.85f, 0.25f);
        controller.ClickAction = InspectionAction;
        controller.ClickAction += delegate(HexCell cell, System.EventArgs e) {
            cellFunctions.BuildTowerOfType(factory.housesTower, cell);
        };
        // Houses have no repeat-selection mode toggle.
        previewManager.TowerToPreview = factory.housesTower;

        inspectionWindow.InspectedTowers = new List<Tower>();
    }

    /// <summary>
    /// Selects the clicked tower for inspection. A second click on the same tower toggles its mode,
    /// and a tower with an upgrade link switches to upgrade prefab mode. The click handler, tint
    /// and placement preview are then reset, so any armed build or ability ends. Clicking an empty
    /// cell clears the selection.
    /// </summary>
    private void InspectionAction(HexCell cell, System.EventArgs e) {
        if (cell.tower != null && inspectionWindow != null) {
            if (cell.tower == lastInspectedTower) {
                var modeManager = cell.tower.GetComponent<TowerModeManager>();
                if (modeManager != null) {
                    modeManager.ToggleMode();
                }
            }

            var link = cell.tower.GetComponent<TowerUpgradeLink>();
            if (link != null) {
                // Requires that a tower with an upgrade link also has a TowerModeManager.
                cell.tower.GetComponent<TowerModeManager>().currentMode.SetUpgradePrefabMode();
            }

            var materialHandler = cell.tower.GetComponent<TowerMaterialHandler>();
            if (materialHandler != null) {
                materialHandler.SetSelectedMode();
            }

            inspectionWindow.InspectedTowers = new List<Tower>() { cell.tower };
            controller.ClickAction = InspectionAction;
            controller.selectedColor = Color.clear;
            previewManager.TowerToPreview = null;

            lastInspectedTower = cell.tower;
        }

        if (cell.tower == null) {
            lastInspectedTower = null;
            inspectionWindow.InspectedTowers = new List<Tower>();
        }
    }

    private void Update() {
        // Shows the fast icon whenever time runs faster than normal, before the base update uses
        // the icons.
        if (Time.timeScale > 1) {
            icons[gameSpeedIconIndex] = gameSpeedFast;
        } else {
            icons[gameSpeedIconIndex] = gameSpeedNormal;
        }

        base.Update();
    }
}
