/*
 * Keeps one lazily created manager that owns two circular doubly linked lists, one for sprite
 * scene objects and one for text scene objects, each headed by a sentinel node, plus a
 * name-to-ParticleType map that the loader fills through SetParticleTypes. Scene objects add and
 * remove themselves through the internal subscribe methods, and update advances only objects whose
 * group matches the active group. While update walks the lists, subscription changes are queued in
 * paired diff lists and applied after both walks, so no list is relinked under its iterator.
 * setGraphicGroup switches the active group and pauses or unpauses each sprite object to match.
 */
using System.Collections.Generic;
using UnityEngine;

using Limbo;
using Math;
using Util;
using Loading;
using Scene;

namespace Gfx {
  // Manages both sprite and text objects.
  public class GraphicMgr : LoadableDataObject {
    // Reset the single instance reference during load in Edit Mode.
    // This also resets the singleton during script recompile.
    // Note: Does not reset in the Player because this class is not a MonoBehaviour.
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ExpPlayModeResetStatics() {
      InstanceRef_ = null;
    }

    // --------------- Loading ---------------- //

    static List<Loadable> GetLoadables() {
      // Registers one list loadable named ParticleTypes, whose loaded list is handed to
      // SetParticleTypes.
      var loadables = new List<Loadable>();
      loadables.Add(
          LoadableList.CreateInstance<ParticleType>(
              "ParticleTypes",
              defaultVal: null,
              loadCallback: SetParticleTypes
              ));
      return loadables;
    }

    // loadForEdit = true.
    static LoadBehavior GetLoadBehavior() {
      return LoadBehavior.LOAD_ALSO_IN_EDIT_MODE;
    }
    // Make sure graphic mgr is loaded before any other manager so other managers can safely reference it
    // at Start/Awake time.
    static LoadPriority GetLoadPriority() {
      return LoadPriority.EARLIEST;
    }

    public static void SetParticleTypes(object target, List<ParticleType> val) {
      // Frees the previously loaded types and empties the map before taking the new list, so a
      // reload leaves no stale entries.
      if (Instance_.particleTypes_ != null) {
        foreach (var particleType in Instance_.particleTypes_) {
          particleType.free();
        }
        Instance_.particleTypeMap_.Clear();
      }
      Instance_.particleTypes_ = val;
      foreach (var particleType in Instance_.particleTypes_) {
        // Dictionary.Add throws on a repeated key, so every name_ in the list must be unique.
        Instance_.particleTypeMap_.Add(particleType.name_, particleType);
      }
    }

    // ---------------- API -------------- //
    public static GraphicMgr Instance_ {
      get {
        // Built on first access; ExpPlayModeResetStatics nulls the reference so the next access
        // builds a fresh manager.
        if (InstanceRef_ == null) {
          InstanceRef_ = new GraphicMgr();
        }
        return InstanceRef_;
      }
    }

    // Only activate the given graphic group. Deactivates all other graphic groups.
    // If null is given, sets the no graphic group as active such that all graphics are deactivated.
    public void setGraphicGroup(GraphicGroup group) {
      if (group == null) {
        activeGroup_ = GraphicGroup.NO_GROUP;
      } else {
        activeGroup_ = group;
      }

      // Activate/Deactivate all scene objects based on the active take group.
      // Having a GRAPHIC_GROUP as active is opt-in. Adding graphics to the scene will always show the
      // graphics. So all graphics without a group will always update and show.
      for (GraphicSceneObject it = sceneObjs_.next_; it != sceneObjs_; it = it.next_) {
        // The walk starts at the sentinel's next_ and stops when it wraps back to the sentinel;
        // objects in the active group resume and every other object pauses.
        if (it.group_ == activeGroup_) {
          it.unpauseGraphic();
        } else {
          it.pauseGraphic();
        }
      }
    }


    // Update scene objects first so any rendering can access the latest state.
    public void update(float elapsedTime) {
      // Ignore any subscription or unsubscription that takes place within the loop.
      // Put off the changes so they happen at the end of the loop.
      // Don't change the linked list during the loop.
      updating_ = true;

      // Update in the active group
      for (GraphicSceneObject it = sceneObjs_.next_; it != sceneObjs_; it = it.next_) {
        // Objects whose group_ differs from activeGroup_ are not advanced this frame, nor are
        // objects freed earlier in this update, whose removal is still queued.
        if (activeGroup_ == it.group_ && it.subscribed_) {
          it.update(elapsedTime);
        }
      }

      for (TextSceneObject it = textSceneObjs_.next_; it != textSceneObjs_; it = it.next_) {
        if (activeGroup_ == it.group_ && it.subscribed_) {
          it.update(elapsedTime);
        }
      }
      updating_ = false;

      // Apply the changes to the subscribed list.
      int numDiff = sceneObjsDiff_.Count;
      // Entries are applied in the order they were queued, and sceneObjsDiffAdded_[i] says whether
      // entry i is an add or a removal; an object added and then freed in the same update is first
      // appended, then unlinked, and ends outside the list.
      for (int i = 0; i < numDiff; ++i) {
        var sceneObj = sceneObjsDiff_[i];
        if (sceneObjsDiffAdded_[i]) {
          // addBefore on the sentinel inserts just before it, which is the tail of the circular
          // list, so new objects update last.
          sceneObjs_.addBefore(sceneObj);
        } else {
          sceneObj.removeFromList();
        }
      }
      numDiff = textSceneObjsDiff_.Count;
      for (int i = 0; i < numDiff; ++i) {
        var sceneObj = textSceneObjsDiff_[i];
        if (textSceneObjsDiffAdded_[i]) {
          textSceneObjs_.addBefore(sceneObj);
        } else {
          sceneObj.removeFromList();
        }
      }

      sceneObjsDiff_.Clear();
      sceneObjsDiffAdded_.Clear();
      textSceneObjsDiff_.Clear();
      textSceneObjsDiffAdded_.Clear();
    }

    public ParticleType getParticleType(string name) {
      if (particleTypeMap_.ContainsKey(name)) {
        return particleTypeMap_[name];
      }
      return null;
    }

    public List<string> getParticleTypeNames() {
      // Copies the keys into a new list, so callers may change it without touching the map;
      // LoadableParticleTypeName inserts a placeholder into it.
      return new List<string>(particleTypeMap_.Keys);
    }

    // -------------- Internal Methods ---------------- //
    // Called by GraphicSceneObject
    internal void subscribeSceneObj(GraphicSceneObject sceneObj) {
      // While update is iterating, the request is queued instead of relinking at once.
      if (updating_) {
        sceneObjsDiff_.Add(sceneObj);
        sceneObjsDiffAdded_.Add(true);
      } else {
        sceneObjs_.addBefore(sceneObj);
      }
    }

    internal void unsubcribleSceneObj(GraphicSceneObject sceneObj) {
      if (updating_) {
        sceneObjsDiff_.Add(sceneObj);
        sceneObjsDiffAdded_.Add(false);
      } else {
        sceneObj.removeFromList();
      }
    }

    internal void subscribeTextSceneObj(TextSceneObject sceneObj) {
      if (updating_) {
        textSceneObjsDiff_.Add(sceneObj);
        textSceneObjsDiffAdded_.Add(true);
      } else {
        textSceneObjs_.addBefore(sceneObj);
      }
    }
    internal void unsubcribleTextSceneObj(TextSceneObject sceneObj) {
      if (updating_) {
        textSceneObjsDiff_.Add(sceneObj);
        textSceneObjsDiffAdded_.Add(false);
      } else {
        sceneObj.removeFromList();
      }
    }

    // ------------- Private ------------ //
    static GraphicMgr InstanceRef_ = null;

    GraphicMgr() { }

    // Which graphics in which scenes to update/render.
    internal GraphicGroup activeGroup_ = GraphicGroup.DEFAULT;

    // Sprite scene objects.
    GraphicSceneObject sceneObjs_ = new GraphicSceneObject();
    /// <summary>
    /// sceneObjs_ is a sentinel made by the internal constructor and marks both ends of the list;
    /// the two diff lists are parallel, so entry i of sceneObjsDiff_ is added when
    /// sceneObjsDiffAdded_[i] is true and removed otherwise.
    /// </summary>
    List<GraphicSceneObject> sceneObjsDiff_ = new List<GraphicSceneObject>();
    List<bool> sceneObjsDiffAdded_ = new List<bool>();

    // Text scene objects.
    TextSceneObject textSceneObjs_ = new TextSceneObject();
    List<TextSceneObject> textSceneObjsDiff_ = new List<TextSceneObject>();
    List<bool> textSceneObjsDiffAdded_ = new List<bool>();
    // Particle types
    List<ParticleType> particleTypes_ = null;

    Dictionary<string, ParticleType> particleTypeMap_ = new Dictionary<string, ParticleType>();
    /// <summary>
    /// True only inside update's list walks; the subscribe methods check it to choose between
    /// queuing and linking immediately.
    /// </summary>
    bool updating_ = false;
  }
}
