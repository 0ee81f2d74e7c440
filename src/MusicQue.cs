/*
 * Streams background music and cycles through it. Each listed file is downloaded once into a
 * static cache that every instance shares across scene loads, and playback starts as soon as the
 * first clip arrives. Update starts the next clip whenever the AudioSource falls silent during a
 * song. The static songInProgress flag links the parts: StartPlaying sets it, OnDisable clears it,
 * and Start checks it to resume from the cache.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class MusicQue : MonoBehaviour {
    /// <summary>
    /// Blocks only the automatic move to the next track; the current clip keeps playing.
    /// </summary>
    public static bool mute = false;
    public float silenceBetweenTracks;

    public string path = "http://music.example/sarnath/music/";

    public List<string> fileNames;

    public static AudioSource audio;

    /// <summary>
    /// Index of the clip played last; PickNextClip advances it before use.
    /// </summary>
    private static int nextSongIndex = 0;

    private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    private static bool songInProgress = false;
    private static float songStartTime;

    public void Start() {
        audio = GetComponent<AudioSource>();
        audio.mute = false;
        StartCoroutine(DownloadAll());

        // When every file is already cached, the coroutine adds nothing and never starts playback,
        // so this check starts it instead.
        if (clips.Count > 0 && !songInProgress) {
            StartPlaying();
        }

    }

    private IEnumerator DownloadAll() {
        foreach (string file in fileNames) {
            if (!clips.ContainsKey(file)) {
                WWW download = new WWW(path + file);
                Debug.Log("download started : " + path + file);
                yield return download;
                // A failed download is skipped, not cached; a later scene tries it again.
                if (!string.IsNullOrEmpty(download.error)) continue;
                clips.Add(file, download.oggVorbis);

                if (!songInProgress) {
                    StartPlaying();
                }
            }
        }
    }

    private void OnDisable() {
        songInProgress = false;
    }

    private void Update() {
        if (!audio.isPlaying && songInProgress && !mute) {
            StartPlaying();
        }
    }

    public static void StartPlaying() {
        // Before any track has downloaded there is nothing to play; the first download starts it.
        if (clips.Count == 0) return;
        songStartTime = Time.realtimeSinceStartup;
        songInProgress = true;
        audio.clip = PickNextClip();
        audio.loop = false;
        audio.Play();
    }

    /// <summary>
    /// Advances, then wraps. With three clips, 0 gives 1, 1 gives 2, and 2 gives 3, which wraps to
    /// 0. With one clip it always lands on 0.
    /// </summary>
    private static AudioClip PickNextClip() {
        nextSongIndex++;
        if (nextSongIndex == clips.Values.Count) {
            nextSongIndex = 0;
        }

        return clips.Values.ToList()[nextSongIndex];
    }
}
