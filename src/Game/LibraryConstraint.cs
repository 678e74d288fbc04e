/*
 * Library of ConstraintData entries that loads as a data object.
 */
using Loading;

namespace Game
{
    public class LibraryConstraint : Library<LibraryConstraint, ConstraintData>, LoadableDataObject
    {
    }
}
