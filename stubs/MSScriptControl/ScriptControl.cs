// Stand-in for the Windows script control (MSScriptControl.ScriptControl), which does not exist off
// Windows. JScript is run for real by the Jint engine; VBScript has no engine here and fails clearly.
using System;
using System.Collections.Generic;
using Jint;

namespace MSScriptControl
{
    public class ScriptControl
    {
        private string language = "";
        private Engine engine = null;
        private Dictionary<string, object> objects = new Dictionary<string, object>();

        public string Language
        {
            get { return language; }
            set
            {
                if (value != "JScript")
                    throw new NotSupportedException(value + " is not available: this machine has no " + value + " engine, only JScript.");
                language = value;
            }
        }

        public void AddObject(string name, object obj, bool addMembers)
        {
            objects[name] = obj;
        }

        public void AddCode(string code)
        {
            if (language != "JScript")
                throw new NotSupportedException("No script language is set: only JScript is available.");
            if (engine == null)
            {
                engine = new Engine();
                foreach (KeyValuePair<string, object> o in objects)
                    engine.SetValue(o.Key, o.Value);
            }
            engine.Execute(code);
        }

        public object Run(string procedureName, params object[] parameters)
        {
            return engine.Invoke(procedureName, parameters).ToObject();
        }

        public void Reset()
        {
            engine = null;
            objects.Clear();
        }
    }
}
