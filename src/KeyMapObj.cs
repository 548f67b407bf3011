/*
 * Holds one string per keypad key plus name, help, app, executable, title and class-name text; all
 * start empty and can be reset together.
 */
#region Using directives


#endregion

namespace SyvaRel {
	public class KeyMapObj {
		public string NUM0;
		public string NUM1;
		public string NUM2;
		public string NUM3;
		public string NUM4;
		public string NUM5;
		public string NUM6;
		public string NUM7;
		public string NUM8;
		public string NUM9;
		public string NUM_LEFT;
		public string NUM_RIGHT;
		public string NUM_UP;
		public string NUM_DOWN;
		public string NUM_PRESS;
		public string NUM_FIRE;
		public string KEY_STAR;
		public string KEY_POUND;
		public string KEY_CLEAR;
		public string NAME;
		public string HELP_TEXT;
		public string APP_TEXT;
		public string EXECUTABLE;
		public string TITLE;
		public string CLASSNAME;

		/// <summary>
		/// Because clearAll runs here, no field is null after construction.
		/// </summary>
		public KeyMapObj() {
			clearAll();
		}

		~KeyMapObj() {
		}

		/// <summary>
		/// Sets every field, including the descriptive ones, to the empty string, so an instance
		/// can be reused.
		/// </summary>
		public void clearAll() {
			NAME = "";
			HELP_TEXT = "";
			APP_TEXT = "";
			NUM0 = "";
			NUM1 = "";
			NUM2 = "";
			NUM3 = "";
			NUM4 = "";
			NUM5 = "";
			NUM6 = "";
			NUM7 = "";
			NUM8 = "";
			NUM9 = "";
			NUM_LEFT = "";
			NUM_RIGHT = "";
			NUM_UP = "";
			NUM_DOWN = "";
			NUM_PRESS = "";
			NUM_FIRE = "";
			KEY_STAR = "";
			KEY_POUND = "";
			KEY_CLEAR = "";
			EXECUTABLE = "";
			TITLE = "";
			CLASSNAME = "";
		}
	}
}
