/*
 * Owns every scene and viewport and drives them each frame. The private init builds one layered
 * scene per SceneType, one viewport per ViewportType, and a separate cover scene and viewport that
 * start shown. update tracks the screen size through a circular list of ScreenSizeRecords keyed by
 * a frame counter: it records changes live or replays them from an imported log, and resizes the
 * viewport types when a record's stamp comes due. updateGraphics refreshes camera ordering when
 * flagged and renders the viewports. Call one init overload before updateGraphics, because
 * updateGraphics uses the cover viewport that init creates.
 */
namespace Scene {
    public class SceneMgr {
        private static SceneMgr InstanceRef_;
        public static SceneMgr Instance_ {
            get {
                // Created lazily on first access and reused after that.
                if(InstanceRef_ == null) {
                    InstanceRef_ = new SceneMgr();
                }
                return InstanceRef_;
            }
        }

        /// <summary>
        /// Runs at SubsystemRegistration, before the first scene loads, so entering play mode with
        /// domain reload disabled still starts from a fresh manager.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethodAttribute(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
        static void ExpPlayModeResetStatics() {
            InstanceRef_ = null;
        }

        private System.Collections.Generic.List<Scene> scenes_ = 
            new System.Collections.Generic.List<Scene>();
        private System.Collections.Generic.List<Viewport> viewports_ =
            new System.Collections.Generic.List<Viewport>();
        /// <summary>
        /// Set by showViewport and cleared by updateGraphics after it refreshes every camera's
        /// on-top ordering; it starts true so the first frame also refreshes.
        /// </summary>
        private bool viewportsDirty_ = true;

        private Scene coverScene_;
        private Viewport coverViewport_;

        /// <summary>
        /// Frame counter, advanced by one at the end of each update; records whose stamp equals it
        /// are applied during that update.
        /// </summary>
        private Util.Reference<int> timeStamp_ = new Util.Reference<int>(0);
        private bool replaying_;
        private bool keepRecords_;
        private Math.AABBoxInt currStageDims_; 

        /// <summary>
        /// Sentinel of the circular record list. Its stamp stays -1, which the counter never hits
        /// because it starts at 0 and counts up, so the sentinel ends the scan in update.
        /// </summary>
        private ScreenSizeRecord screenSizeRecords_;
        /// <summary>
        /// Last record already applied; update checks its next_ to find the records due this frame.
        /// </summary>
        private ScreenSizeRecord screenSizeRecordsIt_;
        private SceneMgr() {
            screenSizeRecords_ = ScreenSizeRecord.CreateEmpty();
            screenSizeRecordsIt_ = screenSizeRecords_;
        }

        /// <summary>
        /// Live start: logs the current screen size, then sets up without replay.
        /// </summary>
        public void init(bool keepRecords) {
            this.currStageDims_ = new Math.AABBoxInt(
                UnityEngine.Screen.width,
                UnityEngine.Screen.height
            );

            // The starting size is logged at the current stamp. With the list empty, next_ is this
            // new record, so pointing the iterator at it marks it as already applied and update
            // does not resize the viewports for it.
            var firstDims = ScreenSizeRecord.Create(
                UnityEngine.Mathf.FloorToInt(currStageDims_.width_),
                UnityEngine.Mathf.FloorToInt(currStageDims_.height_),
                (int)timeStamp_
            );
            this.screenSizeRecords_.addBefore(firstDims);
            this.screenSizeRecordsIt_ = screenSizeRecords_.next_;

            this.init(keepRecords, false);
        }

        /// <summary>
        /// Replay start from text in the format exportLog writes.
        /// </summary>
        public void init(string sceneLog) {
            importLog(sceneLog);
            // The first imported record gives the starting size. With an empty log, next_ is the
            // sentinel and the stage becomes 0 by 0.
            this.currStageDims_ = new Math.AABBoxInt(
                this.screenSizeRecords_.next_.width_,
                this.screenSizeRecords_.next_.height_
            );
            if(this.replaying_) {
                Util.EditorUtilWrapper.SetGameViewResolution(
                    currStageDims_.width_, 
                    currStageDims_.height_
                );
            }
            // The iterator still points at the sentinel, so update applies the first imported
            // record once its stamp comes up.
            this.init(false, true);
        }

        /// <summary>
        /// Builds the lists so that index i of viewports_ is the viewport of ViewportType i, which
        /// the index lookups below rely on. Each viewport uses the scene selected by its type's
        /// sceneType_.
        /// </summary>
        private void init(bool keepRecords, bool replaying) { 
            keepRecords_ = keepRecords;
            replaying_ = replaying;

            for(int i = 0; i < SceneType.SIZE.val_; i++) {
                scenes_.Add(new LayeredScene<SceneLayerList>());
            }
            coverScene_ = new LayeredScene<SceneLayerList>();

            for(int i = 0; i < ViewportType.SIZE.val_; i++) {
                var viewportType = Util.CustomEnum<ViewportType>.Typecast(i);
                var scene = scenes_[viewportType.sceneType_.val_];

                var viewport = new Viewport(viewportType, scene);
                viewports_.Add(viewport);
            }
            coverViewport_ = new Viewport(ViewportType.COVER, coverScene_);
            // Only the cover viewport starts shown; the others stay hidden until showViewport.
            coverViewport_.show();
        }

        public float getStageWidth() {
            return currStageDims_.width_;
        }

        public float getStageHeight() {
            return currStageDims_.height_;
        }

        public Math.AABBoxInt getStageDims() {
            return currStageDims_;
        }

        public Math.AABBoxInt getCoverDims() {
            return ViewportType.COVER.getDims();
        }

        public void addCoverResizeListener(System.Action<
            Math.AABBoxInt,
            bool
        > listener) {
            ViewportType.COVER.addResizeListener(listener);
        }

        public void removeCoverResizeListener(System.Action<
            Math.AABBoxInt,
            bool
        > listener) {
            ViewportType.COVER.removeResizeListener(listener);
        }

        /// <summary>
        /// The object goes into the scene indexed by its own scene type.
        /// </summary>
        public void addSceneObject(SceneObject obj) {
            scenes_[obj.sceneType_.val_].addSceneObject(obj);
        }

        public void addCoverObject(SceneObject obj) {
            obj.setSceneType(SceneType.COVER);
            coverScene_.addSceneObject(obj);
        }

        public void removeSceneObject(SceneObject obj) {
            // Does nothing for objects that are not in a scene.
            if(obj.scene_ != null) {
                obj.scene_.removeSceneObject(obj);
                obj.scene_ = null;
            }
        }

        public void showViewport(ViewportType type) {
            // Showing a viewport can change camera layering, so the ordering is refreshed in the
            // next updateGraphics; hiding does not set the flag.
            viewportsDirty_ = true;
            viewports_[type.val_].show();
        }

        public void hideViewport(ViewportType type) {
            viewports_[type.val_].hide();
        }

        public void setViewportBgColor(
            ViewportType type,
            UnityEngine.Color color
        ) {
            viewports_[type.val_].bgColor_ = color;
            // The color is stored on the viewport and also pushed to its camera at once.
            getCamera(type).setBgColor(color);
        }

        public void update(float elapsedTime) {
            // Live size changes are recorded only when not replaying; during replay the imported
            // records alone drive the size.
            if(!replaying_ && (
                currStageDims_.width_ != UnityEngine.Screen.width ||
                currStageDims_.height_ != UnityEngine.Screen.height
            )) {
                var newDims = ScreenSizeRecord.Create(
                    UnityEngine.Mathf.FloorToInt(UnityEngine.Screen.width),
                    UnityEngine.Mathf.FloorToInt(UnityEngine.Screen.height),
                    (int)timeStamp_
                );
                // Appended at the tail with the current stamp, so the loop below applies it in
                // this same update.
                this.screenSizeRecords_.addBefore(newDims);
            }

            // Applies every record stamped with this frame, in list order. Example: the window
            // goes from 800x600 to 1024x768 during frame 5; a record (5, 1024, 768) is appended,
            // applied here, the viewport dims are updated, and the counter becomes 6.
            while(
                this.screenSizeRecordsIt_.next_.stamp_ == (int)timeStamp_
            ) {
                var record = screenSizeRecordsIt_.next_;
                this.currStageDims_ = new Math.AABBoxInt(
                    record.width_,
                    record.height_
                );
                if(this.replaying_) {
                    Util.EditorUtilWrapper.SetGameViewResolution(
                        record.width_,
                        record.height_
                    );
                }
                updateViewportDims();

                // Keeping a record moves the iterator past it so it stays available for export.
                // Otherwise freeing it unlinks it, so the iterator's next_ becomes the following
                // record.
                if(keepRecords_) {
                    this.screenSizeRecordsIt_ = record;
                }
                else {
                    record.free();
                }
            }
            timeStamp_.value_ += 1;
        }

        public void updateGraphics(float elapsedTime) {
            if (viewportsDirty_) {
                foreach (var viewport in viewports_) {
                    viewport.camera_.refreshCamOnTop();
                }
                coverViewport_.camera_.refreshCamOnTop();
                viewportsDirty_ = false;
            }

            // Hidden viewports are skipped. The cover viewport is drawn every frame, after the
            // others, and the debug drawer is drawn last.
            foreach (var viewport in viewports_) {
                if(viewport.isVisible_) {
                    viewport.updateGraphics(elapsedTime);
                }
            }
            coverViewport_.updateGraphics(elapsedTime);
            DebugDrawer.Instance_.updateGraphics(elapsedTime);
        }

        /// <summary>
        /// Recomputes the dimensions of every viewport type, and of the cover type, after a size
        /// change.
        /// </summary>
        private void updateViewportDims() {
            for(int i = 0; i < (int)ViewportType.SIZE; i++) {
                var viewportType = Util.CustomEnum<ViewportType>.Typecast(i);
                viewportType.updateDims();
            } 
            ViewportType.COVER.updateDims();
        }

        public Camera getCamera(ViewportType targetViewport) {
            return viewports_[targetViewport.val_].camera_;
        }

        public bool isViewportVisible(ViewportType vType) {
            return viewports_[vType.val_].isVisible();
        }

        public bool isInsideViewport(
            UnityEngine.Vector2 pos,
            ViewportType targetViewport
        ) {
            // Tests only the type's dims; the viewport's visibility is not checked.
            return targetViewport.dims_.containsPos(pos);
        }

        public bool isScreenPosInViewport(
            ViewportType targetViewport,
            UnityEngine.Vector2 screenPos
        ) {
            return targetViewport.dims_.containsPos(screenPos);
        }
    
        public UnityEngine.Vector2 toViewportSpace(
            UnityEngine.Vector2 pos,
            ViewportType targetViewport
        ) {
            return viewports_[targetViewport.val_]
                .camera_
                .toViewportSpace(pos);
        }

        public bool toSceneSpace(
            UnityEngine.Vector2 pos,
            SceneType targetScene,
            out UnityEngine.Vector2 viewportSpacePos
        ) {
            // Candidates are sorted with visible types first, then by descending type value, and
            // the first one containing pos is used. Example: types 1 and 3 are both visible and
            // overlap at pos, so 3 is tried first and converts pos.
            var viewports = targetScene.getViewportTypes();
            viewports.Sort(compareViewportTypes);

            var viewportsIt = viewports.Count;
            for(int i = 0; i < viewportsIt; i++) {
                var viewport = viewports[i];
                if(Instance_.isInsideViewport(
                    pos, viewport
                )) {
                    viewportSpacePos = Instance_.toViewportSpace(pos, viewport);
                    return true;
                }
            }

            // With no match, pos is passed back unchanged and false is returned.
            viewportSpacePos = pos;
            return false;
        }

        /// <summary>
        /// Comparison for Sort, where a negative result puts lhs first. A visible type comes before
        /// a hidden one; otherwise the higher val_ comes first.
        /// </summary>
        private int compareViewportTypes(
            ViewportType lhs,
            ViewportType rhs
        ) {
            if(viewports_[(int)lhs].isVisible()) {
                if(!viewports_[(int)rhs].isVisible()) {
                    return -1;
                }
            }
            else if(viewports_[(int)rhs].isVisible()) {
                return 1;
            }
            return rhs.val_.CompareTo(lhs.val_);
        }

        public UnityEngine.Vector2 fromViewportSpace(
            UnityEngine.Vector2 pos,
            ViewportType currentViewport
        ) {
            return viewports_[currentViewport.val_]
                .camera_
                .fromViewportSpace(pos);
        }

        private void importLog(string log) {
            // Empty entries are dropped, so doubled or trailing dividers add no records; each
            // remaining entry is parsed and appended in log order.
            var records = log.Split(
                Util.LogUtil.LOG_RECORD_DIVIDER,
                System.StringSplitOptions.RemoveEmptyEntries
            );
            var recordsIt = records.Length;
            for(int i = 0; i < recordsIt; i++) {
                var record = ScreenSizeRecord.FromString(records[i]);
                screenSizeRecords_.addBefore(record);
            }
        }

        /// <summary>
        /// Writes every record still in the list, head to tail, with LOG_RECORD_DIVIDER between
        /// records and none at either end, matching the split in importLog. An empty list writes
        /// nothing.
        /// </summary>
        public void exportLog(System.Text.StringBuilder builder) {
            var head = screenSizeRecords_.next_;
            if(head != screenSizeRecords_) {
                head.ToString(builder);
                head = head.next_;
            }
            while(head != screenSizeRecords_) {
                builder.Append(Util.LogUtil.LOG_RECORD_DIVIDER);
                head.ToString(builder);
                head = head.next_;
            }
        }
    }
}
