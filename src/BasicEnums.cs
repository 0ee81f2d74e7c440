/*
 * Enums for target ordering choices and growth stages numbered from zero.
 */
using UnityEngine;

public enum PriorityType
{
	First,
	Last,
	Fastest,
	Slowest,
	HighestHP,
	LowestHP
};

public enum GrowthStage
{
	seed = 0,
	stem,
	tree,
	bigTree
};
