/*
 * Editor menu command that checks the active render pipeline and, if it is not Universal Render
 * Pipeline, offers to switch to it through up to two dialogs. Switching runs asynchronously: a
 * Package Manager list request is polled on each editor tick, and if the URP package is found the
 * pipeline asset is created right away. Otherwise an add request is polled, and once it completes
 * a setup window opens so the user triggers asset creation later. URP types are reached only by
 * name and reflection.
 */
using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEditor.PackageManager;
using UnityEditor.PackageManager.Requests;
using UnityEngine;
using UnityEngine.Rendering;
using System.Reflection;

public static class RendererManagerSDK
{

    /// <summary>
    /// These requests live in static fields because the update callbacks take no arguments and must
    /// poll them across ticks.
    /// </summary>
    private static AddRequest addPackageRequest;
    private static ListRequest listOfPackagesRequest;

    [MenuItem("SDK/Detect Render Pipeline")]
    public static void DetectRenderPipeline()
    {
        // A null asset means the built-in renderer. The second dialog only asks again, and
        // declining both leaves the settings unchanged.
        if (GraphicsSettings.renderPipelineAsset == null)
        {
            Debug.Log("No render pipeline assigned (aka legacy render pipeline).");
            bool yesOrNo = EditorUtility.DisplayDialog("Update Render Pipeline",
            "FenlaRio STRONGLY recommends using Universal Render Pipeline (URP) for compatibility. We can set it up for you automatically.",
            "Set Up URP", "Use Old Renderer");

            if (yesOrNo)
            {
                Debug.Log("Setting up URP");
                SetUpURP();
            }
            else
            {
                bool yesOrNo2 = EditorUtility.DisplayDialog("Are you sure?",
                "Plugins and Worlds made with Unity's Built-in (old legacy) Renderer will not be compatible with content produced with URP (Universal Render Pipeline).",
                "Changed my mind, Set Up URP", "Yes, use Old Renderer");

                if (yesOrNo2)
                {
                    SetUpURP();
                }
                else
                {
                    return;
                }
            }
        }
        else if (GraphicsSettings.currentRenderPipeline.GetType().ToString().Contains("UniversalRender"))
        {
            Debug.Log("URP renderer active");
        }
        else
        {
            Debug.Log("Non-URP renderer assigned (need to assign URP asset to Graphics settings). Current renderer: " + GraphicsSettings.currentRenderPipeline.GetType().ToString());
            bool yesOrNoAlt = EditorUtility.DisplayDialog("Update Render Pipeline",
            "FenlaRio STRONGLY recommends using Universal Render Pipeline (URP) for compatibility. We can set it up for you automatically.",
            "Set Up URP", "Use Current Renderer");

            if (yesOrNoAlt)
            {
                Debug.Log("Setting up URP");
                SetUpURP();
            }
            else
            {
                bool yesOrNoAlt2 = EditorUtility.DisplayDialog("Are you sure?",
                "Plugins and Worlds made with render pipelines other than URP or Legacy Built-in will not be compatible.",
                "Changed my mind, Set Up URP", "Keep Current Renderer");

                if (yesOrNoAlt2)
                {
                    SetUpURP();
                }
                else
                {
                    return;
                }
            }
        }
    }


    /// <summary>
    /// Setup starts by listing the installed packages, and URP is installed only if it is not among
    /// them.
    /// </summary>
    static void SetUpURP()
    {
        ListPackages();
    }

    static void ListPackages()
    {
        listOfPackagesRequest = Client.List();
        // Client.List returns immediately, so progress is checked by hooking the poller into the
        // editor's update event.
        EditorApplication.update += ListPackagesProgress;
    }

    static void ListPackagesProgress()
    {
        // Unity Editor calls this method one time each tick.
        if (listOfPackagesRequest.IsCompleted)
        {
            bool isDone = false;

            if (listOfPackagesRequest.Status == StatusCode.Success)
            {

                PackageCollection packages = listOfPackagesRequest.Result;
                foreach (UnityEditor.PackageManager.PackageInfo package in packages)
                {
                    Debug.Log("Package name: " + package.name);
                    // This is a substring match, so any package whose name contains this text
                    // counts as URP.
                    if (package.name.Contains("render-pipelines.universal"))
                    {
                        isDone = true;
                        Debug.Log("Universal Renderer present in Unity Project");

                        // Unsubscribing before the return stops the poller from running again on
                        // later ticks.
                        EditorApplication.update -= ListPackagesProgress;
                        CreateURPAsset();
                        return;
                    }
                }

            }
            else if (listOfPackagesRequest.Status >= StatusCode.Failure)
            {
                Debug.Log(listOfPackagesRequest.Error.message);
            }

            // Reached when the list failed or succeeded without a URP package; both cases go on to
            // install it.
            EditorApplication.update -= ListPackagesProgress;
            InstallURP();
        }
    }

    static void InstallURP()
    {
        addPackageRequest = Client.Add("com.unity.render-pipelines.universal");
        EditorApplication.update += URPInstallProgress;
    }

    public static void CreateURPAsset()
    {    
        // Both assets use fixed paths, and an asset already loaded from either path is reused
        // instead of created again.
        string pipelineAssetPath = "Assets/UniversalRenderPipelineAssetAgora.asset";
        string rendererDataPath = "Assets/UniversalRenderer.asset";
        
        // Resolved by assembly-qualified name through reflection because this file does not
        // reference URP types at compile time; if the lookup returns null the load is untyped.
        var assetType = Type.GetType("UnityEngine.Rendering.Universal.UniversalRenderPipelineAsset, Unity.RenderPipelines.Universal.Runtime");
        var pipelineAssetType = typeof(RenderPipelineAsset);
        var pipeAsset = AssetDatabase.LoadAssetAtPath(pipelineAssetPath, assetType);
        
        if (pipeAsset == null)
        {
            Debug.Log("creating URP pipeline asset");
            // The asset is created from its class name alone, then saved and refreshed so it
            // exists on disk before the renderer step.
            pipeAsset = ScriptableObject.CreateInstance("UniversalRenderPipelineAsset");
            AssetDatabase.CreateAsset(pipeAsset, pipelineAssetPath);
            AssetDatabase.SaveAssets();
            AssetDatabase.Refresh();
        }

        // Switches reflection to the concrete pipeline type of the new or existing asset so
        // GetMethod can find LoadBuiltinRendererData on it.
        pipelineAssetType = pipeAsset.GetType();
        
        // Create UniversalRenderer after creating the URP Asset
        
        var rendererType = Type.GetType("UnityEngine.Rendering.Universal.UniversalRendererData, Unity.RenderPipelines.Universal.Runtime");
        var rendererData = AssetDatabase.LoadAssetAtPath(rendererDataPath, rendererType);
        
        if (rendererData == null)
        {
            // Load Hidden Universal Renderer
            MethodInfo theMethod = pipelineAssetType.GetMethod("LoadBuiltinRendererData");
            object[] parametersArray = new object[1];
            theMethod.Invoke(pipeAsset, parametersArray);
            AssetDatabase.SaveAssets();
            AssetDatabase.Refresh();
        }

        // Assigning the default pipeline is what switches the project to URP, and this runs even
        // when both assets already existed.
        GraphicsSettings.defaultRenderPipeline = (RenderPipelineAsset)pipeAsset;
    }

    static void URPInstallProgress()
    {
        if (addPackageRequest.IsCompleted)
        {
            if (addPackageRequest.Status == StatusCode.Success)
            {
                Debug.Log("Installed: " + addPackageRequest.Result.packageId);
            }
            else if (addPackageRequest.Status >= StatusCode.Failure)
            {
                Debug.Log(addPackageRequest.Error.message);
            }

            // The window opens whether the add succeeded or failed. Its button calls
            // CreateURPAsset later instead of calling it here.
            CreateURPAssetWindow();

            EditorApplication.update -= URPInstallProgress;
        }
    }

    public static void CreateURPAssetWindow()
    {
        RendererSetupEditorWindow window = (RendererSetupEditorWindow)EditorWindow.GetWindow(typeof(RendererSetupEditorWindow), false, "Renderer Setup - FenlaRio");
        window.Show();
    }
}
