using UnityEngine;

public class DestinationCell : HexCell {

	public string baseType;

	private bool baseCreated = false;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(!baseCreated){
			if(TowerFactoryBase.prototypeByTowerType.ContainsKey(baseType)){
				CreateBase();
			}
		}
	}

	private void CreateBase(){
		TowerFactoryBase.CreateTowerOfType(TowerFactoryBase.prototypeByTowerType[baseType], this, this.transform.parent);
		baseCreated = true;
	}

}
