// The host's part for the start: a scene with a GameObject holding Main, stepped on the Unity
// stand-in, then what the start built, read from the scene.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		new GameObject("Main").AddComponent<global::Main>();
		Engine.Step(3);

		HexCell[] cells = Engine.Scene.Select(go => go.GetComponent<HexCell>()).Where(c => c != null).ToArray();
		int links = cells.Sum(c => c.neighbors.Count) / 2;
		GameObject outlines = Engine.Scene.First(go => go.GetComponent<CellOutlineManager>() != null);
		Console.WriteLine("cells: " + cells.Length);
		Console.WriteLine("neighbour links: " + links);
		Console.WriteLine("outline vertices: " + outlines.GetComponent<MeshFilter>().mesh.vertexCount);
	}
}
