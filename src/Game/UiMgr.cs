/*
 * Builds and runs the in-game HUD: a pair of mode buttons for inspect and sight, a column of clue
 * texts ("tales") built from constraint and tag pairs, three life icons, a marker graphic, and win
 * or lose overlays. The static fields are filled by the setters listed in GetLoadables, and the
 * constructor reads them, so that data must be loaded before any UiMgr is built. setTales lays out
 * the tales and queues a timeline that fades the HUD in step by step. update must run every frame
 * to drive each tale's eased scale, colour and shakers, the buttons and the map highlighting.
 * Button clicks change state_, and updateBtns then swaps which buttons show and highlights the
 * tales that match the mode.
 */
using System.Collections.Generic;
using UnityEngine;
using Collision;
using Input;
using Scene;
using Loading;
using Math;
using Ease;
using Util;
using Gfx;
using GameUtil;

namespace Game {
/// <summary>
/// Configuration lives in static fields shared by every instance. Per-game objects such as buttons,
/// tales and lives are instance fields, and free releases them.
/// </summary>
public class UiMgr : LoadableDataObject, Util.IFreeable {
    /// <summary>
    /// Each entry pairs a data key with a static setter, and some also give a default value. The
    /// setters ignore their target argument, so loaded values apply to every UiMgr. Reference-type
    /// statics with no default stay null until their setter runs.
    /// </summary>
    private static List<Loadable> GetLoadables() {
        List<Loadable> lds = new List<Loadable>();
        lds.Add(LoadableObject.CreateInstance<Ui.ButtonFactory>("InspectBtn", SetInspectBtn));
        lds.Add(LoadableObject.CreateInstance<Ui.ButtonFactory>("InspectActiveBtn", SetInspectActiveBtn));
        lds.Add(LoadableVector2.CreateInstance("InspectBtnPos", Vector2.zero, SetInspectBtnPos));
        lds.Add(LoadableObject.CreateInstance<Ui.ButtonFactory>("SightBtn", SetSightBtn));
        lds.Add(LoadableObject.CreateInstance<Ui.ButtonFactory>("SightActiveBtn", SetSightActiveBtn));
        lds.Add(LoadableVector2.CreateInstance("SightBtnPos", Vector2.zero, SetSightBtnPos));
        // This is the top of the first tale. Layout in setTales walks from here along NEG_UNIT_Y.
        lds.Add(LoadableVector2.CreateInstance("TalesTextPos", new Vector2(150f, 600f), SetTalesPos));
        lds.Add(LoadableFloat.CreateInstance("TalesSpacer", 0, SetTalesExtraSpacer));
        lds.Add(LoadableInt.CreateInstance("TalesFontSize", 20, SetTalesFontSize));
        lds.Add(LoadableColor.CreateInstance("TalesColor", ColorUtil.WHITE, SetTalesColor));
        // The key "TaleOutlineScale" feeds TaleHoverScale_. That field is the target scale for a
        // hovered tale and for tales highlighted by the active mode.
        lds.Add(LoadableFloat.CreateInstance("TaleOutlineScale", 1.15f, SetTaleHoverScale));
        lds.Add(LoadableVector2.CreateInstance("Life1Pos", new Vector2(150, 600), SetLife1Pos));
        lds.Add(LoadableVector2.CreateInstance("Life2Pos", new Vector2(250, 600), SetLife2Pos));
        lds.Add(LoadableVector2.CreateInstance("Life3Pos", new Vector2(350, 600), SetLife3Pos));
        lds.Add(LoadableObject.CreateInstance<Graphic>("LifeGraphic", SetLifeGfx));
        lds.Add(LoadableObject.CreateInstance<Graphic>("LifeGraphicUsed", SetLifeUsedGfx));
        lds.Add(LoadableObject.CreateInstance<Graphic>("WinGfx", SetWinGfx));
        lds.Add(LoadableObject.CreateInstance<Graphic>("LoseGfx", SetLoseGfx));
        lds.Add(LoadableObject.CreateInstance<Graphic>("WhereAmIGfx", SetWhereAmIGfx));
        // The key "XIndicator" feeds WinningPosIndicatorGfx_, which showLose draws at the winning
        // position.
        lds.Add(LoadableObject.CreateInstance<Graphic>("XIndicator", SetXIndicatorGfx));

        return lds;
    }

    /// <summary>
    /// Every setter below has the same form: the target argument is unused and the value is written
    /// to one static field.
    /// </summary>
    private static void SetInspectBtn(object target, Ui.ButtonFactory btn) {
        InspectBtn_ = btn;
    }
    private static void SetInspectActiveBtn(object target, Ui.ButtonFactory btn) {
        InspectActiveBtn_ = btn;
    }
    private static void SetInspectBtnPos(object target, Vector2 pos) {
        InspectBtnPos_ = pos;
    }
    private static void SetSightBtn(object target, Ui.ButtonFactory btn) {
        SightBtn_ = btn;
    }
    private static void SetSightActiveBtn(object target, Ui.ButtonFactory btn) {
        SightActiveBtn_ = btn;
    }
    private static void SetSightBtnPos(object target, Vector2 pos) {
        SightBtnPos_ = pos;
    }
    private static void SetTalesPos(object target, Vector2 pos) {
        TalesPos_ = pos;
    }
    private static void SetTalesExtraSpacer(object target, float spacer) {
        TalesSpacer_ = spacer;
    }
    private static void SetTalesFontSize(object target, int fontSize) {
        TalesFontSize_ = fontSize;
    }
    private static void SetTalesColor(object target, Color color) {
        TalesColor_ = color;
    }
    private static void SetTaleHoverScale(object target, float scale) {
        TaleHoverScale_ = scale;
    }

    private static void SetLife1Pos(object target, Vector2 pos) {
        Life1Pos_ = pos;
    }
    private static void SetLife2Pos(object target, Vector2 pos) {
        Life2Pos_ = pos;
    }
    private static void SetLife3Pos(object target, Vector2 pos) {
        Life3Pos_ = pos;
    }
    private static void SetLifeGfx(object target, Graphic graphic) {
        LifeGfx_ = graphic;
    }
    private static void SetLifeUsedGfx(object target, Graphic graphic) {
        // "LifeGraphicUsed" goes into LifeSpentGfx_. LifeShaker swaps this graphic onto a life
        // icon once its shake ends.
        LifeSpentGfx_ = graphic;
    }
    private static void SetWinGfx(object target, Graphic graphic) {
        WinGfx_ = graphic;
    }
    private static void SetLoseGfx(object target, Graphic graphic) {
        LoseGfx_ = graphic;
    }
    private static void SetWhereAmIGfx(object target, Graphic graphic) {
        WhereAmIGfx_ = graphic;
    }
    private static void SetXIndicatorGfx(object target, Graphic graphic) {
        WinningPosIndicatorGfx_ = graphic;
    }

    private static Ui.ButtonFactory InspectBtn_;
    private static Ui.ButtonFactory InspectActiveBtn_;
    private static Vector2 InspectBtnPos_;
    private static Ui.ButtonFactory SightBtn_;
    private static Ui.ButtonFactory SightActiveBtn_;
    private static Vector2 SightBtnPos_;

    private static Vector2 TalesPos_;
    private static float TalesSpacer_;
    private static int TalesFontSize_;
    private static Color TalesColor_;
    private static float TaleHoverScale_;

    private static Vector2 Life1Pos_;
    private static Vector2 Life2Pos_;
    private static Vector2 Life3Pos_;
    private static Graphic LifeGfx_;
    private static Graphic LifeSpentGfx_;

    private static Graphic WinGfx_;
    private static Graphic LoseGfx_;

    private static Graphic WhereAmIGfx_;

    private static Graphic WinningPosIndicatorGfx_;

    /// <summary>
    /// state_ starts at NONE, so the constructor's call to updateBtns shows both plain buttons.
    /// </summary>
    private UiMgr.ActionState state_ = UiMgr.ActionState.NONE;

    /// <summary>
    /// Each mode has a plain button and an active button at the same position. updateBtns keeps
    /// exactly one of each pair visible, so a click on the visible one toggles the mode.
    /// </summary>
    private Ui.Button inspectBtn_;
    private Ui.Button inspectActiveBtn_;
    private Ui.Button sightBtn_;
    private Ui.Button sightActiveBtn_;

    /// <summary>
    /// Both lists keep tales in build order so that free can release them. The dictionaries below
    /// hold the per-tale animation state that update advances.
    /// </summary>
    private List<TextSceneObject> talesTxts_ = new List<TextSceneObject>();
    private List<InteractiveObject> talesInterObjs_ = new List<InteractiveObject>();
    private Dictionary<TextSceneObject, LandmarkTag> taleTags_
            = new Dictionary<TextSceneObject, LandmarkTag>();
    private Dictionary<TextSceneObject, EasedValue<float>> talesScales_
            = new Dictionary<TextSceneObject, EasedValue<float>>();
    private Dictionary<TextSceneObject, PositionShaker> talesPosShakers_
            = new Dictionary<TextSceneObject, PositionShaker>();
    private Dictionary<TextSceneObject, RotationShaker> talesRotShakers_
            = new Dictionary<TextSceneObject, RotationShaker>();
    private Dictionary<TextSceneObject, EasedValue<Color>> talesColors_
            = new Dictionary<TextSceneObject, EasedValue<Color>>();
    /// <summary>
    /// Maps the exact constraint tuple given to setTales to its text. The hover callbacks and
    /// showMissingConstraint look tales up here. A repeated tuple in setTales makes Add throw
    /// ArgumentException.
    /// </summary>
    private Dictionary<System.Tuple<ConstraintData, LandmarkTag>, TextSceneObject> constraintsToTale_
            = new Dictionary<System.Tuple<ConstraintData, LandmarkTag>, TextSceneObject>();

    /// <summary>
    /// lives_ holds the icons still available. loseALife removes one with ListUtil.Shift and gives
    /// it to a LifeShaker. While it shakes, the icon is in neither list, and it is added to
    /// livesUsed_ only when the shake ends.
    /// </summary>
    private List<GraphicSceneObject> lives_ = new List<GraphicSceneObject>();
    private List<GraphicSceneObject> livesUsed_ = new List<GraphicSceneObject>();

    private Timeline taleIntroAnimation_;

    private GraphicSceneObject whereAmIGfxObj_;
    private GraphicSceneObject winningIndicatorGfxObj_;
    private GraphicSceneObject endGameGfxObj_;
    private InteractiveObject endGameClick_;
    
    /// <summary>
    /// FADE_IN_FX and SCALE_FX are given 0.375f, the same value as the waits between intro steps in
    /// setTales.
    /// </summary>
    public static readonly FxFade END_FADE_IN_FX = FxFade.CreateFxFade(0.0f, 1.0f, 0.65f, EaseLibrary.SMOOTH_START_STOP_2);
    public static readonly FxFade FADE_IN_FX = FxFade.CreateFxFade(0.0f, 1.0f, 0.375f, EaseLibrary.BOUNCE);
    public static readonly FxScaleUniform SCALE_FX = FxScaleUniform.CreateFxScaleUniform(0.75f, 1f, 0.375f, EaseLibrary.BOUNCE);
    public static readonly FxScaleUniform SCALE_DOWN_FX = FxScaleUniform.CreateFxScaleUniform(2f, 1f, 0.5f, EaseLibrary.BOUNCE);
    /// <summary>
    /// Resting colour of every tale. Each frame, update sets a tale's colour from its eased value,
    /// which starts and ends here, so this colour replaces TalesColor_ after the first update.
    /// </summary>
    private static readonly Color DefaultColor_ = ColorUtil.CreateColor(0xff4d3f4d);

    /// <summary>
    /// Needs all four button factories and LifeGfx_ already loaded. Buttons, lives and the marker
    /// start at alpha 0 and become visible only through the intro timeline that setTales queues.
    /// </summary>
    public UiMgr() {
        inspectBtn_ = InspectBtn_.createButton(Scene.SceneType.DEFAULT, ZGroup.DEFAULT, 0f, 
                                               InputGroup.DEFAULT, null, null, null, null, 
                                               onInspectClick);
        inspectBtn_.moveTo(InspectBtnPos_);
        inspectActiveBtn_ = InspectActiveBtn_.createButton(Scene.SceneType.DEFAULT, ZGroup.DEFAULT, 0f, 
                                                           InputGroup.DEFAULT, null, null, null, null, 
                                                           onInspectActiveClick);
        inspectActiveBtn_.moveTo(InspectBtnPos_);
        sightBtn_ = SightBtn_.createButton(Scene.SceneType.DEFAULT, ZGroup.DEFAULT, 0f, 
                                           InputGroup.DEFAULT, null, null, null, null, 
                                           onSightClick);
        sightBtn_.moveTo(SightBtnPos_);
        sightActiveBtn_ = SightActiveBtn_.createButton(Scene.SceneType.DEFAULT, ZGroup.DEFAULT, 0f, 
                                                       InputGroup.DEFAULT, null, null, null, null, 
                                                       onSightActiveClick);
        sightActiveBtn_.moveTo(SightBtnPos_);

        inspectBtn_.setAlpha(0f);
        inspectActiveBtn_.setAlpha(0f);
        sightBtn_.setAlpha(0f);
        sightActiveBtn_.setAlpha(0f);
        // Sets the visibility for NONE. The tale loop in updateBtns does nothing yet because no
        // tales exist at this point.
        updateBtns();

        GraphicSceneObject life1 = new GraphicSceneObject(LifeGfx_, Life1Pos_, Scene.SceneType.DEFAULT, ZGroup.DEFAULT);
        GraphicSceneObject life2 = new GraphicSceneObject(LifeGfx_, Life2Pos_, Scene.SceneType.DEFAULT, ZGroup.DEFAULT);
        GraphicSceneObject life3 = new GraphicSceneObject(LifeGfx_, Life3Pos_, Scene.SceneType.DEFAULT, ZGroup.DEFAULT);
        lives_.Add(life1);
        lives_.Add(life2);
        lives_.Add(life3);

        foreach(GraphicSceneObject life in lives_) {
            life.setAlpha(0f);
            SceneMgr.Instance_.addSceneObject(life);
        }

        // Created with no position. setTales later moves it just below the last tale.
        whereAmIGfxObj_ = new GraphicSceneObject(WhereAmIGfx_, Scene.SceneType.DEFAULT, ZGroup.DEFAULT);
        whereAmIGfxObj_.setAlpha(0f);
        SceneMgr.Instance_.addSceneObject(whereAmIGfxObj_);
    }

    /// <summary>
    /// Centres the win graphic in the overlay viewport and fades it in. A click area covering the
    /// whole overlay (CollisionPoly.UNLIMITED) then sends the player back to the menu on any click.
    /// </summary>
    public void showWin() {
        endGameGfxObj_ = new GraphicSceneObject(WinGfx_, ViewportType.OVERLAY.getDims().center_, Scene.SceneType.OVERLAY, ZGroup.OVERLAY);
        SceneMgr.Instance_.addSceneObject(endGameGfxObj_);
        endGameGfxObj_.setAlpha(0f);
        endGameGfxObj_.applyFx<Limbo.IFadeable>(END_FADE_IN_FX);

        endGameClick_ = new InteractiveObject(CollisionPoly.UNLIMITED, Scene.SceneType.OVERLAY, 
                                      ZGroup.OVERLAY, 0f, InputGroup.DEFAULT, false, 
                                      returnToMenu);
        InputMgr.Instance_.addInteractiveObject(endGameClick_);
    }

    /// <summary>
    /// Shows the indicator at once at winningPos. The lose overlay and its full-screen click area
    /// appear only after the 2.5 second wait, when the limbo manager reaches the callback in the
    /// timeline.
    /// </summary>
    public void showLose(Vector2 winningPos) {
        Timeline losingTimeline = new Timeline();
        winningIndicatorGfxObj_ = new GraphicSceneObject(WinningPosIndicatorGfx_, winningPos, Scene.SceneType.DEFAULT, ZGroup.OVERLAY);
        SceneMgr.Instance_.addSceneObject(winningIndicatorGfxObj_);
        winningIndicatorGfxObj_.applyFx<Limbo.IFadeable>(FADE_IN_FX);
        winningIndicatorGfxObj_.applyFx<IScalableUniform>(SCALE_DOWN_FX);
        losingTimeline.addWait(2.5f);
        losingTimeline.addCallback(() => {
            endGameGfxObj_ = new GraphicSceneObject(LoseGfx_, ViewportType.OVERLAY.getDims().center_, Scene.SceneType.OVERLAY, ZGroup.OVERLAY);
            SceneMgr.Instance_.addSceneObject(endGameGfxObj_);
            endGameGfxObj_.setAlpha(0f);
            endGameGfxObj_.applyFx<Limbo.IFadeable>(END_FADE_IN_FX);

            endGameClick_ = new InteractiveObject(CollisionPoly.UNLIMITED, Scene.SceneType.OVERLAY, 
                                          ZGroup.OVERLAY, 0f, InputGroup.DEFAULT, false, 
                                          returnToMenu);
            InputMgr.Instance_.addInteractiveObject(endGameClick_);
        });

        Core.GameMgr.Instance_.getLimboMgr().sendFinishable(losingTimeline);
    }

    private void returnToMenu() {
        Core.PlayState.Instance_.signalReturnToMenu();
    }

    //returns true while a life is left after this call
    public bool loseALife() {
        // With no lives left, nothing happens and the method returns false. Example: with 3 lives,
        // the first call leaves 2 and returns true, and the third call leaves 0 and returns false.
        if(lives_.Count > 0) {
            LifeShaker shaker = new LifeShaker(ListUtil.Shift<GraphicSceneObject>(lives_), livesUsed_);
            Core.GameMgr.Instance_.getLimboMgr().sendFinishable(shaker);
        }
        return lives_.Count > 0;
    }

    /// <summary>
    /// Must run every frame. Each tale has an entry in all four dictionaries, so every tale gets
    /// its scale, position, rotation and colour set again on each call.
    /// </summary>
    public void update(float elapsedTime) {
        foreach(KeyValuePair<TextSceneObject, EasedValue<float>> kvp in talesScales_) {
            kvp.Value.update(elapsedTime);
            kvp.Key.setScaleUniform(kvp.Value.getValue());
        }

        foreach(KeyValuePair<TextSceneObject, PositionShaker> kvp in talesPosShakers_) {
            kvp.Value.update(elapsedTime);
            // Tale positions come from their shakers each frame, so moving a tale directly would
            // be undone by the next update.
            kvp.Key.moveTo(kvp.Value.getPosition());
        }

        foreach(KeyValuePair<TextSceneObject, RotationShaker> kvp in talesRotShakers_) {
            kvp.Value.update(elapsedTime);
            kvp.Key.setOrientation(kvp.Value.getOrientation());
        }

        foreach(KeyValuePair<TextSceneObject, EasedValue<Color>> kvp in talesColors_) {
            kvp.Value.update(elapsedTime);
            Color newColor = (Color)kvp.Value;
            // Keeps the tale's current alpha, so the fade-in effect that drives alpha is not
            // overwritten by the alpha of the eased colour.
            newColor.a = kvp.Key.getAlpha();
            kvp.Key.setColor(newColor);
        }

        inspectBtn_.update(elapsedTime);
        inspectActiveBtn_.update(elapsedTime);
        sightBtn_.update(elapsedTime);
        sightActiveBtn_.update(elapsedTime);

        //highlight cells
        switch(state_) {
            // Only INSPECT and SIGHT highlight map cells under the mouse. NONE highlights nothing.
            case ActionState.INSPECT: {
                Core.GameMgr.Instance_.getGame().getMap().highlightNearCellsAtMousePos();
                break;
            } case ActionState.SIGHT: {
                Core.GameMgr.Instance_.getGame().getMap().highlightSightCellsAtMousePos();
                break;
            }
        }
    }

    /// <summary>
    /// Places each tale by its centre. Example: a 40-high tale starting at P is centred at P +
    /// 20·NEG_UNIT_Y, and with a spacer of 0 the next tale starts at P + 40·NEG_UNIT_Y.
    /// </summary>
    public void setTales(List<System.Tuple<ConstraintData, LandmarkTag>> constraints) {
        Vector2 nextPos = TalesPos_;

        // Intro order: a 0.5 wait, each tale 0.375 apart, the inspect buttons, the sight buttons,
        // each life, and then the marker. With 3 tales and 3 lives, the tales appear at 0.5, 0.875
        // and 1.25, the inspect buttons at 1.625, the sight buttons at 2.0, the lives at 2.375,
        // 2.75 and 3.125, and the marker at 3.5.
        taleIntroAnimation_ = new Timeline();
        taleIntroAnimation_.startSequence();
        taleIntroAnimation_.addWait(0.5f);

        int i = 0;
        foreach(System.Tuple<ConstraintData, LandmarkTag> con in constraints) {
            // The text is centred and wraps at a width of 460.
            Text taleTxt = new Text(con.Item1.createTale(con.Item2), Fonts.TALES, TalesFontSize_, TalesColor_, Alignment.CENTER, TMPro.FontStyles.Normal, 460f);

            nextPos += Vector2Util.NEG_UNIT_Y * taleTxt.height_ * 0.5f;
            TextSceneObject taleObj = new TextSceneObject(ref taleTxt, 
                                                                         nextPos, 
                                                                         Scene.SceneType.OVERLAY,
                                                                         ZGroup.DEFAULT);
            taleObj.setAlpha(0f);

            talesTxts_.Add(taleObj);

            // The hit area is the text bounds scaled by 1.25, so hover and click reach a little
            // beyond the text.
            CollisionShape taleShape = new CollisionPoly(taleObj.getBounds());
            taleShape.setScaleUniform(1.25f);
            // A click reveals everything with the tale's tag. Hover and hover-out change the
            // tale's scale through the bound constraint tuple.
            InteractiveObject taleInterObj = new InteractiveObject(taleShape, 
                                                                   Scene.SceneType.OVERLAY,
                                                                   ZGroup.DEFAULT, 0f, InputGroup.DEFAULT, false,
                                                                   FunctionUtil.Bind<LandmarkTag>(OnTaleClick, con.Item2),
                                                                   FunctionUtil.Bind<System.Tuple<ConstraintData, LandmarkTag>>(OnTaleHover, con),
                                                                   FunctionUtil.Bind<System.Tuple<ConstraintData, LandmarkTag>>(OnTaleHoverOut, con),
                                                                   null, null, null, null);
            talesInterObjs_.Add(taleInterObj);

            // taleObj and taleInterObj are declared inside the loop, so each callback captures its
            // own tale. Input is registered only here, which means a tale cannot be hovered or
            // clicked before it fades in.
            taleIntroAnimation_.addCallback(() => {
                taleObj.applyFx<Limbo.IFadeable>(FADE_IN_FX);
                taleObj.applyFx<IScalableUniform>(SCALE_FX);
                InputMgr.Instance_.addInteractiveObject(taleInterObj);
            });
            taleIntroAnimation_.addWait(0.375f);

            constraintsToTale_.Add(con, taleObj);

            nextPos += Vector2Util.NEG_UNIT_Y * (taleObj.height_ * 0.5f + TalesSpacer_);
            SceneMgr.Instance_.addSceneObject(taleObj);
            talesScales_.Add(taleObj, new EasedValue<float>(0.75f, 1, 0.5f, EaseLibrary.SMOOTH_START_STOP_2));
            // The shaker's rest position is the layout position just set. update moves the tale to
            // the shaker's position every frame.
            talesPosShakers_.Add(taleObj, new PositionShaker(taleObj.getPosition(), 0.1f, 6));
            talesRotShakers_.Add(taleObj, new RotationShaker(0, 0.1f, 6));
            // From and to are the same colour, so the tale stays at DefaultColor_ until updateBtns
            // resets the target.
            talesColors_.Add(taleObj, new EasedValue<Color>(DefaultColor_, DefaultColor_, 0.5f, EaseLibrary.SMOOTH_START_STOP_2));

            i++;
        }
        // The marker's centre sits half its height below the bottom of the last tale, with no
        // spacer added.
        nextPos += Vector2Util.NEG_UNIT_Y * whereAmIGfxObj_.height_ * 0.5f;
        whereAmIGfxObj_.moveTo(nextPos);

        taleIntroAnimation_.addCallback(() => {
            inspectBtn_.applyFx<Limbo.IFadeable>(FADE_IN_FX);
            inspectBtn_.applyFx<IScalableUniform>(SCALE_FX);
            inspectActiveBtn_.applyFx<Limbo.IFadeable>(FADE_IN_FX);
            inspectActiveBtn_.applyFx<IScalableUniform>(SCALE_FX);
        });

        taleIntroAnimation_.addWait(0.375f);
        taleIntroAnimation_.addCallback(() => {
            sightBtn_.applyFx<Limbo.IFadeable>(FADE_IN_FX);
            sightBtn_.applyFx<IScalableUniform>(SCALE_FX);
            sightActiveBtn_.applyFx<Limbo.IFadeable>(FADE_IN_FX);
            sightActiveBtn_.applyFx<IScalableUniform>(SCALE_FX);
        });

        // Each life gets its own wait and callback, so the lives appear one after another.
        foreach(GraphicSceneObject life in lives_) {
            taleIntroAnimation_.addWait(0.375f);
            taleIntroAnimation_.addCallback(() => {
                life.applyFx<Limbo.IFadeable>(FADE_IN_FX);
                life.applyFx<IScalableUniform>(SCALE_FX);
            });
        }

        taleIntroAnimation_.addWait(0.375f);
        taleIntroAnimation_.addCallback(() => {
            whereAmIGfxObj_.applyFx<Limbo.IFadeable>(FADE_IN_FX);
            whereAmIGfxObj_.applyFx<IScalableUniform>(SCALE_FX);
        });

        taleIntroAnimation_.stopSequence();

        // The timeline runs once the limbo manager receives it. Up to then every HUD element stays
        // at alpha 0.
        Core.GameMgr.Instance_.getLimboMgr().sendFinishable(taleIntroAnimation_);
    }

    private void OnTaleClick(LandmarkTag tag) {
        Core.GameMgr.Instance_.getGame().revealAllOfTag(tag);
    }

    /// <summary>
    /// Restarts the easing only when the target differs, so repeated hover events do not restart
    /// the grow.
    /// </summary>
    private void OnTaleHover(System.Tuple<ConstraintData, LandmarkTag> constraint) {
        TextSceneObject tale = constraintsToTale_[constraint];
        EasedValue<float> scaler = talesScales_[tale];

        if(scaler.getEnd() != TaleHoverScale_) {
            scaler.resetProportional(TaleHoverScale_, 0.5f);
        }
    }

    /// <summary>
    /// Always eases back to scale 1. A tale highlighted for the active mode loses its larger scale
    /// until updateBtns runs again.
    /// </summary>
    private void OnTaleHoverOut(System.Tuple<ConstraintData, LandmarkTag> constraint) {
        TextSceneObject tale = constraintsToTale_[constraint];
        EasedValue<float> scaler = talesScales_[tale];

        if(scaler.getEnd() != 1) {
            scaler.resetProportional(1, 0.5f);
        }
    }

    /// <summary>
    /// The dictionary indexers throw KeyNotFoundException if this tuple was not passed to setTales.
    /// </summary>
    public void showMissingConstraint(System.Tuple<ConstraintData, LandmarkTag> constraint) {
        TextSceneObject tale = constraintsToTale_[constraint];
        talesPosShakers_[tale].shake(10);
        talesRotShakers_[tale].shake(5);
    }

    /// <summary>
    /// The plain buttons enter a mode and the active buttons return to NONE. The other mode's plain
    /// button stays visible, so a click on it switches modes directly.
    /// </summary>
    private void onInspectClick() {
        state_ = ActionState.INSPECT;
        updateBtns();
    }

    private void onInspectActiveClick() {
        state_ = ActionState.NONE;
        updateBtns();
    }

    private void onSightClick() {
        state_ = ActionState.SIGHT;
        updateBtns();
    }

    private void onSightActiveClick() {
        state_ = ActionState.NONE;
        updateBtns();
    }

    /// <summary>
    /// Shows the plain button of every mode except the active one, which shows its active button
    /// instead.
    /// </summary>
    private void updateBtns() {
        switch(state_) {
            case ActionState.NONE: {
                inspectBtn_.setVisible(true);
                inspectActiveBtn_.setVisible(false);
                sightBtn_.setVisible(true);
                sightActiveBtn_.setVisible(false);
                break;
            } case ActionState.INSPECT: {
                inspectBtn_.setVisible(false);
                inspectActiveBtn_.setVisible(true);
                sightBtn_.setVisible(true);
                sightActiveBtn_.setVisible(false);
                break;
            } case ActionState.SIGHT: {
                inspectBtn_.setVisible(true);
                inspectActiveBtn_.setVisible(false);
                sightBtn_.setVisible(false);
                sightActiveBtn_.setVisible(true);
                break;
            }
        }

        //highlight constraints to be followed
        foreach(KeyValuePair<System.Tuple<ConstraintData, LandmarkTag>, TextSceneObject> kvp 
                in constraintsToTale_) {
            // In INSPECT, "near" constraints are highlighted, and in SIGHT, sight constraints are
            // highlighted. All other tales, and every tale in NONE, ease back to DefaultColor_ and
            // scale 1.
            if((kvp.Key.Item1.isNear() && state_ == ActionState.INSPECT) ||
               (kvp.Key.Item1.isSight() && state_ == ActionState.SIGHT)) {
                talesColors_[kvp.Value].resetProportional(ColorUtil.WHITE, 0.5f);
                talesScales_[kvp.Value].resetProportional(TaleHoverScale_, 0.5f);
            }
            else {
                talesColors_[kvp.Value].resetProportional(DefaultColor_, 0.5f);
                talesScales_[kvp.Value].resetProportional(1f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Frees the buttons, the remaining and used lives, the tale texts and their input objects, and
    /// any end-game objects. A life still shaking is in neither list, so LifeShaker.free releases
    /// it.
    /// </summary>
    public void free() {
        inspectBtn_.free();
        inspectActiveBtn_.free();
        sightBtn_.free();
        sightActiveBtn_.free();
        ListUtil.ClearAndFree<GraphicSceneObject>(lives_);
        ListUtil.ClearAndFree<TextSceneObject>(talesTxts_);
        ListUtil.ClearAndFree<InteractiveObject>(talesInterObjs_);
        ListUtil.ClearAndFree<GraphicSceneObject>(livesUsed_);
        ListUtil.ClearAndFree<GraphicSceneObject>(livesUsed_);
        if(endGameGfxObj_ != null) {
            endGameGfxObj_.free();
            endGameGfxObj_ = null;
        }
        if(endGameClick_ != null) {
            endGameClick_.free();
            endGameClick_ = null;
        }
        if(whereAmIGfxObj_ != null) {
            whereAmIGfxObj_.free();
        }
        if(winningIndicatorGfxObj_ != null) {
            winningIndicatorGfxObj_.free();
        }
    }

    /// <summary>
    /// NONE is the starting state. INSPECT and SIGHT each select one kind of map highlighting.
    /// </summary>
    private enum ActionState {
        INSPECT,
        SIGHT,
        NONE
    }

    /// <summary>
    /// Run by the limbo manager. It shakes one life icon, and when the shaker finishes it swaps in
    /// the spent graphic, adds the icon to the shared used list and drops its own reference.
    /// </summary>
    private class LifeShaker : IFinishable, IUpdated, IFreeable {
        public LifeShaker(GraphicSceneObject life, List<GraphicSceneObject> finishedReceptical) {
            life_ = life;
            shaker_ = new PositionShaker(life_.getPosition(), 0.1f, 6);
            shaker_.shake(10);

            finishedReceptical_ = finishedReceptical;
        }

        public void update(float elapsedTime) {
            shaker_.update(elapsedTime);
            // life_ is null after the handoff, so the move is skipped from then on.
            if(life_ != null) {
                life_.moveTo(shaker_.getPosition());
            }

            if(shaker_.isFinished()) {
                life_.setGraphic(UiMgr.LifeSpentGfx_);
                finishedReceptical_.Add(life_);
                life_ = null;
            }
        }

        public bool isFinished() {
            return shaker_.isFinished();
        }
        /// <summary>
        /// Only ends the shaker. The graphic swap and the handoff to the used list happen in
        /// update.
        /// </summary>
        public void finish() {
            shaker_.finish();
        }

        /// <summary>
        /// Frees the icon only if it has not been handed off. An icon already in the used list is
        /// freed by UiMgr.free.
        /// </summary>
        public void free() {
            shaker_.free();
            if(life_ != null) {
                life_.free();
            }
        }

        private PositionShaker shaker_;
        private GraphicSceneObject life_;
        /// <summary>
        /// This is the owning UiMgr's livesUsed_ list, shared by reference.
        /// </summary>
        private List<GraphicSceneObject> finishedReceptical_;
    }
}
}
