using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MessageTests
{
	// A click at a point in GUI coordinates (origin top left).
	static void Click(float x, float y)
	{
		Engine.MoveMouse(x, Screen.height - y);
		Engine.PressMouse(0);
		Engine.Step();
		Engine.ReleaseMouse(0);
		Engine.Step();
	}

	static UnobtrusiveMessageManager Manager()
	{
		UnobtrusiveMessageManager manager = new GameObject("Messages").AddComponent<UnobtrusiveMessageManager>();
		Engine.Step();
		return manager;
	}

	[Fact]
	public void MessagesStackRollInMoveUpWhenOneIsClosedAndOpenTheirBody()
	{
		Engine.Reset();
		UnobtrusiveMessageManager manager = Manager();
		manager.AddMessage("One", "first body", false);
		manager.AddMessage("Two", "second body", false);
		manager.AddMessage("Three", "third body", false);
		Engine.Step();
		Assert.Contains(Engine.Drawn, line => line.EndsWith(" One") && !line.StartsWith("Label (10,5,"));
		Engine.Step(30);
		Assert.Contains("Label (10,5,250,25) One", Engine.Drawn);
		Assert.Contains("Label (10,35,250,25) Two", Engine.Drawn);
		Assert.Contains("Label (10,65,250,25) Three", Engine.Drawn);
		Assert.DoesNotContain("Label (10,90,250,50) third body", Engine.Drawn);

		Click(250, 45);
		Engine.Step(30);
		Assert.DoesNotContain(Engine.Drawn, line => line.EndsWith(" Two"));
		Assert.Contains("Label (10,35,250,25) Three", Engine.Drawn);
		Assert.DoesNotContain(Engine.Scene, go => go.name == "Message Two");

		Click(100, 45);
		Engine.Step(30);
		Assert.Contains("Label (10,60,250,50) third body", Engine.Drawn);
		Assert.Contains("Box (10,35,250,75) ", Engine.Drawn);
	}

	// A spawn cell, a cell between, and the base: building on the cell between blocks the path.
	static HexCell BlockableCell(out DiffusionCellFunctionLibrary library)
	{
		SpawnCell spawn = new GameObject("Spawn").AddComponent<SpawnCell>();
		HexCell middle = new GameObject("Middle").AddComponent<HexCell>();
		HexCell baseCell = new GameObject("Base").AddComponent<HexCell>();
		middle.transform.position = new Vector3(10, 0, 0);
		baseCell.transform.position = new Vector3(20, 0, 0);
		spawn.neighbors.Add(middle);
		middle.neighbors.AddRange(new[] { spawn, baseCell });
		baseCell.neighbors.Add(middle);
		spawn.baseCell = baseCell;

		TowerFactory factory = new GameObject("Factory").AddComponent<TowerFactory>();
		factory.pathfinder = factory.gameObject.AddComponent<Pathfinder>();
		library = new GameObject("Cell Functions").AddComponent<DiffusionCellFunctionLibrary>();
		library.towerFactory = factory;
		library.spawnCells = new List<SpawnCell> { spawn };
		return middle;
	}

	[Fact]
	public void ABlockedPlacementShowsItsMessageForTwoSecondsUnlessItsBodyIsOpened()
	{
		Engine.Reset();
		DiffusionCellFunctionLibrary library;
		HexCell middle = BlockableCell(out library);
		UnobtrusiveMessageManager manager = Manager();
		CondtionalMessageHandler handler = new GameObject("Handler").AddComponent<CondtionalMessageHandler>();
		handler.manager = manager;
		handler.cellFunctions = library;
		Engine.Step();
		Tower tower = Engine.Prefab("Tower").AddComponent<Tower>();

		library.BuildTowerOfType(tower, middle);
		Engine.Step(30);
		Assert.Null(middle.tower);
		Assert.Contains("Label (10,5,250,25) Action would block path", Engine.Drawn);
		Engine.Step(105);
		Assert.DoesNotContain(Engine.Drawn, line => line.EndsWith("Action would block path"));

		library.BuildTowerOfType(tower, middle);
		Engine.Step(30);
		Click(100, 15);
		Engine.Step(100);
		Assert.Contains("Label (10,5,250,25) Action would block path", Engine.Drawn);
		Assert.Contains(Engine.Drawn, line => line.EndsWith(handler.blockingMessageBody));
	}

	[Fact]
	public void AConditionalActionWithoutAConditionNeverRunsByItself()
	{
		Engine.Reset();
		ConditionalAction action = new ConditionalAction();
		int runs = 0;
		action.Action += delegate { runs++; };
		action.Check();
		action.Check();
		Assert.Equal(0, runs);
		action.Run();
		Assert.Equal(1, runs);
	}

	[Fact]
	public void AConditionalActionRunsOnceWhenAllItsConditionsHold()
	{
		Engine.Reset();
		ConditionalAction action = new ConditionalAction();
		bool first = false, second = false;
		int runs = 0;
		List<ConditionalAction> changes = new List<ConditionalAction>();
		action.Condition += () => first;
		action.Condition += () => second;
		action.Action += delegate { runs++; };
		action.StatusChange += changes.Add;

		first = true;
		action.Check();
		Assert.Equal(0, runs);
		second = true;
		action.Check();
		action.Check();
		Assert.Equal(1, runs);
		Assert.Equal(new[] { action }, changes);
	}
}
