/*
 * Keeps one shared instance per library type that maps element names to loaded elements and also
 * keeps the elements in a list in load order. The loading system gets a single list loadable from
 * GetLoadables, and its setter SetLibraryElements replaces the list and merges the names into the
 * map. Names that are no longer present are dropped from the map. Names that are already present
 * are refilled in place, so earlier lookups keep pointing at the same object. Before the first
 * load, getElementOrPlaceholder can hand out blank elements that a later load fills.
 */
using System.Collections.Generic;
using System.Linq;
using Util;

namespace Loading
{
    public class Library<T,ElementType> : ILibrary where ElementType : LibraryData<ElementType>, new() where T : Library<T, ElementType>
    {
        /// <summary>
        /// Static fields are per closed generic type, so each concrete library T gets its own
        /// instance, and every static setter below writes through it.
        /// </summary>
        public static T Instance_ = ReflectionUtil.CreateDefault<T>();

        private Dictionary<string, ElementType> elementMap_ = new Dictionary<string, ElementType>();
        private List<ElementType> elements_ = new List<ElementType>();

        private bool loaded_ = false;

        public static List<Loadable> GetLoadables()
        {
            List<Loadable> loadables = new List<Loadable>();
            loadables.Add(LoadableList.CreateInstance<ElementType>("Elements", new List<ElementType>(), SetLibraryElements));
            return loadables;
        }

        public static LoadBehavior GetLoadBehavior()
        {
            return LoadBehavior.LOAD_ALSO_IN_EDIT_MODE;
        }
        /// <summary>
        /// When a name is already mapped, the map keeps the earlier object while elements_ holds
        /// the new one, so getElement and getElements can return different objects for the same
        /// name. A name that appears twice in the incoming list is added once, and the second
        /// element is assigned into the first.
        /// </summary>
        private static void SetLibraryElements(object target, List<ElementType> elements)
        {
            if(Instance_.elements_ != null)
            {
                RemoveUnusedPrevElements(elements);
            }

            Instance_.elements_ = elements;

            foreach (ElementType e in elements)
            {
                if (Instance_.elementMap_.ContainsKey(e.getName()))
                {
                    //If the same key was registered earlier, update it instead of adding a second time.
                    //This is so that objects in existing scenes are capable of looking for the new element coming from the loaded file.
                    e.assignTo(Instance_.elementMap_[e.getName()]);
                }
                else
                {
                    Instance_.elementMap_.Add(e.getName(), e);
                }
            }

            Instance_.loaded_ = true;
        }

        private static void RemoveUnusedPrevElements(List<ElementType> elements)
        {
            // Each previous element is searched for by name in the new list, so the cost grows
            // with the product of both list sizes.
            foreach (ElementType prevElement in Instance_.elements_)
            {
                string name = prevElement.getName();
                bool unused = !elements.Any((ElementType elem) => { return elem.getName() == name; });

                if (unused)
                {
                    Instance_.elementMap_.Remove(name);
                }
            }
        }
        public bool hasElement(string name)
        {
            return elementMap_.ContainsKey(name);
        }

        public ElementType getElement (string name)
        {
            if (hasElement(name))
                return elementMap_[name];

            // An unknown name gives null, since ElementType is a LibraryData reference type.
            return default(ElementType);
        }

        //Normally used for Unity serialization, as opposed to file loading
        internal ElementType getElementOrPlaceholder(string name)
        {
            // The placeholder goes into the map but not into elements_, so getElements and
            // getElementNames don't see it until a load with that name assigns data into it. After
            // loading, a missing name returns null instead.
            ElementType element = getElement(name);

            if (!loaded_ && element == null)
            {
                element = new ElementType();
                elementMap_.Add(name, element);
            }

            return element;
        }

        public List<ElementType> getElements(LibraryFilter<ElementType> filter)
        {
            List<ElementType> returnList = new List<ElementType>();

            foreach (ElementType element in elements_)
                if (filter.matches(element))
                    returnList.Add(element);

            return returnList;
        }

        public IReadOnlyList<ElementType> getElements()
        {
            // Returns the stored list itself, not a copy. A later load replaces it with a new list
            // rather than editing this one.
            return elements_;
        }

        public List<string> getElementNames()
        {
            List<string> list = new List<string>();
            foreach(ElementType element in elements_)
            {
                string name = element.getName();
                if (!StringUtil.IsEmptyOrNull(name))
                    list.Add(name);
            }
            return list;
        }

        public int getNumberOfElements()
        {
            return elements_.Count;
        }
    }
}
