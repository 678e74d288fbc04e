using System.Collections.Generic;
using System.Text;
using Util;

using UnityInput = UnityEngine.Input;

namespace Input {

    /// <summary>
    /// This is our default input mode.
    /// Only the static classes Controllers and InputMgr
    /// should ever reference ControllerInputSource.
    /// </summary>
    public class ControllerInputSource : InputSource {
    private List<string> names_ = ListUtil.Create<string>(Glitch.EngineConstants.Instance_.NUMBER_OF_CONTROLLERS, "");
    private List<Controller> controllers_ = ListUtil.CreateNulled<Controller>(Glitch.EngineConstants.Instance_.NUMBER_OF_CONTROLLERS);
    private ConstReference<int> timeStamp_;
    private ConstReference<InputGroup> activeGroup_;
    private bool keepRecords_;
    private bool replaying_;

    public ControllerInputSource(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, bool keepRecords)
        : this(timeStamp, activeGroup, keepRecords, false) {

    }

    public ControllerInputSource(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, string logData)
        : this(timeStamp, activeGroup, false) {
        importLog(logData);
    }

    private ControllerInputSource(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, bool keepRecords, bool replaying) {
        keepRecords_ = keepRecords;
        replaying_ = replaying;
        timeStamp_ = timeStamp;
        activeGroup_ = activeGroup;
        for (int i = 0; i < controllers_.Count; i++)
        {
            controllers_[i] = new Controller(i + 1, ControllerType.NONE);
        }
    }

    public InputState getKeyState(int keyCode)
    {
        int controllerIndex = keyCode / (int)ControllerButton.SIZE;
        ControllerButton key = ControllerButton.Typecast(keyCode - controllerIndex * (int)ControllerButton.SIZE);
        return controllers_[controllerIndex].getState(key);
    }

    public float getKeyAxis(int keyCode)
    {
        int controllerIndex = keyCode / (int)ControllerButton.SIZE;
        ControllerButton key = ControllerButton.Typecast(keyCode - controllerIndex * (int)ControllerButton.SIZE);
        return controllers_[controllerIndex].getAxis(key);
    }

    public void decayKeyStates()
    {
      //noop
    }

    public void update()
    {
      updateControllers();
      foreach (Controller controller in controllers_)
      {
        controller.update();
      }
    }

    public void cleanRecords()
    {
      // noop
    }

    private void updateControllers()
    {
      string[] newNames = UnityInput.GetJoystickNames();
      if (names_.Count == 0)
      {
        names_.InsertRange(0, newNames);
      }

      for (int i = 0; i < Glitch.EngineConstants.Instance_.NUMBER_OF_CONTROLLERS && i < newNames.Length; i++)
      {
        if (names_[i] != newNames[i])
        {
          names_[i] = newNames[i];
          ControllerType newControllerType = ControllerType.GetTypeFromJoystickName(newNames[i]);
          controllers_[i].setType(newControllerType);
        }
      }
    }

    public void exportLog(StringBuilder builder)
    {
      // noop
      // we don't have to reproduce controller inputs because of how they work an logically time and history isn't important
      // how many are pressed at a time play no roll and there is no win/lose condition that could be traced by going through the history.
    }

    private void importLog(string log)
    {
      // noop
    }

  }
}
