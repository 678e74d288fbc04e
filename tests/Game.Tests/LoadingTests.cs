/*
 * Loads JSON data into test owner types through the LoadableData steps and checks what each
 * Loadable kind produces. Each owner's static GetLoadables or GetLoadableParams list gives every
 * value a JSON name, a default and a setter. Load parses a document, binds it to an owner type,
 * matches the loadables and runs the setters. Leaf and Owner write the JSON with single quotes so
 * it needs no escaping. Owners keep their values in static fields, so each test asserts only on
 * the values it has just loaded, plus defaults for names its document leaves out.
 */
using System;
using System.Collections.Generic;
using Loading;
using UnityEngine;
using Util;
using Xunit;

namespace Game.Tests {
	// Data owners read by these tests (not LoadableDataObjects, so the game's loader never looks for their files).
	public enum TestMood { CALM, ANGRY }

	/// <summary>
	/// A custom enum with two named instances; the Tag test uses Assert.Same, so loading "BLUE"
	/// must give back this static object and not a new copy.
	/// </summary>
	public class TestTag : CustomEnum<TestTag> {
		public static readonly TestTag RED = new TestTag("RED"), BLUE = new TestTag("BLUE");
		private TestTag(string name) : base(name) { }
	}

	/// <summary>
	/// The flag counterpart of TestTag; loading "Y" must likewise give back the static Y instance.
	/// </summary>
	public class TestFlag : CustomFlag<TestFlag> {
		public static readonly TestFlag X = new TestFlag("X"), Y = new TestFlag("Y");
		private TestFlag(string name) : base(name) { }
	}

	public class TestPoint {
		public int x_;
		/// <summary>
		/// One parameter "X" with default 1, whose setter casts the target t to TestPoint and
		/// writes x_.
		/// </summary>
		static List<Loadable> GetLoadableParams() {
			return new List<Loadable> { LoadableInt.CreateInstance("X", 1, (t, v) => ((TestPoint)t).x_ = v) };
		}
	}

	/// <summary>
	/// Abstract, so a value of this type can only load through the superclass form, whose 'C' entry
	/// names TestCircle as the class to build.
	/// </summary>
	public abstract class TestShape { }

	public class TestCircle : TestShape {
		public float radius_;
		static List<Loadable> GetLoadableParams() {
			return new List<Loadable> { LoadableFloat.CreateInstance("Radius", 1f, (t, v) => ((TestCircle)t).radius_ = v) };
		}
	}

	/// <summary>
	/// A library element: it is found by its name, an empty name makes it a placeholder, and
	/// assignTo copies both the name and the size.
	/// </summary>
	public class TestEntry : LibraryData<TestEntry> {
		public string name_ = "";
		public int size_;
		public string getName() { return name_; }
		public void assignTo(TestEntry o) { o.name_ = name_; o.size_ = size_; }
		public bool isPlaceholder() { return name_ == ""; }
		static List<Loadable> GetLoadableParams() {
			return new List<Loadable> {
				LoadableString.CreateInstance("Name", "", (t, v) => ((TestEntry)t).name_ = v),
				LoadableInt.CreateInstance("Size", 0, (t, v) => ((TestEntry)t).size_ = v)
			};
		}
	}

	/// <summary>
	/// The library that LibraryDataLoadsByNameFromTheLibrarysOwnData fills first; TestOwner's Entry
	/// loadable then looks entries up in it by name.
	/// </summary>
	public class TestLibrary : Library<TestLibrary, TestEntry> { }

	/// <summary>
	/// One static field for each loadable below; the setters ignore their target argument and write
	/// these fields directly.
	/// </summary>
	public class TestOwner {
		public static int Int_; public static float Float_; public static bool Bool_; public static string String_;
		public static uint Uint_; public static double Double_;
		public static TestMood Mood_; public static TestTag Tag_; public static TestFlag Flag_;
		public static Color Color_; public static Vector2 Vec2_; public static Vector3 Vec3_;
		public static TestPoint Point_; public static TestShape Shape_;
		public static List<int> Ints_; public static List<uint> Uints_; public static List<bool> Bools_; public static List<TestMood> Moods_;
		public static TestEntry Entry_;

		/// <summary>
		/// The defaults are the observable result when a name is missing: for example Int stays 7,
		/// and Bools and Moods stay {true} and {ANGRY} in the list test.
		/// </summary>
		static List<Loadable> GetLoadables() {
			return new List<Loadable> {
				LoadableInt.CreateInstance("Int", 7, (t, v) => Int_ = v),
				LoadableFloat.CreateInstance("Float", 0f, (t, v) => Float_ = v),
				LoadableBool.CreateInstance("Bool", false, (t, v) => Bool_ = v),
				LoadableString.CreateInstance("String", "", (t, v) => String_ = v),
				LoadableUint.CreateInstance("Uint", 0, (t, v) => Uint_ = v),
				LoadableDouble.CreateInstance("Double", 0, (t, v) => Double_ = v),
				LoadableEnum.CreateInstance("Mood", TestMood.CALM, (t, v) => Mood_ = v),
				LoadableCustomEnum.CreateInstance("Tag", TestTag.RED, (t, v) => Tag_ = v, false),
				LoadableCustomFlag.CreateInstance("Flag", TestFlag.X, (t, v) => Flag_ = v, false),
				LoadableColor.CreateInstance("Color", Color.white, (t, v) => Color_ = v),
				LoadableVector2.CreateInstance("Vec2", Vector2.zero, (t, v) => Vec2_ = v),
				LoadableVector3.CreateInstance("Vec3", Vector3.zero, (t, v) => Vec3_ = v),
				LoadableObject.CreateInstance<TestPoint>("Point", (t, v) => Point_ = v),
				LoadableObject.CreateInstance<TestShape>("Shape", (t, v) => Shape_ = v),
				LoadableUtil.CreateLoadable<List<int>>("Ints", new List<int> { 1 }, (t, v) => Ints_ = v),
				LoadableUtil.CreateLoadable<List<uint>>("Uints", new List<uint> { 1 }, (t, v) => Uints_ = v),
				LoadableUtil.CreateLoadable<List<bool>>("Bools", new List<bool> { true }, (t, v) => Bools_ = v),
				LoadableUtil.CreateLoadable<List<TestMood>>("Moods", new List<TestMood> { TestMood.ANGRY }, (t, v) => Moods_ = v),
				LoadableLibraryData.CreateInstance<TestLibrary, TestEntry>("Entry", "", (t, v) => Entry_ = v),
			};
		}
	}

	/// <summary>
	/// A second owner with only the two vectors, so the round trip in ColoursAndVectorsLoadFromJson
	/// saves and reloads nothing else.
	/// </summary>
	public class TestVectorOwner {
		public static Vector2 Vec2_; public static Vector3 Vec3_;

		static List<Loadable> GetLoadables() {
			return new List<Loadable> {
				LoadableVector2.CreateInstance("Vec2", Vector2.zero, (t, v) => Vec2_ = v),
				LoadableVector3.CreateInstance("Vec3", Vector3.zero, (t, v) => Vec3_ = v),
			};
		}
	}

	public class LoadingTests {
		// Same steps as LoadableMgr.init for one type.
		internal static void Load(Type owner, string json) {
			JsonNode node = Json.Parse(json.Replace('\'', '"'));
			LoadableData data = LoadableData.FromJson(node, false);
			node.free();
			data.setLoadableTypeInfo(owner);
			data.updateLoadables();
			data.loadValues();
			data.free();
		}

		/// <summary>
		/// Example: Leaf("LoadableInt", "X", "4") gives
		/// {'T':'Loading.LoadableInt','V':{'N':'X','P':'4'}}; extra is inserted inside V, for
		/// instance a type entry ,'T':'Game.Tests.TestMood'.
		/// </summary>
		private static string Leaf(string kind, string name, string value, string extra = "") {
			return "{'T':'Loading." + kind + "','V':{'N':'" + name + "','P':'" + value + "'" + extra + "}}";
		}

		/// <summary>
		/// Wraps the given loadable entries in the 'L' list of a document typed
		/// Game.Tests.TestOwner.
		/// </summary>
		private static string Owner(params string[] loadables) {
			return "{'L':[" + string.Join(",", loadables) + "],'T':'Game.Tests.TestOwner','F':'False'}";
		}

		[Fact]
		public void SimpleValuesLoadFromJsonAndMissingOnesKeepTheirDefault() {
			// A boolean is written as "T"; Int is left out on purpose to check its default.
			Load(typeof(TestOwner), Owner(Leaf("LoadableFloat", "Float", "1.5"), Leaf("LoadableBool", "Bool", "T"),
				Leaf("LoadableString", "String", "hi"), Leaf("LoadableUint", "Uint", "3"), Leaf("LoadableDouble", "Double", "0.25")));
			// Int is absent from the document, so its default of 7 applies.
			Assert.Equal(7, TestOwner.Int_);
			Assert.Equal(1.5f, TestOwner.Float_);
			Assert.True(TestOwner.Bool_);
			Assert.Equal("hi", TestOwner.String_);
			Assert.Equal(3u, TestOwner.Uint_);
			Assert.Equal(0.25, TestOwner.Double_);
		}

		[Fact]
		public void EnumsCustomEnumsAndFlagsLoadFromJson() {
			Load(typeof(TestOwner), Owner(Leaf("LoadableEnum", "Mood", "ANGRY", ",'T':'Game.Tests.TestMood'"),
				Leaf("LoadableCustomEnum", "Tag", "BLUE", ",'T':'Game.Tests.TestTag'"),
				Leaf("LoadableCustomFlag", "Flag", "Y", ",'T':'Game.Tests.TestFlag'")));
			Assert.Equal(TestMood.ANGRY, TestOwner.Mood_);
			Assert.Same(TestTag.BLUE, TestOwner.Tag_);
			Assert.Same(TestFlag.Y, TestOwner.Flag_);
		}

		[Fact]
		public void ColoursAndVectorsLoadFromJson() {
			// A colour is four comma-separated components, r, g, b and a; vectors are written in
			// parentheses.
			Load(typeof(TestOwner), Owner(Leaf("LoadableColor", "Color", "1,0.5,0,1"),
				Leaf("LoadableVector2", "Vec2", "(1.5, -2.0)"), Leaf("LoadableVector3", "Vec3", "(1.0, 2.0, 3.5)")));
			Assert.Equal(new Color(1f, 0.5f, 0f, 1f), TestOwner.Color_);
			Assert.Equal(new Vector2(1.5f, -2f), TestOwner.Vec2_);
			Assert.Equal(new Vector3(1f, 2f, 3.5f), TestOwner.Vec3_);

			// Saved vectors keep every digit
			LoadableData data = LoadableData.FromJson(Json.Parse(("{'L':[" + Leaf("LoadableVector2", "Vec2", "(0.125, 0.3333333)") + ","
				+ Leaf("LoadableVector3", "Vec3", "(0.125, 1.005, -2.0001)") + "],'T':'Game.Tests.TestVectorOwner','F':'False'}").Replace('\'', '"')), false);
			data.setLoadableTypeInfo(typeof(TestVectorOwner));
			data.updateLoadables();
			string saved = data.toJson().ToString();
			data.free();
			Load(typeof(TestVectorOwner), saved);
			Assert.Equal(new Vector2(0.125f, 0.3333333f), TestVectorOwner.Vec2_);
			Assert.Equal(new Vector3(0.125f, 1.005f, -2.0001f), TestVectorOwner.Vec3_);
		}

		[Fact]
		public void ObjectsAndSuperclassObjectsLoadFromJson() {
			// Point uses LoadableObjectBase with its parameters in 'P'. Shape uses
			// LoadableObjectSuperclass: its 'C' names the concrete TestCircle, and the inner
			// object sits under 'L'.
			Load(typeof(TestOwner), Owner(
				"{'T':'Loading.LoadableObjectBase','V':{'N':'Point','P':[" + Leaf("LoadableInt", "X", "4") + "],'T':'Game.Tests.TestPoint','F':'False'}}",
				"{'T':'Loading.LoadableObjectSuperclass','V':{'N':'Shape','L':{'T':'Loading.LoadableObjectBase','V':{'N':'','P':["
					+ Leaf("LoadableFloat", "Radius", "2.5") + "],'T':'Game.Tests.TestCircle','F':'False'}},'C':'Game.Tests.TestCircle','T':'Game.Tests.TestShape','F':'False'}}"));
			Assert.Equal(4, TestOwner.Point_.x_);
			Assert.Equal(2.5f, ((TestCircle)TestOwner.Shape_).radius_);
		}

		[Fact]
		public void ListsLoadFromJsonAndDefaultListsOfEveryKindBuild() {
			// 'T' is the element type, 'C' the Loadable kind of each element, and the elements are
			// named by their index: "0", "1" and so on.
			string List(string name, string type, string kind, params string[] elems) {
				return "{'T':'Loading.LoadableList','V':{'N':'" + name + "','P':[" + string.Join(",", elems) + "],'T':'" + type + "','C':'Loading." + kind + "','F':'False'}}";
			}
			Load(typeof(TestOwner), Owner(List("Ints", "System.Int32", "LoadableInt", Leaf("LoadableInt", "0", "5"), Leaf("LoadableInt", "1", "6")),
				List("Uints", "System.UInt32", "LoadableUint", Leaf("LoadableUint", "0", "9"))));
			Assert.Equal(new List<int> { 5, 6 }, TestOwner.Ints_);
			Assert.Equal(new List<uint> { 9 }, TestOwner.Uints_);
			// Bools and Moods are not in the document, so their default lists must still be built.
			Assert.Equal(new List<bool> { true }, TestOwner.Bools_);
			Assert.Equal(new List<TestMood> { TestMood.ANGRY }, TestOwner.Moods_);

			// A pooled list that last held library data builds plain defaults again
			LoadableList.CreateInstance<TestEntry, TestLibrary>("Lib", (t, v) => { }).free();
			Assert.Equal(new List<int> { 4 }, LoadableList.CreateInstance<int>("Ints", new List<int> { 4 }, (t, v) => { }).getValue() as List<int>);
		}

		[Fact]
		public void LibraryDataLoadsByNameFromTheLibrarysOwnData() {
			// The library has to be loaded before the owner, because Entry looks up "Big" among
			// the library's elements while it loads.
			Load(typeof(TestLibrary), "{'L':[{'T':'Loading.LoadableList','V':{'N':'Elements','P':[{'T':'Loading.LoadableObjectBase','V':{'N':'','P':["
				+ Leaf("LoadableString", "Name", "Big") + "," + Leaf("LoadableInt", "Size", "3")
				+ "],'T':'Game.Tests.TestEntry','F':'False'}}],'T':'Game.Tests.TestEntry','C':'Loading.LoadableObjectBase','F':'False'}}],'T':'Game.Tests.TestLibrary','F':'False'}");
			Load(typeof(TestOwner), Owner(Leaf("LoadableLibraryData", "Entry", "Big", ",'T':'Game.Tests.TestEntry','Lib':'Game.Tests.TestLibrary'")));
			// Assert.Same requires the very element held by the library, not a copy; its size 3
			// confirms it.
			Assert.Same(TestLibrary.Instance_.getElement("Big"), TestOwner.Entry_);
			Assert.Equal(3, TestOwner.Entry_.size_);
		}

		[Fact]
		public void FloatsLoadWhateverTheMachineCulture() {
			// The current culture uses a comma for decimals and a period for grouping, so a
			// culture-sensitive float parse would not read "1.5" as one and a half. The finally
			// block puts the culture back even if Load throws.
			var culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
			culture.NumberFormat.NumberDecimalSeparator = ",";
			culture.NumberFormat.NumberGroupSeparator = ".";
			var before = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = culture;
			try {
				Load(typeof(TestOwner), Owner(Leaf("LoadableFloat", "Float", "1.5")));
			} finally {
				System.Globalization.CultureInfo.CurrentCulture = before;
			}
			Assert.Equal(1.5f, TestOwner.Float_);
		}

		[Fact]
		public void AnEmptyDataFileLoadsTheDefaults() {
			// Int_ is set to 0 first, so the later 7 can only come from the default applied while
			// loading an empty document.
			TestOwner.Int_ = 0;
			Load(typeof(TestOwner), "{}");
			Assert.Equal(7, TestOwner.Int_);
		}
	}
}
