/*
 * Implements an editable text box drawn with TextMeshPro scene objects, keeping the raw text in
 * text_ and a caret or selection as two indices, cursorStart_ (anchor) and cursorEnd_ (moving
 * end). construct registers keyboard and input-action handlers with InputMgr, and free removes
 * them with the same arguments. Every edit follows the same sequence: change text_ and the
 * indices, call updateText to re-render with selection markup, then call updateVisibility to
 * scroll the text inside a clipped window so cursorEnd_ stays visible. update must run each frame
 * to blink and place the cursor and to pick up text from a mobile touch keyboard. Each handler
 * returns !hasFocus_.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;


namespace Ui
{
        //----------------------------------------------
        /// <summary>
        /// A visual and interactive text field.
        /// I.e: a rectangular textbox that users can type into.
        /// </summary>
        public class TextField
        {
            //--------------------------------------------------
            // Constants.

            // Delay between setting key and the key repeating.
            public static readonly float KEY_REPEAT_INITIAL_WAIT = 0.50f;

            // Key is pressed every X seconds after inital key and before key is up.
            public static readonly float KEY_REPEAT_TIME = 0.10f;

            // Text is used to find character width/height without spaces.
            private static readonly string TEXT_NO_SPACE = "ii";

            // Text is used to find character width/height with spaces.
            private static readonly string TEXT_WITH_SPACE = "i i";

            //--------------------------------------------------
            // Data members.

            private Math.AABBox visibleBounds_; // Bounds of the parts of the field that are currently visible.
            /// <summary>
            /// Full, unscrolled field bounds as last passed to setBounds; updateVisibility compares
            /// text width against it and uses it to find the anchored text position.
            /// </summary>
            private Math.AABBox bounds_;
            private StyleTextField style_;
            /// <summary>
            /// Passed to SceneMgr.toSceneSpace so mouse positions can be converted into this
            /// field's scene space in onFocus and onDrag.
            /// </summary>
            private Scene.SceneType sceneType_;
            /// <summary>
            /// The same groups must be passed when removing listeners in free, so the value is kept
            /// for the object's lifetime.
            /// </summary>
            private uint inputGroups_;
            private Gfx.TextSceneObject hintObj_;
            private Gfx.TextSceneObject textObj_;
            private Gfx.GraphicSceneObject bgObj_;
            private Gfx.GraphicSceneObject cursorObj_;
            /// <summary>
            /// Starts with an unlimited shape; setBounds replaces it with the dilated field bounds,
            /// and clicking inside it calls onFocus.
            /// </summary>
            private Input.InteractiveObject focusInterObj_;
            /// <summary>
            /// Unlimited shape placed in the last ZGroup at z float.MaxValue; it routes onLoseFocus
            /// and the four drag callbacks to this field.
            /// </summary>
            private Input.InteractiveObject loseFocusInterObj_;
            /// <summary>
            /// Selection anchor. It equals cursorEnd_ when there is just a caret, and it stays
            /// fixed while dragging or shift-moving.
            /// </summary>
            private int cursorStart_;        // Index in the string.
            /// <summary>
            /// Moving end of the selection and the position the cursor graphic and scrolling
            /// follow; it ranges from 0 to text_.Length.
            /// </summary>
            private int cursorEnd_;          // Index in the string.
            private System.Text.StringBuilder text_ = new StringBuilder("");
            /// <summary>
            /// Reused buffer for a copy of text_ with mark tags inserted, so the highlighted form
            /// never touches text_.
            /// </summary>
            private System.Text.StringBuilder highlightedText_ = new StringBuilder(""); // Used to add highlight styling to the text.
            /// <summary>
            /// Width of one space, measured once by createSpaceWidth; getEndingSpacePadding adds it
            /// because a trailing space gets no width in TMPro's character info.
            /// </summary>
            private float spaceWidth_;
            private bool hasFocus_;
            private bool dragging_;
            /// <summary>
            /// Updated on both press and release of shift; when true, arrow, home and end keys move
            /// only cursorEnd_, which extends the selection.
            /// </summary>
            private bool isShifting_;
            private bool isCtrlDown_;
            /// <summary>
            /// Grows by every update's delta and never resets; the blink phase is derived from it.
            /// </summary>
            private float elapsedTime_;
            private bool visible_ = true;
            /// <summary>
            /// Characters that onKeyPressed refuses to insert; construct makes it an empty list
            /// when none is given.
            /// </summary>
            private List<char> ignoredCharacters_;
            /// <summary>
            /// Non-null only while a mobile touch keyboard opened by onFocus is pending; update
            /// copies its text when it closes.
            /// </summary>
            private TouchScreenKeyboard touchScreen_;

            //--------------------------------------------------
            public TextField(Vector2 pos, StyleTextField style, Scene.SceneType sceneType, Scene.ZGroup zGroup, float z, uint inputGroups, List<char> ignoredCharacters = null)
            {
                // Builds the box from pos and half of the style's fieldDims_, then shares setup
                // with the other constructor.
                construct(new Math.AABBox(pos, style.fieldDims_ * 0.5f), style, sceneType, zGroup, z, inputGroups, ignoredCharacters);
            }

            //--------------------------------------------------
            public TextField(Math.AABBox bounds, StyleTextField style, Scene.SceneType sceneType, Scene.ZGroup zGroup, float z, uint inputGroups, List<char> ignoredCharacters = null)
            {
                construct(bounds, style, sceneType, zGroup, z, inputGroups, ignoredCharacters);
            }

            //--------------------------------------------------
            private void construct(Math.AABBox bounds, StyleTextField style, Scene.SceneType sceneType, Scene.ZGroup zGroup, float z, uint inputGroups, List<char> ignoredCharacters)
            {
                // The order below matters: textObj_ must exist with the "ii" text before
                // createSpaceWidth, and setBounds needs textObj_, hintObj_ and the interactive
                // objects.
                style_ = style;
                sceneType_ = sceneType;
                inputGroups_ = inputGroups;
                ignoredCharacters_ = ignoredCharacters;
                // A null list becomes an empty one so onKeyPressed can call Contains without a
                // null check.
                if (ignoredCharacters_ == null)
                {
                    ignoredCharacters_ = new List<char>();
                }

                // Keyboard input.
                Input.InputMgr.Instance_.addKeyboardListener(inputGroups, onKeyPressed);
                // Backspace and delete react only to PRESSED, and shift and ctrl listen to both
                // states so their flags can be cleared on release.
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.BACKSPACE, Input.InputState.PRESSED, inputGroups_, onBackspace);

                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.DELETE, Input.InputState.PRESSED, inputGroups_, onDelete);

                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.SHIFT, Input.InputState.PRESSED, inputGroups_, onShift);
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.SHIFT, Input.InputState.RELEASED, inputGroups_, onShift);

                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.ARROW_LEFT, Input.InputState.PRESSED, inputGroups_, onLeft);
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.ARROW_RIGHT, Input.InputState.PRESSED, inputGroups_, onRight);
                // Arrow up and down reuse the home and end handlers, so vertical arrows jump to
                // the start or end of the whole text rather than moving between lines.
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.ARROW_UP, Input.InputState.PRESSED, inputGroups_, onHome);
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.ARROW_DOWN, Input.InputState.PRESSED, inputGroups_, onEnd);
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.HOME, Input.InputState.PRESSED, inputGroups_, onHome);
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.END, Input.InputState.PRESSED, inputGroups_, onEnd);

                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.CTRL, Input.InputState.PRESSED, inputGroups_, onCtrl);
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.CTRL, Input.InputState.RELEASED, inputGroups_, onCtrl);
                // Copy, cut and paste fire when C, X or V is released, and each one also checks
                // isCtrlDown_, which onCtrl maintains.
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.C, Input.InputState.RELEASED, inputGroups_, onCopy);
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.X, Input.InputState.RELEASED, inputGroups_, onCut);
                Input.InputMgr.Instance_.addInputActionListener(Input.InputAction.V, Input.InputState.RELEASED, inputGroups_, onPaste);

                // Visible objects.
                Gfx.Text hintText = new Gfx.Text(style.hintTxt_, style.hintStyle_);
                // The text object starts with TEXT_NO_SPACE so createSpaceWidth has laid-out
                // characters to measure; createSpaceWidth leaves it empty afterwards.
                Gfx.Text inputText = new Gfx.Text(TEXT_NO_SPACE, style.textStyle_);
                hintObj_ = new Gfx.TextSceneObject(ref hintText, sceneType, zGroup, z);
                textObj_ = new Gfx.TextSceneObject(ref inputText, sceneType, zGroup, z);

                // Interactables.
                focusInterObj_ = new Input.InteractiveObject(Collision.CollisionPoly.UNLIMITED, sceneType, zGroup, z, inputGroups, false, onFocus, null, null, null, null, null, null);

                // To catch mouseups (anywhere on the screen).
                loseFocusInterObj_ = new Input.InteractiveObject(Collision.CollisionPoly.UNLIMITED, sceneType, Util.CustomEnum<Scene.ZGroup>.Typecast(Util.CustomEnum<Scene.ZGroup>.SIZE.val_ - 1), float.MaxValue, inputGroups, true,
                    onLoseFocus, null, null, onDrag, onDrag, onDrag, onDrag);

                // Has to run while textObj_ still holds the measuring text and before setBounds
                // and updateVisibility read character info.
                spaceWidth_ = createSpaceWidth();

                // The background is optional; bgObj_ stays null without bgStyle_, and setBounds,
                // setVisible and free each check for that.
                if (style.bgStyle_ != null)
                {
                    bgObj_ = style.bgStyle_.createBgObj(bounds, sceneType, zGroup, z);
                    Scene.SceneMgr.Instance_.addSceneObject(bgObj_);
                }

                Scene.SceneMgr.Instance_.addSceneObject(hintObj_);
                Scene.SceneMgr.Instance_.addSceneObject(textObj_);

                // updateBg is false because bgObj_ was just built from these same bounds.
                setBounds(bounds, false);

                // The cursor graphic is optional and starts at the left edge, vertically centred;
                // update moves it to the real caret position every frame.
                if (style.cursorGfx_ != null)
                {
                    cursorObj_ = new Gfx.GraphicSceneObject(style.cursorGfx_, new Vector2(bounds.l_, bounds.center_.y), sceneType, zGroup, z);
                    Scene.SceneMgr.Instance_.addSceneObject(cursorObj_);
                }

                Input.InputMgr.Instance_.addInteractiveObject(focusInterObj_);
                Input.InputMgr.Instance_.addInteractiveObject(loseFocusInterObj_);
            }

            //--------------------------------------------------
            /// <summary>
            /// Position of the cursor in front of the first character of the first line.
            /// </summary>
            private Vector2 createDefaultCursorPos()
            {
                // Point in text-local space at the left of the first character, vertically midway
                // between that line's descender and ascender; it reads characterInfo[0] without
                // checking characterCount.
                TMPro.TMP_TextInfo textInfo = textObj_.getTextInfo();
                TMPro.TMP_CharacterInfo charInfo = textInfo.characterInfo[0];
                TMPro.TMP_LineInfo lineInfo = textInfo.lineInfo[0];

                return new Vector2(charInfo.bottomLeft.x, (lineInfo.descender + lineInfo.ascender) * 0.5f);
            }

            //--------------------------------------------------
            private float createSpaceWidth()
            {
                // Measures the horizontal span of "ii" and of "i i" from the first character's
                // left edge to the last character's right edge; the difference is the width of one
                // space.
                TMPro.TMP_TextInfo textInfo = textObj_.getTextInfo();
                // Left minus right is negative for left-to-right text, so AbsCopy turns it into a
                // positive width.
                float characterWidth = textInfo.characterInfo[0].bottomLeft.x - textInfo.characterInfo[TEXT_NO_SPACE.Length - 1].bottomRight.x;
                characterWidth = Math.MathUtil.AbsCopy(characterWidth);

                textObj_.setText(TEXT_WITH_SPACE);
                textInfo = textObj_.getTextInfo();
                float characterWidthWithSpace = textInfo.characterInfo[0].bottomLeft.x - textInfo.characterInfo[TEXT_WITH_SPACE.Length - 1].bottomRight.x;
                characterWidthWithSpace = Math.MathUtil.AbsCopy(characterWidthWithSpace);

                // Leaves the field empty after measuring, which matches text_ starting out empty.
                textObj_.setText("");

                // Example: if "ii" spans 10 units and "i i" spans 14, spaceWidth_ becomes 4.
                return characterWidthWithSpace - characterWidth;
            }

            //--------------------------------------------------
            public string getText()
            {
                return text_.ToString();
            }

            //--------------------------------------------------
            public void setText(string text)
            {
                // Replaces all text, ignoring maxCharCount_ and ignoredCharacters_.
                text_.Clear();
                text_.Append(text);

                // Puts a caret at the end with no selection.
                cursorStart_ = text_.Length;
                cursorEnd_ = cursorStart_;

                // updateText comes first because updateVisibility reads the layout of the newly
                // rendered text.
                updateText();
                updateVisibility();
            }

            //--------------------------------------------------
            public void update(float elapsedTime)
            {
                // If the touch screen input has gone away, make that our text.
                if (touchScreen_ != null)
                {
                    // Once the keyboard is no longer active, its text replaces text_ and the caret
                    // moves to the end; clearing touchScreen_ makes this happen only once.
                    if (!touchScreen_.active)
                    {
                        text_.Clear();
                        text_.Append(touchScreen_.text);

                        cursorEnd_ = text_.Length;
                        cursorStart_ = cursorEnd_;

                        updateText();
                        touchScreen_ = null;
                    }
                }

                // Sums every update's delta so the blink phase keeps going even while the field
                // lacks focus.
                elapsedTime_ += elapsedTime;

                // Offset in text-local space; adding textObj_'s position gives the world position
                // for the cursor.
                Vector2 cursorEndPos = getCursorEndPos();

                // Update cursor.
                if (cursorObj_ != null)
                {
                    // Blink phase: the cursor is opaque when floor(elapsedTime_ / cursorBlinkSpd_)
                    // is even. Example: at speed 0.5, time 1.2 gives 2, so it is shown; time 1.6
                    // gives 3, so it is hidden.
                    if (hasFocus_)
                    {
                        // Blink.
                        if (Math.MathUtil.IsEven(Math.MathUtil.FloorToInt(elapsedTime_ / style_.cursorBlinkSpd_)))
                        {
                            cursorObj_.setAlpha(1.0f);
                        }
                        else
                        {
                            cursorObj_.setAlpha(0.0f);
                        }

                        // Cursor moves to end.
                        if (cursorStart_ == cursorEnd_)
                        {
                            // The cursor graphic is shown only for a plain caret; while a
                            // selection exists only the mark highlight marks the position.
                            cursorObj_.setActive(true);
                            cursorObj_.moveTo(textObj_.getPosition() + cursorEndPos);
                        }
                        // Only high text selection if dragging.
                        else
                        {
                            cursorObj_.setActive(false);
                        }
                    }
                    else
                    {
                        cursorObj_.setActive(false);
                    }
                }
            }

            /// <summary>
            /// If bounds changes, also invalidates all cached values.
            /// </summary>
            public void setBounds(Math.AABBox bounds, bool updateBg = true)
            {
                // Resets the text to its anchored, unscrolled position, so any earlier scroll
                // offset is discarded and updateVisibility at the end recomputes it.
                hintObj_.moveTo(style_.getAnchoredHintPosition(bounds));
                textObj_.moveTo(style_.getAnchoredTextPosition(bounds));

                hintObj_.setTextBounds(bounds.width_, bounds.height_);
                textObj_.setTextBounds(bounds.width_, bounds.height_);

                bounds_ = bounds;

                // visible bounds.
                visibleBounds_ = bounds;
                // visibleBounds_ is built in textObj_'s local space: centred on zero, anchored
                // like the text, then scaled by clipRectScale_. That makes it directly comparable
                // with the cursor and character positions from TMPro.
                visibleBounds_.center_ = Math.Vector2Util.ZERO;
                visibleBounds_ = style_.getAnchoredBounds(visibleBounds_);
                visibleBounds_.scale(style_.clipRectScale_);
                textObj_.setClipRect(visibleBounds_);

                // The background graphic is rebuilt for the new size only when asked and when a
                // background exists.
                if (updateBg && style_.bgStyle_ != null)
                {
                    Gfx.Graphic gfx = style_.bgStyle_.createBg(bounds);
                    bgObj_.setGraphic(ref gfx);
                }

                // The focus hit area is the bounds dilated by interactionDialate_; this happens
                // after bounds_ and visibleBounds_ were taken from the undilated box.
                bounds.dialate(style_.interactionDialate_);
                Collision.CollisionShape shape = new Collision.CollisionPoly(bounds);
                focusInterObj_.setShape(ref shape);

                // Needed because visibleBounds_ was just reset to the unscrolled window.
                updateVisibility();
            }

            //--------------------------------------------------
            private void updateVisibility()
            {
                // Scrolls horizontally by moving textObj_ by targetMovePos and visibleBounds_ by
                // the opposite amount. The clip window stays still on screen while staying
                // expressed in text-local coordinates. Only the first matching case below applies.
                Vector2 cursorEndPos = getCursorEndPos();
                Vector2 targetMovePos = Math.Vector2Util.ZERO;

                // Example: visible right edge at 100 and caret at 120 gives -20. The text shifts
                // left 20, and the window's right edge becomes 120 in local space, so the caret
                // sits on the edge.
                if (cursorEndPos.x > visibleBounds_.r_)
                {
                    targetMovePos.x = visibleBounds_.r_ - cursorEndPos.x;
                }
                else if (cursorEndPos.x < visibleBounds_.l_)
                {
                    // The caret is left of the window, so the text shifts right just enough to
                    // bring the caret to the left edge.
                    targetMovePos.x = visibleBounds_.l_ - cursorEndPos.x;
                }
                else if (textObj_.width_ < bounds_.width_)
                {
                    // Text narrower than the field snaps back to its anchored position, undoing
                    // any leftover scroll.
                    targetMovePos.x = style_.getAnchoredTextPosition(bounds_).x - textObj_.getPosition().x;
                }
                else if (style_.textStyle_.alignment_.isRight())
                {
                    // For right-aligned text that has overflowed, a gap between the window's left
                    // edge and the text start is closed by shifting the text left.
                    Vector2 textStartPos = getTextStartPos();
                    if (textStartPos.x > visibleBounds_.l_)
                    {
                        targetMovePos.x = visibleBounds_.l_ - textStartPos.x;
                    }
                }
                else
                {
                    // For other alignments, a gap left after deleting at the end is filled by
                    // shifting the text right until its end reaches the window's right edge.
                    Vector2 textEndPos = getTextEndPos();
                    if (textEndPos.x < visibleBounds_.r_)
                    {
                        targetMovePos.x = visibleBounds_.r_ - textEndPos.x;
                    }
                }

                textObj_.move(targetMovePos);
                visibleBounds_.move(-targetMovePos);
                textObj_.setClipRect(visibleBounds_);
            }

            //--------------------------------------------------
            private float getLeftmostCursorValue()
            {
                // Horizontal anchor position of the text's alignment applied to the current,
                // scrolled visible window.
                return style_.textStyle_.alignment_.horzAlign_.getAlignedPos(visibleBounds_).x;
            }

            //--------------------------------------------------
            private Vector2 getTextStartPos()
            {
                // Left edge of the first laid-out character and the vertical middle of its line,
                // in text-local space.
                TMPro.TMP_TextInfo textInfo = textObj_.getTextInfo();

                TMPro.TMP_CharacterInfo charInfo = textInfo.characterInfo[0];
                TMPro.TMP_LineInfo lineInfo = textInfo.lineInfo[charInfo.lineNumber];
                return new Vector2(charInfo.bottomLeft.x, (lineInfo.descender + lineInfo.ascender) * 0.5f);
            }

            //--------------------------------------------------
            private Vector2 getTextEndPos()
            {
                TMPro.TMP_TextInfo textInfo = textObj_.getTextInfo();

                // Takes the last laid-out character, so characterCount must be positive;
                // getEndingSpacePadding adds a trailing space's width that TMPro does not report.
                TMPro.TMP_CharacterInfo charInfo = textInfo.characterInfo[textInfo.characterCount - 1];
                TMPro.TMP_LineInfo lineInfo = textInfo.lineInfo[charInfo.lineNumber];
                return new Vector2(charInfo.bottomRight.x + getEndingSpacePadding(), (lineInfo.descender + lineInfo.ascender) * 0.5f);
            }

            //--------------------------------------------------
            private Vector2 getCursorEndPos()
            {
                // Caret position in text-local space. cursorEnd_ is used directly as an index into
                // TMPro's characterInfo, and the y value is always the middle of the chosen
                // character's line.
                TMPro.TMP_TextInfo textInfo = textObj_.getTextInfo();

                // No text.
                if (textInfo.characterCount == 0)
                {
                    // With nothing laid out, the caret sits at the text object's origin.
                    return Math.Vector2Util.ZERO;
                }

                // First character in text.
                if (cursorEnd_ == 0)
                {
                    TMPro.TMP_CharacterInfo charInfo = textInfo.characterInfo[cursorEnd_];
                    TMPro.TMP_LineInfo lineInfo = textInfo.lineInfo[charInfo.lineNumber];
                    return new Vector2(charInfo.bottomLeft.x, (lineInfo.descender + lineInfo.ascender) * 0.5f);
                }
                // Anywhere in middle of text.
                else if (cursorEnd_ < textInfo.characterCount)
                {
                    // A caret inside the text sits between character cursorEnd_ - 1 and character
                    // cursorEnd_.
                    TMPro.TMP_CharacterInfo charInfo = textInfo.characterInfo[cursorEnd_];
                    TMPro.TMP_CharacterInfo prevInfo = textInfo.characterInfo[cursorEnd_ - 1];
                    TMPro.TMP_LineInfo lineInfo = textInfo.lineInfo[charInfo.lineNumber];

                    if (prevInfo.lineNumber == charInfo.lineNumber)
                    {
                        // For whatever reason, on the same line, the previous char will be 
                        // the space.
                        if (prevInfo.character == ' ')
                        {
                            // After a space, the previous character's right edge is not used, and
                            // the caret goes at the next character's left edge.
                            return new Vector2(charInfo.bottomLeft.x, (lineInfo.descender + lineInfo.ascender) * 0.5f);
                        }
                        else
                        {
                            // Otherwise it sits midway between the two glyphs. Example: previous
                            // right edge at 40 and next left edge at 44 give x = 42.
                            return new Vector2((charInfo.bottomLeft.x + prevInfo.bottomRight.x) * 0.5f, (lineInfo.descender + lineInfo.ascender) * 0.5f);
                        }
                    }
                    // It's on a new line -> set as the line start.
                    else
                    {
                        // When the previous character is on another line, the caret goes at the
                        // start of the new line.
                        return new Vector2(charInfo.bottomLeft.x, (lineInfo.descender + lineInfo.ascender) * 0.5f);
                    }
                }
                // At the end.
                else
                {
                    // At or past the end, the caret follows the last character plus the
                    // trailing-space padding.
                    TMPro.TMP_CharacterInfo charInfo = textInfo.characterInfo[textInfo.characterCount - 1];
                    TMPro.TMP_LineInfo lineInfo = textInfo.lineInfo[charInfo.lineNumber];
                    return new Vector2(charInfo.bottomRight.x + getEndingSpacePadding(), (lineInfo.descender + lineInfo.ascender) * 0.5f);
                }
            }

            //--------------------------------------------------
            // For whatever reason, packing in TMPro doesn't account for spaces
            // at the end.
            private float getEndingSpacePadding()
            {
                // Indexes the last character of text_, so text_ must not be empty when this is
                // called.
                if (text_[text_.Length - 1] == ' ')
                {
                    return spaceWidth_;
                }
                return 0.0f;
            }

            //--------------------------------------------------
            private bool onKeyPressed(char character)
            {
                // Ignored characters are dropped without touching text or cursor.
                if (ignoredCharacters_.Contains(character))
                {
                    return !hasFocus_;
                }

                if (hasFocus_)
                {
                    // NOWHERE in text selected.
                    if (cursorEnd_ == cursorStart_)
                    {
                        // A maxCharCount_ of zero or less means no limit. At the limit, a
                        // character typed at a caret is refused and false is returned whatever the
                        // focus.
                        if (style_.maxCharCount_ <= 0 || text_.Length < style_.maxCharCount_)
                        {
                            text_.Insert(cursorStart_, "" + character);
                        }
                        // Reject character.
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // With a selection the character replaces it; the length check above is
                        // not applied on this path.
                        replaceSelectionWith("" + character);
                    }

                    // The caret goes right after the inserted character. Example: "abcdefg" with
                    // selection 2..5 and 'x' typed gives "abxfg" with the caret at 3.
                    cursorStart_ = Math.MathUtil.MinCopy(cursorStart_, cursorEnd_) + 1;
                    cursorEnd_ = cursorStart_;

                    updateText();
                    updateVisibility();
                }

                // Without focus nothing is edited, and the return value is true.
                return !hasFocus_;
            }

            //--------------------------------------------------
            private void replaceSelectionWith(string text)
            {
                // Replaces the span from the smaller index for |start - end| characters. With a
                // caret the span is empty, so the text is inserted instead. Callers must reset
                // both indices afterwards.
                Util.StringUtil.ReplaceTextRange(
                    text_,
                    new RangeInt(Math.MathUtil.MinCopy(cursorStart_, cursorEnd_),  Math.MathUtil.AbsCopy(cursorStart_ - cursorEnd_)),
                    text
                );
            }

            //--------------------------------------------------
            public void setVisible(bool visible)
            {
                // Acts only when the state changes. Hiding drops focus and takes both interactive
                // objects out of InputMgr; showing puts them back.
                if (visible_ != visible)
                {
                    visible_ = visible;
                    if (visible)
                    {
                        Input.InputMgr.Instance_.addInteractiveObject(focusInterObj_);
                        Input.InputMgr.Instance_.addInteractiveObject(loseFocusInterObj_);
                    }
                    else
                    {
                        // Focus is cleared before hiding so typing cannot edit an invisible field.
                        setFocus(false);
                        Input.InputMgr.Instance_.removeInteractiveObject(focusInterObj_);
                        Input.InputMgr.Instance_.removeInteractiveObject(loseFocusInterObj_);
                    }

                    hintObj_.setVisible(visible);
                    textObj_.setVisible(visible);
                    if (bgObj_ != null)
                    {
                        bgObj_.setVisible(visible);
                    }
                    if (cursorObj_ != null)
                    {
                        cursorObj_.setVisible(visible);
                    }
                }
            }

            //--------------------------------------------------
            private bool onBackspace(Input.InputAction action, Input.InputState state)
            {
                if (hasFocus_)
                {
                    // Erase a single character.
                    if (cursorStart_ == cursorEnd_)
                    {
                        // With a caret, the selection is first grown one character to the left,
                        // clamped at 0, so the shared delete path removes that character. At index
                        // 0 the span stays empty.
                        cursorEnd_ = Math.MathUtil.ClampPositiveCopy(cursorEnd_ - 1);
                    }
                    // Example: "abc" with the caret at 2 sets end to 1, removes "b" and leaves
                    // "ac" with the caret at 1.
                    replaceSelectionWith("");
                    cursorStart_ = Math.MathUtil.MinCopy(cursorStart_, cursorEnd_);
                    cursorEnd_ = cursorStart_;

                    updateText();
                    updateVisibility();
                }

                return !hasFocus_;
            }

            //--------------------------------------------------
            private bool onDelete(Input.InputAction action, Input.InputState state)
            {
                if (hasFocus_)
                {
                    // Erase a single character.
                    if (cursorStart_ == cursorEnd_)
                    {
                        // Grows a caret one character to the right, capped at text_.Length, so
                        // delete at the end removes nothing.
                        cursorEnd_ = Math.MathUtil.MinCopy(cursorEnd_ + 1, text_.Length);
                    }
                    replaceSelectionWith("");
                    cursorStart_ = Math.MathUtil.MinCopy(cursorStart_, cursorEnd_);
                    cursorEnd_ = cursorStart_;

                    updateText();
                    updateVisibility();
                }

                return !hasFocus_;
            }

            //--------------------------------------------------
            public void setFocus(bool focus)
            {
                hasFocus_ = focus;
                // The hint shows only when the field is unfocused and empty.
                hintObj_.setActive(!focus && text_.Length == 0);
            }

            //--------------------------------------------------
            private void onFocus()
            {
                setFocus(true);
                // dragging_ lets the following onDrag calls move cursorEnd_ from the anchor placed
                // here.
                dragging_ = true;

                Vector2 intPos;
                // When there is text and the mouse maps into this scene, the caret goes to the
                // character boundary nearest the click; otherwise the old indices stay.
                if (text_.Length > 0 && Scene.SceneMgr.Instance_.toSceneSpace(Input.InputMgr.Instance_.getMousePosition(), sceneType_, out intPos))
                {
                    cursorStart_ = getClosestChar(intPos);
                    cursorEnd_ = cursorStart_;
                }

                if (Application.isMobilePlatform && TouchScreenKeyboard.isSupported)
                {
                    // On mobile, a system keyboard is opened with the text object's current text;
                    // update later copies its result into text_ and clears touchScreen_.
                    touchScreen_ = TouchScreenKeyboard.Open(textObj_.getText(), TouchScreenKeyboardType.Default, false, false);
                }
            }

            //--------------------------------------------------
            private void onLoseFocus()
            {
                setFocus(false);
                dragging_ = false;

                // Collapses any selection onto its anchor, and updateText then renders the text
                // without mark tags.
                cursorEnd_ = cursorStart_;
                updateText();
            }

            //--------------------------------------------------
            /// <summary>
            /// Continuously update while pressed mouse. Used for selecting (so far).
            /// </summary>
            private void onDrag()
            {
                Vector2 intPos;
                if (hasFocus_ && dragging_ && text_.Length > 0 && Scene.SceneMgr.Instance_.toSceneSpace(Input.InputMgr.Instance_.getMousePosition(), sceneType_, out intPos))
                {
                    // Only cursorEnd_ moves, so the selection runs from the anchor set in onFocus
                    // to the boundary under the mouse.
                    cursorEnd_ = getClosestChar(intPos);
                    updateText();
                    updateVisibility();
                }
            }

            //--------------------------------------------------
            private int getClosestChar(Vector2 pos)
            {
                // Converts the point into text-local space, the same space as TMPro's character
                // corners.
                pos -= textObj_.getPosition();

                TMPro.TMP_TextInfo textInfo = textObj_.getTextInfo();

                // Reads character 0 before looking at characterCount; both callers first require
                // text_ to be non-empty.
                TMPro.TMP_CharacterInfo first = textInfo.characterInfo[0];
                int closestIndex = 0;
                // Finds the character whose centre, the midpoint of topLeft and bottomRight, is
                // nearest by squared distance; ties keep the earlier index.
                float closestDistSqrd = Math.Vector2Util.DistSqrd(Math.Vector3Util.ToXY(first.topLeft + first.bottomRight) * 0.5f, pos);
                for (int i = 1; i < textInfo.characterCount; ++i)
                {
                    TMPro.TMP_CharacterInfo charInfo = textInfo.characterInfo[i];
                    float distSqrd = Math.Vector2Util.DistSqrd(Math.Vector3Util.ToXY(charInfo.topLeft + charInfo.bottomRight) * 0.5f, pos);
                    if (distSqrd < closestDistSqrd)
                    {
                        closestIndex = i;
                        closestDistSqrd = distSqrd;
                    }
                }

                TMPro.TMP_CharacterInfo closest = textInfo.characterInfo[closestIndex];
                // Compares the point against the midpoints of that character's left and right
                // edges to choose the boundary before or after it.
                if (Math.Vector3Util.DistSqrd((closest.bottomLeft + closest.topLeft) * 0.5f, pos)
                < Math.Vector3Util.DistSqrd((closest.bottomRight + closest.topRight) * 0.5f, pos))
                {
                    return closestIndex;
                }
                // Example: clicking past the right half of the last character, index 4, returns 5,
                // the end of the text.
                return closestIndex + 1;
            }

            //--------------------------------------------------
            private bool onShift(Input.InputAction action, Input.InputState state)
            {
                // Registered for both PRESSED and RELEASED, so the flag follows the physical key.
                isShifting_ = state == Input.InputState.PRESSED;
                return !hasFocus_;
            }

            //--------------------------------------------------
            private bool onCtrl(Input.InputAction action, Input.InputState state)
            {
                // Same pattern as onShift. onCopy, onCut, onPaste and the word-jump moves read
                // this flag.
                isCtrlDown_ = state == Input.InputState.PRESSED;
                return !hasFocus_;
            }

            //--------------------------------------------------
            private bool onLeft(Input.InputAction action, Input.InputState state)
            {
                // With shift only cursorEnd_ moves, which grows or shrinks the selection. Ctrl
                // jumps by word and otherwise the step is one character, clamped at 0.
                if (isShifting_)
                {
                    if (isCtrlDown_)
                    {
                        moveToPrevWordStart();
                    }
                    else
                    {
                        cursorEnd_ = Math.MathUtil.ClampPositiveCopy(cursorEnd_ - 1);
                    }
                }
                else
                {
                    if (isCtrlDown_)
                    {
                        moveToPrevWordStart();
                    }
                    else
                    {
                        // Without shift, a caret steps left.
                        if (cursorStart_ == cursorEnd_)
                        {
                            cursorEnd_ = Math.MathUtil.ClampPositiveCopy(cursorEnd_ - 1);
                        }
                        else
                        {
                            // An existing selection collapses to its left edge instead of
                            // stepping.
                            cursorEnd_ = Math.MathUtil.MinCopy(cursorStart_, cursorEnd_);
                        }
                    }
                    // Collapses to a caret at the new end, which also applies after a ctrl word
                    // jump.
                    cursorStart_ = cursorEnd_;
                }

                updateText();
                updateVisibility();
                return !hasFocus_;
            }

            //--------------------------------------------------
            private void moveToPrevWordStart()
            {
                // First steps back one character, then keeps going while the character before the
                // caret is a letter. Example: "foo bar" with the caret at 7 ends at 4, and from 4
                // it ends at 0.
                if (cursorEnd_ > 0)
                {
                    cursorEnd_--;
                }
                // The cursorEnd_ > 0 check keeps the index in range for the lookup before it.
                while (cursorEnd_ > 0 && Util.StringUtil.IsLetter(text_[cursorEnd_ - 1]))
                {
                    cursorEnd_--;
                }
                updateVisibility();
            }

            //--------------------------------------------------
            private bool onRight(Input.InputAction action, Input.InputState state)
            {
                // Mirrors onLeft: shift extends the selection at cursorEnd_, and moves are capped
                // at text_.Length.
                if (isShifting_)
                {
                    if (isCtrlDown_)
                    {
                        moveToNextWordStart();
                    }
                    else
                    {
                        cursorEnd_ = Math.MathUtil.MinCopy(cursorEnd_ + 1, text_.Length);
                    }
                }
                else
                {
                    if (isCtrlDown_)
                    {
                        moveToNextWordStart();
                    }
                    else
                    {
                        if (cursorStart_ == cursorEnd_)
                        {
                            cursorEnd_ = Math.MathUtil.MinCopy(cursorEnd_ + 1, text_.Length);
                        }
                        else
                        {
                            // An existing selection collapses to its right edge.
                            cursorEnd_ = Math.MathUtil.MaxCopy(cursorStart_, cursorEnd_);
                        }
                    }
                    cursorStart_ = cursorEnd_;
                }

                updateText();
                updateVisibility();
                return !hasFocus_;
            }

            //--------------------------------------------------
            private void moveToNextWordStart()
            {
                // Steps forward one character, then forward while the character at the caret is a
                // letter. Example: "foo bar" from 0 stops at 3, before the space, and from 3 stops
                // at 7.
                if (cursorEnd_ < text_.Length)
                {
                    cursorEnd_++;
                }
                while (cursorEnd_ < text_.Length && Util.StringUtil.IsLetter(text_[cursorEnd_]))
                {
                    cursorEnd_++;
                }
                updateVisibility();
            }

            //--------------------------------------------------
            public bool onHome(Input.InputAction action, Input.InputState state)
            {
                // Shift selects from the anchor back to the start; otherwise both indices go to 0.
                // Also bound to arrow up.
                if (isShifting_)
                {
                    cursorEnd_ = 0;
                }
                else
                {
                    cursorStart_ = 0;
                    cursorEnd_ = 0;
                }

                updateText();
                updateVisibility();
                return !hasFocus_;
            }

            //--------------------------------------------------
            public bool onEnd(Input.InputAction action, Input.InputState state)
            {
                // Shift selects from the anchor to the end; otherwise a caret is placed at
                // text_.Length. Also bound to arrow down.
                if (isShifting_)
                {
                    cursorEnd_ = text_.Length;
                }
                else
                {
                    cursorStart_ = text_.Length;
                    cursorEnd_ = cursorStart_;
                }

                updateText();
                updateVisibility();
                return !hasFocus_;
            }

            //--------------------------------------------------
            public bool onCopy(Input.InputAction action, Input.InputState state)
            {
                // Needs focus, ctrl held and a non-empty selection; without a selection nothing
                // reaches the clipboard.
                if (hasFocus_ && isCtrlDown_ &&
                    cursorStart_ != cursorEnd_)
                {
                    // Copies the selected span, from the smaller index for |end - start|
                    // characters, whichever direction it was made in.
                    Util.ClipboardUtil.ToClipboard(text_.ToString(Math.MathUtil.MinCopy(cursorStart_, cursorEnd_), Math.MathUtil.AbsCopy(cursorEnd_ - cursorStart_)));
                }
                return !hasFocus_;
            }

            //--------------------------------------------------
            public bool onCut(Input.InputAction action, Input.InputState state)
            {
                if (hasFocus_ && isCtrlDown_ &&
                    cursorStart_ != cursorEnd_)
                {
                    Util.ClipboardUtil.ToClipboard(text_.ToString(Math.MathUtil.MinCopy(cursorStart_, cursorEnd_), Math.MathUtil.AbsCopy(cursorEnd_ - cursorStart_)));
                    // After copying, the selection is removed and a caret is left at its left
                    // edge.
                    replaceSelectionWith("");
                    cursorStart_ = Math.MathUtil.MinCopy(cursorStart_, cursorEnd_);
                    cursorEnd_ = cursorStart_;

                    updateText();
                    updateVisibility();
                }
                return !hasFocus_;
            }

            //--------------------------------------------------
            public bool onPaste(Input.InputAction action, Input.InputState state)
            {
                if (hasFocus_ && isCtrlDown_)
                {
                    string cb = Util.ClipboardUtil.FromClipboard();
                    // An empty or null clipboard leaves text and cursor unchanged.
                    if (cb != null && cb.Length > 0)
                    {
                        // Replaces the selection, or inserts at a caret. maxCharCount_ and
                        // ignoredCharacters_ are not applied to pasted text.
                        replaceSelectionWith(cb);
                        // The caret lands after the pasted text. Example: caret at 3 and "xy"
                        // pasted gives a caret at 5.
                        cursorStart_ = Math.MathUtil.MinCopy(cursorStart_, cursorEnd_) + cb.Length;
                        cursorEnd_ = cursorStart_;

                        updateText();
                        updateVisibility();
                    }
                }

                return !hasFocus_;
            }

            //--------------------------------------------------
            private void updateText()
            {
                // A caret renders text_ as is; a selection renders a copy wrapped in TMPro mark
                // tags for the highlight.
                if (cursorStart_ == cursorEnd_)
                {
                    textObj_.setText(text_.ToString());
                }
                else
                {
                    highlightedText_.Clear();
                    // The extra capacity covers the 23 characters of the two tags.
                    highlightedText_.EnsureCapacity(text_.Capacity + 30);
                    highlightedText_.Append(text_);

                    // The closing tag goes in at the larger index first, so the smaller index used
                    // for the opening tag still points at the same character.
                    highlightedText_.Insert(Math.MathUtil.MaxCopy(cursorStart_, cursorEnd_), "</mark>");
                    // The highlight colour is written as eight hex digits of RGBA. Example:
                    // "hello" with selection 1..3 renders as "h", the opening tag, "el",
                    // "</mark>", "lo".
                    highlightedText_.Insert(Math.MathUtil.MinCopy(cursorStart_, cursorEnd_), "<mark=#" + Util.ColorUtil.ToRGBA(style_.highlightColor_).ToString("X8") + ">");

                    textObj_.setText(highlightedText_.ToString());
                }
            }

            //--------------------------------------------------
            public void free()
            {
                // Frees the scene objects; the optional ones are nulled after freeing.
                hintObj_.free();
                textObj_.free();

                if (cursorObj_ != null)
                {
                    cursorObj_.free();
                    cursorObj_ = null;
                }

                if (bgObj_ != null)
                {
                    bgObj_.free();
                    bgObj_ = null;
                }

                // Both interactive objects are freed here; setVisible must not be called
                // afterwards, since it would hand them back to InputMgr.
                focusInterObj_.free();
                loseFocusInterObj_.free();

                // Removes every listener added in construct, using the same action, state, groups
                // and handler for each.
                Input.InputMgr.Instance_.removeKeyboardListener(inputGroups_, onKeyPressed);

                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.BACKSPACE, Input.InputState.PRESSED, inputGroups_, onBackspace);

                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.DELETE, Input.InputState.PRESSED, inputGroups_, onDelete);

                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.SHIFT, Input.InputState.PRESSED, inputGroups_, onShift);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.SHIFT, Input.InputState.RELEASED, inputGroups_, onShift);

                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.ARROW_LEFT, Input.InputState.PRESSED, inputGroups_, onLeft);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.ARROW_RIGHT, Input.InputState.PRESSED, inputGroups_, onRight);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.ARROW_UP, Input.InputState.PRESSED, inputGroups_, onHome);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.ARROW_DOWN, Input.InputState.PRESSED, inputGroups_, onEnd);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.HOME, Input.InputState.PRESSED, inputGroups_, onHome);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.END, Input.InputState.PRESSED, inputGroups_, onEnd);

                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.CTRL, Input.InputState.PRESSED, inputGroups_, onCtrl);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.CTRL, Input.InputState.RELEASED, inputGroups_, onCtrl);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.C, Input.InputState.RELEASED, inputGroups_, onCopy);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.X, Input.InputState.RELEASED, inputGroups_, onCut);
                Input.InputMgr.Instance_.removeInputActionListener(Input.InputAction.V, Input.InputState.RELEASED, inputGroups_, onPaste);
            }
        }
}
