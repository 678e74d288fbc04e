// Part of the Unity stand-in: the Unity namespaces that scripts import without using any of their types
// (UnityEngine.UI, UnityEngine.Playables, UnityEngine.Assertions); each holds only a marker so the imports resolve.
namespace UnityEngine.UI { internal static class NamespaceMarker { } }
namespace UnityEngine.Playables { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
