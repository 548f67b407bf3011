using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Timers;
using System.Security;

namespace SyvaRel { 
    public class MainApplication { 
        /// <summary>
        /// Windows Forms needs the main thread in a single-threaded apartment.
        /// </summary>
        [ComVisible(true)]
        [STAThread]
        public static void Main(string[] args) { 
            new Presenter (args);
        }
    }
}
