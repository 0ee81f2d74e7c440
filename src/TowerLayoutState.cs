/*
 * Holds a saved tower layout; at Start the list is rebuilt from the XML in seriel, replacing
 * whatever it held.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class TowerLayoutState : MonoBehaviour 
{
	public List<List<string>> towerTypeByCellIndex = new List<List<string>>();
	public int iOffset;
	public int jOffset;
	
	public string seriel;
	
    void Start()
    {
        XmlSerializer deserializer = new XmlSerializer(towerTypeByCellIndex.GetType());
        
        // seriel must hold XML for a list of string lists, as SaveState writes it.
        towerTypeByCellIndex = (List<List<string>>)deserializer.Deserialize(new StringReader(seriel));
    }
}
