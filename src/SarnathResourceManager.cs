using UnityEngine;

/// <summary>
/// Holds an essence reference; adds no behaviour.
/// </summary>
public class SarnathResourceManager : PlayerResourceManager {
    public Resource essence;
    // Use this for initialization
    void Start() {

    }
}
