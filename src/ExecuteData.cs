using System;
using System.Threading;

namespace SyvaRel { 
    /// <summary>
    /// Each construction overwrites the static ProgramFolderPath that all instances share.
    /// </summary>
    public class ExecuteData {
        public int Action;
        public String Key;
        public int IntInput;
        public string TextInput;
        public static string ProgramFolderPath;
        public int CustomType;
        private static Mutex mut = new Mutex();

        public ExecuteData() {
            ProgramFolderPath = Environment.GetFolderPath(
               Environment.SpecialFolder.ProgramFiles);
        }

        public void clearAll() {
            Action = 0;
            Key = "";
            IntInput = 0;
            TextInput = "";
            CustomType = 0;
        }

        /// <summary>
        /// All instances share one static mutex; release must run on the thread that called take.
        /// </summary>
        public void take() {
            mut.WaitOne();
        }

        public void release() {
            mut.ReleaseMutex();
        }
    }
}
