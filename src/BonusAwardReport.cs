/*
 * Event data that names the awarded resource and the amount given.
 */
using UnityEngine;
using System;

public class BonusAwardReport : EventArgs {
    public Resource resource;
    public float quantity;

    public BonusAwardReport(Resource resource, float quantity) {
        this.resource = resource;
        this.quantity = quantity;
    }
}
