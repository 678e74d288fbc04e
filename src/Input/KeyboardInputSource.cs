using System;
using System.Text;
using System.Collections.Generic;
using Util;
using Input;
using UnityEngine;

namespace Input {

/**
 * \brief Represents an individual string that is a record
 * of keyboard data. Each record is able to form a doubly linked list
 * with other records.
 */
public class KeyRecord : IFreeable {
	private static readonly string UP_VAL = "U";
	private static readonly string DOWN_VAL = "D";
	public int stamp_ = -1;
	public int key_;
	public InputState state_;
	private static readonly Pool<KeyRecord> Pool_ =
		PoolMgr.CreatePool<KeyRecord>(CreateEmpty, 25, false);
	internal KeyRecord prev_;
	internal KeyRecord next_;

	/**
	 * \brief Factory method.
	 * @return  A empty instance of this, with self referencing pointers.
	 */
	public static KeyRecord CreateEmpty() {
		return new KeyRecord();
	}

	/**
	 * \brief Pool create method.  Initializes data in the pooled instance.
	 */
	public static KeyRecord Create(int key, InputState state, int stamp) {
		KeyRecord retVal = Pool_.create();
		retVal.key_ = key;
		retVal.state_ = state;
		retVal.stamp_ = stamp;
		return retVal;
	}
	private KeyRecord() {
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
	internal void addAfter(KeyRecord o) {
		o.next_ = next_;
		o.prev_ = this;
		next_.prev_ = o;
		next_ = o;
	}

	/**
	 * Inserts an instance before this node in the list.
	 * @param  o  instance to insert.
	 */
	internal void addBefore(KeyRecord o) {
		o.next_ = this;
		o.prev_ = prev_;
		prev_.next_ = o;
		prev_ = o;
	}

	/*ToString, FromString, and free(), are used for more log record-ing functionality.*/
	public override string ToString() {
		if(state_ == InputState.UP) {						
			return stamp_ + LogUtil.LOG_INNER_DIVIDER[0].ToString() + key_ + LogUtil.LOG_INNER_DIVIDER[0].ToString() + UP_VAL;
		}
		else {
			return stamp_ + LogUtil.LOG_INNER_DIVIDER[0].ToString() + key_ + LogUtil.LOG_INNER_DIVIDER[0].ToString() + DOWN_VAL;
		}
	}

	public void ToString(StringBuilder builder) {
		builder.Append(stamp_);
		builder.Append(LogUtil.LOG_INNER_DIVIDER);
		builder.Append(key_);
		builder.Append(LogUtil.LOG_INNER_DIVIDER);
		if(state_ == InputState.UP) {
			builder.Append(UP_VAL);
		}
		else {
			builder.Append(DOWN_VAL);
		}
	}

	public static KeyRecord FromString(String data) {
		string[] split = data.Split(LogUtil.LOG_INNER_DIVIDER, StringSplitOptions.RemoveEmptyEntries);
		int stamp = int.Parse(split[0]);
		int key = int.Parse(split[1]);
		InputState state;
		if(split[2] == UP_VAL) {
			state = InputState.UP;
		}
		else {
			state = InputState.DOWN;
		}
		return Create(key, state, stamp);
	}
	public void free() {
		removeFromList();
		Pool_.free(this);
	}
}

/**
 * \brief Represents an individual string that is a record
 * of character input. Each record is able to form a doubly linked list
 * with other records.
 */
public class CharRecord : IFreeable {
	public int stamp_ = -1;
	public bool propagating_ = true;
	public char char_;
	private static readonly Pool<CharRecord> Pool_ =
		PoolMgr.CreatePool<CharRecord>(CreateEmpty, 25, false);
	internal CharRecord prev_;
	internal CharRecord next_;

	public static CharRecord CreateEmpty() {
		return new CharRecord();
	}

	public static CharRecord Create(char character, int stamp) {
		CharRecord retVal = Pool_.create();
		retVal.char_ = character;
		retVal.stamp_ = stamp;
		retVal.propagating_ = true;
		return retVal;
	}

	private CharRecord() {
		next_ = this;
		prev_ = this;
	}

	internal void removeFromList() {
		prev_.next_ = next_;
		next_.prev_ = prev_;
		prev_ = this;
		next_ = this;
	}

	internal void addAfter(CharRecord o) {
		o.next_ = next_;
		o.prev_ = this;
		next_.prev_ = o;
		next_ = o;
	}

	internal void addBefore(CharRecord o) {
		o.next_ = this;
		o.prev_ = prev_;
		prev_.next_ = o;
		prev_ = o;
	}

	public override string ToString() {
		return stamp_ + LogUtil.LOG_INNER_DIVIDER[0].ToString() + char_;
	}

	public void ToString(StringBuilder builder) {
		builder.Append(stamp_);
		builder.Append(LogUtil.LOG_INNER_DIVIDER[0]);
		builder.Append(char_);
	}

	public static CharRecord FromString(String data) {
		string[] split = data.Split(LogUtil.LOG_INNER_DIVIDER, StringSplitOptions.RemoveEmptyEntries);
		int stamp = int.Parse(split[0]);
		return Create(char.Parse(split[1]), stamp);
	}

	public void free() {
		removeFromList();
		Pool_.free(this);
	}
}

/**
 *  \brief Keyboard implementation of InputSource using recording for 
 *  deterministic play back.
 */
public class KeyboardInputSource : InputSource {
	/**
	 * \brief We have to have this method to determine the
	 * correct length of the keyCode array, since KeyCode is
	 * an Enum type and the number of keys varies between developing
	 * environment and console.
	 */
	private static int FindKeyCodeArrLength() {
		string[] keys = Enum.GetNames(typeof(KeyCode));
		int numKeys = keys.Length;
		int maxVal = 0;
		for(int i = 0; i < numKeys; ++i) {
			int keyCode = (int)Enum.Parse(typeof(KeyCode), keys[i]);
			if(keyCode > maxVal) {
				maxVal = keyCode;
			}
		}
		return maxVal + 1;
	}

	/*Total number of keys*/
	private static readonly int KEY_STATE_COUNT = FindKeyCodeArrLength();

	//MEMBER VARS----------------------------

	private bool replaying_;
	private bool keepRecords_;
	private ConstReference<int> timeStamp_;
	private ConstReference<InputGroup> activeGroup_;
	/*Holds the state of every key on the keyboard.*/
	private List<InputState> keyStates_ = ListUtil.Create<InputState>(KEY_STATE_COUNT, InputState.UP);
	/**List of key id awaiting cleanup. Contains secondary list link, so will always only
	 * have one copy of key id awaiting cleanup. Used to avoid iterating whole array each frame*/
	private List<int> awaitingCleanup_ = new List<int>();
	/**Sentinel node of Record doubly lin
	 * ked list*/
	private KeyRecord keyRecords_ = KeyRecord.CreateEmpty();
	/**Iterates over record list as computation is performed on records.*/
	private KeyRecord keyRecordsIt_;
	private CharRecord charRecords_ = CharRecord.CreateEmpty();
	private CharRecord charRecordsIt_;

	//CONSTRUCTORS--------------------

	public KeyboardInputSource(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, bool keepRecords)
		: this (timeStamp, activeGroup, keepRecords, false) {}

	public KeyboardInputSource(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, string replayLog) 
		: this (timeStamp, activeGroup, false, true) {
		importLog(replayLog);
	}

	public KeyboardInputSource(ConstReference<int> timeStamp, ConstReference<InputGroup> activeGroup, bool keepRecords, bool replaying) {
		replaying_ = replaying;
		keepRecords_ = keepRecords;
		timeStamp_ = timeStamp;
		activeGroup_ = activeGroup;

		keyRecordsIt_ = keyRecords_;
		charRecordsIt_ = charRecords_;
	}

	internal void onKeyUp(int keyCode) {
		if(!replaying_) {
			if(keyCode >= KEY_STATE_COUNT) {
				return;
			}
			KeyRecord record = KeyRecord.Create(keyCode, InputState.UP, timeStamp_);
			keyRecords_.addBefore(record);
		}
	}

	internal void onKeyDown(int keyCode) {
		if(!replaying_) {
			if(keyCode >= KEY_STATE_COUNT) {
				return;
			}
			KeyRecord record = KeyRecord.Create(keyCode, InputState.DOWN, timeStamp_);
			keyRecords_.addBefore(record);
		}
	}

	internal void onCharacterPressed(char character) {
		if(!replaying_) {
			CharRecord record = CharRecord.Create(character, timeStamp_);
			charRecords_.addBefore(record);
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

	/**
	 * \brief Should be called at the end of each frame to remove PRESSED
	 * and RELEASED outputs.
	 */
	public void decayKeyStates() {
		InputSourceUtil.DecayKeyStates(keyStates_, awaitingCleanup_);
	}

	public void update() {
		//Updates key states
		for (KeyRecord keyRecord = keyRecordsIt_; 
				keyRecord.next_.stamp_ == timeStamp_; keyRecord = keyRecord.next_) {
			
			KeyRecord it = keyRecord.next_;
			InputState curState = keyStates_[it.key_];
			if(it.state_ == InputState.UP) {
				//Key is up; so add awaiting cleanup to decay from released --> up 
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
				//Key is down so if this key was up, or was in released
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
		}
	}

	public void cleanRecords() {
		//Remove processed key records
		while(keyRecordsIt_.next_.stamp_ == timeStamp_) {
			KeyRecord it = keyRecordsIt_.next_;
			if(keepRecords_) {
				keyRecordsIt_ = it;
			}
			else {
				it.free();
			}
		}
		//Hmm....need to adjust the iterators, since we still want access
		//to these records in the current frame
		if (keepRecords_) {
			while(keyRecordsIt_.next_.stamp_ == timeStamp_) {
				keyRecordsIt_ = keyRecordsIt_.next_;
			}
			while(charRecordsIt_.next_.stamp_ == timeStamp_) {
				charRecordsIt_ = charRecordsIt_.next_;
			}
		}
		else {
			while(keyRecordsIt_.next_.stamp_ == timeStamp_) {
				keyRecordsIt_.next_.free();
			}
			while(charRecordsIt_.next_.stamp_ == timeStamp_) {
				charRecordsIt_.next_.free();
			}
		}
	}

	/**
	 * \brief Iterates over all records that have yet to be processed, 
	 * and sends them to the listener if the listener is active according
	 * to its input groups.
	 * @param listener Listener to send records to.
	 */
	internal void processListener(KeyboardListener listener) {
		//Process character events in order that they happened
		for(CharRecord iterator = charRecordsIt_.next_; 
				iterator.stamp_ == timeStamp_; iterator = iterator.next_) {
			if(iterator.propagating_ && (listener.groups_ & activeGroup_.value_.flag_) > 0u) {

				iterator.propagating_ = listener.callback_(iterator.char_);
			}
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

			string[] keyLogs = blocks[0].Split(LogUtil.LOG_RECORD_DIVIDER, StringSplitOptions.RemoveEmptyEntries);
			int numKeyLogs = keyLogs.Length;
			for(int i = 0; i < numKeyLogs; ++i) {
				KeyRecord record = KeyRecord.FromString(keyLogs[i]);
				keyRecords_.addBefore(record);
			}
			string[] charLogs = blocks[1].Split(LogUtil.LOG_RECORD_DIVIDER, StringSplitOptions.RemoveEmptyEntries);
			int numCharLogs = charLogs.Length;
			for(int i = 0; i < numCharLogs; ++i) {
				CharRecord record = CharRecord.FromString(charLogs[i]);
				charRecords_.addBefore(record);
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
		//Convert character records to string.
		for(CharRecord record = charRecords_.next_; record != charRecords_;
			record = record.next_) {
			if(record != charRecords_.next_) {
				builder.Append(LogUtil.LOG_RECORD_DIVIDER);
			}
			record.ToString(builder);
		}
	}
}

internal class KeyboardListener : MergeableInputListener<KeyboardListener> {
	internal Func<char, bool> callback_;

	private KeyboardInputSource inputSource_;

	internal KeyboardListener(uint inputGroups, Func<char, bool> callback, KeyboardInputSource inputSource)
		: base(inputGroups) { 
		callback_ = callback;
		inputSource_ = inputSource;
	}

	internal override void processListener() {
		inputSource_.processListener(this);
	}

	internal override bool isMergeable(KeyboardListener o) {
		return callback_ == o.callback_;
	}
}

}
