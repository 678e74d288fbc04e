/*
 * Assigns each graphic group its own bit flag.
 */
using UnityEngine;

namespace Gfx {
  public class GraphicGroup {
    /// <summary>
    /// NextFlag_ is initialized before the static groups, so DEFAULT gets 1, LOADING gets 2, and so
    /// on up to WIFI at 128.
    /// </summary>
    public readonly int flag_ = 1 << NextFlag_++;
    private GraphicGroup() { }

    private static int NextFlag_ = 0;
    public static readonly GraphicGroup DEFAULT = new GraphicGroup();
    public static readonly GraphicGroup LOADING = new GraphicGroup();
    public static readonly GraphicGroup MAIN_MENU = new GraphicGroup();
    public static readonly GraphicGroup CONSOLE = new GraphicGroup();
    public static readonly GraphicGroup WORLD_MAP = new GraphicGroup();
    public static readonly GraphicGroup PAUSE = new GraphicGroup();
    public static readonly GraphicGroup RESEARCH = new GraphicGroup();
    public static readonly GraphicGroup WIFI = new GraphicGroup();

    /// <summary>
    /// Equals 255, covering the eight groups above; NO_GROUP, declared after it, gets 256 and is
    /// excluded.
    /// </summary>
    public static readonly int ALL_GROUPS = (1 << NextFlag_) - 1;
    internal static readonly GraphicGroup NO_GROUP = new GraphicGroup();
  } // End class
} // End namespace
