/*
 * Turns the hormone levels on its object into growth settings for the stem's terminal node, and
 * lets the hormones decay each frame.
 */
using UnityEngine;

public class HormonePlantMessenger : MonoBehaviour {
	
	private PStem mainStem;
	
	public PAuxins auxins;
	public PAbscisicAcid abscisicAcid;
	public PCytokinins cytokinins;
	public PGibberellins gibberellins;
	
	// Use this for initialization
	void Start () {
		mainStem = gameObject.GetComponent<PStem>();
		
		auxins = gameObject.GetComponent<PAuxins>();
		abscisicAcid = gameObject.GetComponent<PAbscisicAcid>();
		cytokinins = gameObject.GetComponent<PCytokinins>();
	}
	
	/// <summary>
	/// Gives a branch stem its own hormone components and messenger; that messenger's Start then
	/// finds them on the same object.
	/// </summary>
	public void DefineMessangerForBranch(PStem stem) {
		stem.gameObject.AddComponent<PAuxins>();
		stem.gameObject.AddComponent<PAbscisicAcid>();
		stem.gameObject.AddComponent<PCytokinins>();
		
		
		stem.gameObject.AddComponent<HormonePlantMessenger>();
	}
	
	// Update is called once per frame
	void Update () {
		if( mainStem != null && mainStem.terminalNode != null && mainStem.terminalNode.isReady ) {
			// With starting levels of 90 auxins and 20 abscisic acid, growthRate is 70 × 0.00002 =
			// 0.0014; it stays at 0 once abscisic acid meets or exceeds auxins.
			mainStem.terminalNode.growthRate = Mathf.Max(0, (auxins.currentValue - abscisicAcid.currentValue) * 0.00002f);
			mainStem.terminalNode.stemChance = Mathf.Max(0, (cytokinins.currentValue) * 0.01f);
		}
		
		// The PHormone setter clamps each decrement at minValue, so levels stop at 0 rather than
		// going negative.
		cytokinins.currentValue -= 0.15f;
		abscisicAcid.currentValue -= 0.01f;
		auxins.currentValue -= 0.1f;
	}
}
