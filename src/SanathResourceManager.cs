using UnityEngine;

/// <summary>
/// Holds an essence reference; adds no behaviour.
/// </summary>
public class SanathResourceManager : PlayerResourceManager {
    public Resource essence;
    // Use this for initialization
    void Start() {

    }
}
