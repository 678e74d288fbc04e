/*
 * Builds the hex map cells and the landmarks placed on them. Each Hex registers an interactive
 * object for clicks and quick highlights, plus two background graphics whose art is read from
 * statics set by the loadables. Its update counts down a highlight timer and eases the highlight's
 * alpha. A Landmark attaches itself to a Hex, draws a random, tilted and possibly mirrored graphic
 * from its LandmarkData, and shakes it on request. LandmarkData and LandmarkTag are loaded from
 * data and linked to each other.
 */
using Combat;
using Ease;
using Game.Core;
using GameUtil;
using Gfx;
using Grid;
using Input;
using Loading;
using Math;
using Rand;
using Scene;
using System;
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Game
{
	public class Hex : CellHex<Hex>, LoadableDataObject
	{
		const float HIGHLIGHT_TIME = 0.5f;

		private static Graphic TileArt_;
		private static Graphic HighlightArt_;

		public static List<Loadable> GetLoadables()
		{
			List<Loadable> loadables = new List<Loadable>();
			loadables.Add(LoadableObject.CreateInstance<Graphic>("TileArt", SetTileArt));
			loadables.Add(LoadableObject.CreateInstance<Graphic>("HighlightArt", SetHighlightArt));
			return loadables;
		}

		private static void SetTileArt(object target, Graphic tileArt)
		{
			TileArt_ = tileArt;
		}

		private static void SetHighlightArt(object target, Graphic highlightArt)
		{
			HighlightArt_ = highlightArt;
		}

		private MapGrid mapGrid_;
		private Landmark landmark_;
		private InteractiveObject interObj_;

		private GraphicSceneObject tileArtObj_;
		private GraphicSceneObject highlightArtObj_;

		private float highlightTime_;
		/// <summary>
		/// update advances this eased value and copies it onto highlightArtObj_ every frame.
		/// </summary>
		private EasedValue<float> highlightAlpha_ = new EasedValue<float>(0.0f, 0.0f, HIGHLIGHT_TIME, EaseLibrary.SMOOTH_START_STOP_2);

		public Hex(MapGrid grid, Vector2 pos, int col, int row) : base(grid, pos, col, row)
		{
			mapGrid_ = grid;
			interObj_ = new InteractiveObject(getShape(), SceneType.DEFAULT, ZGroup.BACKGROUND, 0.0f, (uint)InputGroup.DEFAULT, false, onClick, quickHighlight);
			InputMgr.Instance_.addInteractiveObject(interObj_);

			tileArtObj_ = new GraphicSceneObject(TileArt_, pos, SceneType.DEFAULT, ZGroup.BACKGROUND, 0);
			SceneMgr.Instance_.addSceneObject(tileArtObj_);
			highlightArtObj_ = new GraphicSceneObject(HighlightArt_, pos, SceneType.DEFAULT, ZGroup.BACKGROUND, 0);
			SceneMgr.Instance_.addSceneObject(highlightArtObj_);
			highlightArtObj_.setAlpha(0);
		}

		public MapGrid getGrid()
		{
			return mapGrid_;
		}

		private void onClick()
		{
			GameMgr.Instance_.getGame().getMap().onClickedHex(this);
		}

		/// <summary>
		/// Holds the highlight for at least 0.125 s, a quarter of HIGHLIGHT_TIME. The fade-in
		/// restarts only when no highlight is running or the fade is heading somewhere other than
		/// 1, so repeated calls do not restart a fade that is already underway.
		/// </summary>
		public void superQuickHighlight()
		{
			if (highlightTime_ <= 0 || highlightAlpha_.getEnd() != 1)
			{
				highlightAlpha_.resetProportional(1, HIGHLIGHT_TIME);
			}
			highlightTime_ = MathUtil.Max(highlightTime_, HIGHLIGHT_TIME / 4);
		}

		/// <summary>
		/// Works the same as superQuickHighlight but holds for at least 0.25 s; because of the Max,
		/// a timer already at 2 s from setHighlight(true) is left untouched.
		/// </summary>
		public void quickHighlight()
		{
			if (highlightTime_ <= 0 || highlightAlpha_.getEnd() != 1)
			{
				highlightAlpha_.resetProportional(1, HIGHLIGHT_TIME);
			}
			highlightTime_ = MathUtil.Max(highlightTime_, HIGHLIGHT_TIME / 2);
		}

		/// <summary>
		/// Turning the highlight on holds it for at least 2 s before update turns it off; turning
		/// it off clears the timer and fades to 0.
		/// </summary>
		public void setHighlight(bool highlight)
		{
			float targetAlpha;
			if (highlight)
			{
				highlightTime_ = MathUtil.Max(highlightTime_, 2);
				targetAlpha = 1;
			}
			else
			{
				highlightTime_ = 0;
				targetAlpha = 0;
			}
			highlightAlpha_.resetProportional(targetAlpha, HIGHLIGHT_TIME);
		}

		public void update(float elapsedTime)
		{
			// For example, with 0.1 s left and a 0.15 s frame, the timer reaches -0.05, which
			// calls setHighlight(false) and resets the timer to 0.
			if (highlightTime_ > 0)
			{
				highlightTime_ -= elapsedTime;
				if (highlightTime_ <= 0)
				{
					setHighlight(false);
				}
			}

			highlightAlpha_.update(elapsedTime);
			highlightArtObj_.setAlpha(highlightAlpha_);
		}

		public void addLandmark(Landmark landmark)
		{
			landmark_ = landmark;
		}

		public bool hasTag(LandmarkTag tag)
		{
			return landmark_ != null && landmark_.hasTag(tag);
		}

		public override void free()
		{
			base.free();
			tileArtObj_.free();
			highlightArtObj_.free();
			interObj_.free();
			interObj_ = null;
		}
	}

	public class Landmark : IFreeable
	{
		private Hex hex_;
		private LandmarkData data_;

		private GraphicSceneObject gfxObj_;
		private PositionShaker posShaker_;
		private RotationShaker rotShaker_;

		/// <summary>
		/// Registers itself with the hex, replacing any landmark the hex held before.
		/// </summary>
		public Landmark(LandmarkData data, Hex hex)
		{
			data_ = data;
			hex_ = hex;
			hex_.addLandmark(this);

			gfxObj_ = data_.createGfx(hex.getPosition());
			// Applies a random tilt between -5 and 5 and a random choice between the ONE and
			// NEG_X_POS_Y scales.
			gfxObj_.rotate(RandomMgr.Instance_.randFloat(-5, 5));
			gfxObj_.setScale(RandomMgr.Instance_.randBoolean() ? Vector2Util.ONE : Vector2Util.NEG_X_POS_Y);

			posShaker_ = new PositionShaker(hex.getPosition(), 0.16f, 10);
			rotShaker_ = new RotationShaker(gfxObj_.getOrientation(), 0.16f, 10);

			SceneMgr.Instance_.addSceneObject(gfxObj_);
		}

		public Hex getHex()
		{
			return hex_;
		}

		public void shake()
		{
			posShaker_.shake(10);
			rotShaker_.shake(15);
		}

		/// <summary>
		/// Must run every frame for shake() to show, because the shaker values are applied to the
		/// graphic only here.
		/// </summary>
		public void update(float elapsedTime)
		{
			posShaker_.update(elapsedTime);
			rotShaker_.update(elapsedTime);

			gfxObj_.moveTo(posShaker_.getPosition());
			gfxObj_.setOrientation(rotShaker_.getOrientation());
		}

		public LandmarkData getLandmarkData()
		{
			return data_;
		}

		public bool hasTag(LandmarkTag tag)
		{
			// interesting case, the data object has no reference back to the landmark
			return data_.hasTag(tag);
		}

		public void free()
		{
			gfxObj_.free();
		}
	}

	public class LandmarkData : LibraryData<LandmarkData>, INamed
	{
		public static System.Collections.Generic.List<Loadable> GetLoadableParams()
		{
			System.Collections.Generic.List<Loadable> loadableParams = new System.Collections.Generic.List<Loadable>();
			loadableParams.Add(LoadableString.CreateInstance("Name", "", SetName));
			loadableParams.Add(LoadableList.CreateInstance<Graphic>("Graphics", null, SetGfxs));
			loadableParams.Add(LoadableBool.CreateInstance("IsLarge", false, SetLarge));
			loadableParams.Add(LoadableList.CreateInstance("Tags", ListUtil.Create("Landmark"), SetTags));
			loadableParams.Add(LoadableRangeI.CreateInstance("Spawn Qty", new RangeI(2, 4), SetSpawnQty));
			return loadableParams;
		}

		private static void SetLarge(object target, bool isLarge)
		{
			(target as LandmarkData).isLarge_ = isLarge;
		}

		private static void SetName(object target, string val)
		{
			(target as LandmarkData).name_ = val;
		}

		private static void SetGfxs(object target, System.Collections.Generic.List<Graphic> val)
		{
			(target as LandmarkData).gfxs_ = val;
		}

		/// <summary>
		/// addLandmark reads data.isLarge(), so isLarge_ must already be set when this runs;
		/// IsLarge is listed before Tags in GetLoadableParams. A tag string that does not parse to
		/// an existing tag creates a new one, and each tag and data object are then linked both
		/// ways.
		/// </summary>
		private static void SetTags(object target, System.Collections.Generic.List<string> val)
		{
			LandmarkData data = (target as LandmarkData);
			foreach (string tagStr in val)
			{
				LandmarkTag tag;
				if (!LandmarkTag.TryParse(tagStr, out tag))
				{
					tag = new LandmarkTag(tagStr);
				}
				tag.addLandmark(data);
				data.tags_.Add(tag);
			}
		}

		private static void SetSpawnQty(object target, RangeI val)
		{
			(target as LandmarkData).spawnQty_ = val;
		}

		private string name_;
		private List<Graphic> gfxs_;
		private RangeI spawnQty_;
		private List<LandmarkTag> tags_ = new List<LandmarkTag>();
		private bool isLarge_;

		public LandmarkData()
		{
		}

		public GraphicSceneObject createGfx(Vector2 pos)
		{
			return new GraphicSceneObject(RandomUtil.GetRandomValue(gfxs_), pos, SceneType.DEFAULT, ZGroup.LANDMARK, pos.y);
		}

		public bool isLarge()
		{
			return isLarge_;
		}

		/// <summary>
		/// Copies references, so o shares this object's gfxs_ and tags_ lists instead of getting
		/// copies.
		/// </summary>
		public void assignTo(LandmarkData o)
		{
			o.name_ = this.name_;
			o.gfxs_ = this.gfxs_;
			o.tags_ = this.tags_;
			o.spawnQty_ = this.spawnQty_;
			o.isLarge_ = this.isLarge_;
		}

		public string getName()
		{
			return name_;
		}

		public bool isPlaceholder()
		{
			return StringUtil.IsEmptyOrNull(name_);
		}

		/// <summary>
		/// Large landmarks always spawn once; others roll within spawnQty_, which defaults to
		/// RangeI(2, 4).
		/// </summary>
		public int rollSpawnQty()
		{
			if (isLarge_)
			{
				return 1;
			}
			return RandomUtil.GetRandomValue(spawnQty_);
		}

		public bool hasTag(LandmarkTag tag)
		{
			return tags_.Contains(tag);
		}
	}

	public class LandmarkTag : CustomEnum<LandmarkTag>
	{
		/// <summary>
		/// Unity calls this at subsystem registration when play starts, resetting the CustomEnum
		/// statics for this type.
		/// </summary>
		[UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
		static void ExpPlayModeResetStatics()
		{
			CustomEnum<LandmarkTag>.ResetCustomEnumStatics();
		}

		/// <summary>
		/// Stays true only while every added landmark data is large; a tag with no landmarks counts
		/// as large.
		/// </summary>
		private bool isLarge_ = true;
		private List<LandmarkData> landmarks_ = new List<LandmarkData>();

		public LandmarkTag(string name) : base(name)
		{
		}

		public bool isLarge()
		{
			return isLarge_;
		}

		public void addLandmark(LandmarkData data)
		{
			if (!data.isLarge())
			{
				isLarge_ = false;
			}
			landmarks_.Add(data);
		}

		public int getNumberOfLandmarksWithTag()
		{
			return landmarks_.Count;
		}

		public IReadOnlyList<LandmarkData> getLandmarkDatasWithTag()
		{
			return landmarks_;
		}
	}

	public class LibraryLandmarks : Library<LibraryLandmarks, LandmarkData>, LoadableDataObject
	{
		public LibraryLandmarks()
		{
		}
	}
}
