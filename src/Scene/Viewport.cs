/*
 * Pairs a viewport type with a camera and the scene it shows, and tracks visibility with a show
 * counter. Each graphics update refreshes the camera before rendering the scene.
 */
namespace Scene {
	/// \brief A 2D capture of the scene from a camera
    public class Viewport {
        internal ViewportType type_;
        internal Camera camera_;
        internal Scene scene_;

        internal UnityEngine.Color bgColor_;

        internal bool isVisible_;
        private int showCount_;

        public Viewport(
            ViewportType type,
			Scene scene
		) {
            type_ = type;
            scene_ = scene;

            bgColor_ = type.bgColor_;
            isVisible_ = false;
            showCount_ = 0;

            // Orthographic types get a 2D camera over the type's bounds; the others get a 3D
            // camera that also takes the desired pixel-perfect distance.
            if(type.isOrtho()) {
                camera_ = new Camera2D(this, type.bounds_);
            }
            else {
                camera_ = new Camera3D(
                    this,
                    type.bounds_,
                    type.desiredPixelPerfectDist_
                );
            }
        }

        public bool isVisible() {
            return isVisible_;
        }

        public Camera getCamera() {
            return camera_;
        }

        internal void show() {
            isVisible_ = true;
            camera_.show();
            showCount_++;
        }

        /// <summary>
        /// Every show raises the count and shows the camera; only the hide that brings the count
        /// back to zero hides it. Example: show, show, hide leaves the viewport visible.
        /// </summary>
        internal void hide() {
            showCount_--;
            if(showCount_ == 0) {
                camera_.hide();
                isVisible_ = false;
            }
        }

        internal void updateGraphics(float elapsedTime) {
            camera_.updateGraphics(elapsedTime);
            scene_.render();
        }
    }
}
