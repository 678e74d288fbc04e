/*
 * One face over the editor and the game for asset loading and for the editor fields that the
 * loadables draw. This is the game side: assets load through Resources (a path
 * "Assets/Resources/<name>.<ext>" loads "<name>"), and the editor fields, which are only drawn by
 * the data editor, hand their value back unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Util
{
    public static class EditorUtilWrapper
    {
        /// <summary>
        /// True in the game; the editor (not part of this build) runs the loadables in edit mode.
        /// </summary>
        public static readonly bool IN_GAME_MODE = true;

        private const string RESOURCES_PATH = "Assets/Resources/";

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void ExpPlayModeResetStatics()
        {
            AssetPaths_.Clear();
        }

        #region Assets

        /** \brief The asset at an "Assets/Resources/..." path, or null */
        public static T LoadAssetAtPath<T>(string path) where T : Object
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith(RESOURCES_PATH))
                return null;
            string name = path.Substring(RESOURCES_PATH.Length);
            int dot = name.LastIndexOf('.');
            if (dot > name.LastIndexOf('/'))
                name = name.Substring(0, dot);
            T asset = Resources.Load<T>(name);
            if (asset != null)
                AssetPaths_[asset] = path;
            return asset;
        }

        /** \brief Like LoadAssetAtPath; a missing asset is logged as an error */
        public static T LoadNecessaryAsset<T>(string path) where T : Object
        {
            T asset = LoadAssetAtPath<T>(path);
            if (asset == null)
                Debug.LogError("Missing necessary asset " + path);
            return asset;
        }

        public static TextAsset LoadNecessaryTextAsset(string path)
        {
            return LoadNecessaryAsset<TextAsset>(path);
        }

        /** \brief The path an asset was loaded from, "" for one not loaded through this class */
        public static string GetAssetPath(Object asset)
        {
            string path;
            return asset != null && AssetPaths_.TryGetValue(asset, out path) ? path : "";
        }

        /** \brief Sizes the editor's game view; the game has no such view */
        public static void SetGameViewResolution(int width, int height)
        {
        }

        private static readonly Dictionary<Object, string> AssetPaths_ = new Dictionary<Object, string>();

        #endregion

        #region Editor fields (drawn by the data editor only)

        public static GUIStyle foldout { get { return null; } }
        public static GUIStyle miniButtonLeft { get { return null; } }
        public static GUIStyle miniButtonMid { get { return null; } }
        public static GUIStyle miniButtonRight { get { return null; } }

        public static float labelWidth { get { return 0f; } }
        public static float GetIndentWidth() { return 0f; }

        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void BeginTempIndent() { }
        public static void EndTempIndent() { }
        public static void IncrementIndent() { }
        public static void DecrementIndent() { }
        public static void IndentedPrefixLabel(string label) { }
        public static void LabelField(GUIContent label, params GUILayoutOption[] options) { }

        public static float FloatField(float value, params GUILayoutOption[] options) { return value; }
        public static int IntField(int value, params GUILayoutOption[] options) { return value; }
        public static string TextField(string value) { return value; }
        public static bool Toggle(bool value) { return value; }
        public static Enum EnumPopup(Enum value) { return value; }
        public static int Popup(int index, string[] options) { return index; }
        public static Object ObjectField(Object obj, Type type, bool allowSceneObjects, params GUILayoutOption[] options) { return obj; }
        public static bool Foldout(bool open, string label) { return open; }
        public static bool Foldout(bool open, string label, GUIStyle style) { return open; }
        public static bool Foldout(bool open, string label, bool toggleOnLabelClick) { return open; }

        #endregion
    }
}
