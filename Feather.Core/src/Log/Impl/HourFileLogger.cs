/*
 * Writes log lines to text files split by category and by hour. Each severity method asks
 * SysLogPath for the current hour's file under that category's folder and appends one line to it.
 * Data entries are dropped, and Write(category, log) formats a tagged line into the ETC folder.
 * All instances share one static lock, so appends from every instance in the process run one at a
 * time.
 */
using System;
using System.Collections.Concurrent;
using System.IO;

namespace Feather.Core.Log.Impl
{
    public sealed class HourFileLogger : ILogger
    {
        public string Name { get { return __name; } }

        #region [ Default Log Pathes ]

        string __name;
        string __r;

        readonly SysLogPath __p;

        public HourFileLogger(string name, string root) 
        {
            __name = name;
            __r = root;
            // SysLogPath.New creates the six category folders under root right away, so a null or
            // unusable root can throw here rather than at the first entry.
            __p = SysLogPath.New(root);
        }

        #endregion

        public void Data(object value)
        {
            return;
        }

        public void Error(string log)
        {
            // Two string arguments bind to the private Write(string, string), not to the public
            // object overload. The path uses local time, so entries move to a new file when the
            // local hour changes.
            Write(log, __p.GetError(DateTime.Now));
        }

        public void Exception(string log)
        {
            Write(log, __p.GetException(DateTime.Now));
        }

        public void Info(string log)
        {
            Write(log, __p.GetInfo(DateTime.Now));
        }

        public void Trace(string log)
        {
            Write(log, __p.GetTrace(DateTime.Now));
        }

        public void Write(object catagory, object log)
        {
            // With category null, name "svc" and log "up", the written line is "[ GEN | svc ] up
            // ]".
            Write(String.Format("[ {0} | {1} ] {2} ]", catagory ?? "GEN" , __name, log), __p.GetEtc(DateTime.Now));
        }

        static readonly object __writeLock = new object();

        void Write(string log, string path)
        {
            // SysLogPath returns an empty path when a category is absent, and the entry is then
            // discarded without an error.
            if (String.IsNullOrEmpty(path))
            {
                return;
            }      

            // The file is opened and closed for every entry; writers in this process take turns.
            lock (__writeLock)
            {
                using (StreamWriter sw = File.AppendText(path))
                {
                    sw.WriteLine(log);
                }
            }
        }
    }
}
