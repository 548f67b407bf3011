using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SyvaRel;
using System.Threading;
using System.Text.RegularExpressions;

namespace SyvaRel {
	public class Input {
		// mouse

		const int STATE_MOUSEMODE = 0;
		const int STATE_IDLE = 1;

		const int PHONE_BUSY = 0;
		const int PHONE_READY = 1;

		const int PIC_ZOOM_NORMAL = 0;
		const int PIC_ZOOM_CHANGE = 1;
		const int PIC_ZOOM_IN = 2;
		const int PIC_ZOOM_OUT = 3;

		// packet layout
		const int PACKET_LENGTH = 6;
		const int PACKET_HEAD_LENGTH = 4;
		const int TYPE_PRESSMOUSE = 1;
		const int SETTING_ON = 1;

		// mouse commands (second byte of a packet)
		const int CMD_NULL = 0;
		const int CMD_KEY_PRESS = 1;
		const int CMD_PICTURE_DISPLAYED = 2;
		const int CMD_UNLOAD = 3;
		const int CMD_KEY_RELEASE = 4;
		const int CMD_TEXT_INPUT = 5;
		const int CMD_CLEAR = 6;
		const int CMD_UPDATE = 11;
		const int CMD_START = 12;
		const int CMD_R_KEY = 13;

		// keys (fifth byte of a key press packet)
		const int KEY_RIGHT_CLICK = 0;
		const int KEY_SPACE = 1;
		const int KEY_HOLD_1 = 2;
		const int KEY_ENTER = 3;
		const int KEY_HOLD_2 = 4;
		const int KEY_SELECT = 5;
		const int KEY_HOLD_3 = 6;
		const int KEY_ZOOM_IN = 7;
		const int KEY_HOLD_4 = 8;
		const int KEY_ZOOM_OUT = 9;
		const int KEY_LEFT = 10;
		const int KEY_RIGHT = 11;
		const int KEY_UP = 12;
		const int KEY_DOWN = 13;
		const int KEY_CLICK = 14;
		const int KEY_CLICK_2 = 15;
		const int KEY_HOLD_5 = 16;

		private static Object locker = new Object();
		Logic myLogic;
		Settings mySettings;
		int readyToSendPic;
		int pic_mode;
		private System.Threading.Timer updateTimer;
		private volatile bool updateTimerRunning;
		private System.Threading.Timer rTimer;
		private bool rTimerRunning;

		/// <summary>
		/// savedPacket is 6 bytes; the others are 4-byte header-only packets with no key or
		/// payload.
		/// </summary>
		byte[] savedPacket, updatePacket, startPacket, rPacket;
		int repeatCount;
		bool rKey;
		int state;
		int rDur;

		public Input(Logic l, Settings s) {
			myLogic = l;
			mySettings = s;
			readyToSendPic = PHONE_READY;
			pic_mode = PIC_ZOOM_NORMAL;
			updateTimerRunning = false;
			rTimerRunning = false;

			savedPacket = new byte[PACKET_LENGTH];
			savedPacket[0] = TYPE_PRESSMOUSE;
			savedPacket[1] = CMD_NULL;
			savedPacket[2] = 0;
			savedPacket[3] = 0;
			savedPacket[4] = 0;
			savedPacket[5] = 0;

			updatePacket = new byte[PACKET_LENGTH - 2];
			updatePacket[0] = TYPE_PRESSMOUSE;
			updatePacket[1] = CMD_UPDATE;
			updatePacket[2] = 0;
			updatePacket[3] = 0;

			startPacket = new byte[PACKET_LENGTH - 2];
			startPacket[0] = TYPE_PRESSMOUSE;
			startPacket[1] = CMD_START;
			startPacket[2] = 0;
			startPacket[3] = 0;

			rPacket = new byte[PACKET_LENGTH - 2];
			rPacket[0] = TYPE_PRESSMOUSE;
			rPacket[1] = CMD_R_KEY;
			rPacket[2] = 0;
			rPacket[3] = 0;

			repeatCount = 0;
			rKey = false;
			rDur = 0;
			state = STATE_IDLE;
		}

		// STATE functions
		public void executePacket(byte[] data, int acc) {
			// One static lock serialises packets and both timer callbacks; it is reentrant, so
			// updateTimerCallback may call this while holding it.
			lock (locker) {
				switch (state) {
					// While idle, only START and UNLOAD are acted on; every other command is
					// dropped until START arrives.
					case STATE_IDLE:
						switch (data[1]) {
							case CMD_UNLOAD:
								executeUnload(data, acc);
								state = STATE_IDLE;
								break;
							case CMD_START:
								startMouseController();
								state = STATE_MOUSEMODE;
								break;
							default:
								break;
						}
						break;
					case STATE_MOUSEMODE:
						switch (data[1]) {
							case CMD_START:
								startMouseController();
								break;

							case CMD_KEY_PRESS:
								executeKeyPress(data, acc);

								// Once the R timer has fired, every later key press also forces a
								// client reset.
								if (rKey) {
									executeRKey();
								}
								break;

							case CMD_PICTURE_DISPLAYED:
								executePictureDisplayed(data, acc);
								break;

							case CMD_UNLOAD:
								executeUnload(data, acc);
								state = STATE_IDLE;
								break;

							case CMD_KEY_RELEASE:
								executeKeyRelease(data, acc);
								break;

							case CMD_UPDATE:
								executeUpdate();
								break;

							case CMD_TEXT_INPUT:
								executeTextInput(data, acc);
								break;

							case CMD_CLEAR:
								executeClearKey();
								break;

							case CMD_R_KEY:
								executeRKey();
								break;
							default:
								break;
						}
						break;
				}
			}
		}

		public void startMouse() {
			executePacket(startPacket, 0);
		}

		// start
		void startMouseController() {
			if (mySettings.ShowDesktop == SETTING_ON) {
				Win32.POINTAPI pos = new Win32.POINTAPI();
				pos.x = 0;
				pos.y = 0;

				Win32.GetCursorPos(ref pos);	// current cursor position
				myLogic.sendDesktop(pos.x, pos.y, PIC_ZOOM_NORMAL);
			} else {
				// Without desktop pictures, a bare 4-byte CMD_NULL packet is sent in their place.
				byte[] sp = new byte[PACKET_LENGTH - 2];
				sp[0] = TYPE_PRESSMOUSE;
				sp[1] = CMD_NULL;
				sp[2] = 0;
				sp[3] = 0;

				myLogic.write(sp);
			}

			StartUpdateTimer();
			startRTimer();
		}

		// unload
		void executeUnload(byte[] data, int acc) {
			resetMouseController(true);	// isAlive			
		}

		// text
		void executeTextInput(byte[] data, int acc) {
			// The payload starts after the 4-byte header; its length is clamped to the bytes
			// present and never goes below 0.
			int len = Common.getLength(data);
			int available = data.Length - PACKET_HEAD_LENGTH;
			if (len > available)
				len = available;
			if (len < 0)
				len = 0;
			char[] key = new char[len];
			for (int i = 0; i < len; i++) {
				// Each byte becomes one char, so only single-byte characters come through
				// unchanged.
				key[i] = (char)data[i + PACKET_HEAD_LENGTH];
			}

			String keyString = new String(key);
			// Characters that SendKeys reads as keys or modifiers go in braces, so the text is
			// typed as it is.
			SendKeys.SendWait(Regex.Replace(keyString, "[+^%~(){}]", "{$0}"));

			StartUpdateTimer();
			DoLButtonClick();
		}

		void executeClearKey() {
			sendBackSpace();
			flushLatestPic();
			DoLButtonClick();
		}

		void sendBackSpace() {
			SendKeys.SendWait("{BACKSPACE}");
		}

		void sendEnter() {
			SendKeys.SendWait("{ENTER}");
		}

		void sendSpace() {
			SendKeys.SendWait(" ");
		}

		// update
		void executePictureDisplayed(byte[] data, int acc) {
			myLogic.mouseDebugSendPicAck();
			// Only one picture is in flight at a time; this ack re-enables sending.
			readyToSendPic = PHONE_READY;
		}

		void executeKeyRelease(byte[] data, int acc) {
			repeatCount = 0;
		}

		void executeKeyPress(byte[] data, int acc) {
			sendMouseMove(data, acc);
		}

		void executeKeyRepeat() {
			sendMouseMove(savedPacket, 0);
		}

		void executeUpdate() {
			flushLatestPic();
		}

		void executeRKey() {
			myLogic.mouseDebugForce();
			myLogic.force();
			// Clearing the flag stops the one-second refresh until StartUpdateTimer runs again.
			updateTimerRunning = false;
		}

		private void sendMouseMove(byte[] data, int acc) {
			Win32.POINTAPI pos = new Win32.POINTAPI();

			pos.x = 0;
			pos.y = 0;

			Win32.GetCursorPos(ref pos);	// current cursor position
			// Bytes 1 to 5 are kept before any early return, so executeKeyRepeat can replay the
			// last press.
			savedPacket[1] = data[1];
			savedPacket[2] = data[2];
			savedPacket[3] = data[3];
			savedPacket[4] = data[4];
			savedPacket[5] = data[5];

			switch (data[4]) {
				case KEY_RIGHT_CLICK:
					// Clicks are skipped when isConnected rejects the packet.
					if (!myLogic.isConnected(data))
						return;
					DoRButtonClick();
					break;

				case KEY_SPACE:
					sendSpace();
					DoLButtonClick();
					break;

				case KEY_ENTER:
					sendEnter();
					DoLButtonClick();
					break;

				case KEY_SELECT:
					if (!myLogic.isConnected(data))
						return;
					DoLButtonClick();
					break;

				case KEY_ZOOM_IN:
					pic_mode = PIC_ZOOM_IN;
					break;

				case KEY_ZOOM_OUT:
					pic_mode = PIC_ZOOM_OUT;
					break;

				case KEY_LEFT:
					moveMouse(pos, -1, 0);
					break;

				case KEY_RIGHT:
					moveMouse(pos, 1, 0);
					break;

				case KEY_UP:
					moveMouse(pos, 0, -1);
					break;

				case KEY_DOWN:
					moveMouse(pos, 0, 1);
					break;

				case KEY_CLICK:
				case KEY_CLICK_2:
					if (!myLogic.isConnected(data))
						return;
					DoLButtonClick();
					break;

				case KEY_HOLD_1:
				case KEY_HOLD_2:
				case KEY_HOLD_3:
				case KEY_HOLD_4:
				case KEY_HOLD_5:
					// Hold keys leave the cursor in place but still count as a repeat and may send
					// a picture.
					moveMouse(pos, 0, 0);
					break;

				default:
					break;
			}
		}

		private void moveMouse(Win32.POINTAPI pos, int stepx, int stepy) {
			int speedMode = 0;

			repeatCount++;

			// The step grows with held repeats: 1-4 give 3 px, 5 gives 5, 6-7 give 8, 8 gives 12,
			// 9-12 give 18, then 30. The tenth KEY_RIGHT moves 18 px right.
			if (repeatCount <= 3)
				speedMode = 3;
			else if (repeatCount <= 4)
				speedMode = 3;
			else if (repeatCount <= 5)
				speedMode = 5;
			else if (repeatCount <= 7)
				speedMode = 8;
			else if (repeatCount <= 8)
				speedMode = 12;
			else if (repeatCount <= 12)
				speedMode = 18;
			else
				speedMode = 30;

			Win32.SetCursorPos(pos.x + (stepx * speedMode), pos.y + (stepy * speedMode));		// move mouse pointer

			if (mySettings.ShowDesktop == SETTING_ON) {
				if (readyToSendPic == PHONE_READY) {
					readyToSendPic = PHONE_BUSY;
					sendPicToPhone();
				} else {
					// A picture is still awaiting its ack, so this frame is skipped.
					myLogic.mouseDebugSendPicFail();
				}
			}
		}

		void flushLatestPic() {
			if (readyToSendPic == PHONE_READY) {
				readyToSendPic = PHONE_BUSY;
				sendPicToPhone();
			} else {
				myLogic.mouseDebugSendPicFail();
			}
		}

		void sendPicToPhone() {
			Win32.POINTAPI pos = new Win32.POINTAPI();
			pos.x = 0;
			pos.y = 0;

			Win32.GetCursorPos(ref pos);

			myLogic.mouseDebugSendPic();
			myLogic.sendDesktop(pos.x, pos.y, pic_mode);
			// Zoom applies to one picture only.
			pic_mode = PIC_ZOOM_NORMAL;
		}

		public void resetMouseController(bool isAlive) {
			StopUpdateTimer();
			repeatCount = 0;
			readyToSendPic = PHONE_READY;
			state = STATE_IDLE;
			stopRTimer();
			rKey = false;

			if (isAlive)
				myLogic.showMain();
		}

		private void DoRButtonClick() {
			Win32.Input[] inputStruct = new Win32.Input[2];

			// Type 0 is a mouse event. dx and dy are ignored without a move flag, so the click
			// lands at the current cursor. Down and up go in one SendInput call so other input is
			// not inserted between them.
			inputStruct[0].type = 0;
			inputStruct[0].dx = 100;
			inputStruct[0].dy = 100;
			inputStruct[0].mouseData = 0;
			inputStruct[0].dwFlags = Win32.MOUSEEVENTF_RIGHTDOWN;
			inputStruct[0].time = 0;
			inputStruct[0].dwExtra = 0;

			inputStruct[1].type = 0;
			inputStruct[1].dx = 100;
			inputStruct[1].dy = 100;
			inputStruct[1].mouseData = 0;
			inputStruct[1].dwFlags = Win32.MOUSEEVENTF_RIGHTUP;
			inputStruct[1].time = 0;
			inputStruct[1].dwExtra = 0;

			Win32.SendInput(2, inputStruct, Marshal.SizeOf(inputStruct[0].GetType()));
		}

		private void DoLButtonClick() {
			Win32.Input[] inputStruct = new Win32.Input[2];

			inputStruct[0].type = 0;
			inputStruct[0].dx = 100;
			inputStruct[0].dy = 100;
			inputStruct[0].mouseData = 0;
			inputStruct[0].dwFlags = Win32.MOUSEEVENTF_LEFTDOWN;
			inputStruct[0].time = 0;
			inputStruct[0].dwExtra = 0;

			inputStruct[1].type = 0;
			inputStruct[1].dx = 100;
			inputStruct[1].dy = 100;
			inputStruct[1].mouseData = 0;
			inputStruct[1].dwFlags = Win32.MOUSEEVENTF_LEFTUP;
			inputStruct[1].time = 0;
			inputStruct[1].dwExtra = 0;

			Win32.SendInput(2, inputStruct, Marshal.SizeOf(inputStruct[0].GetType()));
		}

		private void startRTimer() {
			if (rTimerRunning == false) {
				// rDur is never reset: the first three starts wait 30 seconds, later ones 5.
				rDur++;
				TimerCallback timerCB = new TimerCallback(rTimerCallback);
				if (rDur <= 3) {
					rTimer = new System.Threading.Timer(timerCB, null, 30000, Timeout.Infinite);
				} else {
					rTimer = new System.Threading.Timer(timerCB, null, 5000, Timeout.Infinite);
				}
				rTimerRunning = true;
			}
		}

		private void stopRTimer() {
			// The flag is cleared before Dispose, so a callback already running does nothing.
			rTimerRunning = false;
			if (rTimer != null) {
				rTimer.Dispose();
			}
		}

		// send back R key once the timer expires,
		// resets the client
		private void rTimerCallback(Object state) {
			// Fires once; startRTimer will not re-arm it until a reset clears rTimerRunning.
			if (rTimerRunning) {
				executePacket(rPacket, 0);
				rKey = true;
			}
		}

		private void StartUpdateTimer() {
			TimerCallback timerCB = new TimerCallback(updateTimerCallback);
			updateTimer = new System.Threading.Timer(timerCB, null, 1000, Timeout.Infinite);
			updateTimerRunning = true;
		}

		private void StopUpdateTimer() {
			updateTimerRunning = false;
			if (updateTimer != null) {
				updateTimer.Dispose();
				updateTimer = null;
			}
		}

		private void updateTimerCallback(Object state) {
			lock (locker) {
				if (updateTimerRunning == true) {
					// Pictures are refreshed only while no key is held; the one-shot timer is
					// re-armed every second.
					if (mySettings.ShowDesktop == SETTING_ON && repeatCount == 0) {
						executePacket(updatePacket, 0);
					}

					StopUpdateTimer();
					StartUpdateTimer();
				}
			}
		}
	}
}
