/*
 * Publishes the inspector's trophy textures and size through static fields in Start, so the static
 * FindBestTrophyForLevel can pick a texture from PlayerPrefs without an instance.
 */
using UnityEngine;

public class TrophyManager : MonoBehaviour {

    public static Texture2D bronzeSmall;
    public static Texture2D silverSmall;
    public static Texture2D goldSmall;
    public static Texture2D diamondSmall;
    public static Vector2 defaultSmallTrophySize = new Vector2(30, 30);

    public Texture2D _bronzeSmall;
    public Texture2D _silverSmall;
    public Texture2D _goldSmall;
    public Texture2D _diamondSmall;
    public Vector2 _defaultSmallTrophySize = new Vector2(50, 50);

    void Start() {
        bronzeSmall = _bronzeSmall;
        silverSmall = _silverSmall;
        goldSmall = _goldSmall;
        diamondSmall = _diamondSmall;
        // Replaces the static 30 by 30 default with this instance's value, which is 50 by 50
        // unless changed in the inspector.
        defaultSmallTrophySize = _defaultSmallTrophySize;
    }

    public static Texture2D FindBestTrophyForLevel(string levelName, TrophyGraphicSize size) {
        int importance = -1;
        // Checks the keys "0"+levelName through "3"+levelName, and the highest i whose stored
        // value is 0 wins. For level "Forest" with "0Forest" and "2Forest" both 0, the result is
        // gold. With no match, importance stays -1 and null is returned.
        for(int i = 0; i < 4; i ++){
            string key = i.ToString() + levelName;
            if (PlayerPrefs.HasKey(key)) {
                if (PlayerPrefs.GetInt(key) == 0) {
                    importance = i;
                }
            }
        }
        Texture2D trophy = null;
        switch (importance) {
            case 0:
                trophy = bronzeSmall;
                break;
            case 1:
                trophy = silverSmall;
                break;
            case 2:
                trophy = goldSmall;
                break;
            case 3:
                trophy = diamondSmall;
                break;
        }
        return trophy;
    }

    public enum TrophyGraphicSize {
        Small,
        Large
    }
}
