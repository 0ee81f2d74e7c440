/*
 * On every second completed wave, fades the fog toward pauseFogDensity and opens an upgrade menu.
 * After two seconds the player is granted an upgrade, and OnGUI then freezes time and draws the
 * BaseMenu options. Picking an option multiplies one stat on the active projectile library by
 * 1.05, restores the fog and the time scale, and hides the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SarnathBuffScreen : BaseMenu
{
				private int wavesCompleted;
				private int upgradesAvailable;
				public List<string> descriptions;
				private float previousFogDensity;
				public GameActionInhibitor actionInhibitor;
				private float fadeTime;
				private bool animateFog;
				public static float pauseFogDensity=.01f;
				
				// Use this for initialization
				void Start () {
								//Positionable in some contexts, not others; should use a fixed layout list.
								if (GetComponent<GUIFixedLayoutList>() != null) {
												GetComponent<GUIFixedLayoutList>().AddLayout(delegate {
																return layout;
												});
								}
								// The handler is attached to a static event, so OnDestroy detaches
								// it.
								Level.WaveComplete += WaveCompleteHandler;
								base.Start();
								Hide();
								enabled=false;

								// The condition reads this component's enabled flag each time the
								// inhibitor checks it.
								actionInhibitor.conditions.Add(delegate {
												return enabled;
								});
				}

				void OnDestroy () {
								Level.WaveComplete -= WaveCompleteHandler;
				}

				protected override Dictionary<string, MenuAction> DefineMenu ()
				{
								// The menu title is assigned here, inside DefineMenu.
								title="Wave Complete - Select an upgrade:";
								return new Dictionary<string, MenuAction>(){
												{"Watchtower Standard Damage +5%",UpgradeStandardMode},
												{"Watchtower Sniper Damage +5%", UpgradeSniperMode},
												{"Wizard's Fire Damage +5%", UpgradeWizardFire},
												{"Meteor Damage +5%",UpgradeMeteor},
								    {"Holy Nova Slow Duration +5%",UpgradeHolyNova},
								    {"Mana Font Drain +5%",UpgradeManaFont}
								};

				}
				private SarnathProjectileLibrary Library{
								get {
												// This is read on each call, so an upgrade goes to
												// whichever library is active when the option is
												// chosen.
												return SarnathProjectileLibrary.activeLibrary;
								}
				}
				private void UpgradeStandardMode(){
    Library.UpgradeStandard(1.05f);OptionSelect();}
				private void UpgradeSniperMode(){
    Library.UpgradeSniper(1.05f);OptionSelect();}
				private void UpgradeWizardFire(){
    Library.UpgradeWizardFire(1.05f);OptionSelect();}
				private void UpgradeMeteor(){
    Library.UpgradeMeteor(1.05f);OptionSelect();}
				private void UpgradeHolyNova(){
    Library.UpgradeHolyNovaSlow(1.05f);OptionSelect();}
				private void UpgradeManaFont(){
    Library.UpgradeManaFontDrain(1.05f);OptionSelect();}
				private void WaveCompleteHandler(Level level, System.EventArgs e)
				{
            wavesCompleted++;
            // Waves 2, 4, 6 and so on open the screen; odd waves only increment the count.
            if (wavesCompleted%2==0){                    
										// The current fog density is saved so OptionSelect can put
										// it back.
										previousFogDensity=RenderSettings.fogDensity;
            				animateFog=true;
            				// fadeTime is the fade clock, restarted at zero for each fade.
            				fadeTime=0.0f;
												Show();
												StartCoroutine(RewardInTwo());
								}
				}
				
				private void Update ()
				{
								if (animateFog) {
												fadeTime+=Time.deltaTime;
												// Lerp reaches pauseFogDensity after 2 seconds (t =
												// fadeTime*0.5 clamps at 1), matching the delay in
												// RewardInTwo.
												RenderSettings.fogDensity=Mathf.Lerp(previousFogDensity,
								                             				     pauseFogDensity,
								                             				     fadeTime*0.5f);
								}
								
				}
				IEnumerator RewardInTwo(){
								yield return new WaitForSeconds (2.0f);
								RewardPlayer();
				}
				
				void RewardPlayer ()
				{		
								// The fog is snapped to the target in case the fade has not quite
								// finished.
								RenderSettings.fogDensity=pauseFogDensity;
								upgradesAvailable++;
				}
				
				private void OptionSelect ()
				{
								RenderSettings.fogDensity=previousFogDensity;
								animateFog=false;
								upgradesAvailable--;
								// This undoes the pause that OnGUI applied.
								Time.timeScale=1.0f;
								Hide();
				}
				
				private void OnGUI ()
				{
								if (upgradesAvailable>0) {
												// With timeScale at 0, Time.deltaTime is also 0, so
												// the fog fade in Update stops advancing while
												// paused.
												Time.timeScale=0;//just pause everything.
												base.OnGUI ();//And add options to a dialogue box
								}
								
				}
}//end Sarnath Buff Screen
