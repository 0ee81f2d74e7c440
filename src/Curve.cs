/*
 * Interface for curves that map a float parameter to a 3D point.
 */
using UnityEngine;

interface Curve {
	Vector3 FindPoint(float t);
}
