/*
 * Holds back the listed objects until the engine scene is loaded. Awake deactivates them and
 * passes an optional skybox material to SarnathLevelSkybox. Start loads engineLevelName
 * additively, marks every active Level as engine ready, reactivates the objects, sets the time
 * scale to 1 and destroys the loader.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("HexTower/Engine/SarnathEngineLoader")]
public class SarnathEngineLoader : MonoBehaviour {

    public List<GameObject> objectsToActivate;
    public string engineLevelName = "SarnathEngine";
    public Material skyboxMaterial;

    void Awake() {
        foreach (GameObject heldObject in objectsToActivate) {
            heldObject.active = false;
        }
        if(skyboxMaterial != null) {
            SarnathLevelSkybox.levelSkyboxMaterial = skyboxMaterial;
        }
    }

    void Start() {
        Application.LoadLevelAdditive(engineLevelName);
        foreach (Level level in Level.activeLevels) {
            level.engineReady = true;
        }
        foreach (GameObject heldObject in objectsToActivate) {
            heldObject.active = true;
        }
        Time.timeScale = 1;
        Destroy(gameObject);
    }
}
