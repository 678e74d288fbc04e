/*
 * Sets the attached camera's orthographic size once at startup from the target resolution reported
 * by the GameLoopBhv on main_, widening the view when the screen is narrower than that target.
 */
using UnityEngine;
using Glitch;
using Gfx;

namespace Game.Core {

    public class CameraScaleBhv : MonoBehaviour {

        [SerializeField]
        private GameObject main_;

        void Start() {
            UnityEngine.Camera cam = this.gameObject.GetComponent<UnityEngine.Camera>();

            GameLoopBhv gameLoop = main_.GetComponent<GameLoopBhv>();
            int width = gameLoop.getTargetWidth();
            int height = gameLoop.getTargetHeight();

            float currResolution = (float)Screen.width/(float)Screen.height;
            float resolution = (float)width/(float)height;

            // Below 1 the screen is narrower than the target: a 4:3 screen against a 16:9 target
            // of height 720 gives 1.333/1.778 = 0.75, so the size becomes 960.
            float scale = currResolution/resolution;
            if(cam) {
                if(scale < 1) {
                    cam.orthographicSize = height/scale;
                } else {
                    cam.orthographicSize = height;
                }
            }
        }

        void Update() {
        }

    }

}
