/*
 * Empty MonoBehaviour subclass; attaching it adds no behavior.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {
}
