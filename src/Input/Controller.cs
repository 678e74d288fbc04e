/*
 * Builds and polls the input objects for one joystick, keyed by ControllerButton. The joystick
 * number and controller type decide the identifiers. The constructor calls setType, which fills
 * the btns_ table with button, axis-half and combined inputs. update() polls every slot. getState
 * and getAxis then read back what that poll stored, looking the slot up by the button's val_. The
 * combined slots wrap the d-pad and first-stick objects already in the table, so each setup method
 * must build those entries before the combined ones.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Input {

public class Controller {

    /// <summary>
    /// One slot per ControllerButton value, indexed by val_; the setup methods overwrite every slot
    /// they assign with a new input object.
    /// </summary>
    private List<ControllerInput> btns_ = ListUtil.CreateNulled<ControllerInput>(CustomEnum<ControllerButton>.SIZE.val_);
    /// <summary>
    /// Joystick number concatenated into every identifier string, e.g. joystick 2 gives "joystick 2
    /// button 0" and "AX2".
    /// </summary>
    private int joystick_;
    private ControllerType type_;

    public Controller(int joystick, ControllerType type) {
        joystick_ = joystick;
        setType(type);
    }

    /// <summary>
    /// Polls each slot in index order; getState and getAxis only reflect the most recent call, so
    /// this has to run once per frame before they are read.
    /// </summary>
    internal void update() {
        for (int i = 0; i < CustomEnum<ControllerButton>.SIZE.val_; ++i) {
            btns_[i].update();
        }
    }

    /// <summary>
    /// btn.val_ must lie in 0..SIZE-1, since it indexes btns_ directly.
    /// </summary>
    public InputState getState(ControllerButton btn) {
        return btns_[btn.val_].getState();
    }

    public float getAxis(ControllerButton btn) {
        return btns_[btn.val_].getAxis();
    }

    /// <summary>
    /// Rebuilding replaces every input object, so any press state tracked by the old objects is
    /// lost.
    /// </summary>
    internal void setType(ControllerType type) {
        // An unchanged type keeps the existing objects and their current states instead of
        // rebuilding them.
        if (type_ == type) { return; }
        type_ = type;
        if (type_ == ControllerType.XBOX) {
            setupAsXbox();
        } else if (type_ == ControllerType.PS3) {
            setupAsPS3();
        } else {
            setupAsXbox();
        }
    }

    private void setupAsXbox() {
        // The Xbox layout differs by platform: the Windows editor and player use buttons 0-7 and
        // read the d-pad as two axes, while every other platform reads the d-pad as buttons 5-8.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
            btns_[ControllerButton.A] = new ControllerInputButton("joystick " + joystick_ + " button 0");// A;
            btns_[ControllerButton.B] = new ControllerInputButton("joystick " + joystick_ + " button 1");// B;
            btns_[ControllerButton.X] = new ControllerInputButton("joystick " + joystick_ + " button 2");// X;
            btns_[ControllerButton.Y] = new ControllerInputButton("joystick " + joystick_ + " button 3");// Y;
            btns_[ControllerButton.START] = new ControllerInputButton("joystick " + joystick_ + " button 7");
            btns_[ControllerButton.SELECT] = new ControllerInputButton("joystick " + joystick_ + " button 6");
            // UP and DOWN share one axis name and differ only in which half they watch. With
            // positive true, the input presses when the reading rises to AXIS_PRESSED_THRESHOLD or
            // above. With false, it presses at the negated threshold or below.
            btns_[ControllerButton.UP] = new ControllerInputAxis("A7" + joystick_, /*positive*/true);
            btns_[ControllerButton.DOWN] = new ControllerInputAxis("A7" + joystick_, /*positive*/false);
            btns_[ControllerButton.LEFT] = new ControllerInputAxis("A6" + joystick_, /*positive*/false);
            btns_[ControllerButton.RIGHT] = new ControllerInputAxis("A6" + joystick_, /*positive*/true);
            // Each stick axis is split into two halves. Left and up watch the negative side, and
            // right and down watch the positive side.
            btns_[ControllerButton.H_AXIS_1_L] = new ControllerInputAxis("AX" + joystick_, /*positive*/false);
            btns_[ControllerButton.H_AXIS_1_R] = new ControllerInputAxis("AX" + joystick_, /*positive*/true);
            btns_[ControllerButton.V_AXIS_1_U] = new ControllerInputAxis("AY" + joystick_, /*positive*/false);
            btns_[ControllerButton.V_AXIS_1_D] = new ControllerInputAxis("AY" + joystick_, /*positive*/true);
            btns_[ControllerButton.H_AXIS_2_L] = new ControllerInputAxis("A4" + joystick_, /*positive*/false);
            btns_[ControllerButton.H_AXIS_2_R] = new ControllerInputAxis("A4" + joystick_, /*positive*/true);
            btns_[ControllerButton.V_AXIS_2_U] = new ControllerInputAxis("A5" + joystick_, /*positive*/false);
            btns_[ControllerButton.V_AXIS_2_D] = new ControllerInputAxis("A5" + joystick_, /*positive*/true);
        } else {
            // Off Windows, the four face buttons are numbered 16-19 and START and SELECT are 9 and
            // 10.
            btns_[ControllerButton.A] = new ControllerInputButton("joystick " + joystick_ + " button 16");// A;
            btns_[ControllerButton.B] = new ControllerInputButton("joystick " + joystick_ + " button 17");// B;
            btns_[ControllerButton.X] = new ControllerInputButton("joystick " + joystick_ + " button 18");// X;
            btns_[ControllerButton.Y] = new ControllerInputButton("joystick " + joystick_ + " button 19");// Y;
            btns_[ControllerButton.START] = new ControllerInputButton("joystick " + joystick_ + " button 9");
            btns_[ControllerButton.SELECT] = new ControllerInputButton("joystick " + joystick_ + " button 10");
            btns_[ControllerButton.UP] = new ControllerInputButton("joystick " + joystick_ + " button 5");
            btns_[ControllerButton.DOWN] = new ControllerInputButton("joystick " + joystick_ + " button 6");
            btns_[ControllerButton.LEFT] = new ControllerInputButton("joystick " + joystick_ + " button 7");
            btns_[ControllerButton.RIGHT] = new ControllerInputButton("joystick " + joystick_ + " button 8");
            btns_[ControllerButton.H_AXIS_1_L] = new ControllerInputAxis("AX" + joystick_, /*positive*/false);
            btns_[ControllerButton.H_AXIS_1_R] = new ControllerInputAxis("AX" + joystick_, /*positive*/true);
            btns_[ControllerButton.V_AXIS_1_U] = new ControllerInputAxis("AY" + joystick_, /*positive*/false);
            btns_[ControllerButton.V_AXIS_1_D] = new ControllerInputAxis("AY" + joystick_, /*positive*/true);
            // The second stick is read from A3/A4 here, versus A4/A5 in the Windows branch above.
            btns_[ControllerButton.H_AXIS_2_L] = new ControllerInputAxis("A3" + joystick_, /*positive*/false);
            btns_[ControllerButton.H_AXIS_2_R] = new ControllerInputAxis("A3" + joystick_, /*positive*/true);
            btns_[ControllerButton.V_AXIS_2_U] = new ControllerInputAxis("A4" + joystick_, /*positive*/false);
            btns_[ControllerButton.V_AXIS_2_D] = new ControllerInputAxis("A4" + joystick_, /*positive*/true);
        }

        // Each combined input gets the d-pad and first-stick objects stored just above. Built any
        // earlier, they would hold the objects from the previous layout.
        btns_[ControllerButton.COMBINED_UP]    = new ControllerInputCombined(new ControllerInput[] { btns_[ControllerButton.UP], btns_[ControllerButton.V_AXIS_1_U] });
        btns_[ControllerButton.COMBINED_DOWN]  = new ControllerInputCombined(new ControllerInput[] { btns_[ControllerButton.DOWN], btns_[ControllerButton.V_AXIS_1_D] });
        btns_[ControllerButton.COMBINED_LEFT]  = new ControllerInputCombined(new ControllerInput[] { btns_[ControllerButton.LEFT], btns_[ControllerButton.H_AXIS_1_L] });
        btns_[ControllerButton.COMBINED_RIGHT] = new ControllerInputCombined(new ControllerInput[] { btns_[ControllerButton.RIGHT], btns_[ControllerButton.H_AXIS_1_R] });
    }

    /// <summary>
    /// The PS3 layout has no platform check, so it uses the same identifiers everywhere; the
    /// trailing comments give the PS3 face-button name behind each slot.
    /// </summary>
    private void setupAsPS3() {
        btns_[ControllerButton.A] = new ControllerInputButton("joystick " + joystick_ + " button 14");// X;
        btns_[ControllerButton.B] = new ControllerInputButton("joystick " + joystick_ + " button 13");// O;
        btns_[ControllerButton.X] = new ControllerInputButton("joystick " + joystick_ + " button 15");// Square;
        btns_[ControllerButton.Y] = new ControllerInputButton("joystick " + joystick_ + " button 12");// Triangle;
        btns_[ControllerButton.START] = new ControllerInputButton("joystick " + joystick_ + " button 3");
        btns_[ControllerButton.SELECT] = new ControllerInputButton("joystick " + joystick_ + " button 0");
        btns_[ControllerButton.UP] = new ControllerInputButton("joystick " + joystick_ + " button 4");
        btns_[ControllerButton.DOWN] = new ControllerInputButton("joystick " + joystick_ + " button 6");
        btns_[ControllerButton.LEFT] = new ControllerInputButton("joystick " + joystick_ + " button 7");
        btns_[ControllerButton.RIGHT] = new ControllerInputButton("joystick " + joystick_ + " button 5");
        btns_[ControllerButton.H_AXIS_1_L] = new ControllerInputAxis("AX" + joystick_, /*positive*/false);
        btns_[ControllerButton.H_AXIS_1_R] = new ControllerInputAxis("AX" + joystick_, /*positive*/true);
        btns_[ControllerButton.V_AXIS_1_U] = new ControllerInputAxis("AY" + joystick_, /*positive*/false);
        btns_[ControllerButton.V_AXIS_1_D] = new ControllerInputAxis("AY" + joystick_, /*positive*/true);
        btns_[ControllerButton.H_AXIS_2_L] = new ControllerInputAxis("A3" + joystick_, /*positive*/false);
        btns_[ControllerButton.H_AXIS_2_R] = new ControllerInputAxis("A3" + joystick_, /*positive*/true);
        btns_[ControllerButton.V_AXIS_2_U] = new ControllerInputAxis("A4" + joystick_, /*positive*/false);
        btns_[ControllerButton.V_AXIS_2_D] = new ControllerInputAxis("A4" + joystick_, /*positive*/true);
        // Same combined wiring as the Xbox layout, pairing each d-pad direction with the matching
        // first-stick half.
        btns_[ControllerButton.COMBINED_UP]    = new ControllerInputCombined(new ControllerInput[] { btns_[ControllerButton.UP], btns_[ControllerButton.V_AXIS_1_U] });
        btns_[ControllerButton.COMBINED_DOWN]  = new ControllerInputCombined(new ControllerInput[] { btns_[ControllerButton.DOWN], btns_[ControllerButton.V_AXIS_1_D] });
        btns_[ControllerButton.COMBINED_LEFT]  = new ControllerInputCombined(new ControllerInput[] { btns_[ControllerButton.LEFT], btns_[ControllerButton.H_AXIS_1_L] });
        btns_[ControllerButton.COMBINED_RIGHT] = new ControllerInputCombined(new ControllerInput[] { btns_[ControllerButton.RIGHT], btns_[ControllerButton.H_AXIS_1_R] });
    }
}
}
