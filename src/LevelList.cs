/*
 * Holds an inspector-assigned list of linked level metadata entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelList : MonoBehaviour
{
    public List<LinkedLevelMetadata> levels;
}
