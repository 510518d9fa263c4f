// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout) and editor (UnityEditor): inspectors,
// windows, menu items, dialogs, progress bar, editor ticks, scene views, the asset database in
// memory and the package manager. Not Unity: what the GUI draws goes to a text transcript, and
// EditorHost lets the host's part click buttons, type into fields, answer dialogs and read it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine
{
    public class GUIStyle { }
    public class GUISkin
    {
        public GUIStyle button = new GUIStyle(), verticalSlider = new GUIStyle();
    }
    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        /// <summary>
        /// Position and style are ignored and nothing is drawn; the button returns true only during
        /// an EditorHost.Click pass whose label and index pick it, unlike Unity, where it returns
        /// true when the user clicks it.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) => IMGUI.Button(text);
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) => IMGUI.Write(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => IMGUI.Write(text);
        public static bool Button(string text, params GUILayoutOption[] options) => IMGUI.Button(text);
        /// <summary>
        /// Height, MaxWidth and MaxHeight give an empty option whose value is dropped, so they
        /// constrain no layout, unlike Unity's options.
        /// </summary>
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption();
        public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption();
    }

    public static class GUILayoutUtility
    {
        /// <summary>
        /// Always a fixed 80 by 20 rect at the origin, whatever the content and style, unlike
        /// Unity, which measures the content to size the rect.
        /// </summary>
        public static Rect GetRect(GUIContent content, GUIStyle style) => new Rect(0, 0, 80, 20);
    }

    /// <summary>The transcript of one GUI pass, with the host's pending click and typing.</summary>
    internal static class IMGUI
    {
        internal static readonly List<string> lines = new List<string>();
        static readonly List<string> row = new List<string>();
        static int horizontal;
        internal static string clickLabel;
        internal static int clickIndex;
        internal static bool clicked;
        internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();

        internal static void Write(string text)
        {
            if (horizontal > 0) row.Add(text ?? "");
            else lines.Add(text ?? "");
        }
        internal static void BeginRow() => horizontal++;
        internal static void EndRow()
        {
            if (--horizontal > 0) return;
            lines.Add(string.Join(" ", row));
            row.Clear();
        }
        internal static bool Button(string label)
        {
            Write("[" + label + "]");
            if (clicked || label != clickLabel || clickIndex-- > 0) return false;
            return clicked = true;
        }
        internal static string Field(string label, string value, bool hidden)
        {
            if (typed.TryGetValue(label, out string text)) { typed.Remove(label); value = text; }
            Write(label + ": " + (hidden ? new string('*', value?.Length ?? 0) : value));
            return value;
        }
        internal static void Reset()
        {
            lines.Clear();
            row.Clear();
            horizontal = 0;
        }
    }
}

namespace UnityEditor
{
    public enum MessageType { None, Info, Warning, Error }

    public static class EditorStyles
    {
        public static GUIStyle label = new GUIStyle(), boldLabel = new GUIStyle(), largeLabel = new GUIStyle(), wordWrappedLabel = new GUIStyle();
    }

    public static class EditorGUILayout
    {
        public static void HelpBox(string message, MessageType type) => IMGUI.Write(message);
        public static void BeginHorizontal(params GUILayoutOption[] options) => IMGUI.BeginRow();
        public static void EndHorizontal() => IMGUI.EndRow();
        /// <summary>
        /// Returns the position it was given, since nothing scrolls here; Unity returns the
        /// position the user scrolled to.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        /// <summary>
        /// Returns the text unchanged, and EditorHost.Type cannot change it; Unity lets the user
        /// edit the area and returns the edited text.
        /// </summary>
        public static string TextArea(string text, GUIStyle style) => text;
        public static void SelectableLabel(string text, GUIStyle style) => IMGUI.Write(text);
        public static string TextField(string label, string text) => IMGUI.Field(label, text, false);
        public static string PasswordField(string label, string password) => IMGUI.Field(label, password, true);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CustomEditor : Attribute
    {
        public readonly Type inspectedType;
        public CustomEditor(Type inspectedType) { this.inspectedType = inspectedType; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute
    {
        public readonly string menuItem;
        public MenuItem(string itemName) { menuItem = itemName; }
    }

    public class Editor : ScriptableObject
    {
        public Object target { get; internal set; }

        public virtual void OnInspectorGUI() => DrawDefaultInspector();

        /// <summary>Writes each field the inspector shows (public or [SerializeField], not hidden) with its value.</summary>
        public bool DrawDefaultInspector()
        {
            for (Type type = target.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(HideInInspector)) || field.IsDefined(typeof(NonSerializedAttribute))) continue;
                    object value = field.GetValue(target);
                    IMGUI.Write(field.Name + ": " + (value is Object o ? (o ? o.name : "None") : value is ICollection c ? c.Count + " items" : value));
                }
            return false;
        }

        public static Editor CreateEditor(Object targetObject)
        {
            Type editorType = EngineHost.ProjectTypes().FirstOrDefault(t =>
                t.GetCustomAttribute<CustomEditor>()?.inspectedType == targetObject.GetType()) ?? typeof(Editor);
            var editor = (Editor)CreateInstance(editorType);
            editor.target = targetObject;
            return editor;
        }
    }

    public class EditorWindow : ScriptableObject
    {
        internal static readonly List<EditorWindow> open = new List<EditorWindow>();
        public GUIContent titleContent = new GUIContent("");

        public static EditorWindow GetWindow(Type windowType, bool utility = false, string title = null)
        {
            EditorWindow window = open.FirstOrDefault(w => w.GetType() == windowType);
            if (window == null)
            {
                window = (EditorWindow)CreateInstance(windowType);
                open.Add(window);
            }
            if (title != null) window.titleContent = new GUIContent(title);
            return window;
        }

        public void Show() { if (!open.Contains(this)) open.Add(this); }
        public void Close()
        {
            open.Remove(this);
            EngineHost.Send(this, "OnDisable");
            EngineHost.Send(this, "OnDestroy");
            destroyed = true;
        }
    }

    public static class EditorUtility
    {
        public static bool DisplayDialog(string title, string message, string ok, string cancel)
        {
            // No modal dialog appears: the host's next queued answer is taken, and with none
            // queued the answer is cancel (false); the choice is logged in EditorHost.dialogs.
            bool answer = EditorHost.dialogAnswers.Count > 0 && EditorHost.dialogAnswers.Dequeue();
            EditorHost.dialogs.Add(title + ": " + (answer ? ok : cancel));
            return answer;
        }
        /// <summary>
        /// The info text and progress value are ignored; only the title is kept, and each call adds
        /// one to the shown count.
        /// </summary>
        public static void DisplayProgressBar(string title, string info, float progress)
        {
            EditorHost.progressBar = title;
            EditorHost.progressBarShown++;
        }
        public static void ClearProgressBar() => EditorHost.progressBar = null;
    }

    public static class EditorApplication
    {
        public delegate void CallbackFunction();
        public static CallbackFunction update;
        /// <summary>
        /// Starts as true, unlike Unity, where it is false in edit mode; ExitPlaymode only clears
        /// the flag.
        /// </summary>
        public static bool isPlaying = true;
        public static void ExitPlaymode() => isPlaying = false;

        /// <summary>Runs the static method that a [MenuItem] with this path marks; false if there is none.</summary>
        public static bool ExecuteMenuItem(string menuItemPath)
        {
            MethodInfo item = EngineHost.ProjectTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m.GetCustomAttribute<MenuItem>()?.menuItem == menuItemPath);
            if (item != null) EngineHost.Run(() => item.Invoke(null, null));
            return item != null;
        }
    }

    public class SceneView : EditorWindow
    {
        public static void RepaintAll() => EditorHost.sceneRepaints++;
    }

    public static class AssetDatabase
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object LoadAssetAtPath(string assetPath, Type type) =>
            assets.TryGetValue(assetPath, out Object asset) && (type == null || type.IsInstanceOfType(asset)) ? asset : null;
        public static void CreateAsset(Object asset, string path)
        {
            asset.name = System.IO.Path.GetFileNameWithoutExtension(path);
            assets[path] = asset;
        }
        /// <summary>
        /// SaveAssets and Refresh do nothing, because assets live only in the in-memory dictionary
        /// and nothing reaches disk, unlike Unity.
        /// </summary>
        public static void SaveAssets() { }
        public static void Refresh() { }
    }

    /// <summary>
    /// The editor's part that the host drives: GUI passes of windows and inspectors read back as
    /// text, clicks on a button by its label (the nth such label), typing into a field by its label,
    /// answers to the next dialogs, editor ticks, and what the editor was asked to show.
    /// </summary>
    public static class EditorHost
    {
        internal static readonly Queue<bool> dialogAnswers = new Queue<bool>();
        internal static string progressBar;
        internal static int progressBarShown, sceneRepaints;

        public static readonly List<string> dialogs = new List<string>();
        public static readonly List<string> packages = new List<string>();
        public static string ProgressBar => progressBar;
        public static int ProgressBarShown => progressBarShown;
        public static int SceneRepaints => sceneRepaints;
        public static IReadOnlyList<EditorWindow> OpenWindows => EditorWindow.open;
        public static IReadOnlyDictionary<string, Object> Assets => AssetDatabase.assets;

        public static void AnswerDialog(bool ok) => dialogAnswers.Enqueue(ok);

        /// <summary>Types text into the field with this label on its next GUI pass.</summary>
        public static void Type(string label, string text) => IMGUI.typed[label] = text;

        /// <summary>Runs one GUI pass of a window (OnGUI) or inspector (OnInspectorGUI); returns what it drew.</summary>
        public static string Draw(ScriptableObject view)
        {
            IMGUI.Reset();
            EngineHost.Run(() =>
            {
                if (view is Editor editor) editor.OnInspectorGUI();
                else EngineHost.Send(view, "OnGUI");
            });
            return string.Join("\n", IMGUI.lines);
        }

        /// <summary>What the last GUI pass (Draw or Click) drew.</summary>
        public static string LastPass => string.Join("\n", IMGUI.lines);

        /// <summary>Clicks the nth button labelled so during one GUI pass; false if none was drawn.</summary>
        public static bool Click(ScriptableObject view, string label, int nth = 0)
        {
            IMGUI.clickLabel = label;
            IMGUI.clickIndex = nth;
            IMGUI.clicked = false;
            Draw(view);
            IMGUI.clickLabel = null;
            return IMGUI.clicked;
        }

        /// <summary>One editor tick: runs EditorApplication.update.</summary>
        public static void Tick() => EngineHost.Run(() => EditorApplication.update?.Invoke());

        public static void Reset()
        {
            foreach (var window in EditorWindow.open.ToList()) window.Close();
            dialogAnswers.Clear();
            dialogs.Clear();
            packages.Clear();
            IMGUI.typed.Clear();
            AssetDatabase.assets.Clear();
            EditorApplication.update = null;
            EditorApplication.isPlaying = true;
            UnityEngine.Rendering.GraphicsSettings.defaultRenderPipeline = null;
            progressBar = null;
            progressBarShown = sceneRepaints = 0;
        }
    }
}

namespace UnityEditor.PackageManager
{
    public enum StatusCode { InProgress, Success, Failure }
    public class Error { public string message; }
    public class PackageInfo
    {
        public string name;
        public string packageId;
    }
    public class PackageCollection : IEnumerable<PackageInfo>
    {
        readonly List<PackageInfo> packages;
        internal PackageCollection(IEnumerable<PackageInfo> packages) { this.packages = packages.ToList(); }
        public IEnumerator<PackageInfo> GetEnumerator() => packages.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Lists and adds packages on the list the host's part keeps in EditorHost.packages.</summary>
    public static class Client
    {
        /// <summary>
        /// The request is already complete with Success and no error when it is returned; Unity's
        /// package requests finish later.
        /// </summary>
        public static Requests.ListRequest List() => new Requests.ListRequest(
            new PackageCollection(EditorHost.packages.Select(p => new PackageInfo { name = p, packageId = p })));
        /// <summary>
        /// Any identifier is accepted and listed, even one no registry has, whereas Unity's Add
        /// request ends in Failure for a package it cannot resolve.
        /// </summary>
        public static Requests.AddRequest Add(string identifier)
        {
            if (!EditorHost.packages.Contains(identifier)) EditorHost.packages.Add(identifier);
            return new Requests.AddRequest(new PackageInfo { name = identifier, packageId = identifier });
        }
    }
}

namespace UnityEditor.PackageManager.Requests
{
    public abstract class Request<T>
    {
        internal Request(T result) { Result = result; }
        public bool IsCompleted => true;
        public StatusCode Status => StatusCode.Success;
        public Error Error => null;
        public T Result { get; }
    }
    public sealed class ListRequest : Request<PackageCollection> { internal ListRequest(PackageCollection r) : base(r) { } }
    public sealed class AddRequest : Request<PackageInfo> { internal AddRequest(PackageInfo r) : base(r) { } }
}
