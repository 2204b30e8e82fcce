using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A test on a small scene of its own: the objects it makes are destroyed after it, and frames
/// run the whole scene as the engine's player would.
/// </summary>
public abstract class SceneTest : IDisposable
{
    List<GameObject> m_Roots = new List<GameObject>();

    protected GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        else
        {
            m_Roots.Add(go);
        }
        return go;
    }

    protected static void Run(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds * 30f); i++)
        {
            EngineLoop.RunFrame(1f / 30f);
        }
    }

    public virtual void Dispose()
    {
        foreach (GameObject root in m_Roots)
        {
            UnityEngine.Object.Destroy(root);
        }
        Time.timeScale = 1f;
        EngineLoop.RunFrame(1f / 30f);
    }
}

/// <summary>
/// The game's scene, built in this process by the host's own builder. CylavelRealSense allows one
/// a process, so the tests that need the scene share it; each starts from the title.
/// </summary>
public static class GameScene
{
    static Scene s_Scene;

    public static Scene Start()
    {
        if (s_Scene == null)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", GameProcess.NewFolder());
            s_Scene = Scene.Build(new Scene.Options());
        }
        RealSenseCamera.Reset();
        RealSenseCamera.SetFace("player", 0f, 0f, 600f);
        Core.Instance.EnableQuickPlay = false;
        Core.Instance.EnableCheats = false;
        Core.Instance.LoadUI();
        Core.Instance.Paused = false;
        EngineLoop.RunFrame(1f / 30f);
        return s_Scene;
    }

    /// <summary>
    /// The galaxy map, reached as quick play reaches it.
    /// </summary>
    public static Scene StartOnMap()
    {
        Scene scene = Start();
        Core.Instance.EnableQuickPlay = true;
        scene.Click("Play");
        for (int i = 0; i < 30; i++)
        {
            EngineLoop.RunFrame(1f / 30f);
        }
        return scene;
    }
}
