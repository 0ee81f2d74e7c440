/*
 * Groups the plant game's resources. Start replaces the base resources list with money and health,
 * and appends the seed and hormone fields to their lists. The icon properties build fresh texture
 * lists in list order on every read.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlantPlayerResourceManager : PlayerResourceManager {

	public Seed fireSeed;
		
	public Hormone auxins;
	public Hormone gibberellins;
	public Hormone ethylene;
	
	public Resource money;
	
	public List<Hormone> hormones = new List<Hormone>();
	public List<Seed> seeds = new List<Seed>();
	
	// Use this for initialization
	void Start () {
		resources = new List<Resource>();
		seeds.Add(fireSeed);
		hormones.Add (auxins);
		hormones.Add (gibberellins);
		hormones.Add (ethylene);
	
		resources.Add (money);
		resources.Add (health);
	}
	
	public List<Texture2D> SeedIcons {
		get { 
			// A new list on each read, in the same index order as seeds.
			List<Texture2D> icons = new List<Texture2D>();
			foreach(Seed seed in seeds){
				icons.Add(seed.icon);
			}
			return icons;
		}
	}
	
	public List<Texture2D> HormoneIcons {
		get { 
			List<Texture2D> icons = new List<Texture2D>();
			foreach(Hormone hormone in hormones){
				icons.Add(hormone.icon);
			}
			return icons;
		}
	}
}
