// Not Unity API: the player drives the Unity stand-in through this class (frame timing, destroy queue, the scene's
// objects and behaviours, screen size and input).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class StandInHost
    {
        // Advances Time and clears last frame's input edges.
        public static void BeginFrame(float dt)
        {
            Time.deltaTime = dt;
            Input.down_.Clear();
            Input.up_.Clear();
        }

        // Runs the Object.Destroy calls of the frame.
        public static void EndFrame() { Object.RunPendingDestroys(); }

        // Enabled behaviours on active objects, in creation order.
        public static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in GameObject.allBehaviours_)
            {
                if (b.enabled && !b.destroyed_ && b.gameObject.activeInHierarchy && GameObject.all_.Contains(b.gameObject)) result.Add(b);
            }
            return result;
        }

        // Live GameObjects of the scene, in creation order.
        public static List<GameObject> GameObjects() { return new List<GameObject>(GameObject.all_); }

        public static void SetScreenSize(int w, int h) { Screen.width = w; Screen.height = h; }

        public static void SetMousePosition(float x, float y) { Input.mousePosition = new Vector3(x, y, 0f); }

        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && Input.held_.Add(key)) Input.down_.Add(key);
            if (!down && Input.held_.Remove(key)) Input.up_.Add(key);
        }

        // Whether the game has called Application.Quit.
        public static bool QuitRequested() { return Application.quitRequested_; }
    }
}
