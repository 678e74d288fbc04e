/*
 * Runs a text console in the top part of a viewport. Typed text goes into a TextField, and Enter
 * splits the line into a command name and an argument string, turns a shortcut into its full name
 * and calls the registered function. Every input and result goes onto a history with the newest
 * line first, drawn as one bottom-aligned text block. Tab cycles through command names that share
 * the typed prefix, the arrow keys recall earlier commands, and the mouse wheel scrolls the
 * history. The constructor must build every scene object before setBounds runs, since layout reads
 * the indent text's line height and moves all of them.
 */
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using Util;
using Scene;
using Input;
using Ui;
using Gfx;
using Math;
using Char = System.Char;

namespace GameUtil 
{
    public class Console
    {
        /// <summary>
        /// Drawn left of the input field as a prompt; its measured width shifts the field right,
        /// and its line height sets the height of each history row.
        /// </summary>
        private static readonly string CONSOLE_INDENT_CHAR = "~";
        /// <summary>
        /// Handed to the TextField as characters to ignore, while the Tab action itself is bound to
        /// autoComplete in the constructor.
        /// </summary>
        private static readonly List<Char> IGNORED_CHARS = new List<Char>
        {
            '\t'
        };

        private bool visible_ = true;

        // Style
        private StyleTextField style_;
        private StyleBg bgStyle_;

        // History
        private readonly List<string> history_ = new List<string>();
        /// <summary>
        /// Runs parallel to history_ with one flag per line, true only for lines entered with
        /// Enter; onUp and onDown use it to skip output lines, so both lists are always pushed,
        /// popped and cleared together.
        /// </summary>
        private readonly List<bool> wasCommand_ = new List<bool>();
        private readonly StringBuilder historyBuilder_ = new StringBuilder();
        /// <summary>
        /// Measured once from the indent text; setBounds divides the history area by it to get the
        /// number of visible rows.
        /// </summary>
        private float lineHeight_;
        /// <summary>
        /// Set in setBounds to the number of whole lines that fit the history area; updateHistory
        /// prints up to one more than this.
        /// </summary>
        private int maxNumberOfHistory_;
        private int historyCapacity_;
        /// <summary>
        /// Added to the top of the history area in setBounds, so a positive value lets the history
        /// reach up into the input row by that many units.
        /// </summary>
        private float historyOffset_;
        /// <summary>
        /// Scroll position: the history_ index drawn on the bottom row; 0 shows the newest line,
        /// and the mouse wheel moves it.
        /// </summary>
        private int historyIndex_;

        // Commands
        private string lastNonAutocompletedInput = "";
        /// <summary>
        /// lastAutocompletedInput is the text autocompletion last wrote; if the field no longer
        /// equals it, the user has typed since and the cycle starts over from the new prefix.
        /// </summary>
        private string lastAutocompletedInput = "";
        /// <summary>
        /// Position, among the commands matching the prefix, of the one shown last; -1 means none
        /// has been shown yet.
        /// </summary>
        private int lastMatchIndex = -1;

        /// <summary>
        /// Full command names mapped to wrapped callbacks that take the raw argument string and
        /// return text to print, empty for none.
        /// </summary>
        private readonly Dictionary<string, Func<string, string>> commands_ = new Dictionary<string, Func<string, string>>();
        /// <summary>
        /// Shortcut mapped to full command name; several shortcuts may name the same command, and
        /// help shows whichever getShortcut finds first.
        /// </summary>
        private readonly Dictionary<string, string> shortcuts_ = new Dictionary<string, string>();
        private readonly Dictionary<string, string> descriptions_ = new Dictionary<string, string>();

        // Retry Commands
        private int retryIndex_ = -1;

        // Children/Dependencies
        private TextField inputField_;
        private GraphicSceneObject bg_;
        private TextSceneObject consoleIndentObj_;
        private TextSceneObject historyTextObj_;
        private uint inputGroups_;

        /// <summary>
        /// The three built-in commands registered below take the names help, clear and showProfile
        /// and the shortcuts h and c; Dictionary.Add throws on a duplicate key, so later
        /// registrations must not reuse them.
        /// </summary>
        public Console(ViewportType viewportType,
        StyleTextField style,
        StyleBg bgStyle,
        Scene.ZGroup zGroup, float z,
        uint inputGroups,
        float historyOffset = 10f,
        int historyCapacity = 100)
        {
            style_ = style;
            bgStyle_ = bgStyle;
            this.historyCapacity_ = historyCapacity;
            this.historyOffset_ = historyOffset;
            this.inputGroups_ = inputGroups;

            // Resize listener
            viewportType.addResizeListener(onResize);

            // Console Indent Text Object
            Text t = new Text(CONSOLE_INDENT_CHAR, style.textStyle_);
            // The width is capped at the text's own measured width and the height left unlimited,
            // so the prompt object is sized to its single character.
            t.setTextBounds(t.width_, float.MaxValue);
            consoleIndentObj_ = new TextSceneObject(ref t, Vector2Util.ZERO, viewportType.getSceneType(), zGroup, z);
            // Must be read here, before setBounds is called, because setBounds divides the history
            // height by it.
            lineHeight_ = TextMeshProUtil.getLineHeight(consoleIndentObj_.getTextInfo());

            // Background Scene Object
            Graphic g = Graphic.DUMMY;
            // Starts with a placeholder graphic; setBounds replaces it with the styled background
            // sized to the console area.
            bg_ = new GraphicSceneObject(ref g, viewportType.getSceneType(), zGroup, z);
            Scene.SceneMgr.Instance_.addSceneObject(bg_);

            // Text Field
            inputField_ = new TextField(
                Vector2Util.ZERO,
                style,
                viewportType.getSceneType(),
                zGroup,
                z,
                inputGroups,
                IGNORED_CHARS);

            // History Text Object
            t = new Text("", style.textStyle_.font_, style.textStyle_.fontSize_, style.textStyle_.color_.DarkenedCopy(0.2f),
                Alignment.BOTTOM_LEFT, style.textStyle_.fontStyle_, 100f, 100f, worldspace: true, false);
            // History text is a slightly darkened copy of the input color and aligned bottom-left,
            // so the line updateHistory appends last sits on the bottom row, nearest the input.
            historyTextObj_ = new TextSceneObject(ref t, viewportType.getSceneType(), zGroup, z);

            // Add to SceneMgr
            Scene.SceneMgr.Instance_.addSceneObject(consoleIndentObj_);
            Scene.SceneMgr.Instance_.addSceneObject(historyTextObj_);

            // Set bounds to the dims of the viewport
            setBounds(viewportType.getDims());

            // InputMgr Listeners
            InputMgr.Instance_.addInputActionListener(InputAction.TAB, InputState.PRESSED, inputGroups, autoComplete);
            // All handlers are registered for the same inputGroups as the text field: Enter
            // submits, the arrows recall commands and the wheel scrolls.
            InputMgr.Instance_.addInputActionListener(InputAction.ENTER, InputState.PRESSED, inputGroups, executeCommand);
            InputMgr.Instance_.addInputActionListener(InputAction.ARROW_UP, InputState.PRESSED, inputGroups, onUp);
            InputMgr.Instance_.addInputActionListener(InputAction.ARROW_DOWN, InputState.PRESSED, inputGroups, onDown);
            InputMgr.Instance_.addMouseWheelListener(inputGroups, onMouseWheel);

            register("help", help, "h", "Help");
            register("clear", clear, "c", "Clears the console");
            register("showProfile", showProfile, "", "Displayes current TimeProfiler times");

            // Runs last because trace redraws the history text at once, which needs
            // historyTextObj_ and its bounds in place.
            trace("Type h or help for a list of commands.");
        }

        public void setVisible(bool visible)
        {
            // Acts only on a change, so repeated calls with the same value touch no scene objects.
            if (visible_ != visible)
            {
                visible_ = visible;
                inputField_.setVisible(visible);
                bg_.setVisible(visible);
                historyTextObj_.setVisible(visible);
                consoleIndentObj_.setVisible(visible);
            }
        }

        public bool isVisible()
        {
            return visible_;
        }

        public void update(float elapsedTime)
        {
            if (visible_)
            {
                inputField_.update(elapsedTime);
                // Focus is set again every frame while visible, which also gives it back after
                // executeCommand drops it on Enter.
                inputField_.setFocus(true);
            }
        }

        private void updateHistory()
        {
            historyBuilder_.Clear();
            // Walks from older to newer so the newest shown line is appended last; for example
            // with maxNumberOfHistory_ 3, historyIndex_ 2 and 4 lines, indices 5 and 4 are
            // skipped, then 3 and 2 are printed.
            for (int i = maxNumberOfHistory_; i >= 0; i--) {
                int historyListIndex = i + historyIndex_;
                if (historyListIndex < history_.Count)
                {
                    historyBuilder_.AppendLine(history_[historyListIndex]);
                }
            }
            historyTextObj_.setText(historyBuilder_.ToString());
        }

        public void trace(string text)
        {
            trace(text, false);
        }
        private void trace(string text, bool wasCommand)
        {
            // New lines go to index 0, which every other method treats as the newest entry.
            history_.Unshift(text);
            wasCommand_.Unshift(wasCommand);

            // Always scroll back to the line that was just inputted, and recall from it
            historyIndex_ = 0;
            retryIndex_ = -1;

            // Remove excess history
            while (history_.Count > historyCapacity_)
            {
                // Removes from the end, the oldest line; with capacity 100, the 101st line pushes
                // the oldest one out.
                history_.Pop();
                wasCommand_.Pop();
            }

            updateHistory();
        }

        private void registerShortcutAndDescription(string cmdName, string shortcut, string cmdDesc)
        {
            // An empty or null shortcut or description is simply not stored, so a command may have
            // neither.
            if (shortcut != "" && shortcut != null)
            {
                // Dictionary.Add throws if the shortcut already exists, so each shortcut must be
                // unique.
                shortcuts_.Add(shortcut, cmdName);
            }
            if (cmdDesc != "" && cmdDesc != null)
            {
                descriptions_.Add(cmdName, cmdDesc);
            }
        }

        public void register(string cmdName, System.Action callback, string shortcut = "", string cmdDesc = "")
        {
            registerShortcutAndDescription(cmdName, shortcut, cmdDesc);
            // ToCommandLineable turns the callback into a function over the argument string; the
            // overloads below differ only in parameter count, up to five.
            commands_.Add(cmdName, callback.ToCommandLineable());
        }
        public void register<T>(string cmdName, System.Action<T> callback, string shortcut = "", string cmdDesc = "")
        {
            registerShortcutAndDescription(cmdName, shortcut, cmdDesc);
            commands_.Add(cmdName, callback.ToCommandLineable<T>());
        }

        public void register<T1, T2>(string cmdName, System.Action<T1, T2> callback, string shortcut = "", string cmdDesc = "")
        {
            registerShortcutAndDescription(cmdName, shortcut, cmdDesc);
            commands_.Add(cmdName, callback.ToCommandLineable<T1, T2>());
        }
        public void register<T1, T2, T3>(string cmdName, System.Action<T1, T2, T3> callback, string shortcut = "", string cmdDesc = "")
        {
            registerShortcutAndDescription(cmdName, shortcut, cmdDesc);
            commands_.Add(cmdName, callback.ToCommandLineable<T1, T2, T3>());
        }
        public void register<T1, T2, T3, T4>(string cmdName, System.Action<T1, T2, T3, T4> callback, string shortcut = "", string cmdDesc = "")
        {
            registerShortcutAndDescription(cmdName, shortcut, cmdDesc);
            commands_.Add(cmdName, callback.ToCommandLineable<T1, T2, T3, T4>());
        }
        public void register<T1, T2, T3, T4, T5>(string cmdName, System.Action<T1, T2, T3, T4, T5> callback, string shortcut = "", string cmdDesc = "")
        {
            registerShortcutAndDescription(cmdName, shortcut, cmdDesc);
            commands_.Add(cmdName, callback.ToCommandLineable<T1, T2, T3, T4, T5>());
        }

        private bool autoComplete(InputAction action, InputState state)
        {
            string inputText = inputField_.getText();
            if (lastAutocompletedInput != inputText)
            {
                resetAutocompleteCycle();
                lastNonAutocompletedInput = inputText;
            }

            // Only a single word is completed; once the input holds a space, Tab leaves it
            // unchanged.
            if (inputText.IndexOf(' ') < 0)
            {
                bool hasMatch = false;
                int matchIndex = -1;
                string firstMatch = "";
                // Candidates come in the dictionary's enumeration order. With prefix c and
                // commands clear and cmdX, the first Tab shows clear (match 0), the next shows
                // cmdX (match 1), and a third finds nothing past 1 and wraps back to clear.
                foreach (string key in commands_.Keys)
                {
                    if (key.StartsWith(lastNonAutocompletedInput))
                    {
                        matchIndex += 1;
                        if (matchIndex > lastMatchIndex)
                        {
                            hasMatch = true;
                            selectAutocomplete(key, matchIndex);
                            break;
                        }
                        else if (matchIndex == 0)
                        {
                            // This is the first match, so if we don't match anything later in the dictionary,
                            // we should come back to this first match
                            firstMatch = key;
                        }
                    }
                }

                // The wrap also covers a single match: with only clear matching, each later Tab
                // records it as firstMatch and selects it again.
                if (!hasMatch && !StringUtil.IsEmptyOrNull(firstMatch))
                {
                    selectAutocomplete(firstMatch, 0);
                }
            }

            return false;
        }

        private void selectAutocomplete(string command, int matchIndex)
        {
            // Storing both the index and the inserted text lets the next Tab recognise its own
            // output in the field and continue the cycle.
            lastMatchIndex = matchIndex;
            lastAutocompletedInput = command;
            inputField_.setText(command);
        }

        /// <summary>
        /// The prefix becomes empty and the index -1, so the next Tab starts from the first match
        /// of whatever is typed.
        /// </summary>
        private void resetAutocompleteCycle()
        {
            lastNonAutocompletedInput = "";
            lastMatchIndex = -1;
        }

        private bool executeCommand(InputAction action, InputState state)
        {
            resetAutocompleteCycle();

            // Focus is dropped here and given back by update on the next visible frame.
            inputField_.setFocus(false);

            string text = inputField_.getText();
            inputField_.setText("");
            // Trace with wasCommand = true
            trace(text, true);

            // Parse the input
            string arg = "";
            string cmd = text;
            int spaceIndex = text.IndexOf(' ');
            // Only a space after the first character splits; for example, spawn 3 4 gives cmd
            // spawn and arg 3 4, while a leading space keeps the whole text as the command name.
            if (spaceIndex > 0)
            {
                cmd = text.Substring(0, spaceIndex);
                arg = text.Substring(spaceIndex + 1);
            }

            // If we have a shortcut defined then override input with defined cmd
            if (shortcuts_.ContainsKey(cmd))
            {
                // Shortcuts are resolved before the command lookup, so a shortcut that equals a
                // command name runs the command it maps to.
                cmd = shortcuts_[cmd];
            }

            // Invoke command if it exists
            if (commands_.ContainsKey(cmd))
            {
                // An empty result prints nothing; the input line was traced above, so any output
                // appears beneath it.
                string traceText = commands_[cmd](arg);
                if (traceText != "")
                {
                    trace(traceText);
                }
            }
            else
            {
                trace(cmd + " is an unrecognized command");
            }

            return false;
        }

        /// <summary>
        /// Prints one row per command as shortcut, name and description. cmdMaxLen holds the
        /// longest shortcut and shortcutMaxLen the longest command name; BufferWithChar pads each
        /// column with spaces to those widths so the separators line up.
        /// </summary>
        private void help()
        {
            int cmdMaxLen = 0;
            foreach (string s in shortcuts_.Keys)
            {
                cmdMaxLen = MathUtil.MaxCopy(cmdMaxLen, s.Length);
            }
            int shortcutMaxLen = 0;
            foreach (string s in commands_.Keys)
            {
                shortcutMaxLen = MathUtil.MaxCopy(shortcutMaxLen, s.Length);
            }

            // Each trace adds a newer line, so the header and rows read top to bottom in the order
            // they are traced.
            trace("--------------------");
            trace("Console Help");
            trace("--------------------");
            foreach (string cmd in commands_.Keys)
            {
                string cmdShortcut = getShortcut(cmd);
                string cmdDescription = descriptions_.ContainsKey(cmd) ? descriptions_[cmd] : "";

                trace(StringUtil.BufferWithChar(cmdShortcut, cmdMaxLen, ' ') + 
                    " | " + StringUtil.BufferWithChar(cmd, shortcutMaxLen, ' ') + 
                    " : " + cmdDescription);
            }
        }

        /// <summary>
        /// Reverse lookup by a linear scan of shortcuts_; returns the first key found for the
        /// command, or an empty string, which help pads to a blank column.
        /// </summary>
        private string getShortcut(string cmdName)
        {
            foreach (KeyValuePair<string, string> pair in shortcuts_)
            {
                if (pair.Value == cmdName)
                {
                    return pair.Key;
                }
            }

            return "";
        }

        private void clear()
        {
            // Both parallel lists are emptied together so they stay aligned, then the view is
            // redrawn empty.
            wasCommand_.Clear();
            history_.Clear();
            updateHistory();
        }

        private void showProfile()
        {
            // Each string from TimeProfiler becomes its own history line.
            foreach (string timeProfileString in TimeProfiler.Instance_.ToStrings())
            {
                trace(timeProfileString);
            }
        }

        /// <summary>
        /// Searches older entries, at higher indices, from just past retryIndex_ for the next line
        /// flagged as a command and loads it into the input. With retryIndex_ -1 and flags false,
        /// true, false, true, the first press picks index 1, the second index 3, and a third finds
        /// none and stays on 3.
        /// </summary>
        private bool onUp(InputAction action, InputState state)
        {
            bool wasCommand = false;
            int index;
            for (index = retryIndex_ + 1; index < history_.Count; index++) {
                wasCommand = wasCommand_[index];
                if (wasCommand) { break; }
            }

            if (wasCommand)
            {
                retryIndex_ = index;
                inputField_.setText(history_[retryIndex_]);
            }

            return false;
        }

        private bool onDown(InputAction action, InputState state)
        {
            bool wasCommand = false;
            int index;
            // Mirrors onUp toward newer entries; from the starting value -1 the loop never runs,
            // so Down before any Up does nothing.
            for (index = retryIndex_ - 1; index >= 0; index--)
            {
                wasCommand = wasCommand_[index];
                if (wasCommand) { break; }
            }

            if (wasCommand)
            {
                retryIndex_ = index;
                inputField_.setText(history_[retryIndex_]);
            }

            return false;
        }

        private bool onMouseWheel(UnityEngine.Vector2 delta)
        {
            // Positive y lowers historyIndex_ toward the newest line; zero or negative y raises it
            // toward older lines, clamped between 0 and the last history index (0 when empty).
            if (delta.y > 0.0f)
            {
                historyIndex_ = MathUtil.ClampCopy(historyIndex_ - 1, 0, history_.Count - 1);
            }
            else
            {
                historyIndex_ = MathUtil.ClampCopy(historyIndex_ + 1, 0, MathUtil.MaxCopy(history_.Count - 1, 0));
            }
            updateHistory();
            return false;
        }

        private void onResize(AABBoxInt newDims, bool triggered)
        {
            // New dimensions are applied only when the listener reports triggered as true.
            if (triggered)
            {
                setBounds(newDims);
            }
        }

        /// <summary>
        /// Lays out the console in the top 35% of the viewport: for a viewport with top 1000 and
        /// height 1000, the console spans 650 to 1000 before padding erodes it. The input row takes
        /// the top fieldDims_.y strip, and the history fills the space from the console bottom up
        /// to just under that row.
        /// </summary>
        private void setBounds(AABBoxInt bounds)
        {
            AABBoxInt viewportBounds = bounds;
            // Set input text bounds
            AABBoxInt consoleBounds = new AABBoxInt(
                viewportBounds.l_,
                viewportBounds.r_,
                viewportBounds.t_ - MathUtil.FloorToInt(viewportBounds.height_ * 0.35f),
                viewportBounds.t_);
            // Erode bounds by some padding to absorb input from taps/raycasts
            consoleBounds.erode(bgStyle_.padding_.toInt());
            // The history area's top is the console top minus the input row height, plus
            // historyOffset_.
            AABBox historyBounds = new AABBox(
                consoleBounds.l_,
                consoleBounds.r_,
                consoleBounds.b_,
                consoleBounds.t_ -
                style_.fieldDims_.y + 
                historyOffset_);

            consoleIndentObj_.moveTo(new UnityEngine.Vector2(consoleBounds.l_, consoleBounds.t_ - style_.fieldDims_.y * 0.5f));
            // Only whole lines are kept: a history height of 200 with a line height of 24 gives 8
            // rows, and b_ is then raised to top minus 192.
            maxNumberOfHistory_ = MathUtil.FloorToInt(historyBounds.height_ / lineHeight_);
            historyBounds.b_ = historyBounds.t_ - lineHeight_ * maxNumberOfHistory_;

            // Set Graphic bounds
            Graphic g = bgStyle_.createBg(consoleBounds.toFloat());
            bg_.setGraphic(ref g);

            inputField_.setBounds(new AABBox(
                consoleBounds.l_ + consoleIndentObj_.width_,
                consoleBounds.r_,
                consoleBounds.t_ - style_.fieldDims_.y,
                consoleBounds.t_), true);

            // Set history text bounds
            historyTextObj_.setTextBounds(historyBounds.width_, historyBounds.height_);
            // The text block is anchored at the console's bottom-left corner, matching its
            // bottom-left alignment.
            historyTextObj_.moveTo(consoleBounds.bottomLeft_);

            // Set clip rect to viewWindow + some world padding
            historyBounds.moveTo(Vector2Util.ZERO);
            // The clip rect is moved to the origin and then offset by its bottom-left anchor, so
            // it is expressed relative to the text's anchor point.
            UnityEngine.Vector2 anchorPos = Alignment.BOTTOM_LEFT.getAnchorPos(historyBounds);
            historyBounds.moveTo(-anchorPos);
            // Scaled by the style's clipRectScale_ so the clip reaches a little past the visible
            // history area.
            historyBounds.scale(style_.clipRectScale_);
            historyTextObj_.setClipRect(historyBounds);

            // Redrawn because maxNumberOfHistory_ may have changed the number of lines that fit.
            updateHistory();
        }

        private void reset()
        {
        }

    }
}
