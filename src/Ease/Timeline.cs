/*
 * Runs timed steps one after another: waits and callbacks added with addWait and addCallback.
 * Steps added between startSequence and stopSequence form a nested timeline that counts as one
 * step of the enclosing one. Time left over when a step ends passes on to the next step within the
 * same update, so a wait of 0.25 followed by a callback fires the callback in the update that
 * crosses 0.25. The timeline is finished when every step has run.
 */
using System;
using System.Collections.Generic;

using Util;

namespace Ease {
  public class Timeline : ITimelineObject {
    List<ITimedObject> steps_ = new List<ITimedObject>();
    int curr_ = 0;
    float unusedTime_ = 0f;
    // Open nested sequences; new steps go to the innermost one.
    Stack<Timeline> sequences_ = new Stack<Timeline>();

    public Timeline() { }

    public void addWait(float time) {
      add(new Wait(time));
    }

    public void addCallback(Action callback) {
      add(new Callback(callback));
    }

    public void startSequence() {
      sequences_.Push(new Timeline());
    }

    public void stopSequence() {
      Timeline sequence = sequences_.Pop();
      add(sequence);
    }

    // Appends a step after the existing ones.
    public void add(ITimedObject obj) {
      if (sequences_.Count > 0) {
        sequences_.Peek().add(obj);
      } else {
        steps_.Add(obj);
      }
    }

    // Puts a step before the remaining ones, so it runs next.
    public void insert(ITimedObject obj) {
      if (sequences_.Count > 0) {
        sequences_.Peek().insert(obj);
      } else {
        steps_.Insert(curr_, obj);
      }
    }

    public void update(float elapsedTime) {
      unusedTime_ = 0f;
      while (curr_ < steps_.Count) {
        ITimedObject step = steps_[curr_];
        step.update(elapsedTime);
        if (!step.isFinished()) {
          return;
        }
        elapsedTime = step.getUnusedTime();
        step.free();
        ++curr_;
      }
      unusedTime_ = elapsedTime;
    }

    public bool isFinished() {
      return curr_ >= steps_.Count;
    }

    // A timeline ends by itself once its steps have run, so there is nothing to wind down.
    public void finish() {
    }

    public float getUnusedTime() {
      return unusedTime_;
    }

    public void free() {
      for (int i = curr_; i < steps_.Count; ++i) {
        steps_[i].free();
      }
      steps_.Clear();
      curr_ = 0;
    }

    class Wait : ITimedObject {
      float timeLeft_;
      internal Wait(float time) {
        timeLeft_ = time;
      }
      public void update(float elapsedTime) {
        timeLeft_ -= elapsedTime;
      }
      public bool isFinished() {
        return timeLeft_ <= 0f;
      }
      public void finish() {
        timeLeft_ = 0f;
      }
      public float getUnusedTime() {
        return -timeLeft_;
      }
      public void free() { }
    }

    class Callback : ITimedObject {
      Action callback_;
      float unusedTime_;
      internal Callback(Action callback) {
        callback_ = callback;
      }
      public void update(float elapsedTime) {
        unusedTime_ = elapsedTime;
        if (callback_ != null) {
          Action callback = callback_;
          callback_ = null;
          callback();
        }
      }
      public bool isFinished() {
        return callback_ == null;
      }
      public void finish() {
        update(0f);
      }
      public float getUnusedTime() {
        return unusedTime_;
      }
      public void free() { }
    }
  }
}
