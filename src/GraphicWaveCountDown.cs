using UnityEngine;
using System;
using System.Collections.Generic;

public class GraphicWaveCountDown : UnobtrusiveMessage
{
    public Level level;
    private Wave nextWave;
    private float timeRemaining;
    private int nextWaveCount;
    private int totalWaves;
    private int nextWaveNumber;

    /// <summary>
    /// The background of the HUD item
    /// </summary>
    public new float baseHeight = 35f;

    /// <summary>
    /// The width of the text area
    /// </summary>
    public float textWidth = 30f;

    /// <summary>
    /// The height of each line
    /// </summary>
    public int pixelsPerLine = 15;
    int numLines;

    /// <summary>
    /// The mapping of the type of enemy in the wave to the number of this typed
    /// in this wave.
    /// </summary>
    Dictionary<Enemy, int> enemyNumbersInCurrentWave = new Dictionary<Enemy, int>();

    /// <summary>
    /// The maping of the type of enemy in this wave to the HP bonus for that type
    /// </summary>
    Dictionary<Enemy, float> enemyHPInCurrentWave = new Dictionary<Enemy, float>();

    /// <summary>
    /// The resource bonus by type
    /// </summary>
    Dictionary<Enemy, float> enemyResourceInCurrentWave = new Dictionary<Enemy, float>();

    private float[] remainingWaveTimes;


    public Texture2D healthIcon;
    public Texture2D manaIcon;

    public float iconWidth = 20f;

    public GUISkin lineSkin;

    public Rect startButtonLayout;


    public new void Awake()
    {
        // Disables GUILayout for this component; only fixed-rectangle GUI calls are used.
        useGUILayout = false;

        base.Awake();
    }

    void Start()
    {
        if (GetComponent<GUIFixedLayoutList>() != null)
        {
            // Two rectangles are registered, the panel and the start button, so clicks on either
            // are blocked from the game.
            GetComponent<GUIFixedLayoutList>().AddLayout(delegate()
            {
                return layout;
            });
        }

        if (GetComponent<GUIFixedLayoutList>() != null)
        {
            GetComponent<GUIFixedLayoutList>().AddLayout(delegate()
            {
                return startButtonLayout;
            });
        }

        base.Start();
        RollIn();
        // The body starts expanded so the enemy lines can be drawn.
        ShowBody();

    }

    private Level ActiveLevel
    {
        get
        {
            if (level != null)
            {
                return level;
            }

            // Default behavior: Use the first active level
            if (Level.activeLevels != null && Level.activeLevels.Count > 0)
            {
                level = Level.activeLevels[0];
            }

            return level;
        }
    }

    void OnGUI()
    {
        FindNextWave();

        numLines = 0;

        float displayTime = Mathf.Ceil(timeRemaining);
        string waveHeading;
        // Shows wave details only while the wave number does not exceed the timing count.
        if (nextWaveNumber < ActiveLevel.timing.Count + 1)
        {
            headText = waveHeading = "Wave " + nextWaveNumber.ToString() + " of " + totalWaves.ToString();

            // The countdown applies only when waves run on timers, while a wave is still to come.
            if (ActiveLevel.isStarted && !ActiveLevel.waitForWaveCompletion && ActiveLevel.WaveCount < ActiveLevel.timing.Count)
            {
                headText = waveHeading += " in " + displayTime.ToString() + " seconds";
            }

            if (nextWave is WaveGroup)
            {
                // Parse the wave group one step
                enemyNumbersInCurrentWave = new Dictionary<Enemy, int>();
                enemyHPInCurrentWave = new Dictionary<Enemy, float>();
                enemyResourceInCurrentWave = new Dictionary<Enemy, float>();
                ParseWaveGroup((WaveGroup)nextWave);

                bodyText = string.Empty;

                // Count the enemies in this wave
                numLines = enemyNumbersInCurrentWave.Count;
            }
            else
            {
                // A single wave is one line: its enemy, count and bonuses.
                enemyNumbersInCurrentWave = new Dictionary<Enemy, int>() { { nextWave.EnemyPrototype, nextWaveCount } };
                enemyHPInCurrentWave = new Dictionary<Enemy, float>() { { nextWave.EnemyPrototype, nextWave.HPBonus } };
                enemyResourceInCurrentWave = new Dictionary<Enemy, float>() { { nextWave.EnemyPrototype, nextWave.resourceBonus } };
                numLines = 1;
            }

        }
        else
        {
            waveHeading = "No further waves";
        }


        bodyHeight = baseHeight + (numLines * pixelsPerLine);
        // The vertical position tracks the panel height each frame.
        y = layout.height;

        GUI.skin = skin;
        base.OnGUI();
        
        

        // Lines are drawn only when fully expanded, so they do not overflow during the roll
        // animation.
        if (BodyFullyExpanded)
        {
            // Render descriptions here
            Vector2 cursor = startingCursor;

            // Every prototype has an entry in all three dictionaries, because they are filled
            // together.
            foreach (Enemy enemy in enemyNumbersInCurrentWave.Keys)
            {
                DrawEnemyLine(enemy, enemyNumbersInCurrentWave[enemy], cursor, 
                              enemyHPInCurrentWave[enemy], enemyResourceInCurrentWave[enemy]);

                cursor.y += pixelsPerLine;
            }
        }
		
        if (!ActiveLevel.isStarted)
        {
            startButtonLayout = new Rect(layout.xMax + 15f, 10f, 80f, 25f);

            GUI.skin = skin;
            if (GUI.Button(startButtonLayout, "Start Level"))
            {
                // Clear the layout to prevent misclicks
                startButtonLayout = new Rect(0, 0, 0, 0);

                ActiveLevel.StartLevel();
            }
        }
    }



    public Vector2 startingCursor;

    public float spacingA;
    public float spacingB;
    public float spacingC;
    public float spacingD;

    /// <summary>
    /// Lays out one row left to right; the spacing fields set the horizontal gaps. The enemy needs
    /// EnemyDescription and EnemyResourceContents components or this throws.
    /// </summary>
    void DrawEnemyLine(Enemy enemy, int count, Vector2 cursor,float hpBonus, float resourceBonus)
    {
        GUI.skin = lineSkin;
        
        // Draw the count
        GUI.Label(new Rect(cursor.x, cursor.y, textWidth, pixelsPerLine), count.ToString());

        // Nudge over.
        cursor.x += textWidth + 5;

        // Draw the icon
        
        GUI.Box(new Rect(cursor.x, cursor.y, iconWidth, pixelsPerLine), enemy.GetComponent<EnemyDescription>().icon);
		

        // Move spacer A
        cursor.x += spacingA;

        // Draw health icon
        GUI.Box(new Rect(cursor.x, cursor.y, healthIcon.width, healthIcon.height), healthIcon);

        // Nudge
        cursor.x += spacingB;

        // Draw the health
        float health = enemy.HP * hpBonus;
        GUI.Label(new Rect(cursor.x, cursor.y, 
                           35f, pixelsPerLine), 
                           Mathf.Ceil(health).ToString());

        cursor.x += spacingC;

        // Draw another icon
        GUI.Box(new Rect(cursor.x, cursor.y, manaIcon.width, manaIcon.height), manaIcon);
		

        // Get the mana equivalent to reward the the level creator

        float resource = enemy.GetComponent<EnemyResourceContents>().quantity * resourceBonus;

        cursor.x += spacingD;

        // Draw the count
        GUI.Label(new Rect(cursor.x, cursor.y, textWidth, pixelsPerLine), Mathf.Ceil(resource).ToString());
    }


    /// <summary>
    /// Process a wave, and if it is a wave group, runs itself on the wave items.
    /// </summary>
    /// <param name="waveGroup"></param>
    void ParseWaveGroup(WaveGroup waveGroup)
    {
        // Counts add up for repeated prototypes, but only the first HP and resource bonuses seen
        // for each prototype are kept.
        foreach (Wave wave in waveGroup.waves)
        {
            if (wave is WaveGroup)
            {
                ParseWaveGroup((WaveGroup)wave);
            }
            else
            {
                if (!enemyNumbersInCurrentWave.ContainsKey(wave.EnemyPrototype))
                {
                    enemyNumbersInCurrentWave.Add(wave.EnemyPrototype, wave.timing.Count);
                    enemyHPInCurrentWave.Add(wave.EnemyPrototype, wave.HPBonus);
                    enemyResourceInCurrentWave.Add(wave.EnemyPrototype, wave.resourceBonus);
                }
                else
                {
                    enemyNumbersInCurrentWave[wave.EnemyPrototype] += wave.timing.Count;
                }
            }
        }
    }

    /// <summary>
    /// Update the information based on the current level data
    /// </summary>
    void FindNextWave()
    {

        // Before the level starts, the upcoming wave is shown and its number is one higher.
        nextWave = ActiveLevel.isStarted ? ActiveLevel.CurrentWaveInQue : ActiveLevel.NextWaveInQue;
        nextWaveNumber = ActiveLevel.WaveCount;
        if (!ActiveLevel.isStarted) nextWaveNumber++;

        totalWaves = ActiveLevel.waves.Count;

        if (!ActiveLevel.waitForWaveCompletion && ActiveLevel.WaveCount < ActiveLevel.timing.Count)
        {
            // Time left until the next timed wave; none once the last one has started.
            timeRemaining = ActiveLevel.NextTimingInQue - ActiveLevel.ElapsedTime;
        }
        else
        {
            timeRemaining = 0;
        }

        nextWaveCount = nextWave.timing.Count;
    }
}
