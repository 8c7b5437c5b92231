/*
 * Runs the game's music and sound effects from one scene object that other code reaches through
 * the static Instance. Music alternates between two child sources: the current track plays on the
 * active source while the other fades in through an equal-power crossfade, and then the two swap
 * roles. A watch coroutine notices when the current clip nears its end. Depending on the mode set
 * by the last Play call, it replays the menu theme after a pause, crossfades to a different random
 * map or battle track, or sets the track to loop. Sound effects use a fixed pool of twenty
 * sources, reusing idle ones and taking over the furthest-along one when all are busy; volumes
 * follow player settings and are reapplied whenever they change.
 */
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake; OnDestroy clears it only if it still refers to this object.
    /// </summary>
    public static AudioManager Instance { get; private set; }

    private const int SFX_POOL_SIZE = 20;

    private AudioSource musicSourceA;
    private AudioSource musicSourceB;

    /// <summary>
    /// Always one of the two music sources; CrossfadeTo switches it to the incoming source as soon
    /// as a fade starts, not when the fade finishes.
    /// </summary>
    private AudioSource activeMusicSource;
    private AudioSource[] sfxSources;

    private float musicVolume = 1f;
    private float sfxVolume = 1f;
    private bool mute = false;

    /// <summary>
    /// Each routine nulls its own handle when it completes, so a non-null handle means that routine
    /// is still pending and can be stopped.
    /// </summary>
    private Coroutine crossfadeCoroutine;
    private Coroutine trackEndCoroutine;
    private Coroutine menuPauseCoroutine;

    /// <summary>
    /// Set by the last Play or Stop call and read when a track ends to decide what plays next.
    /// </summary>
    private MusicMode currentMode;
    private AudioClip eventClip;

    private AudioConfig Config => SharedConfig.Instance.Audio;

    private void Awake()
    {
        Instance = this;
        // The sources must exist before ApplySettings, which writes volumes on the active music
        // source and on every SFX source.
        CreateAudioSources();
        ApplySettings();
        PlayerSettingsManager.Instance.OnSettingsChanged += ApplySettings;
        GameManager.Instance.OnGameStateChanged += OnGameStateChanged;
        // Starts music for the state the game is already in, without waiting for the next state
        // change.
        OnGameStateChanged(GameManager.Instance.CurrentGameState);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }

        PlayerSettingsManager.Instance.OnSettingsChanged -= ApplySettings;

        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnGameStateChanged -= OnGameStateChanged;
        }
    }

    private void OnGameStateChanged(GameState state)
    {
        // Only these three states choose music; any other state leaves the current music as it is.
        switch (state)
        {
            case GameState.MenuState:
                PlayMenuMusic();
                break;
            case GameState.MapState:
                PlayMapMusic();
                break;
            case GameState.BattleState:
                PlayBattleMusic();
                break;
        }
    }

    private void CreateAudioSources()
    {
        musicSourceA = CreateSource("MusicA");
        musicSourceB = CreateSource("MusicB");
        // A starts as the active source, so B is the first crossfade target.
        activeMusicSource = musicSourceA;

        sfxSources = new AudioSource[SFX_POOL_SIZE];
        for (int i = 0; i < SFX_POOL_SIZE; i++)
        {
            sfxSources[i] = CreateSource($"SFX_{i}");
        }
    }

    private AudioSource CreateSource(string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(transform);

        var source = go.AddComponent<AudioSource>();
        // A spatial blend of 0 makes the source fully 2D, so listener position has no effect on
        // its volume.
        source.spatialBlend = 0f;
        source.playOnAwake = false;

        return source;
    }

    private void ApplySettings()
    {
        PlayerSettings settings = PlayerSettingsManager.Instance.Settings;
        // Settings store volumes on a 0–100 scale; for example, 75 becomes 0.75.
        musicVolume = settings.musicVolume / 100f;
        sfxVolume = settings.sfxVolume / 100f;
        mute = settings.mute;
        Application.runInBackground = settings.playInBackground;

        activeMusicSource.volume = mute ? 0f : musicVolume;

        // The inactive source is silenced; if a crossfade is running, CrossfadeRoutine writes both
        // volumes again on its next frame.
        AudioSource inactiveSource = activeMusicSource == musicSourceA ? musicSourceB : musicSourceA;
        inactiveSource.volume = 0f;

        // Only sources that are already playing are updated; idle ones get their volume when
        // PlaySFX next uses them.
        foreach (AudioSource source in sfxSources)
        {
            if (source.isPlaying)
            {
                source.volume = mute ? 0f : sfxVolume;
            }
        }
    }

    public void PlayMenuMusic()
    {
        currentMode = MusicMode.Menu;
        eventClip = null;
        // Cancels any pending menu replay so the theme is not started twice.
        StopMenuPause();
        StartTrack(Config.menuTheme);
    }

    public void PlayMapMusic()
    {
        currentMode = MusicMode.Map;
        eventClip = null;
        // An empty or missing pool yields null, and StartTrack then leaves the current music
        // untouched.
        StartTrack(PickRandom(Config.mapMusic));
    }

    public void PlayBattleMusic()
    {
        currentMode = MusicMode.Battle;
        eventClip = null;
        StartTrack(PickRandom(Config.battleMusic));
    }

    public void PlayEventMusic(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        // Event clips always crossfade, even from silence, and when they near their end the watch
        // sets them to loop instead of switching tracks.
        currentMode = MusicMode.Event;
        eventClip = clip;
        CrossfadeTo(clip);
    }

    public void StopEventMusic()
    {
        // Ignored unless an event track is the current mode, so it cannot cut into menu or battle
        // music.
        if (currentMode != MusicMode.Event)
        {
            return;
        }

        PlayMapMusic();
    }

    public void StopMusic()
    {
        // Mode None, together with the stopped coroutines, means no watch or pause routine can
        // restart music afterwards.
        currentMode = MusicMode.None;
        eventClip = null;
        StopCrossfade();
        StopTrackEnd();
        StopMenuPause();
        musicSourceA.Stop();
        musicSourceB.Stop();
    }

    private void StartTrack(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        // Plays straight at full volume when nothing is playing and no fade is running, such as
        // the first track after Awake; otherwise it crossfades so the change is never abrupt.
        if (!activeMusicSource.isPlaying && crossfadeCoroutine == null)
        {
            activeMusicSource.clip = clip;
            // Loop stays false so the end watch can see the clip approach its end or finish.
            activeMusicSource.loop = false;
            activeMusicSource.volume = mute ? 0f : musicVolume;
            activeMusicSource.Play();
            StartTrackEndWatch();
            return;
        }

        CrossfadeTo(clip);
    }

    private void CrossfadeTo(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        // The target is always the currently inactive source, which starts at volume 0 and is
        // faded up.
        AudioSource to = activeMusicSource == musicSourceA ? musicSourceB : musicSourceA;
        to.clip = clip;
        to.loop = false;
        to.volume = 0f;
        to.Play();

        // Stopping a running fade leaves its volumes partway; the new fade takes the outgoing
        // source's current volume as its starting point, so there is no jump.
        StopCrossfade();
        crossfadeCoroutine = StartCoroutine(CrossfadeRoutine(activeMusicSource, to));
        // The swap happens at once, so later calls and the end watch already treat the new clip as
        // current.
        activeMusicSource = to;
        StartTrackEndWatch();
    }

    private void OnTrackEnded()
    {
        if (currentMode == MusicMode.Menu)
        {
            // The menu theme plays once and is replayed after Config.menuThemePause seconds of
            // silence.
            menuPauseCoroutine = StartCoroutine(MenuPauseRoutine());
            return;
        }

        // Map and battle modes pick a different track from the same pool; every other mode gets
        // null.
        AudioClip next = currentMode switch
        {
            MusicMode.Map => PickRandomExcluding(Config.mapMusic),
            MusicMode.Battle => PickRandomExcluding(Config.battleMusic),
            _ => null,
        };

        // The looping branch starts no new end watch, so the track repeats until another Play or
        // Stop call.
        if (next != null)
        {
            CrossfadeTo(next);
        }
        else
        {
            // Event track, or a pool with only the current track: nothing to cycle to.
            activeMusicSource.loop = true;
        }
    }

    private IEnumerator MenuPauseRoutine()
    {
        // A real-time wait, so the pause length does not change with Time.timeScale.
        yield return new WaitForSecondsRealtime(Config.menuThemePause);
        menuPauseCoroutine = null;
        // The mode check prevents a replay if map, battle, event music or StopMusic took over
        // during the pause.
        if (currentMode == MusicMode.Menu)
        {
            PlayMenuMusic();
        }
    }

    private void StopMenuPause()
    {
        if (menuPauseCoroutine != null)
        {
            StopCoroutine(menuPauseCoroutine);
            menuPauseCoroutine = null;
        }
    }

    private AudioClip PickRandomExcluding(AudioClip[] pool)
    {
        if (pool == null || pool.Length == 0)
        {
            return null;
        }

        // The excluded track is whatever the active source holds now, which is the track about to
        // end.
        AudioClip current = activeMusicSource.clip;
        if (pool.Length == 1)
        {
            // A single-track pool has nothing different to offer, so the caller falls back to
            // looping that track.
            return pool[0] == current ? null : pool[0];
        }

        AudioClip pick;
        // Draws again whenever the current clip comes up, so a pool of two or more tracks yields
        // one other than the track now playing.
        do
        {
            pick = pool[Random.Range(0, pool.Length)];
        } while (pick == current);

        return pick;
    }

    private static AudioClip PickRandom(AudioClip[] pool)
    {
        if (pool == null || pool.Length == 0)
        {
            return null;
        }

        // The int overload of Random.Range excludes the upper bound, so the index runs from 0 to
        // Length − 1.
        return pool[Random.Range(0, pool.Length)];
    }

    private void StartTrackEndWatch()
    {
        // Only one watch runs at a time; starting a new one cancels the watch for the previous
        // clip.
        StopTrackEnd();
        trackEndCoroutine = StartCoroutine(TrackEndRoutine());
    }

    private IEnumerator TrackEndRoutine()
    {
        if (currentMode == MusicMode.Menu)
        {
            // One-shot clip (loop stays false): once playback ends, the track has finished.
            // No fade, no lookahead.
            yield return null; // Play() may not be reflected until the next frame.
            while (activeMusicSource.isPlaying)
            {
                yield return null;
            }

            trackEndCoroutine = null;
            OnTrackEnded();
            yield break;
        }

        // Map and battle modes trigger crossfadeDuration seconds before the end, so the next fade
        // finishes as the clip does; for example, a 120 s clip with a 2 s fade triggers once time
        // passes 118 s. Event mode uses its own lead time only to turn looping on before playback
        // reaches the end.
        float leadTime = currentMode == MusicMode.Event ? Config.eventLoopCrossfadeLeadTime : Config.crossfadeDuration;

        while (true)
        {
            AudioClip clip = activeMusicSource.clip;

            float time = activeMusicSource.time;

            // The time > 0 check skips frames before playback starts, when time still reads 0; a
            // clip shorter than the lead time triggers as soon as it is playing.
            if (clip != null && time > 0f && clip.length - time <= leadTime)
            {
                // AudioSource.time resets to 0 only at end of clip (loop=false); normal
                // playback never goes backwards.
                trackEndCoroutine = null;
                OnTrackEnded();
                yield break;
            }

            yield return null;
        }
    }

    private void StopTrackEnd()
    {
        if (trackEndCoroutine != null)
        {
            StopCoroutine(trackEndCoroutine);
            trackEndCoroutine = null;
        }
    }

    private void StopCrossfade()
    {
        if (crossfadeCoroutine != null)
        {
            StopCoroutine(crossfadeCoroutine);
            crossfadeCoroutine = null;
        }
    }

    private IEnumerator CrossfadeRoutine(AudioSource from, AudioSource to)
    {
        float duration = Config.crossfadeDuration;
        float elapsed = 0f;

        // Captured once, so the outgoing track fades from wherever it was and ignores later
        // setting changes.
        float fromStartVolume = from.volume;
        // The target is read again after each frame, so a mute or volume change made during the
        // fade holds.
        float targetVolume = mute ? 0f : musicVolume;

        // Equal-power crossfade: cos + sin of the same angle keep cos^2 + sin^2 = 1, so
        // combined loudness stays constant at the midpoint instead of dipping 3 dB.
        while (elapsed < duration)
        {
            // Clamped delta: a frame spike would otherwise jump the fade arbitrarily far.
            elapsed += Mathf.Min(Time.unscaledDeltaTime, 0.02f);
            // Example: with a 0.5 s fade, t reaches 0.5 after 0.25 s and both volumes are about
            // 0.707 of their targets; at 30 fps each frame adds only 0.02 s, so that fade takes 25
            // frames, about 0.83 s.
            float t = Mathf.Clamp01(elapsed / duration);

            from.volume = Mathf.Cos(t * Mathf.PI / 2f) * fromStartVolume;
            to.volume = Mathf.Sin(t * Mathf.PI / 2f) * targetVolume;

            yield return null;
            targetVolume = mute ? 0f : musicVolume;
        }

        // Volumes are set outright at the end: cos at t = 1 is only nearly zero in floating point,
        // and the target may have changed during the last frame.
        from.volume = 0f;
        from.Stop();
        to.volume = targetVolume;

        crossfadeCoroutine = null;
    }

    public void PlaySFX(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }

        // If every pool source is busy, this stops one running effect to free it.
        AudioSource source = GetAvailableSFXSource();
        source.clip = clip;
        source.volume = mute ? 0f : sfxVolume;
        source.Play();
    }

    public void PlaySFX(AudioClip clip, float volumeScale)
    {
        if (clip == null)
        {
            return;
        }

        AudioSource source = GetAvailableSFXSource();
        source.clip = clip;
        // The scale multiplies the setting; for example, sfxVolume 0.8 with a scale of 0.5 plays
        // at 0.4.
        source.volume = mute ? 0f : (sfxVolume * volumeScale);
        source.Play();
    }

    private AudioSource GetAvailableSFXSource()
    {
        AudioSource oldest = null;
        // Starting at −1 makes even a busy source whose time is 0 a candidate.
        float oldestTime = -1f;

        foreach (AudioSource source in sfxSources)
        {
            if (!source.isPlaying)
            {
                return source;
            }

            // Here, oldest means furthest into its clip by AudioSource.time, not earliest started.
            if (source.time > oldestTime)
            {
                oldestTime = source.time;
                oldest = source;
            }
        }

        // Steal the oldest source when pool is exhausted
        oldest.Stop();
        return oldest;
    }

    // --- Typed SFX convenience methods ---

    public void PlayUnitHitSFX() { PlaySFX(PickRandom(Config.hitSFX)); }
    /// <summary>
    /// Each typed method picks a random clip from its config pool; an empty pool gives null, and
    /// PlaySFX returns without sound.
    /// </summary>
    public void PlayBlockedDamageSFX() { PlaySFX(PickRandom(Config.blockedSFX)); }
    public void PlayUnitHealSFX() { PlaySFX(PickRandom(Config.healSFX)); }
    public void PlayUnitShieldSFX() { PlaySFX(PickRandom(Config.shieldSFX)); }
    public void PlayDeathSFX() { PlaySFX(PickRandom(Config.deathSFX)); }
    public void PlayFleeSFX() { PlaySFX(PickRandom(Config.fleeSFX)); }
    public void PlaySummonSFX() { PlaySFX(PickRandom(Config.summonSFX)); }

    public void PlayStatusSFX(StatusType type)
    {
        // StatusType values other than these three play nothing.
        switch (type)
        {
            case StatusType.Buff: PlaySFX(PickRandom(Config.buffSFX)); break;
            case StatusType.Debuff: PlaySFX(PickRandom(Config.debuffSFX)); break;
            case StatusType.Testament: PlaySFX(PickRandom(Config.testamentSFX)); break;
        }
    }

    public void PlayDrawSFX() { PlaySFX(PickRandom(Config.drawSFX)); }
    public void PlayDiscardSFX() { PlaySFX(PickRandom(Config.discardSFX)); }
    public void PlayShuffleSFX() { PlaySFX(PickRandom(Config.shuffleSFX)); }
    public void PlayClickSFX() { PlaySFX(PickRandom(Config.uiClickSFX)); }
    public void PlayErrorSFX() { PlaySFX(PickRandom(Config.uiErrorSFX)); }
}
