/*
 * Turns game events into short pop-up messages: either ability becoming ready, a rejected upgrade,
 * every second completed wave and each resource bonus. Every message goes through the base
 * manager's AddMessage, and DelayedMessageClose closes it later. Nothing is shown once
 * LevelStatusHandler reports defeat.
 */
using UnityEngine;

public class SarnathConditionalMessageHandler : CondtionalMessageHandler {
    public SarnathInspectionWindow inspectionWindow;
    public SarnathResourceBonusHandler bonusHandler;
    public QuadDamage quadDamageAbility;
    public TargetedAbility scorchedEarth;

    public string waveCompleteHead = "Wave Complete!";
    public string waveCompleteBody = "A wave has been completed.";

    public string quadDamageReadyHead = "Quad Damage ready!";
    public string quadDamageReadyBody = "The Quad Damage ability is ready for use";

    public string scorchedEarthReadyHead = "Scorched Earth ready!";
    public string scorchedEarthReadyBody = "The Scorched Earth ability is ready for use";

    /// <summary>
    /// Counts waves completed before defeat; only odd counts show a message.
    /// </summary>
    private int completeCount;

    private void Start() {
        base.Start();
        quadDamageAbility.TargetedAbilityReady += delegate(TargetedAbility ability, System.EventArgs e) {
            ShowMessage(quadDamageReadyHead, quadDamageReadyBody);
        };
        scorchedEarth.TargetedAbilityReady += delegate(TargetedAbility ability, System.EventArgs e) {
            ShowMessage(scorchedEarthReadyHead, scorchedEarthReadyBody);
        };
        inspectionWindow.InvalidUpgradeAttempt += new SarnathInspectionWindow.InspectionWindowAction(InsufficientFundsAttempt);
        Level.WaveComplete += new LevelStatusEvent(WaveCompleteHandler);
        bonusHandler.BonusAwarded += BonusReward;
    }

    private void OnDestroy() {
        // Level.WaveComplete is static and outlives this object, so the handler is removed here.
        Level.WaveComplete -= new LevelStatusEvent(WaveCompleteHandler);
    }

    private void BonusReward(SarnathResourceBonusHandler handler, System.EventArgs e) {
        if (e is BonusAwardReport) {
            BonusAwardReport report = (BonusAwardReport)e;
            // A report of 49.7 shows "49" followed by the resource object's name. Other EventArgs
            // types are ignored.
            ShowMessage(Mathf.Floor(report.quantity).ToString() + " " + report.resource.name + " awarded!", string.Empty);
        }
    }

    private void ShowMessage(string head, string body) {
        if (!LevelStatusHandler.isDefeated) {
            StartCoroutine(DelayedMessageClose(manager.AddMessage(head, body, false)));
        }
    }

    private void WaveCompleteHandler(Level level, System.EventArgs e) {
        if (!LevelStatusHandler.isDefeated) {
            completeCount++;

            // Shows on the 1st, 3rd and 5th completion, the same odd-count rule
            // SarnathResourceBonusHandler uses.
            if (completeCount % 2 == 1) {
                StartCoroutine(DelayedMessageClose(manager.AddMessage(waveCompleteHead, waveCompleteBody, false)));
            }
        }
    }
}
