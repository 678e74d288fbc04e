/*
 * Base for anything placed in a scene. It holds the object's z ordering, scene type, owning scene
 * and layer, and the Unity GameObject it drives. A z change made while the object is in a layer is
 * only recorded in nextZ_ and flagged on the layer, while CompareTo sorts by the applied zIndex_
 * and then by tIndex_. Scene type, Unity layer, visibility and activity are pushed down to the
 * GameObject and its descendants.
 */
namespace Scene {
    public abstract class SceneObject :
        Util.Affectable<SceneObject>,
        System.ICloneable,
        Util.IFreeable,
        System.IComparable<SceneObject> {

        /// <summary>
        /// Requested z, returned by getZIndex; it can differ from zIndex_ after setZIndex is called
        /// on an object that is in a layer.
        /// </summary>
        internal float nextZ_;
        internal float zIndex_;
        internal ZGroup zGroup_;
        internal SceneLayer layer_;
        internal Scene scene_;
        internal SceneType sceneType_;
        internal UnityEngine.GameObject gameObjRef_;
        internal bool visible_ = true;
        internal int nextT_;
        internal int tIndex_;
        internal bool dirty_;
        internal int currIndex_;

        public abstract override object Clone();

        public abstract void render();

        /// <summary>
        /// Orders by zIndex_, with ties broken by ascending tIndex_. Example: with equal z, tIndex
        /// 5 against 3 gives 2, so the object with 3 sorts first.
        /// </summary>
        public int CompareTo(SceneObject other) {
            if(zIndex_ == other.zIndex_) {
                return this.tIndex_ - other.tIndex_;
            }
            if(zIndex_ > other.zIndex_) {
                return 1;
            }
            return -1;
        }

        public SceneObject() 
            : this(null, ZGroup.DEFAULT, 0f) {
        }
        public SceneObject(SceneType sceneType) 
            : this(sceneType, ZGroup.DEFAULT, 0f) {
        }
        public SceneObject(SceneType sceneType, ZGroup zGroup) 
            : this(sceneType, zGroup, 0f) {
        }
        public SceneObject(
            SceneType sceneType,
            ZGroup zGroup,
            float z
        ) : base() {
            zIndex_ = z;
            nextZ_ = z;
            zGroup_ = zGroup;
            sceneType_ = sceneType;
        }

        /// <summary>
        /// Copies the placement fields and the GameObject reference; tIndex_, nextT_, dirty_ and
        /// currIndex_ are not copied and start at their defaults.
        /// </summary>
        protected SceneObject(SceneObject o) : base(o) {
            nextZ_ = o.nextZ_;
            zIndex_ = o.zIndex_;
            zGroup_ = o.zGroup_;
            visible_ = o.visible_;
            layer_ = o.layer_;
            scene_ = o.scene_;
            sceneType_ = o.sceneType_;
            gameObjRef_ = o.gameObjRef_;
        }

        public void setZGroup(ZGroup group) {
            if(group == null) {
                group = ZGroup.DEFAULT;
            }
            // The scene moves the object while zGroup_ still holds the old group; the field is
            // updated only afterwards.
            if(scene_ != null) {
                scene_.moveToGroup(this, group);
            }
            zGroup_ = group;
        }

        public ZGroup getZGroup() {
            return zGroup_;
        }

        public void setZIndex(float z) {
            // Inside a layer, only the layer is notified and zIndex_ is left as it is; outside
            // one, the new z applies at once.
            if(layer_ != null) {
                layer_.dirty(this);
            }
            else {
                zIndex_ = z;
            }
            nextZ_ = z;
        }

        public float getZIndex() {
            return nextZ_;
        }

        public int setUnitySortingOrder(int sortingOrder) {
            // Includes inactive children. Each renderer gets the next order in turn: starting at
            // 10 with three renderers gives 10, 11 and 12, and returns 13, the next free value.
            // Expects gameObjRef_ to be set.
            var renderers
                = gameObjRef_.GetComponentsInChildren<UnityEngine.Renderer>(true);
            foreach(var renderer in renderers) {
                renderer.sortingOrder = sortingOrder;
                sortingOrder++;
            }
            return sortingOrder;
        }

        public void setVisible(bool visible) {
            visible_ = visible;
            var renderers
                = gameObjRef_.GetComponentsInChildren<UnityEngine.Renderer>(true);
            foreach(var renderer in renderers) {
                renderer.enabled = visible_;
            }
        }

        public bool getVisible() {
            return visible_;
        }

        public void setSceneType(SceneType sceneType) {
            // An object in a layer is taken out and re-added through the manager so that it lands
            // in the new type's scene.
            if(sceneType_ != sceneType) {
                sceneType_ = sceneType;
                if(layer_ != null) {
                    removeFromScene();
                    SceneMgr.Instance_.addSceneObject(this);
                }
            }
            
            // The Unity layer is reapplied to the object and its descendants even when the type
            // did not change.
            if(gameObjRef_ != null) {
                gameObjRef_.layer = sceneType_.layer_;
				if(gameObjRef_.transform.childCount > 0) {
					updateChildrenLayer(gameObjRef_.transform);
				}
            }
        }

		/// <summary>
		/// Copies each parent's layer to its children depth first, so the whole hierarchy matches
		/// the root.
		/// </summary>
		protected void updateChildrenLayer(UnityEngine.Transform parent) {
			foreach(UnityEngine.Transform child in parent) {
				child.gameObject.layer = parent.gameObject.layer;
				if(child.gameObject.transform.childCount > 0) {
					updateChildrenLayer(child.gameObject.transform);
				}
			}
		}

        /// <summary>
        /// Changes only the Unity layer; sceneType_ and scene membership stay as they are.
        /// </summary>
        internal void setSceneTypeToCover() {
            if(gameObjRef_ != null) {
                gameObjRef_.layer = SceneType.COVER.layer_;
				if(gameObjRef_.transform.childCount > 0) {
					updateChildrenLayer(gameObjRef_.transform);
				}
            }
        }

        public SceneType getSceneType() {
            return sceneType_;
        }

        public virtual void setActive(bool active) {
            if(gameObjRef_ != null) {
                gameObjRef_.SetActive(active);
				if(gameObjRef_.transform.childCount > 0) {
					setChildrenActive(gameObjRef_.transform, active);
				}
            }
        }

		internal void setChildrenActive(
			UnityEngine.Transform parent,
			bool active
		) {
			foreach(UnityEngine.Transform child in parent) {
				child.gameObject.SetActive(active);
				if(child.gameObject.transform.childCount > 0) {
					setChildrenActive(child.gameObject.transform, active);
				}
			}
		}
 
        public bool inScene() {
            return scene_ != null;
        }

        public void removeFromScene() {
            if(scene_ != null) {
                scene_.removeSceneObject(this);
                scene_ = null;
            }
        }

        protected void setGameObjRef(UnityEngine.GameObject gameObjRef) {
            if(gameObjRef_ != null) {
                // The new GameObject, together with its children, takes on the old one's
                // activeSelf state.
                var isActive = gameObjRef_.activeSelf;
                gameObjRef_ = gameObjRef;
                setActive(isActive);
            }
            else {
                gameObjRef_ = gameObjRef;
            }

            if(sceneType_ != null) {
                gameObjRef_.layer = sceneType_.layer_;
				if(gameObjRef_.transform.childCount > 0) {
					updateChildrenLayer(gameObjRef_.transform);
				}
            }
        }

        /// <summary>
        /// Leaves the scene and resets visibility, scene type and the GameObject reference; the z
        /// fields keep their values.
        /// </summary>
        public override void free() {
            base.free();
            removeFromScene();
            visible_ = true;
            sceneType_ = null;
            gameObjRef_ = null;
        }
    }
}
