using System;
using System.Collections.Generic;
using System.Text;
using Util;
using Math;
using Glitch;
using UnityEngine;

namespace Input {

/**
 *  \brief Mouse implementation of InputSource using recording for 
 *  deterministic play back.
 */
public class MouseInputSource : InputSource {

	/************
	 * VARIABLES
	 ***********/

	//MEMBER VARS--------------------------

	internal static readonly int LEFT_CLICK_CODE = 0;
	internal static readonly int RIGHT_CLICK_CODE = 1;

	private bool replaying_;
	private bool keepRecords_;
	private ConstReference<int> timeStamp_;
	private ConstReference<InputGroup> activeGroup_;
	/*Holds the state of the left+right buttons.*/
	private List<InputState> keyStates_ = ListUtil.Create<InputState>(2, InputState.UP);
	/**List of key id awaiting cleanup. Contains secondary list link, so will always only
	 * have one copy of key id awaiting cleanup. Used to avoid iterating whole array each frame*/
	private List<int> awaitingCleanup_ = new List<int>();
	/**Sentinel node of Record doubly llinked list*/
	private KeyRecord keyRecords_ = KeyRecord.CreateEmpty();
	/**Iterates over record list as computation is performed on records.*/
	private KeyRecord keyRecordsIt_;
	private MoveRecord moveRecords_ = MoveRecord.CreateEmpty();
	private MoveRecord moveRecordsIt_;
	private WheelRecord wheelRecords_ = WheelRecord.CreateEmpty();
	private WheelRecord wheelRecordsIt_;
	private Vector2 mouseWheelDelta_ = Vector2Util.ZERO;
	private Vector2 mousePos_ = Vector2Util.ZERO;
	private float initialScale_ = 1f;
	private Vector2 screenDims_ = Vector2Util.ZERO;
	private AABBox defaultDims_ = AABBox.ZERO;

	//CONSTRUCTORS-----------------------

	public MouseInputSource(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, bool keepRecords)
		: this (timeStamp, activeGroup, keepRecords, false) {
	}

	public MouseInputSource(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, string logData) 
		: this (timeStamp, activeGroup, false, true) {
		importLog(logData);
	}

	private MouseInputSource(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, bool keepRecords, bool replaying) {
		replaying_ = replaying;
		keepRecords_ = keepRecords;
		timeStamp_ = timeStamp;
		activeGroup_ = activeGroup;
		keyRecordsIt_ = keyRecords_;
		moveRecordsIt_ = moveRecords_;
		wheelRecordsIt_ = wheelRecords_;

		initScreenDims(EngineConstants.Instance_.DEFAULT_SCREEN_DIMS);
	}

	private void initScreenDims(AABBox defaultWindowDims) {
		defaultDims_ = defaultWindowDims;

		screenDims_ = new Vector2((float)Screen.width, (float)Screen.height);
		float horizontalScale = Screen.width / defaultWindowDims.width_;
		float verticalScale = Screen.height / defaultWindowDims.height_;

		//Initial scale is min, since we restrict based upon shortest length
		initialScale_ = Mathf.Min(horizontalScale, verticalScale);

		mapPositionToDefaultDims(new Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y));
	}

	internal void onKeyUp(int keyCode) {
		if(!replaying_) {
			if(keyCode >= keyStates_.Count) {
				return;
			}
			KeyRecord record = KeyRecord.Create(keyCode, InputState.UP, timeStamp_);
			keyRecords_.addBefore(record);
		}
	}

	internal void onKeyDown(int keyCode) {
		if(!replaying_) {
			if(keyCode >= keyStates_.Count) {
				return;
			}
			KeyRecord record = KeyRecord.Create(keyCode, InputState.DOWN, timeStamp_);
			keyRecords_.addBefore(record);
		}
	}
	/**
	 * @param  keyCode  Key code of key to return state of.
	 * @return          The InputState of key, thus if it is in either
	 * 					up or down state.
	 */
	public InputState getKeyState(int keyCode) {
		return keyStates_[keyCode];
	}

	public Vector2 getMousePosition() {
		return mousePos_;
	}

	/**
	 * \brief Should be called at the end of each frame to remove PRESSED
	 * and RELEASED outputs.
	 */
	public void decayKeyStates() {
		InputSourceUtil.DecayKeyStates(keyStates_, awaitingCleanup_);
	}

	public void update() {
		queueMouseMove();
		updateKeyStates();
	}

	public void cleanRecords() {
		cleanMoveRecords();
		cleanWheelRecords();
	}

	private void cleanMoveRecords() {
		//Just remove mouse move records
		if(keepRecords_) {
			while(moveRecordsIt_.next_.stamp_ == timeStamp_) {
				mousePos_.x = moveRecordsIt_.next_.posX_;
				mousePos_.y = moveRecordsIt_.next_.posY_;
				moveRecordsIt_ = moveRecordsIt_.next_;
			}
		}
		else {
			while(moveRecordsIt_.next_.stamp_ == timeStamp_) {
				mousePos_.x = moveRecordsIt_.next_.posX_;
				mousePos_.y = moveRecordsIt_.next_.posY_;
				moveRecordsIt_.next_.free();
			}
		}
	}

	private void cleanWheelRecords() {
		//Just remove mouse wheel records
		if(keepRecords_) {
			while(wheelRecordsIt_.next_.stamp_ == timeStamp_) {
				mouseWheelDelta_ = wheelRecordsIt_.next_.ratio_;
				wheelRecordsIt_ = wheelRecordsIt_.next_;
			}
		}
		else {
			while(wheelRecordsIt_.next_.stamp_ == timeStamp_) {
				mouseWheelDelta_ = wheelRecordsIt_.next_.ratio_;
				wheelRecordsIt_.next_.free();
			}
		}
	}

	/**
	 * \brief Iterates over all records that have yet to be processed, 
	 * and sends them to the listener if the listener is active according
	 * to its input groups.
	 * @param listener Listener to send records to.
	 */
	internal void processListener(MouseMoveListener listener) {
		//Process mouse move events in order that they happened on screen
		for(MoveRecord iterator = moveRecordsIt_.next_; 
				iterator.stamp_ == timeStamp_; iterator = iterator.next_) {
			mousePos_.x = iterator.posX_;
			mousePos_.y = iterator.posY_;
			if(iterator.propagating_ && (listener.groups_ & activeGroup_.value_.flag_) > 0u) {

				iterator.propagating_ = listener.callback_(mousePos_);
			}
		}
	}

	/**
	 * \brief Iterates over all records that have yet to be processed, 
	 * and sends them to the listener if the listener is active according
	 * to its input groups.
	 * @param listener Listener to send records to.
	 */
	internal void processListener(MouseWheelListener listener) {
		//Process mouse wheel events in order that they happened on screen
		for(WheelRecord iterator = wheelRecordsIt_.next_; 
				iterator.stamp_ == timeStamp_; iterator = iterator.next_) {
			mouseWheelDelta_ = iterator.ratio_;
			if(iterator.propagating_ && (listener.groups_ & activeGroup_.value_.flag_) > 0u) {

				iterator.propagating_ = listener.callback_(mouseWheelDelta_);
			}
		}
	}

	/*PRIVATE METHODS*/
	private void queueMouseMove() {
		if(replaying_) {
			return;
		}
		Vector2 newMousePos = mapPositionToDefaultDims(
			new Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y));
		newMousePos.x = Mathf.Floor(newMousePos.x);
		newMousePos.y = Mathf.Floor(newMousePos.y);
		if(newMousePos != mousePos_) {
			mousePos_ = newMousePos;
			onMouseMove(mousePos_);
		}
	}

	private void updateKeyStates() {
		//Updates mouse button states
		while(keyRecordsIt_.next_.stamp_ == timeStamp_) {
			KeyRecord it = keyRecordsIt_.next_;
			InputState curState = keyStates_[it.key_];
			if(it.state_ == InputState.UP) {
				//Mouse is up; so add awaiting cleanup to decay from released --> up 
				//on next frame
				if(curState == InputState.DOWN || curState == InputState.PRESSED) {
					keyStates_[it.key_] = InputState.RELEASED;
					awaitingCleanup_.Add(it.key_);
				}
				//If it is already in up or released state, then it is fine.
				else {
					keyStates_[it.key_] = InputState.UP;
				}
			}
			else {
				//Mouse is down so if this key was up, or was in released
				//setup awaiting cleanup on next frame, so that it decays
				//from pressed --> down
				if(curState == InputState.UP || curState == InputState.RELEASED) {
					keyStates_[it.key_] = InputState.PRESSED;
					awaitingCleanup_.Add(it.key_);
				}
				//Otherwise we are already down or pressed, so we are set
				else {
					keyStates_[it.key_] = InputState.DOWN;
				}
			}

			if(keepRecords_) {
				keyRecordsIt_ = it;
			}
			else {
				it.free();
			}
		}
	}

	private Vector2 mapPositionToDefaultDims(Vector2 mousePos) {
		float horizontalScale = Screen.width / defaultDims_.width_;
		float verticalScale = Screen.height / defaultDims_.height_;

		initialScale_ = Mathf.Min(horizontalScale, verticalScale);
		float initialScale = initialScale_;

		//Distance of the data rect, used to mark origin of the gameplay area
		Vector2 gameDataRectCenterToScreenCenter = Vector2Util.ZERO;
		gameDataRectCenterToScreenCenter.y = Screen.height - initialScale * defaultDims_.height_;
		gameDataRectCenterToScreenCenter.x = Screen.width - initialScale * defaultDims_.width_;
		gameDataRectCenterToScreenCenter *= .5f; //--> we are closer by half the distance
		
		mousePos -= gameDataRectCenterToScreenCenter;

		//Basically switch the coordinate space so that now the center of the
		//game data rect is at (0,0); so just scale it to the default data dims.
		mousePos /= initialScale;

		return mousePos;
	}

	private void onMouseMove(Vector2 position) {
		if(!replaying_) {
			MoveRecord record = MoveRecord.Create(
				Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y), 
				timeStamp_);
			moveRecords_.addBefore(record);
		}
	}

	internal void onMouseWheel(Vector2 delta) {
		if(!replaying_) {
			WheelRecord record = WheelRecord.Create(delta, timeStamp_);
			wheelRecords_.addBefore(record);
		}
	}

	/**
	 * \brief Imports log, and converts any records in log
	 * that are relevant at current timeStamp into records.
	 * @param  log  string to import from
	 */
	private void importLog(string log) {
		//Avoid trivial case of empty string being read.
		if(log != "") {
			string[] blocks = log.Split(LogUtil.LOG_RECORD_TYPE_DIVIDER);

			string[] keyLogs = blocks[0].Split(LogUtil.LOG_RECORD_DIVIDER, 
				StringSplitOptions.RemoveEmptyEntries);
			int numKeyLogs = keyLogs.Length;
			for(int i = 0; i < numKeyLogs; ++i) {
				KeyRecord record = KeyRecord.FromString(keyLogs[i]);
				keyRecords_.addBefore(record);
			}
			string[] moveLogs = blocks[1].Split(LogUtil.LOG_RECORD_DIVIDER, 
				StringSplitOptions.RemoveEmptyEntries);
			int numMoveLogs = moveLogs.Length;
			for(int i = 0; i < numMoveLogs; ++i) {
				MoveRecord record = MoveRecord.FromString(moveLogs[i]);
				moveRecords_.addBefore(record);
			}
			string[] wheelLogs = blocks[2].Split(LogUtil.LOG_RECORD_DIVIDER, 
				StringSplitOptions.RemoveEmptyEntries);
			int numWheelLogs = wheelLogs.Length;
			for(int i = 0; i < numWheelLogs; ++i) {
				WheelRecord record = WheelRecord.FromString(wheelLogs[i]);
				wheelRecords_.addBefore(record);
			}
		}
	}

	public void exportLog(StringBuilder builder) {
		//Convert key record to strings.
		for(KeyRecord record = keyRecords_.next_; record != keyRecords_;
			record = record.next_) {
			if(record != keyRecords_.next_) {
				builder.Append(LogUtil.LOG_RECORD_DIVIDER);
			}
			record.ToString(builder);
		}
		builder.Append(LogUtil.LOG_RECORD_TYPE_DIVIDER);
		//Convert mouse move records to string.
		for(MoveRecord record = moveRecords_.next_; record != moveRecords_;
			record = record.next_) {
			if(record != moveRecords_.next_) {
				builder.Append(LogUtil.LOG_RECORD_DIVIDER);
			}
			record.ToString(builder);
		}
		builder.Append(LogUtil.LOG_RECORD_TYPE_DIVIDER);
		//Convert mouse wheel records to string.
		for(WheelRecord record = wheelRecords_.next_; record != wheelRecords_;
			record = record.next_) {
			if(record != wheelRecords_.next_) {
				builder.Append(LogUtil.LOG_RECORD_DIVIDER);
			}
			record.ToString(builder);
		}
	}
}

internal class MouseMoveListener : MergeableInputListener<MouseMoveListener> {
	internal Func<Vector2, bool> callback_;
	private MouseInputSource inputSource_;
	internal MouseMoveListener(uint inputGroups, Func<Vector2, bool> callback, MouseInputSource inputSource)
		: base(inputGroups) { 
		callback_ = callback;
		inputSource_ = inputSource;
	}

	internal override void processListener() {
		inputSource_.processListener(this);
	}
	internal override bool isMergeable(MouseMoveListener o) {
		return callback_ == o.callback_;
	}
}

internal class MouseWheelListener : MergeableInputListener<MouseWheelListener> {
	internal Func<Vector2, bool> callback_;
	private MouseInputSource inputSource_;

	internal MouseWheelListener(uint inputGroups, Func<Vector2, bool> callback, MouseInputSource inputSource)
		: base(inputGroups) { 
		callback_ = callback;
		inputSource_ = inputSource;
	}

	internal override void processListener() {
		inputSource_.processListener(this);
	}
	internal override bool isMergeable(MouseWheelListener o) {
		return callback_ == o.callback_;
	}
}

/**
 * \brief Represents an individual string that is a record
 * of mouse movement. Each record is able to form a doubly linked list
 * with other records.
 */
public class MoveRecord : IFreeable {
	public int posX_;
	public int posY_;
	public int stamp_ = -1;
	public bool propagating_ = true;
	private static readonly Pool<MoveRecord> Pool_ =
		PoolMgr.CreatePool<MoveRecord>(CreateEmpty, 25, false);
	internal MoveRecord prev_;
	internal MoveRecord next_;

	/**
	 * \brief Factory method.
	 * @return  A empty instance of this, with self referencing pointers.
	 */
	public static MoveRecord CreateEmpty() {
		return new MoveRecord();
	}

	/**
	 * \brief Pool create method.  Initializes data in the pooled instance.
	 */
	public static MoveRecord Create(int posX, int posY, int stamp) {
		MoveRecord retVal = Pool_.create();
		retVal.posX_ = posX;
		retVal.posY_ = posY;
		retVal.stamp_ = stamp;
		retVal.propagating_ = true;
		return retVal;
	}
	private MoveRecord() {
		next_ = this;
		prev_ = this;
	}

	/**
	 * Removes instance its current position in the doubly linked list, and creates
	 * a self referencing doubly linked list node.
	 */
	internal void removeFromList() {
		prev_.next_ = next_;
		next_.prev_ = prev_;
		prev_ = this;
		next_ = this;
	}

	/**
	 * Inserts an instance after this node in the list.
	 * @param  o  instance to insert.
	 */
	internal void addAfter(MoveRecord o) {
		o.next_ = next_;
		o.prev_ = this;
		next_.prev_ = o;
		next_ = o;
	}

	/**
	 * Inserts an instance before this node in the list.
	 * @param  o  instance to insert.
	 */
	internal void addBefore(MoveRecord o) {
		o.next_ = this;
		o.prev_ = prev_;
		prev_.next_ = o;
		prev_ = o;
	}

	public bool isMoveOut() {
		return (posX_ == int.MaxValue && posY_ == int.MaxValue);
	}

	/*ToString, FromString, and free(), are used for more log record-ing functionality.*/
	public override string ToString() {
		return stamp_ + LogUtil.LOG_INNER_DIVIDER[0].ToString() + posX_ + 
			LogUtil.LOG_INNER_DIVIDER[0].ToString() + posY_;
	}

	public void ToString(StringBuilder builder) {
		builder.Append(stamp_);
		builder.Append(LogUtil.LOG_INNER_DIVIDER);
		builder.Append(posX_);
		builder.Append(LogUtil.LOG_INNER_DIVIDER);
		builder.Append(posY_);
	}

	public static MoveRecord FromString(String data) {
		string[] split = data.Split(LogUtil.LOG_INNER_DIVIDER, 
			StringSplitOptions.RemoveEmptyEntries);
		int stamp = int.Parse(split[0]);
		int posX = int.Parse(split[1]);
		int posY = int.Parse(split[2]);
		return Create(posX, posY, stamp);
	}
	public void free() {
		removeFromList();
		Pool_.free(this);
	}
}

}
