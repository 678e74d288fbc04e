/*
 * Builds and runs one puzzle board: it lays out a hex grid in the viewport, scatters landmarks,
 * then searches for a hex that a small set of hints singles out. Grid size, spacing, colour and
 * hint-count targets live in static fields filled by the loader, so they must be loaded before a
 * Map is constructed. The constructor runs generation in a fixed order: landmarks first, then a
 * per-hex profile of which hints hold, then the uniqueness search over those profiles. The chosen
 * hex and its hints then drive the UI tales, the click checks and the win or lose outcome.
 */
using System.Collections.Generic;
using Loading;
using Math;
using Scene;
using Util;
using Rand;
using GameUtil;
using Grid;
using UnityEngine;
using Ui;
using Game.Core;

namespace Game
{
    public class Map : LoadableDataObject
    {
        /// <summary>
        /// These loader-filled settings are shared by every Map; the setters below ignore their
        /// target and write here.
        /// </summary>
        static int Columns_;
        static int Rows_;
        static float CellRadius_;
        static Vector2 GridOffset_;
        static Color BgColor_;
        static int IdealNumberOfUniquenessConstraints;
        static RangeI AcceptableNumberOfUniquenessConstraints;


        public static List<Loadable> GetLoadables()
        {
            List<Loadable> loadables = new List<Loadable>();
            loadables.Add(LoadableInt.CreateInstance("Number Of Columns", 15, SetColumns));
            loadables.Add(LoadableInt.CreateInstance("Number Of Rows", 10, SetRows));
            loadables.Add(LoadableFloat.CreateInstance("Hex Radius", 45, SetCellRadius));
            loadables.Add(LoadableVector2.CreateInstance("GridOffset", Vector2Util.ZERO, SetGridOffset));
            loadables.Add(LoadableColor.CreateInstance("Bg Color", ColorUtil.WHITE, SetBgColor));
            loadables.Add(LoadableInt.CreateInstance("IdealNumberOfUniquenessConstraints", 4, SetIdealQtyConstraints));
            loadables.Add(LoadableRangeI.CreateInstance("AcceptableNumberOfUniquenessConstraints", new RangeI(3, 5), SetAcceptableQtyConstraints));
            return loadables;
        }

        static void SetColumns(object target, int val)
        {
            Columns_ = val;
        }
        static void SetRows(object target, int val)
        {
            Rows_ = val;
        }
        static void SetCellRadius(object target, float val)
        {
            CellRadius_ = val;
        }
        static void SetGridOffset(object target, Vector2 offset)
        {
            GridOffset_ = offset;
        }
        static void SetBgColor(object target, Color color)
        {
            BgColor_ = color;
        }
        static void SetIdealQtyConstraints(object target, int ideal)
        {
            IdealNumberOfUniquenessConstraints = ideal;
        }
        static void SetAcceptableQtyConstraints(object target, RangeI bounds)
        {
            AcceptableNumberOfUniquenessConstraints = bounds;
        }


        MapGrid grid_;
        List<Landmark> landmarks_ = new List<Landmark>();
        /// <summary>
        /// For every hex, one flag per (tag, constraint) pair saying whether that hint holds there,
        /// indexed by tagIndex * constraintCount + constraintIndex.
        /// </summary>
        Dictionary<Hex, List<bool>> hexHintProfiles_ = new Dictionary<Hex, List<bool>>();
        /// <summary>
        /// Holds the hint count of each unique hex found; it is used only for the log line.
        /// </summary>
        List<int> numberOfConstraints_ = new List<int>();
        List<Hex> uniqueHexes_ = new List<Hex>();
        List<System.Tuple<ConstraintData, LandmarkTag>> uniquenessConstraints_ = new List<System.Tuple<ConstraintData, LandmarkTag>>();
        /// <summary>
        /// Unique hexes whose hint count falls in the acceptable range, each paired with the list
        /// of hints that isolates it.
        /// </summary>
        List<System.Tuple<Hex, List<System.Tuple<ConstraintData, LandmarkTag>>>> acceptableUniqueHexes_ = new List<System.Tuple<Hex, List<System.Tuple<ConstraintData, LandmarkTag>>>>();
        /// <summary>
        /// Stays null when no candidate passes the selection rules; in that case the UI tales are
        /// not set.
        /// </summary>
        Hex idealUniqueHex_ = null;
        /// <summary>
        /// Once set by a win or a loss, further clicks are ignored.
        /// </summary>
        bool gameEnded_ = false;


        public Map()
        {
            SceneMgr.Instance_.setViewportBgColor(ViewportType.DEFAULT, BgColor_);
            AABBoxInt dims = ViewportType.DEFAULT.getDims();
            // Distance between the outer cell centres: columns step 1.5 radii horizontally and
            // rows step sqrt(3) radii vertically. With 15 columns, 10 rows and radius 45 this
            // gives 945 by about 701, so topLeft sits half that span away from the viewport
            // centre, shifted by GridOffset_.
            float gridWidth = (Columns_ - 1) * 1.5f * CellRadius_;
            float gridHeight = (Rows_ - 1) * MathUtil.SQRT_3 * CellRadius_;

            Vector2 topLeft = dims.center_ - new Vector2(gridWidth, gridHeight) * 0.5f + GridOffset_;
            grid_ = new MapGrid(topLeft, CellRadius_, Columns_, Rows_);

            // The order matters: the profiles read landmarks_, and findUniqueHex reads the
            // profiles.
            generateLayout();
            updateHexHintProfiles();
            findUniqueHex();
            // Sorting only affects the order of the logged counts.
            numberOfConstraints_.Sort();

            Debug.Log(string.Format("We found {0} unique hexes", uniqueHexes_.Count));
            Debug.Log("Number of constraints for unique hexes : " + string.Join(", ", numberOfConstraints_));

            if (idealUniqueHex_ != null)
            {
                GameMgr.Instance_.getGame().getUiMgr().setTales(uniquenessConstraints_);

                Debug.Log(string.Format("Found an ideal hex : {0}", idealUniqueHex_));
                foreach (System.Tuple<ConstraintData, LandmarkTag> pair in uniquenessConstraints_)
                {
                    Debug.Log(pair.Item1.createTale(pair.Item2));
                }
            }
        }


        public void onClickedHex(Hex clickedHex)
        {
            if (gameEnded_ == false)
            {
                // Compares by reference against the chosen hex. A miss first sends the UI every
                // hint that fails at the clicked hex, then costs a life.
                if (clickedHex == idealUniqueHex_)
                {
                    win();
                }
                else
                {
                    foreach (System.Tuple<ConstraintData, LandmarkTag> pair in uniquenessConstraints_)
                    {
                        ConstraintData constraint = pair.Item1;
                        LandmarkTag tag = pair.Item2;
                        if (constraint.isValidFrom(clickedHex, tag) == false)
                        {
                            GameMgr.Instance_.getGame().getUiMgr().showMissingConstraint(pair);
                        }
                    }

                    loseALife();
                }
            }
        }
        void win()
        {
            gameEnded_ = true;
            GameMgr.Instance_.getGame().getUiMgr().showWin();
        }
        void loseALife()
        {
            // The UI owns the life count and reports whether any lives remain.
            bool hasLivesLeft = GameMgr.Instance_.getGame().getUiMgr().loseALife();
            if (hasLivesLeft == false)
            {
                lose();
            }
        }
        void lose()
        {
            gameEnded_ = true;
            GameMgr.Instance_.getGame().getUiMgr().showLose(idealUniqueHex_.getPosition());
        }

        public void highlightNearCellsAtMousePos()
        {
            List<Vector2Int> lookupResults = new List<Vector2Int>();
            Vector2 mousePos = MouseUtil.getMousePosition(SceneMgr.Instance_, ViewportType.DEFAULT);
            // Collects the coordinates within two steps of the hovered cell; coordinates with no
            // cell behind them are skipped below.
            GridHexUtil.addNeighborsAtDistance(grid_.getCoords(mousePos), 2, lookupResults);
            foreach (Vector2Int coords in lookupResults)
            {
                Hex neighbor = grid_.getCell(coords);
                if (neighbor != null)
                {
                    neighbor.superQuickHighlight();
                }
            }
        }
        public void highlightSightCellsAtMousePos()
        {
            List<Vector2Int> lookupResults = new List<Vector2Int>();
            Vector2 mousePos = MouseUtil.getMousePosition(SceneMgr.Instance_, ViewportType.DEFAULT);
            GridHexUtil.addNeighborsInLine(grid_.getCoords(mousePos), 20, lookupResults);
            foreach (Vector2Int coords in lookupResults)
            {
                Hex neighbor = grid_.getCell(coords);
                if (neighbor != null)
                {
                    neighbor.superQuickHighlight();
                }
            }
        }
        public void revealAllOfTag(LandmarkTag tag)
        {
            foreach (Landmark landmark in landmarks_)
            {
                if (landmark.hasTag(tag))
                {
                    landmark.getHex().setHighlight(true);
                    landmark.shake();
                }
            }
        }

        public bool hasAUniqueHex()
        {
            return idealUniqueHex_ != null;
        }
        public MapGrid getGridRef()
        {
            return grid_;
        }
        public System.Collections.Generic.IReadOnlyList<Landmark> getLandmarks()
        {
            return landmarks_;
        }

        public void update(float elapsedTime)
        {
            foreach (Hex cell in grid_.getCells())
            {
                cell.update(elapsedTime);
            }

            foreach (Landmark landmark in landmarks_)
            {
                landmark.update(elapsedTime);
            }
        }

        #region Procedural Generation
        void generateLayout()
        {
            // This working pool holds the free hexes, and each placement takes its hex out of the
            // pool.
            List<Hex> hexAvailables = new List<Hex>(grid_.getCells());

            IReadOnlyList<LandmarkData> landmarkDatas = Library<LibraryLandmarks, LandmarkData>.Instance_.getElements();

            // Large landmarks are placed first, while central cells are still free in the pool.
            foreach (LandmarkData data in landmarkDatas)
            {
                if (data.isLarge())
                {
                    Hex hex = popRandomCenteredHex(hexAvailables, 4, 3);
                    landmarks_.Add(new Landmark(data, hex));
                }
            }
            foreach (LandmarkData data in landmarkDatas)
            {
                if (data.isLarge() == false)
                {
                    // Small landmarks may appear several times, each copy on a random free hex.
                    int qty = data.rollSpawnQty();
                    for (int i = 0; i < qty; i++)
                    {
                        Hex hex = hexAvailables.PopRandomWithLastSwap();
                        landmarks_.Add(new Landmark(data, hex));
                    }
                }
            }
        }
        /// <summary>
        /// Visits the pool in random order and takes the first hex whose column lies in
        /// [minBorderDistX, Columns_ - minBorderDistX) and whose row lies in [minBorderDistY, Rows_
        /// - minBorderDistY). With 15 columns, 10 rows and (4, 3), that means columns 4 to 10 and
        /// rows 3 to 6. Returns null when no pooled hex qualifies.
        /// </summary>
        Hex popRandomCenteredHex(List<Hex> hexes, int minBorderDistX, int minBorderDistY)
        {
            int minCols = minBorderDistX;
            int maxCols = Columns_ - minBorderDistX;
            int minRows = minBorderDistY;
            int maxRows = Rows_ - minBorderDistY;
            IEnumerable<int> randomOrder = RandomUtil.InRandomOrder(hexes.Count);
            foreach (int i in randomOrder)
            {
                Hex hex = hexes[i];
                Vector2Int coords = hex.getGridCoords();
                bool centered = coords.x >= minCols && coords.x < maxCols && coords.y >= minRows && coords.y < maxRows;
                if (centered)
                {
                    // Swap-removal reorders the list, which is harmless here because the loop
                    // returns right away.
                    hexes.RemoveAtWithLastSwap(i);
                    return hex;
                }
            }
            return null;
        }
        void updateHexHintProfiles()
        {
            IReadOnlyList<Hex> allHexes = grid_.getCells();
            IReadOnlyList<ConstraintData> constraints = Library<LibraryConstraint, ConstraintData>.Instance_.getElements();

            int numOfHexes = allHexes.Count;
            int numConstraints = Library<LibraryConstraint, ConstraintData>.Instance_.getNumberOfElements();

            // For example, 3 constraints and 4 tags give 12 flags per hex, all starting false; the
            // dictionary must be filled only once because Add rejects repeated keys.
            int profileSize = LandmarkTag.SIZE.val_ * numConstraints;
            for (int i = 0; i < numOfHexes; i++)
            {
                hexHintProfiles_.Add(allHexes[i], ListUtil.Create(profileSize, false));
            }

            for (int tagIndex = 0; tagIndex < LandmarkTag.SIZE.val_; tagIndex++)
            {
                LandmarkTag tag = LandmarkTag.Typecast(tagIndex);

                for (int constraintIndex = 0; constraintIndex < numConstraints; constraintIndex++)
                {
                    ConstraintData constraint = constraints[constraintIndex];

                    // The tag picks a block of numConstraints flags and the constraint picks the
                    // slot inside it.
                    int valuesOffset = tagIndex * numConstraints;
                    int baseIndex = valuesOffset + constraintIndex;

                    // Constraints meant for large landmarks are not evaluated against
                    // small-landmark tags, so those flags stay false.
                    bool skip = constraint.isOnLargeLandmarks() && tag.isLarge() == false;
                    if (skip == false)
                    {

                        // Marks each hex that the constraint accepts for this tag.
                        foreach (Hex hex in constraint.gatherValid(landmarks_, tag))
                        {
                            hexHintProfiles_[hex][baseIndex] = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tries every hex as a candidate in random order and checks hints in random order. A hint
        /// that holds at the candidate removes every remaining rival where it does not hold. A
        /// candidate is unique once no rival is left. Unique candidates with an acceptable hint
        /// count are filtered to those mixing near, sight and directional hints, and then one is
        /// chosen.
        /// </summary>
        void findUniqueHex()
        {
            IReadOnlyList<Hex> allHexes = grid_.getCells();
            List<Hex> remainingHexes = new List<Hex>();
            List<System.Tuple<ConstraintData, LandmarkTag>> constraintChecks = new List<System.Tuple<ConstraintData, LandmarkTag>>();

            IReadOnlyList<ConstraintData> constraintLibrary = Library<LibraryConstraint, ConstraintData>.Instance_.getElements();
            int constraintBreakCount = constraintLibrary.Count;

            foreach (Hex candidate in RandomUtil.InRandomOrder(allHexes))
            {
                constraintChecks.Clear();
                remainingHexes.Clear();
                remainingHexes.AddRange(allHexes);
                // Every other hex starts as a rival that the hints must eliminate.
                remainingHexes.Remove(candidate);

                List<bool> candidateHintProfile = hexHintProfiles_[candidate];

                foreach (int constraintIndex in RandomUtil.InRandomOrder(constraintBreakCount))
                {
                    ConstraintData constraint = constraintLibrary[constraintIndex];

                    foreach (int tagIndex in RandomUtil.InRandomOrder(LandmarkTag.SIZE.val_))
                    {
                        LandmarkTag tag = LandmarkTag.Typecast(tagIndex);
                        bool skip = constraint.isOnLargeLandmarks() && tag.isLarge() == false;
                        if (skip == false)
                        {
                            // Uses the same layout as the profiles: with 3 constraints, tag 2 and
                            // constraint 1 give index 7.
                            int index = tagIndex * constraintBreakCount + constraintIndex;

                            bool target = candidateHintProfile[index];

                            int remainingCount = remainingHexes.Count;

                            bool hasReduced = false;

                            // Only hints that hold at the candidate eliminate rivals; hints that
                            // are false there are skipped entirely.
                            if (target == true)
                            {
                                int index_eliminateSameValue = 0;
                                // The index advances only when the hex is kept, because
                                // swap-removal moves the last hex into the current slot and that
                                // hex still needs checking.
                                while (index_eliminateSameValue < remainingCount)
                                {
                                    Hex hex = remainingHexes[index_eliminateSameValue];
                                    bool equals = hexHintProfiles_[hex][index] == target;

                                    if (equals == false)
                                    {
                                        hasReduced = true;
                                        remainingHexes.RemoveAtWithLastSwap(index_eliminateSameValue);
                                        remainingCount--;
                                    }
                                    else
                                    {
                                        index_eliminateSameValue++;
                                    }
                                }

                                // A hint is recorded only if it removed at least one rival, so
                                // hints that narrow nothing are left out of the tale list.
                                if (hasReduced)
                                {
                                    constraintChecks.Add(new System.Tuple<ConstraintData, LandmarkTag>(constraint, tag));
                                }

                                // Stops scanning tags once no rival remains; the check after the
                                // tag loop then ends the constraint loop as well.
                                if (remainingCount == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (remainingHexes.Count == 0)
                    {
                        break;
                    }
                }

                // If no hint combination removed every rival, this candidate is not unique and
                // leaves no record.
                if (remainingHexes.Count == 0)
                {
                    numberOfConstraints_.Add(constraintChecks.Count);

                    if (AcceptableNumberOfUniquenessConstraints.inBounds(constraintChecks.Count))
                    {
                        acceptableUniqueHexes_.Add(new System.Tuple<Hex, List<System.Tuple<ConstraintData, LandmarkTag>>>(candidate, constraintChecks));
                        // The stored list now belongs to acceptableUniqueHexes_, so a fresh one
                        // replaces it; otherwise the Clear at the next candidate would empty the
                        // stored hints.
                        constraintChecks = new List<System.Tuple<ConstraintData, LandmarkTag>>();
                    }

                    // Every unique candidate is counted here whatever its hint count; the list
                    // feeds only the logged total.
                    uniqueHexes_.Add(candidate);
                }
            }


            List<System.Tuple<Hex, List<System.Tuple<ConstraintData, LandmarkTag>>>> uniqueHexesCombinationWinners = new List<System.Tuple<Hex, List<System.Tuple<ConstraintData, LandmarkTag>>>>();
            foreach (System.Tuple<Hex, List<System.Tuple<ConstraintData, LandmarkTag>>> pair in acceptableUniqueHexes_)
            {
                bool near = false;
                bool sight = false;
                bool directional = false;
                // Each hint is classed by the first of the three type tests that matches it.
                foreach (System.Tuple<ConstraintData, LandmarkTag> constraintTest in pair.Item2)
                {
                    if (constraintTest.Item1.isNear())
                    {
                        near = true;
                    }
                    else if (constraintTest.Item1.isSight())
                    {
                        sight = true;
                    }
                    else if (constraintTest.Item1.isDirectional())
                    {
                        directional = true;
                    }
                }
                // Only candidates with at least one hint of each kind qualify.
                if (near && sight && directional)
                {
                    uniqueHexesCombinationWinners.Add(pair);
                }
            }

            if (uniqueHexesCombinationWinners.Count > 0)
            {
                foreach (System.Tuple<Hex, List<System.Tuple<ConstraintData, LandmarkTag>>> pair in uniqueHexesCombinationWinners)
                {
                    // Prefers the first winner whose hint count equals the ideal, and falls back
                    // to a random winner otherwise. For example, an ideal of 4 with winners
                    // holding 3 and 5 hints picks one of them at random.
                    if (pair.Item2.Count == IdealNumberOfUniquenessConstraints)
                    {
                        idealUniqueHex_ = pair.Item1;
                        uniquenessConstraints_ = pair.Item2;
                        break;
                    }
                }

                if (idealUniqueHex_ == null)
                {
                    System.Tuple<Hex, List<System.Tuple<ConstraintData, LandmarkTag>>> randomPair = RandomUtil.GetRandomValue(uniqueHexesCombinationWinners);
                    idealUniqueHex_ = randomPair.Item1;
                    uniquenessConstraints_ = randomPair.Item2;
                }
            }
            else
            {
                // idealUniqueHex_ stays null here, so the constructor sets no tales.
                Debug.LogError("Could not find an acceptable unique hex in this map");
            }
        }
        #endregion

        public void free()
        {
            grid_.free();
            landmarks_.ClearAndFree();
        }
    }

    /// <summary>
    /// Grid whose cells are game Hex objects; createCell hands each new hex its owning grid,
    /// position, column and row.
    /// </summary>
    public class MapGrid : GridHex<Hex>
    {
        public MapGrid(Vector2 topLeft, float cellRadius, int cols, int rows) : base(topLeft, cellRadius, cols, rows) { }
        protected override Hex createCell(Vector2 pos, int col, int row)
        {
            return new Hex(this, pos, col, row);
        }
    }
}
