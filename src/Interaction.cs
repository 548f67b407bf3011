using System.Diagnostics;

namespace SyvaRel
{
    public class Interaction
    {
        /// <summary>
        /// Brings the main window of the process with this name to the front. True when such a
        /// process runs.
        /// </summary>
        public static bool AppActivateProcessName(string name)
        {
            Process[] processes = Process.GetProcessesByName(name);
            if (processes.Length == 0)
                return false;
            application.SetForegroundWindow((int)processes[0].MainWindowHandle);
            return true;
        }
    }
}
