/*
 * Holds the codes and limits the program shares: application types, keypad codes, application
 * events, general and mouse command bytes, zoom and title-canvas modes, Bluetooth stack kinds,
 * main-frame message ids, dialog return codes, registry names, size limits and connection states.
 * Every member is static, so the class is used by its name and an instance carries nothing. Only
 * NATIVE_BLUETOOTH and EXP can change, and every other member is a compile-time constant.
 */
namespace SyvaRel
{
	public class Constants
	{
		// App type
		public const int APP_INVALID_VALUE = 0;
		/// <summary>
		/// No type is numbered 5, so the sequence jumps from 4 to 6.
		/// </summary>
		public const int APP_KEY_MAP = 1;
		public const int APP_VB_SCRIPT = 2;
		public const int APP_JAVA_SCRIPT = 3;
		public const int APP_TORLATEC_SCRIPT = 4;
		public const int APP_GROUP = 6;
		public const int APP_INTERNAL_SCRIPT =  7;
		public const int APP_FILE_ACTION = 8;

		public Constants()
		{
		}

		// General value
		public const byte NUM0 = 0;
		/// <summary>
		/// Each digit code equals its digit, so NUM7 is 7, and the navigation and special keys
		/// follow from 10 to 18.
		/// </summary>
		public const byte NUM1 = 1;
		public const byte NUM2 = 2;
		public const byte NUM3 = 3;
		public const byte NUM4 = 4;
		public const byte NUM5 = 5;
		public const byte NUM6 = 6;
		public const byte NUM7 = 7;
		public const byte NUM8 = 8;
		public const byte NUM9 = 9;
		public const byte NUM_LEFT = 10;
		public const byte NUM_RIGHT = 11;
		public const byte NUM_UP = 12;
		public const byte NUM_DOWN = 13;
		public const byte NUM_PRESS = 14;
		public const byte NUM_FIRE = 15;
		public const byte KEY_STAR = 16;
		public const byte KEY_POUND = 17;
		public const byte KEY_CLEAR = 18;

		/// <summary>
		/// These two are static fields rather than constants, so they can be changed at run time
		/// and are read wherever they are used. Const values, by contrast, are copied into the code
		/// that uses them at compile time.
		/// </summary>
		public static bool NATIVE_BLUETOOTH = true;
		public static bool EXP = false;

		// App Events
		public const int TYPE_etActivate = 1;
		public const int TYPE_etBegin = 2;
		public const int TYPE_etBack = 3;
		public const int TYPE_etNext = 4;
		public const int TYPE_etKeyPress = 5;
		public const int TYPE_etKeyRelease = 6;
		public const int TYPE_etIntegerInput = 7;
		public const int TYPE_etTextInput = 8;
		public const int TYPE_etTimer = 9;
		/// <summary>
		/// Event numbers 10 and 11 are not defined, so the event codes are not contiguous.
		/// </summary>
		public const int TYPE_etOutOfRange = 12;

		// Wireless Command
		public const byte PACK_QUERYFORAPP = 1;
		public const byte PACK_MENUTEXTINPUT = 2;
		public const byte PACK_MENUINTINPUT = 3;
		public const byte PACK_KEYPRESS = 4;
		public const byte PACK_KEYRELEASE = 5;
		public const byte PACK_INTEGERINPUT = 6;
		public const byte PACK_BACK = 7;
		public const byte PACK_NEXT = 9;
		public const byte PACK_TEXTINPUT = 10;
		public const byte PACK_CANSHOWIMAGE = 11;
		public const byte PACK_SCREENPROPERTY = 12;
		public const byte PACK_RSP_ALIVE = 13;
		public const byte PACK_RSP_VERSION = 14;
		public const byte PACK_DISCONNECT = 15;
		public const byte PACK_RSP_ACK = 16;

		// Wireless Mouse Command
		public const byte PACK_MOUSE_KEY_PRESS = 1;
		public const byte PACK_MOUSE_PICTURE_DISPLAYED = 2;
		public const byte PACK_MOUSE_UNLOAD = 3;
		public const byte PACK_MOUSE_KEY_RELEASE = 4;
		public const byte PACK_MOUSE_TEXT_INPUT = 5;
		public const byte PACK_MOUSE_CLEAR_KEY = 6;
		public const byte PACK_MOUSE_UPDATE = 11;
		public const byte PACK_MOUSE_START = 12;
		public const byte PACK_MOUSE_R = 13;

		// For image zooming
		public const int PIC_ZOOM_NORMAL = 0;
		public const int PIC_ZOOM_CHANGE = 1;
		public const int PIC_ZOOM_IN = 2;
		public const int PIC_ZOOM_OUT = 3;

		// For Repeat event
		public const byte PACK_REPEAT_EVE = 1;

		// For title canvas indication
		public const byte TITLECANVAS_TEXT = 0;
		public const byte TITLECANVAS_TEXT_IMAGE_NOTIFY = 1;
		public const byte TITLECANVAS_IMAGE_UPDATE = 2;
		public const byte TITLECANVAS_TEXT_UPDATE = 3;

		public const string STR_SUPER_NODE_NAME = "Remote Controller";
		public const string STR_MOUSE_CONTROLLER = "Mouse Controller";
		public const string STR_SYSTEM_VOLUME = "System Volume";
		public const string STR_START_SCREENSAVER = "Start ScreenSaver";
		public const string STR_LOCK_WORKSTATION = "Lock Workstation";
		public const string STR_SHUTDOWN_WINDOWS = "Shutdown Windows";
		public const string STR_REBOOT_WINDOWS = "Reboot Windows";
		public const string STR_DISCONNECT = "Disconnect";
		public const string STR_ITUNE = "Itune";

		public const bool DEVELOPMENT_MODE = false;
		/// <summary>
		/// Bluetooth stack kinds run from 0 to 3, and BLUETOOTH_NO, at 4, marks that there is no
		/// stack.
		/// </summary>
		public const int	BLUETOOTH_WIDCOM = 0;
		public const int	BLUETOOTH_TOSHIBA = 1;
		public const int	BLUETOOTH_MICROSOFT = 2;
        public const int    BLUETOOTH_BLUESOLEIL = 3;
        public const int    BLUETOOTH_NO = 4;

		// Main frame messages
		public const int MSG_COM_PORT_DATA = 0;
		public const int MSG_UPDATE_PHONE = 1;
		public const int MSG_SCRIPT_TIMER = 2;
		public const int MSG_ALIVE_TIMER = 3;
		public const int MSG_PC_DISCONNECT = 4;

		public const int RETURN_CANCEL = 0;
		public const int RETURN_OK = 1;
		public const int RETURN_ABOVE = 2;
		public const int RETURN_ADD = 3;
		public const int MAX_PERCENTAGE_VALUE = 100;

		public const int CURRENT_VERSION = 1; 

		/// <summary>
		/// These are verbatim strings, so the backslash is a path separator rather than an escape,
		/// and both paths are relative.
		/// </summary>
		public const string HELP_FILE_NAME = @"Doc\Phone Remote Control Help.chm";
		public const string SCRIPT_HELP_FILE_NAME = @"Doc\Scripts & Keymaps Help.htm";

		public const int SCRIPT_VB = 0;
		public const int SCRIPT_JAVA = 1;

		public const string REGISTRY_KEY_NAME = "PhoneRemoteControl";
		public const int MAX_DATA_SIZE = 128000;

		public const int SCREENSAVER_OFF = 0;
		public const int SCREENSAVER_ON = 1;

		public const int RECONNECT_TIME = 10000;

		public const string INSTALL_DATE = "INSDATE";
		public const string EXPIRE_DATE = "EXPDATE";
		public const string CURRENT_DATE = "CURDATE";
		public const int MAX_TRIAL_DAYS = 7;

		public const int STATE_CONNECTED = 0;
		public const int STATE_DISCONNECTED = 1;
		public const int STATE_DISCONNECTING = 2;		
		public const int MAX_SEND_PACKET_SIZE = 4090;
		public const int WIFI_PORT = 54768;
		public const int MOUSE_ACCELERATION = 7;

		public const string PROGRAM_NAME = "PC Remote Control";
	}//public class Constants
}
