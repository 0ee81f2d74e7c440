/*
 * Shows a short on-screen message whenever the cell or tower function library reports a
 * blocked-path or insufficient-funds attempt. Start subscribes the handlers, each handler adds a
 * message through the manager, and a coroutine removes that message two seconds later if its body
 * is still hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CondtionalMessageHandler : MonoBehaviour {
	
	public UnobtrusiveMessageManager manager;

	public CellFunctionLibraryBase cellFunctions;

	public TowerFunctionLibrary towerFunctions;

	public string blockingMessageHead= "Action would block path";

	public string blockingMessageBody= "Taking the selected action would block the path of incomming enemeis.";

	public string insufficientFundsHead= "Insufficient funds";

	public string insufficientFundsBody= "You don't have enough cash on hand to take the selected action.";

	// Use this for initialization
	public void Start () {
		// Either library may be left unassigned, and only the assigned ones are subscribed. C#
		// picks the InsufficientFundsAttempt overload that matches each event's delegate
		// signature.
		if(cellFunctions != null) {
			cellFunctions.BlockingActionAttempt+= BlockingAttempt;
			
			cellFunctions.InsufficientResourceAttempt += InsufficientFundsAttempt;
		}
		
		if(towerFunctions != null) {
			towerFunctions.InsufficientResourceAttempt+= InsufficientFundsAttempt;
		}
	}

	private void BlockingAttempt(HexCell cell, System.EventArgs e) {
		StartCoroutine(DelayedMessageClose(manager.AddMessage(blockingMessageHead, blockingMessageBody, false)));
	}

	protected void InsufficientFundsAttempt() {
		StartCoroutine(DelayedMessageClose(manager.AddMessage(insufficientFundsHead, insufficientFundsBody, false)));
	}

	private void InsufficientFundsAttempt(Tower tower, System.EventArgs e) {
		StartCoroutine(DelayedMessageClose(manager.AddMessage(insufficientFundsHead, insufficientFundsBody, false)));
	}

	private void InsufficientFundsAttempt(HexCell cell, System.EventArgs e) {
		StartCoroutine(DelayedMessageClose(manager.AddMessage(insufficientFundsHead, insufficientFundsBody, false)));
	}

	/// <summary>
	/// If the message body is showing when the two-second wait ends, the message is kept.
	/// </summary>
	protected IEnumerator DelayedMessageClose(UnobtrusiveMessage message) {
		yield return new WaitForSeconds(2f);
		
		if(message.BodyIsHidden == true) {
			manager.RemoveMessage(message);
		}
	}
}
