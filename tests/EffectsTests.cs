/*
 * Exercises the visual and audio effect components one at a time on objects built in the test,
 * advancing the frame loop with Run and then checking positions, scales, camera rects, destruction
 * and playback. LetterSpacing and LetterBox react to text and screen size; Explosion, Laser and
 * KillParticles run timed lifetimes; PlayAudio waits out a delay; and Minigame switches levels and
 * raises pause and start events. The one test that changes the shared screen size puts it back in
 * a finally block.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The text and camera effects, the one-shot effects, PlayAudio and Minigame.
/// </summary>
public class EffectsTests : SceneTest
{
    [Fact]
    public void LetterSpacingSpreadsEachLineAroundItsAlignment()
    {
        GameObject go = Make("Text");
        go.AddComponent<RectTransform>();
        Text text = go.AddComponent<Text>();
        text.fontSize = 20;
        text.alignment = TextAnchor.MiddleCenter;
        // Two lines of three and two characters, so each line's centring can be checked on its
        // own.
        text.text = "abc\nde";
        LetterSpacing spacing = go.AddComponent<LetterSpacing>();
        spacing.spacing = 10f;
        Run(1f / 30f);

        // Each character is a quad of four vertices, so vertex i * 4 is the first vertex of
        // character i.
        float[] left = Enumerable.Range(0, 6).Select(i => text.vertices[i * 4].position.x).ToArray();
        // Quads are 10 apart; 2 more each, centred: "abc" shifts by -2, 0, 2 and "de" by -1, 1.
        Assert.Equal(new[] { -2f, 10f, 22f, 30f, -1f, 11f }, left);

        // Disabling the component alone is not enough: the vertices are marked dirty so the text
        // is rebuilt, after which the second character sits back at its unspaced 10.
        spacing.enabled = false;
        text.SetVerticesDirty();
        Run(1f / 30f);
        Assert.Equal(10f, text.vertices[4].position.x);
    }

    [Fact]
    public void LetterBoxKeepsTheCameraAtSixteenByNine()
    {
        GameObject go = Make("Camera");
        LetterBox letterBox = go.AddComponent<LetterBox>();
        Camera camera = go.GetComponent<Camera>();
        try
        {
            // 1280×1024 is taller than 16:9: a 16:9 image is 720 pixels high, and 720/1024 = 0.703
            // of the height, centred with (1 − 0.703)/2 = 0.148 above and below.
            EngineLoop.SetScreenSize(1280, 1024);
            Run(1f / 30f);
            Assert.Equal(0.703f, camera.rect.height, 3);
            Assert.Equal(0.148f, camera.rect.y, 3);

            // 2560×1080 is wider: 1080 × 16/9 = 1920 pixels, 0.75 of the width, leaving 0.125 on
            // each side.
            EngineLoop.SetScreenSize(2560, 1080);
            Run(1f / 30f);
            Assert.Equal(0.75f, camera.rect.width, 3);
            Assert.Equal(0.125f, camera.rect.x, 3);

            // An exact 16:9 screen gets the full rect.
            EngineLoop.SetScreenSize(1920, 1080);
            Run(1f / 30f);
            Assert.Equal(1f, camera.rect.width);
            Assert.Equal(0f, camera.rect.x);
        }
        finally
        {
            // Later tests share the screen size, so it goes back to 1920×1080 even if an assert
            // fails.
            EngineLoop.SetScreenSize(1920, 1080);
        }
    }

    [Fact]
    public void ExplosionGrowsFromItsSpawnPointThenDestroysItself()
    {
        GameObject at = Make("At");
        at.transform.position = new Vector3(1f, 2f, 3f);
        at.transform.localScale = new Vector3(2f, 2f, 2f);
        GameObject go = Make("Explosion");
        go.transform.localScale = new Vector3(3f, 3f, 3f);
        go.AddComponent<Renderer>();
        Explosion explosion = go.AddComponent<Explosion>();
        var up = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        // One linear 0-to-1 curve on every channel keeps the expected scale easy to work out.
        explosion.ScaleCurve = up;
        explosion.DisplacementCurve = up;
        explosion.ClipCurve = up;
        explosion.RampMinCurve = up;
        explosion.RampMaxCurve = up;

        // Spawn takes its position from the given transform; the explosion's own position is never
        // set here.
        explosion.Spawn(at.transform);
        Run(0.5f);
        Assert.Equal(new Vector3(1f, 2f, 3f), go.transform.position);
        // Half a second in, the x scale is expected to be 2.8, written as 6 × 14/30.
        Assert.Equal(6f * 14f / 30f, go.transform.localScale.x, 3);

        Run(0.6f);
        // By 1.1 s the effect has destroyed its own object; the test compares with null, as
        // Unity's destroyed objects compare equal to null.
        Assert.True(go == null);
    }

    [Fact]
    public void LaserFliesAlongItsAxisThenHidesAndParticlesAreKilledOnceStopped()
    {
        GameObject at = Make("At");
        // Only localPosition is set, and the laser is expected to move along local x, about 5
        // units in half a second.
        at.transform.localPosition = new Vector3(0f, 1f, 0f);
        Laser laser = Make("Laser").AddComponent<Laser>();
        laser.Spawn(at.transform);
        Run(0.5f);
        Assert.Equal(5f, laser.transform.localPosition.x, 1);
        Run(0.6f);
        // By 1.1 s the laser has hidden itself by deactivating rather than being destroyed.
        Assert.False(laser.gameObject.activeSelf);

        GameObject particles = Make("Particles");
        particles.AddComponent<ParticleSystem>().Play();
        particles.AddComponent<KillParticles>();
        GameObject empty = Make("Empty");
        // KillParticles on an object with no ParticleSystem removes it within half a second, while
        // the playing system keeps its object until 0.5 s and is gone by 1.1 s.
        empty.AddComponent<KillParticles>();
        Run(0.5f);
        Assert.True(empty == null);
        Assert.False(particles == null);
        Run(0.6f);
        Assert.True(particles == null);
    }

    [Fact]
    public void PlayAudioPlaysItsClipsAfterTheDelay()
    {
        GameScene.Start();
        // The first AudioSource on the UI audio object is taken as the one that plays one-shot
        // clips.
        AudioSource oneShots = AudioManager.Instance.UI.gameObject.GetComponents<AudioSource>()[0];
        // A second passes before the test's own object exists, so the source is idle when the
        // check starts.
        Run(1f);
        GameObject go = Make("Audio");
        // The object is inactive while PlayAudio is set up, so the play triggered on enable sees
        // the delay and clips only once it is activated.
        go.SetActive(false);
        PlayAudio audio = go.AddComponent<PlayAudio>();
        audio.PlayOnEnable = true;
        audio.Delay = 0.5f;
        // A null entry sits beside the real clip, and playback is still expected.
        audio.AudioClips = new[] { new AudioClip("Cheer", 2f), null };

        go.SetActive(true);
        // 0.3 s is short of the 0.5 s delay; another 0.4 s takes it to 0.7 s, past it.
        Run(0.3f);
        Assert.False(oneShots.isPlaying);
        Run(0.4f);
        Assert.True(oneShots.isPlaying);
    }

    [Fact]
    public void MinigameRunsOneLevelAtATimeAndReportsPauseChanges()
    {
        GameScene.Start();
        GameObject go = Make("Minigame");
        Minigame minigame = go.AddComponent<Minigame>();
        Level first = Make("First", go.transform).AddComponent<Level>();
        Level second = Make("Second", go.transform).AddComponent<Level>();
        // Both levels start inactive; StartLevel is what runs them.
        first.gameObject.SetActive(false);
        second.gameObject.SetActive(false);
        int pauses = 0;
        int started = 0;
        minigame.PauseStateChanged += m => pauses++;
        minigame.MinigameStarted += m => started++;

        minigame.StartLevel(first);
        Run(0.5f);
        // Starting a second level stops the first, so only one runs at a time.
        minigame.StartLevel(second);
        Assert.False(first.Running);
        Assert.True(second.Running);
        Assert.Same(second, minigame.CurrentLevel);

        // Setting the same value twice raises the event once, so three assignments give two
        // changes.
        minigame.Paused = true;
        minigame.Paused = true;
        minigame.Paused = false;
        Assert.Equal(2, pauses);

        // The message reaches the object's components, and MinigameStarted is expected to fire
        // once for it.
        go.SendMessage("OnMinigameStarted");
        Assert.Equal(1, started);

        // Ending the level clears and stops it, but the minigame itself stays running.
        minigame.EndLevel();
        Assert.Null(minigame.CurrentLevel);
        Assert.False(second.Running);
        Assert.True(minigame.Running);
    }
}
