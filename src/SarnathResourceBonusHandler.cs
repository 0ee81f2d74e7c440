/*
 * On every odd wave completion (1st, 3rd, …), raises both the maximum and the current value of the
 * rewarded resource by levelRewardQuantity. It then raises BonusAwarded with a BonusAwardReport.
 */
using UnityEngine;
using System;

public class SarnathResourceBonusHandler : MonoBehaviour {
    public SarnathResourceeBonusHandlerEvent BonusAwarded;

    public Resource levelResourceRewarded;

    /// <summary>
    /// This is the quantity to add to the maximum & current values for the <b>levelResourceRewarded</b> resource.
    /// </summary>
    public float levelRewardQuantity;

    private int completeCount;

    private void Start() {
        Level.WaveComplete += new LevelStatusEvent(WaveCompleteHandler);
    }

    private void OnDestroy() {
        // The wave event is static, so the handler must be removed when this object is destroyed.
        Level.WaveComplete -= new LevelStatusEvent(WaveCompleteHandler);
    }

    private void WaveCompleteHandler(Level level, System.EventArgs e) {
        completeCount++;

        if (completeCount % 2 == 1) {
            // A maximum of 100, current value of 60 and reward of 25 become 125 and 85.
            levelResourceRewarded.maxQuantity += levelRewardQuantity;
            levelResourceRewarded.Quantity += levelRewardQuantity;

            if (BonusAwarded != null) {
                BonusAwarded(this, new BonusAwardReport(levelResourceRewarded, levelRewardQuantity));
            }
        }
    }

    public delegate void SarnathResourceeBonusHandlerEvent(SarnathResourceBonusHandler handler, System.EventArgs e);
}
