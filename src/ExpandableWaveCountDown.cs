/*
 * Each GUI pass shows a heading such as "Wave 3 of 10 in 5 seconds" and a body listing the coming
 * wave's enemies with counts and HP, then sizes the message body and hands drawing to
 * UnobtrusiveMessage. OnGUI calls FindNextWave first to refresh the fields it reads from the
 * active level's queue. For a wave group, OnGUI calls ParseWaveGroup to fill the two enemy
 * dictionaries. Until the level starts, a button beside the message starts it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ExpandableWaveCountDown : UnobtrusiveMessage
{
    public Level level;
    private Wave nextWave;
    private float timeRemaining;
    private int nextWaveCount;
    private int totalWaves;
    private int nextWaveNumber;
    public new float baseHeight = 35f;
    public int pixlesPerLine = 15;
    int numLines;
    Dictionary<Enemy, int> enemyNumbersInCurrentWave = new Dictionary<Enemy, int>();
    Dictionary<Enemy, float> enemyHPInCurrentWave = new Dictionary<Enemy, float>();
    private float[] remainingWaveTimes;

    /// <summary>
    /// Returns the assigned level, or else stores the first entry of Level.activeLevels in level so
    /// later reads skip the lookup; it returns null if neither exists.
    /// </summary>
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

    void Start()
    {
        if (GetComponent<GUIFixedLayoutList>() != null)
        {
            // The delegate reads layout on every call, so the registered rect follows the message
            // as it rolls in, not its value at Start.
            GetComponent<GUIFixedLayoutList>().AddLayout(delegate()
            {
                return layout;
            });
        }

        base.Start();
        RollIn();
    }

    void OnGUI()
    {
        // Must run first: every wave field read below is refreshed here.
        FindNextWave();

        numLines = 0;

        GUI.skin = skin;

        float displayTime = Mathf.Ceil(timeRemaining);
        string waveHeading;
        // Holds while nextWaveNumber is at most timing.Count; with 5 timings, numbers 1 to 5 show
        // details and 6 shows none.
        if (nextWaveNumber < ActiveLevel.timing.Count + 1)
        {
            waveHeading = "Wave " + nextWaveNumber.ToString() + " of " + totalWaves.ToString();
            numLines++;

            headText = waveHeading;
            // The countdown applies only when waves run on timers, not when each waits for the
            // previous one to finish, and only while a timed wave is still to come.
            if (ActiveLevel.isStarted && !ActiveLevel.waitForWaveCompletion && ActiveLevel.WaveCount < ActiveLevel.timing.Count)
            {
                // displayTime is rounded up, so 4.2 seconds left reads as 5.
                headText = waveHeading += " in " + displayTime.ToString() + " seconds";
            }

            if (nextWave is WaveGroup)
            {
                // Parse the wave group one step
                enemyNumbersInCurrentWave = new Dictionary<Enemy, int>();
                enemyHPInCurrentWave = new Dictionary<Enemy, float>();
                // ParseWaveGroup only adds to the dictionaries, so they are replaced just above on
                // each pass; otherwise counts would grow every frame.
                ParseWaveGroup((WaveGroup)nextWave);

                bodyText = string.Empty;
                foreach (Enemy enemy in enemyNumbersInCurrentWave.Keys)
                {
                    numLines++;
                    // HP is the stored bonus times the prototype's base HP, rounded up: bonus 1.5
                    // on HP 10 shows 15.
                    bodyText += enemyNumbersInCurrentWave[enemy].ToString() + " " +
                        enemy.userFacingName +
                        " HP: " +
                        Mathf.Ceil(enemyHPInCurrentWave[enemy]*enemy.HP).ToString() + 
						"\n";
                }
            }
            else
            {
                // Add the enemy to the list
                string enemyName = nextWave.EnemyPrototype.userFacingName;
                if (nextWaveCount > 1)
                {
                    enemyName += "s";
                }
                bodyText = ": \n" + nextWaveCount.ToString() + " " + enemyName;

                bodyText += "\nHP: " + Mathf.Ceil(nextWave.HPBonus*nextWave.EnemyPrototype.HP).ToString();
                numLines++;
                
            }

        }
        else
        {
            waveHeading = "No further waves";
        }
        // Three lines at 15 pixels on a base of 35 give a body 80 high.
        bodyHeight = baseHeight + (numLines * pixlesPerLine);

        y = layout.height;

        base.OnGUI();

        if (!ActiveLevel.isStarted)
        {
            // The button sits 15 pixels right of the message and is drawn only until StartLevel
            // sets isStarted.
            if (GUI.Button(new Rect(layout.xMax + 15f, 10f, 80f, 25f), "Start Level"))
            {
                ActiveLevel.StartLevel();
            }
        }
    }



    /// <summary>
    /// Flattens nested groups by recursion into per-prototype totals; counts add each wave's
    /// timing.Count, so waves of 3 and 4 spawns of one prototype give 7, while the HP bonus kept is
    /// the first one seen for that prototype.
    /// </summary>
    void ParseWaveGroup(WaveGroup waveGroup)
    {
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
                }
                else
                {
                    enemyNumbersInCurrentWave[wave.EnemyPrototype] += wave.timing.Count;
                }
            }
        }
    }


    void FindNextWave() {

        // Before the start the preview is the next queued wave, numbered WaveCount plus one; after
        // it, the current wave at WaveCount.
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

        // The spawn count is the number of timing entries in the wave.
        nextWaveCount = nextWave.timing.Count;
    }
    
}
