/*
 * Defines the game's shared UI style presets as static fields: backgrounds, text styles,
 * containers, text fields, buttons, icons, a fade transition and placement tables. The static
 * constructor bundles them into DEFAULT_STYLE. C# runs static field initializers in textual order
 * before the static constructor body, so each preset is already built when a later field or
 * DEFAULT_STYLE reads it. ExpPlayModeResetStatics rebuilds only the mutable cursor and text field
 * fields, and leaves the readonly presets as they are.
 */
using System.Collections.Generic;
using Ease;
using Gfx;
using Math;
using Ui;
using UnityEngine;
using Util;

namespace Game {
internal static class StyleLibrary {
	/// <summary>
	/// Runs after every field initializer below, so FADE is usable here even though it is declared
	/// near the end of the class. It is passed for both of its two transition slots.
	/// </summary>
	static StyleLibrary() {
		DEFAULT_STYLE = new StyleUi(
			DEFAULT_BG,
			FADE,
			FADE,
			10,
			10,
			true,
			DEFAULT_TEXT_STYLES,
			DEFAULT_BTN_STYLES,
			DEFAULT_BTN_GFX,
			DEFAULT_CONTAINER_STYLES,
			DEFAULT_ELEMENT_POSITIONS,
			DEFAULT_PARENT_CONTAINERS
		);
	}

	#region INIT
	/// <summary>
	/// SubsystemRegistration methods run when play mode starts, before the first scene loads. This
	/// reset only takes effect for statics that are not readonly.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
	static void ExpPlayModeResetStatics() {
		// The cursors must be recreated before the text fields below, because each text field
		// receives its cursor by ref.
		DEFAULT_TEXT_FIELD_CURSOR = new VectorArt(-1, 1, -15, 15, ColorUtil.CLEAR, 0, ColorUtil.GREEN);
		CONSOLE_CURSOR = new VectorArt(-1, 1, -15, 15, ColorUtil.CLEAR, 0, ColorUtil.WHITE);

		// The arguments repeat the DEFAULT_TEXT_FIELD initializer, so any change to one must be
		// copied to the other to keep the reset identical.
		DEFAULT_TEXT_FIELD = new StyleTextField(
			"hint",
			HINT_TEXT,
			INPUT_TEXT,
			ref DEFAULT_TEXT_FIELD_CURSOR,
			0.5f,
			ColorUtil.AlphaCopy(ColorUtil.BLACK, 0.3f),
			DEFAULT_BG,
			new Vector2(215, 50),
			5,
			-1,
			false,
			1.0039062f
		);
		// Mirrors the CONSOLE initializer. A null background is passed here, whereas the default
		// field uses DEFAULT_BG.
		CONSOLE = new StyleTextField(
			"",
			CONSOLE_HINT_TEXT,
			CONSOLE_TEXT,
			ref CONSOLE_CURSOR,
			0.5f,
			ColorUtil.AlphaCopy(ColorUtil.WHITE, 0.3f),
			null,
			new Vector2(1920, 50),
			5,
			-1,
			false,
			1.0039062f
		);
	}
	#endregion

	#region GRAPHICS
	/// <summary>
	/// These are mutable rather than readonly so they can be passed by ref and reassigned by the
	/// reset method.
	/// </summary>
	static Graphic DEFAULT_TEXT_FIELD_CURSOR = new VectorArt(-1, 1, -15, 15, ColorUtil.CLEAR, 0, ColorUtil.GREEN);
	static Graphic CONSOLE_CURSOR = new VectorArt(-1, 1, -15, 15, ColorUtil.CLEAR, 0, ColorUtil.WHITE);
	#endregion

	#region BACKGROUNDS
	public static readonly StyleBg DEFAULT_BG     = new StyleBg(new BgMakerVector(ColorUtil.BLACK,             1, ColorUtil.GREY), 5, 0);
	public static readonly StyleBg BUTTON_BG      = new StyleBg(new BgMakerVector(ColorUtil.BLACK,             0, ColorUtil.BLACK), 0, 0);
	public static readonly StyleBg PRESSED_BG     = new StyleBg(new BgMakerVector(ColorUtil.DARK_GREY,         0, ColorUtil.RED  ), 0, 0);
	public static readonly StyleBg HOVER_BG       = new StyleBg(new BgMakerVector(ColorUtil.VERY_DARK_GREY,    0, ColorUtil.BLUE ), 0, 0);
	public static readonly StyleBg DISABLED_BG    = new StyleBg(new BgMakerVector(ColorUtil.BLACK,             0, ColorUtil.DARK_GREY), 0, 0);
	/// <summary>
	/// The only background with a clear first color and a translucent black second color (alpha
	/// 0.35).
	/// </summary>
	public static readonly StyleBg CONSOLE_BG     = new StyleBg(new BgMakerVector(ColorUtil.CLEAR,             0, ColorUtil.AlphaCopy(ColorUtil.BLACK, 0.35f)), 5, 0);
	#endregion

	#region TEXT
	public static readonly StyleText DEFAULT_TEXT = new StyleText(Fonts.DEFAULT, 24, ColorUtil.WHITE);
	public static readonly StyleText DISABLED_TEXT = new StyleText(Fonts.DEFAULT, 24, ColorUtil.GREY);
	public static readonly StyleText TITLE_TEXT = new StyleText(Fonts.DEFAULT, 64, ColorUtil.WHITE);
	public static readonly StyleText DESCRIPTION_TEXT = new StyleText(Fonts.DEFAULT, 48, ColorUtil.LIGHT_GREY);
	/// <summary>
	/// Differs from HINT_TEXT only in font style: Normal here, Italic there.
	/// </summary>
	public static readonly StyleText INPUT_TEXT = new StyleText(
		Fonts.DEFAULT,
		24,
		ColorUtil.WHITE,
		Alignment.CENTER,
		TMPro.FontStyles.Normal,
		200,
		50,
		false,
		true,
		new Vector2(),
		TextCaseType.NORMAL,
		null
	);
	public static readonly StyleText HINT_TEXT = new StyleText(
		Fonts.DEFAULT,
		24,
		ColorUtil.WHITE,
		Alignment.CENTER,
		TMPro.FontStyles.Italic,
		200,
		50,
		false,
		true,
		new Vector2(),
		TextCaseType.NORMAL,
		null
	);

	/// <summary>
	/// The console styles use the monospace font with left alignment and a 1920 width, matching the
	/// CONSOLE field's 1920 x 50 size.
	/// </summary>
	public static readonly StyleText CONSOLE_HINT_TEXT = new StyleText(
		Fonts.MONO,
		24,
		ColorUtil.LIGHT_GREY,
		Alignment.LEFT,
		TMPro.FontStyles.Normal,
		1920,
		50,
		false,
		true,
		new Vector2(),
		TextCaseType.NORMAL,
		null
	);
	public static readonly StyleText CONSOLE_TEXT = new StyleText(
		Fonts.MONO,
		24,
		ColorUtil.WHITE,
		Alignment.LEFT,
		TMPro.FontStyles.Normal,
		1920,
		50,
		false,
		true,
		new Vector2(),
		TextCaseType.NORMAL,
		null
	);

	/// <summary>
	/// Only DEFAULT, TITLE and DESCRIPTION have entries, and DISABLED_TEXT and the input styles are
	/// not in this table.
	/// </summary>
	static readonly Dictionary<TextType, StyleText> DEFAULT_TEXT_STYLES = new Dictionary<TextType, StyleText>() {
		{ TextType.DEFAULT,     DEFAULT_TEXT },
		{ TextType.TITLE,       TITLE_TEXT },
		{ TextType.DESCRIPTION, DESCRIPTION_TEXT },
	};
	#endregion

	#region CONTAINERS
	public static readonly StyleContainer MAIN_CONTAINER = new StyleContainer(
		new LayoutVertical(VerticalAlign.CENTER, LayoutType.BETWEEN, 10),
		0,
		new Vector2(600, 0)
	);
	public static readonly StyleContainer CONTENT_CONTAINER = new StyleContainer(
		new LayoutVertical(VerticalAlign.CENTER, LayoutType.AROUND, 10),
		0
	);
	public static readonly StyleContainer BUTTONS_CONTAINER = new StyleContainer(
		new LayoutHorizontal(HorizontalAlign.CENTER, LayoutType.BETWEEN, 10),
		0
	);

	static readonly Dictionary<ContainerType, StyleContainer> DEFAULT_CONTAINER_STYLES = new Dictionary<ContainerType, StyleContainer>() {
		{ ContainerType.MAIN,    MAIN_CONTAINER },
		{ ContainerType.CONTENT, CONTENT_CONTAINER },
		{ ContainerType.BUTTONS, BUTTONS_CONTAINER },
	};
	#endregion

	#region TEXT FIELD
	/// <summary>
	/// Must stay below HINT_TEXT, INPUT_TEXT, DEFAULT_BG and the cursor field. If it is moved above
	/// any of them, it would read null because initializers run in textual order.
	/// </summary>
	public static StyleTextField DEFAULT_TEXT_FIELD = new StyleTextField(
		"hint",
		HINT_TEXT,
		INPUT_TEXT,
		ref DEFAULT_TEXT_FIELD_CURSOR,
		0.5f,
		ColorUtil.AlphaCopy(ColorUtil.BLACK, 0.3f),
		DEFAULT_BG,
		new Vector2(215, 50),
		5,
		-1,
		false,
		1.0039062f
	);
	public static StyleTextField CONSOLE = new StyleTextField(
		"",
		CONSOLE_HINT_TEXT,
		CONSOLE_TEXT,
		ref CONSOLE_CURSOR,
		0.5f,
		ColorUtil.AlphaCopy(ColorUtil.WHITE, 0.3f),
		null,
		new Vector2(1920, 50),
		5,
		-1,
		false,
		1.0039062f
	);
	#endregion
	
	#region BUTTONS
	/// <summary>
	/// DEFAULT_BTN and CLOSE_BTN share every state style and differ only in box size: 200 x 80
	/// versus 50 x 50.
	/// </summary>
	public static readonly StyleButton DEFAULT_BTN = new StyleButton(
		BUTTON_BG,
		DEFAULT_TEXT,
		PRESSED_BG,
		DEFAULT_TEXT,
		HOVER_BG,
		DEFAULT_TEXT,
		DISABLED_BG,
		DISABLED_TEXT,
		new AABBox(200, 80),
		0,
		1
	);
	public static readonly StyleButton CLOSE_BTN = new StyleButton(
		BUTTON_BG,
		DEFAULT_TEXT,
		PRESSED_BG,
		DEFAULT_TEXT,
		HOVER_BG,
		DEFAULT_TEXT,
		DISABLED_BG,
		DISABLED_TEXT,
		new AABBox(50, 50),
		0,
		1
	);

	/// <summary>
	/// ACCEPT, DEFAULT and REJECT all map to the same DEFAULT_BTN instance.
	/// </summary>
	static readonly Dictionary<ButtonType, StyleButton> DEFAULT_BTN_STYLES = new Dictionary<ButtonType, StyleButton>() {
		{ ButtonType.ACCEPT,  DEFAULT_BTN },
		{ ButtonType.DEFAULT, DEFAULT_BTN },
		{ ButtonType.REJECT,  DEFAULT_BTN },
		{ ButtonType.CLOSE,   CLOSE_BTN },
	};

	/// <summary>
	/// DEFAULT has no icon entry, so only ACCEPT, REJECT and CLOSE get a graphic, each drawn at
	/// size 20 in white.
	/// </summary>
	static readonly Dictionary<ButtonType, Graphic> DEFAULT_BTN_GFX = new Dictionary<ButtonType, Graphic>() {
		{ ButtonType.ACCEPT, VectorIconLibrary.CreateAcceptGraphic(20, ColorUtil.WHITE) },
		{ ButtonType.REJECT, VectorIconLibrary.CreateRejectGraphic(20, ColorUtil.WHITE) },
		{ ButtonType.CLOSE,  VectorIconLibrary.CreateCloseGraphic(20, ColorUtil.WHITE) },
	};
	#endregion

	#region TRANSITIONS
	public static readonly StyleTransition FADE = new StyleTransitionFade(EaseLibrary.SMOOTH_START_2, 0.5f);
	#endregion

	#region POSITIONS/RELATIONS
	/// <summary>
	/// The offsets are relative to the named corner. ACCEPT and REJECT share the bottom-right
	/// anchor and a y of 90, sitting 260 apart in x.
	/// </summary>
	static readonly Dictionary<IUiElementType, FxRelativePos> DEFAULT_ELEMENT_POSITIONS = new Dictionary<IUiElementType, FxRelativePos>() {
		{ ButtonType.ACCEPT, FxRelativePosOffset.CreateFxRelativePosOffset(new Vector2(-290, 90), Alignment.BOTTOM_RIGHT) },
		{ ButtonType.REJECT, FxRelativePosOffset.CreateFxRelativePosOffset(new Vector2(-30, 90), Alignment.BOTTOM_RIGHT) },
		{ ButtonType.CLOSE,  FxRelativePosOffset.CreateFxRelativePosOffset(new Vector2(-25, 25), Alignment.TOP_RIGHT) },
	};

	/// <summary>
	/// Keys of different enum types are boxed as IUiElementType. Boxed enums of different types
	/// never compare equal, so entries such as ButtonType.DEFAULT and TextType.DEFAULT stay
	/// distinct. The table forms MAIN &gt; CONTENT/BUTTONS. MAIN and CLOSE have no parent entry.
	/// </summary>
	static readonly Dictionary<IUiElementType, ContainerType> DEFAULT_PARENT_CONTAINERS = new Dictionary<IUiElementType, ContainerType>() {
		{ ContainerType.CONTENT, ContainerType.MAIN },
		{ ContainerType.BUTTONS, ContainerType.MAIN },

		{ TextType.TITLE,       ContainerType.CONTENT },
		{ TextType.DESCRIPTION, ContainerType.CONTENT },
		{ TextType.DEFAULT,     ContainerType.CONTENT },

		{ ButtonType.DEFAULT, ContainerType.BUTTONS },
		{ ButtonType.ACCEPT,  ContainerType.BUTTONS },
		{ ButtonType.REJECT,  ContainerType.BUTTONS },
	};
	#endregion

	#region FULL STYLES
	/// <summary>
	/// Assigned only in the static constructor, after all the tables it references exist.
	/// </summary>
	public static readonly StyleUi DEFAULT_STYLE;
	#endregion
}

}
