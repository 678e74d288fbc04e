/*
 * Central input hub that turns raw keyboard, mouse and controller state into per-action states and
 * sends them to registered listeners. A lazily created singleton owns one input source per device,
 * a map from each InputAction to one or more InputKeys, and an InteractionSystem for pointer
 * interaction with scene objects. init must run once before update, and it builds the sources
 * either from live devices or from a replay log. Each update decays key states, polls the sources,
 * advances repeaters and calls listeners newest-first, filtered by the active group. It then
 * resets its records and advances the tick counter that it shares with the sources through
 * read-only references.
 */
using System.Collections.Generic;
using Loading;
using System.Text;
using Glitch;
using UnityEngine;
using Collision;
using Util;
using Scene;
using Math;


namespace Input
{
    public class InputMgr : LoadableDataObject
    {
        /// <summary>
        /// Builds one loadable InputKey list per named InputAction and skips actions whose name_ is
        /// null or empty. Each list's setter is SetInputActionKeys with the action bound as its
        /// last argument, so loaded keys land in that action's entry of actionMap_.
        /// </summary>
        public static new List<Loadable> GetLoadables()
        {
            List<Loadable> actionKeys = new List<Loadable>();

            for (int i = 0; i < InputAction.SIZE; ++i)
            {
                var action = InputAction.Typecast(i);

                if (action.name_ != "" && action.name_ != null)
                {
                    actionKeys.Add(LoadableList.CreateInstance<InputKey>(action.name_, new List<InputKey>(),
                            FunctionUtil.BindLast<object, List<InputKey>, InputAction>(SetInputActionKeys, action)));
                }
            }

            return actionKeys;
        }

        /// <summary>
        /// Appends rather than replaces, so loaded keys are added to the defaults from
        /// mapDefaultKeys; the target argument is not used. Reading Instance_ here creates the
        /// manager if none exists yet.
        /// </summary>
        private static void SetInputActionKeys(object target, List<InputKey> keys, InputAction action)
        {
            Instance_.actionMap_[action].AddRange(keys);
        }
        
        /// <summary>
        /// Default number of ticks after a left-mouse release during which InteractionSystem keeps
        /// gathering hovered objects in touch mode. For example, a release at tick 100 keeps
        /// gathering on UP ticks through tick 110, since 110 - 100 &lt;= 10.
        /// </summary>
        public const int DEFAULT_TOUCH_HOVER_TICKS = 10;

        /// <summary>
        /// Creates the singleton on first read. The private constructor only maps default keys, so
        /// init still has to be called on the instance before update.
        /// </summary>
        public static InputMgr Instance_
        {
            get
            {
                if (InstanceRef_ == null)
                    InstanceRef_ = new InputMgr();

                return InstanceRef_;
            }
        }

        private InputMgr()
        {
            mapDefaultKeys();
        }



        /// <summary>
        /// All public init overloads forward to the private one and fill in no record keeping,
        /// DEFAULT_TOUCH_HOVER_TICKS and a null replay log wherever these are not given.
        /// </summary>
        public void init()
        {
            init(false, DEFAULT_TOUCH_HOVER_TICKS, null);
        }

        public void init(bool keepRecords)
        {
            init(keepRecords, DEFAULT_TOUCH_HOVER_TICKS, null);
        }
   
        public void init(bool keepRecords, int touchHoverTicks)
        {
            init(keepRecords, touchHoverTicks, null);
        }

        /// <summary>
        /// Replays input from a log written by exportInputLog instead of reading live devices.
        /// </summary>
        public void init(string replayLog)
        {
            init(false, DEFAULT_TOUCH_HOVER_TICKS, replayLog);
        }

        /// <summary>
        /// A null data string selects live sources, and any other string is parsed as a replay log.
        /// propagation_ is filled with Dictionary.Add, so calling this twice on one instance throws
        /// on the duplicate action keys.
        /// </summary>
        private void init(bool keepRecords, int touchHoverTicks, string data)
        {
            if (data == null)
            {
                initInputSources(keepRecords, touchHoverTicks);
            }
            else
            {
                initInputSources(data);
            }

            // Slots are filled by InputSourceType index so that getActionState can find a key's
            // source through the key's type_.
            inputSources_ = ListUtil.Create<InputSource>(null, null, null);
            inputSources_[InputSourceType.KEYBOARD] = keyboardInput_;
            inputSources_[InputSourceType.MOUSE] = mouseInput_;
            inputSources_[InputSourceType.CONTROLLER] = controllerInput_;

            // Every action starts out propagating, and cleanRecords restores this after each
            // update.
            for (int i = 0; i < InputAction.SIZE.val_; ++i)
            {
                var action = InputAction.Typecast(i);
                propagation_.Add(action, true);
            }
        }

        /// <summary>
        /// In live mode the listener GameObject is created only when IN_GAME_MODE is set; its OnGUI
        /// forwards Unity events into these sources. The mouse source must exist before
        /// InteractionSystem is built, because that constructor reads the mouse position and
        /// registers listeners through Instance_.
        /// </summary>
        private void initInputSources(bool keepRecords, int touchHoverTicks)
        {
            if (EditorUtilWrapper.IN_GAME_MODE)
            {
                listenerGameObj_ = new GameObject("InputMgrListener", typeof(UnityInputListener));
            }
            keyboardInput_ = new KeyboardInputSource(timeStamp_.getConstRef(), activeGroup_.getConstRef(), keepRecords);
            mouseInput_ = new MouseInputSource(timeStamp_.getConstRef(), activeGroup_.getConstRef(), keepRecords);
            controllerInput_ = new ControllerInputSource(timeStamp_.getConstRef(), activeGroup_.getConstRef(), keepRecords);

            interactionSystem_ = new InteractionSystem(timeStamp_.getConstRef(), activeGroup_.getConstRef(), touchHoverTicks);
        }

        /// <summary>
        /// Splits the log at LOG_INPUT_SOURCE_DIVIDER and hands parts 0 to 3 to keyboard, mouse,
        /// controller and interaction, the order in which exportInputLog writes them. A log with
        /// fewer than four parts throws IndexOutOfRangeException. No listener GameObject is created
        /// on this path.
        /// </summary>
        private void initInputSources(string logData)
        {
            string[] split = logData.Split(LogUtil.LOG_INPUT_SOURCE_DIVIDER);

            keyboardInput_ = new KeyboardInputSource(timeStamp_.getConstRef(), activeGroup_.getConstRef(), split[0]);
            mouseInput_ = new MouseInputSource(timeStamp_.getConstRef(), activeGroup_.getConstRef(), split[1]);
            controllerInput_ = new ControllerInputSource(timeStamp_.getConstRef(), activeGroup_.getConstRef(), split[2]);

            interactionSystem_ = new InteractionSystem(timeStamp_.getConstRef(), activeGroup_.getConstRef(), split[3]);
        }

        /// <summary>
        /// Several keys can share an action, and one key can feed several actions: TILDE and QUOTE
        /// drive both TILDE and CYCLE_CONSOLE, and ESCAPE drives both ESCAPE and BACK.
        /// getActionState reads an action's first key without checking, so every action that gets
        /// queried needs at least one key, either here or from loaded data.
        /// </summary>
        private void mapDefaultKeys()
        {
            actionMap_[InputAction.TILDE].Add(InputKey.TILDE);
            actionMap_[InputAction.TILDE].Add(InputKey.QUOTE);
            actionMap_[InputAction.TAB].Add(InputKey.TAB);
            actionMap_[InputAction.CTRL].Add(InputKey.CTRL_L);
            actionMap_[InputAction.CTRL].Add(InputKey.CTRL_R);
            actionMap_[InputAction.SHIFT].Add(InputKey.SHIFT_L);
            actionMap_[InputAction.SHIFT].Add(InputKey.SHIFT_R);
            actionMap_[InputAction.BACKSPACE].Add(InputKey.BACKSPACE);
            actionMap_[InputAction.DELETE].Add(InputKey.DELETE);
            actionMap_[InputAction.ENTER].Add(InputKey.ENTER);
            actionMap_[InputAction.ENTER].Add(InputKey.KEYPAD_ENTER);
            actionMap_[InputAction.SPACE].Add(InputKey.SPACEBAR);
            actionMap_[InputAction.ESCAPE].Add(InputKey.ESCAPE);
            actionMap_[InputAction.BACK].Add(InputKey.ESCAPE);
            actionMap_[InputAction.LEFT_MOUSE].Add(InputKey.LEFT_CLICK);
            actionMap_[InputAction.RIGHT_MOUSE].Add(InputKey.RIGHT_CLICK);
            actionMap_[InputAction.ARROW_LEFT].Add(InputKey.ARROW_LEFT);
            actionMap_[InputAction.ARROW_RIGHT].Add(InputKey.ARROW_RIGHT);
            actionMap_[InputAction.ARROW_UP].Add(InputKey.ARROW_UP);
            actionMap_[InputAction.ARROW_DOWN].Add(InputKey.ARROW_DOWN);
            actionMap_[InputAction.HOME].Add(InputKey.HOME);
            actionMap_[InputAction.END].Add(InputKey.END);
            actionMap_[InputAction.C].Add(InputKey.C);
            actionMap_[InputAction.X].Add(InputKey.X);
            actionMap_[InputAction.V].Add(InputKey.V);
            actionMap_[InputAction.CYCLE_CONSOLE].Add(InputKey.TILDE);
            actionMap_[InputAction.CYCLE_CONSOLE].Add(InputKey.QUOTE);
        }



        /// <summary>
        /// The order of steps matters. Transient states from the previous tick decay before the
        /// sources update, repeaters advance before listeners query action states, and records and
        /// propagation flags reset only after all listeners have run. elapsedTime only feeds the
        /// repeaters; the tick counter always advances by one per call.
        /// </summary>
        public void update(float elapsedTime)
        {
            shiftWorkaround();

            foreach (var inputSource in inputSources_)
            {
                inputSource.decayKeyStates();
                inputSource.update();
            }

            updateActionRepeaters(elapsedTime);

            callListeners();

            foreach (var inputSource in inputSources_)
            {
                inputSource.cleanRecords();
            }

            cleanRecords();
            // Sources and InteractionSystem read this value through their const references.
            // InteractionSystem, for example, measures the delay from release to hover in these
            // ticks.
            timeStamp_.value_ += 1;
        }

        /// <summary>
        /// Shift presses and releases are taken from Unity's polled key state as well as from OnGUI
        /// events, and Unity key codes are passed as the keyboard source's key values.
        /// </summary>
        private void shiftWorkaround()
        {
            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.LeftShift))
                Instance_.keyboardInput_.onKeyDown((int)UnityEngine.KeyCode.LeftShift);
            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.RightShift))
                Instance_.keyboardInput_.onKeyDown((int)UnityEngine.KeyCode.RightShift);
            if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.LeftShift))
                Instance_.keyboardInput_.onKeyUp((int)UnityEngine.KeyCode.LeftShift);
            if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.RightShift))
                Instance_.keyboardInput_.onKeyUp((int)UnityEngine.KeyCode.RightShift);
        }

        /// <summary>
        /// Advances every action's repeater by the frame time whether or not the action is held;
        /// getActionState decides whether a repeat counts.
        /// </summary>
        private void updateActionRepeaters(float elapsedTime)
        {
            for (int i = 0; i < InputAction.SIZE; ++i)
            {
                var action = InputAction.Typecast(i);

                if (action.repeater_ != null)
                {
                    action.repeater_.update(elapsedTime);
                }
            }
        }
        
        /// <summary>
        /// Works on a copy so that listeners added or removed inside a callback don't disturb the
        /// current pass; the change takes effect on the next update. Iterating backwards calls the
        /// most recently added listener first. A listener runs only if its groups_ bits overlap the
        /// active group's flag_.
        /// </summary>
        private void callListeners()
        {
            var callTargets = new List<InputListener>(listeners_);

            for (int i = callTargets.Count - 1; i >= 0; --i)
            {
                var listener = callTargets[i];

                if ((listener.groups_ & activeGroup_.value_.flag_) > 0)
                    listener.processListener();
            }
        }

        /// <summary>
        /// Re-enables propagation for every action, so a listener that consumed an action blocks
        /// others only for the current tick.
        /// </summary>
        private void cleanRecords()
        {
            for (int i = 0; i < InputAction.SIZE.val_; ++i)
            {
                var action = InputAction.Typecast(i);
                propagation_[action] = true;
            }
        }

        /// <summary>
        /// Skips the listener once an earlier call in this tick has set propagation_ to false for
        /// the action. The callback runs only when the action's current state equals the listener's
        /// trigger state. Its return value becomes the propagation flag, so returning false stops
        /// every later listener of that action until cleanRecords.
        /// </summary>
        internal void processListener(InputActionListener listener)
        {
            if(propagation_[listener.action_])
            {
                var state = getActionState(listener.action_);

                if (state == listener.state_)
                    propagation_[listener.action_] = listener.callback_(listener.action_, state);
            }
        }

        /// <summary>
        /// A null group becomes CustomFlag NONE, so the read of activeGroup_.value_.flag_ in
        /// callListeners never meets a null reference.
        /// </summary>
        public void setInputActionListenerGroup(InputGroup inputGroup)
        {
            if (inputGroup == null)
            {
                activeGroup_.value_ = CustomFlag<InputGroup>.NONE;
            }
            else
            {
                activeGroup_.value_ = inputGroup;
            }
        }

        /// <summary>
        /// No duplicate check is made: registering the same callback twice stores two listeners.
        /// </summary>
        public void addKeyboardListener(uint inputGroups, System.Func<char, bool> callback)
        {
            listeners_.Add(new KeyboardListener(inputGroups, callback, keyboardInput_));
        }

        /// <summary>
        /// Removes at most one match, the most recently added one, comparing groups and delegates
        /// by equality. A callback registered twice needs two calls, and a call with no match does
        /// nothing.
        /// </summary>
        public void removeKeyboardListener(uint inputGroups, System.Func<char, bool> callback)
        {
            for (int i = listeners_.Count - 1; i >= 0; --i)
            {
                var listener = listeners_[i];

                KeyboardListener keyboardListener = listener as KeyboardListener;

                if (keyboardListener != null)
                {
                    if(keyboardListener.groups_ == inputGroups && keyboardListener.callback_ == callback)
                    {
                        listeners_.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        public void addMouseMoveListener(uint inputGroups, System.Func<Vector2, bool> callback)
        {
            listeners_.Add(new MouseMoveListener(inputGroups, callback, mouseInput_));
        }

        /// <summary>
        /// Uses the same matching rule as removeKeyboardListener, limited to MouseMoveListener
        /// entries.
        /// </summary>
        public void removeMouseMoveListener(uint inputGroups, System.Func<Vector2, bool> callback)
        {
            for (int i = listeners_.Count - 1; i >= 0; --i)
            {
                var listener = listeners_[i];

                MouseMoveListener mouseMoveListener = listener as MouseMoveListener;

                if (mouseMoveListener != null)
                {
                    if (mouseMoveListener.groups_ == inputGroups && mouseMoveListener.callback_ == callback)
                    {
                        listeners_.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        public void addMouseWheelListener(uint inputGroups, System.Func<Vector2, bool> callback)
        {
            listeners_.Add(new MouseWheelListener(inputGroups, callback, mouseInput_));
        }

        /// <summary>
        /// Uses the same matching rule as removeKeyboardListener, limited to MouseWheelListener
        /// entries.
        /// </summary>
        public void removeMouseWheelListener(uint inputGroups, System.Func<Vector2, bool> callback)
        {
            for (int i = listeners_.Count - 1; i >= 0; --i)
            {
                var listener = listeners_[i];

                MouseWheelListener mouseWheelListener = listener as MouseWheelListener;

                if (mouseWheelListener != null)
                {
                    if (mouseWheelListener.groups_ == inputGroups && mouseWheelListener.callback_ == callback)
                    {
                        listeners_.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        public void addInputActionListener(InputAction action, InputState triggerState, uint inputGroups, System.Func<InputAction, InputState, bool> callback)
        {
            listeners_.Add(new InputActionListener(action, triggerState, inputGroups, callback));
        }

        /// <summary>
        /// A match needs the same action, trigger state, groups and callback, so a callback
        /// registered for several states must be removed once per state.
        /// </summary>
        public void removeInputActionListener(InputAction action, InputState triggerState, uint inputGroups, System.Func<InputAction, InputState, bool> callback)
        {
            for (int i = listeners_.Count - 1; i >= 0; --i)
            {
                var listener = listeners_[i];

                InputActionListener inputActionListener = listener as InputActionListener;

                if(inputActionListener != null)
                {
                    if (inputActionListener.groups_ == inputGroups && inputActionListener.action_ == action && inputActionListener.state_ == triggerState && inputActionListener.callback_ == callback)
                    {
                        listeners_.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the InteractionSystem, so init must have run first.
        /// </summary>
        public void addInteractiveObject(InteractiveObject obj)
        {
            interactionSystem_.addInteractiveObject(obj);
        }

        public void removeInteractiveObject(InteractiveObject obj)
        {
            interactionSystem_.removeInteractiveObject(obj);
        }

        public Vector2 getMousePosition()
        {
            return mouseInput_.getMousePosition();
        }

        /// <summary>
        /// Reads the mouse source directly and bypasses actionMap_ and any repeater.
        /// </summary>
        public InputState getLeftMouseState()
        {
            return mouseInput_.getKeyState(InputKey.LEFT_CLICK.keyValue_);
        }

        public InputState getRightMouseState()
        {
            return mouseInput_.getKeyState(InputKey.RIGHT_CLICK.keyValue_);
        }

        /// <summary>
        /// Combines every key mapped to the action into one state by OR-ing their val_ numbers,
        /// reading each key from the source named by its type_. For example, val_ 1 with val_ 2
        /// gives 3, which Typecast maps to the state whose val_ is 3. An action with an empty key
        /// list throws on actionKeys[0].
        /// </summary>
        public InputState getActionState(InputAction action)
        {
            var actionKeys = actionMap_[action];

            var key = actionKeys[0];

            int val = inputSources_[key.type_].getKeyState(key.keyValue_).val_;

            for (int i = 1, ic = actionKeys.Count; i < ic; ++i)
            {
                key = actionKeys[i];
                val |= inputSources_[key.type_].getKeyState(key.keyValue_).val_;
            }

            var outcome = InputState.Typecast(val);


            // With a repeater, a held (DOWN) action reports PRESSED whenever the repeater says a
            // repeat is due, so PRESSED listeners fire again while the key is held. Any state
            // other than DOWN resets the repeater.
            if (action.repeater_ != null)
            {
                if (outcome == InputState.DOWN)
                {
                    if (action.repeater_.repeated())
                    {
                        outcome = InputState.PRESSED;
                    }
                }
                else
                {
                    action.repeater_.reset();
                }
            }

            return outcome;
        }

        /// <summary>
        /// Writes the four sections in the order initInputSources(string) reads them back. They are
        /// separated by LOG_INPUT_SOURCE_DIVIDER, with none after the last section.
        /// </summary>
        public void exportInputLog(StringBuilder logBuilder)
        {
            keyboardInput_.exportLog(logBuilder);
            logBuilder.Append(LogUtil.LOG_INPUT_SOURCE_DIVIDER);
            mouseInput_.exportLog(logBuilder);
            logBuilder.Append(LogUtil.LOG_INPUT_SOURCE_DIVIDER);
            controllerInput_.exportLog(logBuilder);
            logBuilder.Append(LogUtil.LOG_INPUT_SOURCE_DIVIDER);
            interactionSystem_.exportLog(logBuilder);
        }

        /// <summary>
        /// Runs at Unity's SubsystemRegistration step when play starts and drops the cached
        /// instance, so a new session does not reuse static state from the previous one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ExpPlayModeResetStatics()
        {
            InstanceRef_ = null;
        }
        
        /// <summary>
        /// Receives Unity GUI events on the listener GameObject and forwards them through
        /// Instance_. Key events with no keyCode carry a typed character; other key events are
        /// treated as key up, or otherwise as key down. Mouse buttons are passed by Unity's button
        /// index, and scroll events pass their delta.
        /// </summary>
        private class UnityInputListener : MonoBehaviour
        {
            public void OnGUI()
            {
                if (Event.current.isKey)
                {
                    if (Event.current.keyCode == KeyCode.None)
                    {
                        Instance_.keyboardInput_.onCharacterPressed(Event.current.character);
                    }
                    else if (Event.current.type == EventType.KeyUp)
                    {
                        Instance_.keyboardInput_.onKeyUp((int)Event.current.keyCode);
                    }
                    else
                    {
                        Instance_.keyboardInput_.onKeyDown((int)Event.current.keyCode);
                    }
                }
                else if (Event.current.isMouse)
                {
                    if (Event.current.type == EventType.MouseUp)
                    {
                        Instance_.mouseInput_.onKeyUp(Event.current.button);
                    }
                    else if (Event.current.type == EventType.MouseDown)
                    {
                        Instance_.mouseInput_.onKeyDown(Event.current.button);
                    }
                    
                }
                else if (Event.current.type == EventType.ScrollWheel)
                {
                    Instance_.mouseInput_.onMouseWheel(Event.current.delta);
                }
            }
        }

        /// <summary>
        /// Cleared by ExpPlayModeResetStatics and read only through Instance_.
        /// </summary>
        private static InputMgr InstanceRef_ = null;
        private GameObject listenerGameObj_;
        
        private MouseInputSource mouseInput_;
        private KeyboardInputSource keyboardInput_;
        private ControllerInputSource controllerInput_;
        private List<InputSource> inputSources_;

        /// <summary>
        /// Wrapped in Reference so that sources and InteractionSystem get read-only views that
        /// always see the current active group and tick without being told of changes.
        /// </summary>
        private Reference<InputGroup> activeGroup_ = new Reference<InputGroup>(InputGroup.DEFAULT);
        private Reference<int> timeStamp_ = new Reference<int>(0);

        private List<InputListener> listeners_ = new List<InputListener>();

        /// <summary>
        /// Holds one key list per InputAction, indexed by the action. Defaults come from
        /// mapDefaultKeys, and loaded keys are appended.
        /// </summary>
        private List<List<InputKey>> actionMap_ = ListUtil.Create<List<InputKey>>(InputAction.SIZE.val_);


        /// <summary>
        /// Per-action flag for the current tick. It becomes false once a listener callback returns
        /// false and is reset by cleanRecords.
        /// </summary>
        private Dictionary<InputAction, bool> propagation_ = new Dictionary<InputAction, bool>();

        private InteractionSystem interactionSystem_;
    }
}
