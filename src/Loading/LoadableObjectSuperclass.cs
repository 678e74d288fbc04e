/*
 * Holds one editor parameter whose value is an object of a base type, or of a subclass the user
 * picks from a dropdown. The pick is turned into a child Loadable of that concrete type, and
 * drawing, saving, value reads and loading are all passed on to that child. initTypes builds the
 * dropdown list by reflection over the subclasses of valueType_. showSubclassDropdown only records
 * the pick in nextClassType_; displayLoadableGUI then swaps the child. Saved JSON keeps the
 * condensed value type and class names, so FromJson can rebuild the types later. load closes a
 * generic helper over valueType_ so the stored callback can be called with its real parameter
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using Util;
using Math;

namespace Loading
{
    // A version of LoadableObject which allows for the type of the subclass 
    // to be changed at editor time.
    public class LoadableObjectSuperclass : Loadable
    {
        /// <summary>
        /// Instances are reused through this pool, so CreateInstance must reset every field a
        /// previous user may have left set.
        /// </summary>
        static private Pool<LoadableObjectSuperclass> Pool_ = PoolMgr.CreatePool<LoadableObjectSuperclass>();
        /// <summary>
        /// Built lazily by InitFoldoutStyle, because the style copies the editor foldout style.
        /// </summary>
        static private GUIStyle FoldoutStyle;

        /// <summary>
        /// Whether the child's controls are shown under the named row; new instances and newly
        /// picked types start expanded.
        /// </summary>
        private bool foldout_;

        // Simple string used for saving the class name.
        private string simpleClassAsString_;
        // Condensed string for saving the param type.
        private string typeAsString_;
        // Cached type info.
        private Type valueType_;
        /// <summary>
        /// Concrete type of the current child, or null when only the placeholder entry is picked.
        /// </summary>
        private Type classType_;
        /// <summary>
        /// Type picked in the dropdown this GUI pass; it only becomes classType_ in
        /// displayLoadableGUI.
        /// </summary>
        private Type nextClassType_;
        /// <summary>
        /// Stored as object because its type, Action&lt;object, T&gt;, depends on the T given to
        /// CreateInstance; loadHelper and iterativeLoadHelper cast it back.
        /// </summary>
        private object loadCallback_;

        /// <summary>
        /// The child parameter of the chosen concrete type; null means nothing is picked and the
        /// value is null.
        /// </summary>
        private Loadable loadable_;
        /// <summary>
        /// Dropdown entries, with the placeholder at index 0, followed by the names used as keys in
        /// nameToType_.
        /// </summary>
        private List<string> classNames_ = null;
        /// <summary>
        /// Maps each selectable dropdown name to its type; the placeholder has no entry.
        /// </summary>
        private Dictionary<string, Type> nameToType_ = null;

        static private void InitFoldoutStyle()
        {
            if (FoldoutStyle == null)
            {
                FoldoutStyle = new GUIStyle(EditorUtilWrapper.foldout);
                // A fixed width keeps the subclass dropdown in the same column on every row.
                FoldoutStyle.fixedWidth = 150;
            }
        }

        /// <summary>
        /// T is the declared value type; it fixes valueType_ and the callback's parameter type.
        /// </summary>
        static public LoadableObjectSuperclass CreateInstance<T>(
            string loadParamName, Action<object, T> loadCallback)
        {
            LoadableObjectSuperclass res = Pool_.create();
            res.name_ = loadParamName;
            res.valueType_ = typeof(T);
            res.typeAsString_ = TypeUtil.GetCondensedName(res.valueType_);
            res.simpleClassAsString_ = "";
            res.loadable_ = null;
            res.loadCallback_ = loadCallback;
            res.classNames_ = null;
            res.nameToType_ = null;
            res.classType_ = null;
            res.nextClassType_ = null;
            res.foldout_ = true;
            // Builds the dropdown list now, while valueType_ is known; the child stays empty until
            // a type is picked in the GUI.
            res.initTypes();
            return res;
        }

        public LoadableObjectSuperclass()
            : base("")
        {

        }

        public override void free()
        {
            this.valueType_ = null;
            this.classType_ = null;
            this.nextClassType_ = null;
            if (this.loadable_ != null)
            {
                // The child is owned by this object, so it is freed with it; the dropdown lists
                // are left for CreateInstance to reset.
                this.loadable_.free();
                this.loadable_ = null;
            }
            Pool_.free(this);
        }

        /// <summary>
        /// Copies through init below, so the clone gets its own child and its own lists.
        /// </summary>
        public override Loadable CloneAsLoadable()
        {
            LoadableObjectSuperclass clone = Pool_.create();
            clone.init(this);
            return clone;
        }
        
        protected void init(LoadableObjectSuperclass o)
        {
            base.init(o);
            this.foldout_ = o.foldout_;
            this.simpleClassAsString_ = o.simpleClassAsString_;
            this.typeAsString_ = o.typeAsString_;
            this.valueType_ = o.valueType_;
            this.classType_ = o.classType_;
            this.nextClassType_ = o.nextClassType_;
            this.loadCallback_ = o.loadCallback_;
            if (o.loadable_ != null)
            {
                // The child is cloned, not shared, so freeing or editing one copy never touches
                // the other.
                this.loadable_ = o.loadable_.CloneAsLoadable();
            }
            if (o.classNames_ != null)
            {
                this.classNames_ = new List<string>(o.classNames_);
            }
            if (o.nameToType_ != null)
            {
                this.nameToType_ = new Dictionary<string, Type>(o.nameToType_);
            }
        }

        /// <summary>
        /// Takes the other's callback only when both hold the same condensed value type; otherwise
        /// the call reports failure and nothing changes.
        /// </summary>
        protected override bool doTryUpdateCallback(Loadable other)
        {
            LoadableObjectSuperclass otherLoadable = other as LoadableObjectSuperclass;

            if (otherLoadable.typeAsString_ == this.typeAsString_)
            {
                this.loadCallback_ = otherLoadable.loadCallback_;
                this.valueType_ = otherLoadable.valueType_;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The callback's parameter type is only known at run time, so loadHelper is closed over
        /// valueType_ by reflection. For example, with valueType_ Foo this runs
        /// loadHelper&lt;Foo&gt;, which casts getValue() to Foo.
        /// </summary>
        public override void load(System.Object target)
        {
            MethodInfo method = ReflectionUtil.GetAnyMethod(
                typeof(LoadableObjectSuperclass), "loadHelper", new Type[] { typeof(object) });
            MethodInfo generic = ReflectionUtil.MakeGeneric(method, this.valueType_);
            ReflectionUtil.Invoke(generic, this, target);
        }
        public void loadHelper<T>(System.Object target)
        {
            T val = (T)this.getValue();
            (loadCallback_ as Action<System.Object, T>)(target, val);
        }

        /// <summary>
        /// Yields once before any work, then once for each step of the typed helper.
        /// </summary>
        public override IEnumerator iterativeLoad(object target)
        {
            MethodInfo method = ReflectionUtil.GetAnyMethod(
                typeof(LoadableObjectSuperclass), "iterativeLoadHelper");
            MethodInfo typedGetValue = ReflectionUtil.MakeGeneric(method, this.valueType_);

            yield return null;

            IEnumerator getIterator = ReflectionUtil.Invoke(typedGetValue, this, target) as IEnumerator;
            while (getIterator.MoveNext())
            {
                yield return null;
            }
        }

        public IEnumerator iterativeLoadHelper<T>(System.Object target)
        {
            // Pooled holder that receives the value from the child's iterative read; it is freed
            // as soon as the value is taken out.
            var val = Reference<object>.Create();

            var getRoutine = this.iterativeGetValue(val);
            while (getRoutine.MoveNext())
            {
                yield return null;
            }
            T t = (T)val.value_;
            val.free();
            (loadCallback_ as Action<System.Object, T>)(target, t);
        }

        // this should return the last value set for T.
        // If this class holds a more complex class, must return that class.
        public override object getValue()
        {
            // Without a picked subclass there is no child, so the value is null.
            if (this.loadable_ != null)
            {
                return this.loadable_.getValue();
            }
            return null;
        }

        /// <summary>
        /// Passes the read on to the child one step at a time; with no child it writes null and
        /// ends at once.
        /// </summary>
        public override IEnumerator iterativeGetValue(Reference<object> returnValue)
        {
            if (this.loadable_ == null)
            {
                returnValue.value_ = null;
                yield break;
            }
            else
            {
                var routine = this.loadable_.iterativeGetValue(returnValue);
                while (routine.MoveNext())
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Ignores defaultLoadable: this object counts as default exactly when no subclass has been
        /// picked.
        /// </summary>
        public override bool isDefault(Loadable defaultLoadable)
        {
            return this.loadable_ == null;
        }

        protected override bool doIsSameType(Loadable other)
        {
            LoadableObjectSuperclass otherLoadable = other as LoadableObjectSuperclass;
            // Types match when the condensed value type names are equal; the chosen subclass is
            // not compared.
            return otherLoadable.typeAsString_ == this.typeAsString_;
        }

        public override void updateLoadables()
        {
            if (loadable_ != null)
            {
                this.loadable_.updateLoadables();
            }
        }

        /// <summary>
        /// The timers measure only how long it takes to get the enumerator; the caller steps
        /// through the enumerator afterwards.
        /// </summary>
        public override IEnumerator iterativeUpdateLoadables()
        {
            TimeProfiler.Start("iterative update - superclass");
            IEnumerator res;
            if (loadable_ != null)
            {
                TimeProfiler.Start("iterative update - superclass normal");
                res = loadable_.iterativeUpdateLoadables();
                TimeProfiler.Stop("iterative update - superclass normal");
            }
            else
            {
                TimeProfiler.Start("iterative update - superclass nothing");
                // Gives the caller an enumerator that ends at once, so it never has to check for
                // null.
                res = iterativeDoNothing();
                TimeProfiler.Stop("iterative update - superclass nothing");
            }
            TimeProfiler.Stop("iterative update - superclass");
            return res;
        }

        private IEnumerator iterativeDoNothing()
        {
            yield break;
        }

        protected override void doOnGUI()
        {
            // A named parameter gets a foldout and the dropdown on one row; an unnamed one shows
            // only the dropdown, and its child is always expanded.
            if (name_ != "")
            {
                InitFoldoutStyle();
                EditorUtilWrapper.BeginHorizontal();
                foldout_ = EditorUtilWrapper.Foldout(foldout_, name_, FoldoutStyle);

                // The offset is reduced by the current indent so that the dropdown lines up at any
                // nesting depth.
                showSubclassDropdown(102 - EditorUtilWrapper.GetIndentWidth());

                EditorUtilWrapper.EndHorizontal();

                if (foldout_)
                {
                    EditorUtilWrapper.IncrementIndent();
                    displayLoadableGUI();
                    EditorUtilWrapper.DecrementIndent();
                }
            }
            else
            {
                EditorUtilWrapper.BeginHorizontal();
                showSubclassDropdown(81);
                EditorUtilWrapper.EndHorizontal();
                displayLoadableGUI();
            }
        }

        private void showSubclassDropdown(float spaceOffset)
        {
            // Builds the list lazily for instances made by FromJson, whose lists start out null.
            this.initTypes();

            // An empty name (nothing picked) is not in the list, so IndexOf gives -1; that is
            // mapped to 0, the placeholder.
            int newType = this.classNames_.IndexOf(simpleClassAsString_);
            if (newType < 0)
            {
                newType = 0;
            }

            float thisWidth = EditorUtilWrapper.labelWidth;
            GUILayout.Space(spaceOffset);
            newType = EditorUtilWrapper.Popup(newType, this.classNames_.ToArray());

            this.nextClassType_ = null;
            // Index 0 is the placeholder, so only a real entry sets a next type; picking the
            // placeholder clears the choice.
            if (newType > 0)
            {
                this.simpleClassAsString_ = this.classNames_[newType];
                this.nextClassType_ = this.nameToType_[this.simpleClassAsString_];
            }
            else
            {
                this.simpleClassAsString_ = "";
            }
        }

        private void displayLoadableGUI()
        {
            // On a type change, the old child is dropped and a default child of the new type is
            // made, so edits from the previous type are not kept.
            if (this.classType_ != this.nextClassType_)
            {
                this.foldout_ = true;
                this.clearLoadable();
                this.classType_ = this.nextClassType_;
                this.initLoadable();
            }

            if (this.loadable_ != null)
            {
                this.loadable_.OnGUI();
            }
        }

        // Called on construction or serialization.
        private void initTypes()
        {
            // Runs once; after that, showSubclassDropdown can call it on every GUI pass for free.
            if (this.classNames_ != null && this.nameToType_ != null)
            {
                // Types have already been initialized.
                return;
            }

            if (this.valueType_ == null)
            {
                // After FromJson, only the condensed name is known, so the type is resolved from
                // it here.
                this.valueType_ = ReflectionUtil.GetTypeFromCondensedName(this.typeAsString_);
            }

            // In game mode the lists stay null, so only the JSON-loaded type fields are filled in.
            if (EditorUtilWrapper.IN_GAME_MODE)
            {
                // Types should only be initialized at editor time.
                return;
            }

            this.classNames_ = new List<string>();
            this.nameToType_ = new Dictionary<string, Type>();

            this.classNames_.Add("---Select " + this.valueType_.Name + " Type---");

            string loadableTypeName = this.valueType_.Name;
            // The base type is offered only when it can itself be a loadable object; the list is
            // then placeholder, base type, and subclasses sorted by name.
            if (LoadableUtil.IsLoadableObject(this.valueType_))
            {
                this.classNames_.Add(loadableTypeName);
                this.nameToType_.Add(loadableTypeName, this.valueType_);
            }

            List<Type> subclasses = new List<Type>(ReflectionUtil.GetSubclasses(this.valueType_));
            subclasses.Sort((Type lhs, Type rhs) => { return lhs.Name.CompareTo(rhs.Name); });
            foreach (Type subclass in subclasses)
            {
                if (LoadableUtil.IsLoadableObject(subclass) ||
                    LoadableUtil.IsLoadableSubclassedObject(subclass))
                {
                    // Entries are keyed by the simplified name; Dictionary.Add throws if two
                    // subclasses simplify to the same name.
                    string name = StringUtil.SimplifiedCopy(subclass.Name, loadableTypeName);
                    this.classNames_.Add(name);
                    this.nameToType_.Add(name, subclass);
                }
            }

            // Restores the type for an instance loaded from JSON, whose simplified name was set in
            // FromJson; a name missing from the map throws KeyNotFoundException.
            if (this.classType_ == null && this.simpleClassAsString_ != "")
            {
                this.classType_ = this.nameToType_[this.simpleClassAsString_];
                this.nextClassType_ = this.classType_;
            }
        }

        private void clearLoadable()
        {
            if (this.loadable_ != null)
            {
                this.loadable_.free();
                this.loadable_ = null;
            }
        }

        private void initLoadable()
        {
            if (this.classType_ != null)
            {
                this.loadable_ = createDefaultChildLoadable();
            }
        }

        private Loadable createDefaultChildLoadable()
        {
            MethodInfo createInstanceMethod;
            Type loadableType;
            // The base type, or no type, is built by LoadableObjectBase.CreateInstance; a subclass
            // is built by LoadableObject.CreateInstance, each closed over that type.
            if (classType_ == null || classType_ == valueType_)
            {
                loadableType = valueType_;
                createInstanceMethod = ReflectionUtil.GetAnyMethod(typeof(LoadableObjectBase), "CreateInstance");
            }
            else
            {
                loadableType = classType_;
                createInstanceMethod = ReflectionUtil.GetAnyMethod(typeof(LoadableObject), "CreateInstance");
            }

            MethodInfo genericMethod = ReflectionUtil.MakeGeneric(createInstanceMethod, loadableType);

            // Static call with an empty name and no callback, because the child's value is only
            // reached through this object.
            var res = ReflectionUtil.Invoke(genericMethod, null, "", null);

            // Null load callback should be used at this point...
            return res as Loadable;
        }

        /// <summary>
        /// Turns the dropdown name back into a condensed type name for saving; an empty or null
        /// name, meaning nothing is picked, is returned unchanged.
        /// </summary>
        private string getClassTypeCondensedName()
        {
            if (StringUtil.IsEmptyOrNull(this.simpleClassAsString_))
            {
                return this.simpleClassAsString_;
            }
            return TypeUtil.GetCondensedName(this.nameToType_[this.simpleClassAsString_]);
        }

        protected override JsonNode doToJson()
        {
            JsonNode node = Json.Create();

            // Guarantees subclasses will be initialized.
            this.initTypes();

            // Keys: N name, L child JSON, C chosen class, T value type, F foldout state.
            node["N"] = name_;
            if (this.loadable_ != null)
            {
                node["L"] = this.loadable_.toJson();
            }
            node["C"] = this.getClassTypeCondensedName();
            node["T"] = this.typeAsString_;
            node["F"] = this.foldout_.ToString();

            return node;
        }

        protected override JsonNode doToJson(Loadable defaultLoadable)
        {
            JsonNode node = Json.Create();

            // Guarantees subclasses will be initialized.
            this.initTypes();

            node["N"] = name_;
            if (this.loadable_ != null)
            {
                // The child is compared against a fresh default of the same concrete type, so its
                // own defaults decide what is written.
                Loadable loadableCompareTo = createDefaultChildLoadable();
                node["L"] = this.loadable_.toJson(loadableCompareTo);
                loadableCompareTo.free();
            }
            node["C"] = this.getClassTypeCondensedName();
            node["T"] = this.typeAsString_;
            node["F"] = this.foldout_.ToString();

            return node;
        }

        /// <summary>
        /// Builds with new rather than from the pool. Dropdown lists are left null and built on the
        /// first initTypes call.
        /// </summary>
        static new public Loadable FromJson(JsonNode data, bool loadForEditor)
        {
            LoadableObjectSuperclass res = new LoadableObjectSuperclass();
            JsonNode childLoadableNode = data["L"];

            res.name_ = (string)data["N"];
            if (loadForEditor)
            {
                // The foldout state is only read when loading for the editor; otherwise it keeps
                // its field default.
                res.foldout_ = Boolean.Parse((string)data["F"]);
            }
            // A missing or empty L means no subclass was picked when saving.
            res.loadable_ = (childLoadableNode == null || childLoadableNode == "") ?
                null : Loadable.FromJson(childLoadableNode, loadForEditor);

            res.simpleClassAsString_ = (string)data["C"];
            if (StringUtil.IsEmptyOrNull(res.simpleClassAsString_))
            {
                res.simpleClassAsString_ = "";
            }
            else
            {
                // Should be substituted later by type initialization.
                res.classType_ = ReflectionUtil.GetTypeFromCondensedName(res.simpleClassAsString_);
                res.nextClassType_ = res.classType_;
                if (res.classType_ != null)
                {
                    // Replaces the condensed name with the plain type name. If the type cannot be
                    // resolved, the condensed text is kept.
                    res.simpleClassAsString_ = res.classType_.Name;
                }
            }

            res.typeAsString_ = (string)data["T"];
            if (StringUtil.IsEmptyOrNull(res.typeAsString_))
            {
                res.typeAsString_ = "";
            }
            else
            {
                // Should be substituted later by type initialization.
                res.valueType_ = ReflectionUtil.GetTypeFromCondensedName(res.typeAsString_);
                if (res.valueType_ != null)
                {
                    if (!EditorUtilWrapper.IN_GAME_MODE)
                    {
                        // In the editor the name is simplified against the value type name in the
                        // same way initTypes builds its keys, so the lookup in initTypes finds it.
                        res.simpleClassAsString_ = StringUtil.SimplifiedCopy(res.simpleClassAsString_, res.valueType_.Name);
                    }
                    res.typeAsString_ = TypeUtil.GetCondensedName(res.valueType_);
                }
            }

            return res;
        }

        /// <summary>
        /// Works like FromJson, except that the instance comes from the pool, the child is loaded
        /// over several frames, and the result is handed back through result.
        /// </summary>
        static new public IEnumerator IterativeFromJson(JsonNode data, bool loadForEditor, Reference<Loadable> result)
        {
            LoadableObjectSuperclass res = Pool_.create();
            res.classNames_ = null;
            res.nameToType_ = null;

            JsonNode childLoadableNode = data["L"];

            res.name_ = (string)data["N"];
            if (loadForEditor)
            {
                res.foldout_ = Boolean.Parse((string)data["F"]);
            }

            if (childLoadableNode != null && childLoadableNode != "")
            {
                var childLoadable = Reference<Loadable>.Create();
                var childFromJson = Loadable.IterativeFromJson(childLoadableNode, loadForEditor, childLoadable);
                while (childFromJson.MoveNext())
                {
                    yield return null;
                }

                // Only the child's value is kept; its holder goes back to the pool right away.
                res.loadable_ = childLoadable.value_;

                childLoadable.free();
            }

            res.simpleClassAsString_ = (string)data["C"];
            if (StringUtil.IsEmptyOrNull(res.simpleClassAsString_))
            {
                res.simpleClassAsString_ = "";
            }
            else
            {
                // Should be substituted later by type initialization.
                res.classType_ = ReflectionUtil.GetTypeFromCondensedName(res.simpleClassAsString_);
                res.nextClassType_ = res.classType_;
                if (res.classType_ != null)
                {
                    res.simpleClassAsString_ = res.classType_.Name;
                }
            }

            res.typeAsString_ = (string)data["T"];
            if (StringUtil.IsEmptyOrNull(res.typeAsString_))
            {
                res.typeAsString_ = "";
            }
            else
            {
                // Should be substituted later by type initialization.
                res.valueType_ = ReflectionUtil.GetTypeFromCondensedName(res.typeAsString_);
                if (res.valueType_ != null)
                {
                    res.typeAsString_ = TypeUtil.GetCondensedName(res.valueType_);
                    if (!EditorUtilWrapper.IN_GAME_MODE)
                    {
                        res.simpleClassAsString_ = StringUtil.SimplifiedCopy(res.simpleClassAsString_, res.valueType_.Name);
                    }
                }
            }

            // Set only after the loop finishes, so callers should read result once the enumerator
            // has ended.
            result.value_ = res;
        }
    }
}
