using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

/// <summary>Each test leaves an empty scene and editor behind, and sees what the scripts logged.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly List<string> logs = new List<string>();

    protected SceneTest()
    {
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type) => logs.Add(type + ": " + condition);

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE_URL", null);
        EngineHost.Reset();
        EditorHost.Reset();
    }
}
