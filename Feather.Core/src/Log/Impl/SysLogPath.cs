/*
 * Maps six log categories to folders under a root and builds hourly file paths inside them. The
 * constructor creates one folder per category and records it in a lookup. Each Get method finds
 * its category folder and passes the time to GetCustomFile, which creates the year, month and day
 * folders as needed and names the file by hour. For example, hour 9 on day 5 of month 3 gives an
 * Info path ending in the segments INFO, the year, 3, 5 and the file 9.log. These numbers are not
 * zero-padded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace Feather.Core.Log.Impl 
{
    internal sealed class SysLogPath 
    {
        /// <summary>
        /// These names serve both as lookup keys and as folder names under the root.
        /// </summary>
        public static readonly String Exception = "EXCEPTION";
        public static readonly String Error = "ERROR";
        public static readonly String Info = "INFO";
        public static readonly String Trace = "TRACE";
        public static readonly String Data = "DATA";
        public static readonly String Etc = "ETC";

        static readonly IEnumerable<String> SysPaths = new String[] {
            Exception, Error, Info, Trace, Data, Etc
        };

        readonly String __root;
        /// <summary>
        /// Filled once in the constructor and only read afterwards, so concurrent getters see a
        /// complete map.
        /// </summary>
        readonly ConcurrentDictionary<String, String> __lookup = new ConcurrentDictionary<String, String>();

        private SysLogPath(String root) 
        {
            __root = root;

            foreach (var type in SysPaths)
            {
                // On a fresh dictionary with distinct names, each TryAdd succeeds. By this point
                // Init has already tried to create the folder.
                if (__lookup.TryAdd(type, Init(__root, type)))
                {
                    String path;

                    if (__lookup.TryGetValue(type, out path))
                    {
                        // This second attempt sits outside Init's catch, so a folder that still
                        // cannot be created throws out of the constructor.
                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                    }
                }
            }
        }

        public static SysLogPath New(String root)
        {
            return new SysLogPath(root);
        }

        public String Init(params String[] path)
        {
            // Path.Combine throws on a null segment, so a null root fails here. A rooted later
            // segment replaces the segments before it.
            String current = Path.Combine(path);

            if (!Directory.Exists(current))
            {
                // Creation errors are swallowed and the path is still returned, so failures only
                // show up later, when a file is opened there.
                try
                {
                    Directory.CreateDirectory(current);
                }
                catch { 
                    // ignore
                }
            }

            return current;
        }

        public String GetEtc(DateTime dt)
        {
            String etc;

            // Returns String.Empty if the key is missing, which HourFileLogger treats as a signal
            // to skip the entry.
            if (__lookup.TryGetValue(Etc, out etc))
            {
                return GetCustomFile(dt, etc);
            }

            else return String.Empty;
        }

        public String GetInfo(DateTime dt)
        {
            String info;

            if (__lookup.TryGetValue(Info, out info))
            {
                return GetCustomFile(dt, info);
            }

            else return String.Empty;
        }

        public String GetTrace(DateTime dt)
        {
            String trace;

            if (__lookup.TryGetValue(Trace, out trace))
            {
                return GetCustomFile(dt, trace);
            }

            else return String.Empty;
        }

        public String GetError(DateTime dt)
        {
            String error;

            if (__lookup.TryGetValue(Error, out error))
            {
                return GetCustomFile(dt, error);
            }

            else return String.Empty;
        }

        public String GetException(DateTime dt)
        {
            String exception;

            if (__lookup.TryGetValue(Exception, out exception))
            {
                return GetCustomFile(dt, exception);
            }

            else return String.Empty;
        }

        /// <summary>
        /// Runs on every log entry, so each entry costs a Directory.Exists check, and the day
        /// folder is created on first use. The hour, from 0 to 23, becomes the file name through
        /// Path.ChangeExtension, so hour 0 gives 0.log.
        /// </summary>
        public String GetCustomFile(DateTime dt, String path) 
        {
            return 
                Path.Combine(
                    Init(path, 
                    dt.Year.ToString(), 
                    dt.Month.ToString(), 
                    dt.Day.ToString()
                    ), Path.ChangeExtension(dt.Hour.ToString(), "log")
                );
        }
    }
}
