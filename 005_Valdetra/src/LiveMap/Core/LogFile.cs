/*
 * Appends prioritized log lines to one text file, either at once through Write or by gathering
 * them in a memory buffer that FlushBuffer writes out later. Both paths drop entries below the
 * minimum priority given to the constructor or set through MinPriority. The buffer, file access
 * and shared timestamp logic are guarded by a single lock object. The finalizer flushes whatever
 * is still buffered.
 */
using System;
using System.Linq;

namespace Valdetra.LiveMap.Core
{
    public class LogFile
    {
        public enum ePriority
        {
            eDebug,
            eInformation,
            eWarning,
            eError,
            eCritical
        }

        public ePriority MinPriority { get { return _minPriority; } set { _minPriority = value; } }

        ePriority _minPriority;
        string _fullyQualifiedFilePath = string.Empty;
        System.Collections.Generic.List<string> _logBuffer;
        readonly object _lockObject = null;

        public LogFile(string fullyQualifiedFilePath, ePriority priority = ePriority.eError)
        {
            _lockObject = new object();
            _minPriority = priority;
            _fullyQualifiedFilePath = fullyQualifiedFilePath;
            // The buffer is created before the start marker is written, so the finalizer finds it
            // even when writing the marker throws.
            _logBuffer = new System.Collections.Generic.List<string>();
            // With an empty path, the start marker is not written. eCritical is the highest
            // priority, so the marker passes any minimum.
            if (_fullyQualifiedFilePath.Length > 0)
            {
                Write(new string[] { "Event Log Started" }, true, ePriority.eCritical);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~LogFile()
        {
            FlushBuffer(0);
        }

        public int AddToBuffer(string[] lines, bool applyTimeStamp, ePriority priority)
        {
            if (priority >= _minPriority)
            {
                lock (_lockObject)
                {
                    foreach (string line in lines)
                    {
                        // Check if this line already exists
                        System.Collections.Generic.IEnumerable<string> lineExists = from stringToCheck in _logBuffer where stringToCheck.Contains(line) == true select stringToCheck;
                        if (lineExists.FirstOrDefault() == null)
                        {
                            string bufferLine = string.Empty;
                            if (applyTimeStamp == true)
                            {
                                bufferLine = DateTime.Now.ToString() + " ";
                            }
                            bufferLine = bufferLine + line;
                            _logBuffer.Add(bufferLine);
                        }
                    }
                }
            }
            // Returns the buffer size so callers can decide when to flush.
            return _logBuffer.Count;
        }

        /// <summary>
        /// Flush the current buffer to file.
        /// </summary>
        public void FlushBuffer(int minLineCountToFlush)
        {
            // Writes only when there are more lines than the threshold. With 0, any non-empty
            // buffer is flushed. With 10, eleven lines are needed. The lock keeps lines added
            // meanwhile from being cleared unwritten.
            lock (_lockObject)
            {
                if (_logBuffer.Count > minLineCountToFlush)
                {
                    string[] logs = _logBuffer.ToArray();
                    // Passes _minPriority so the priority filter in Write always lets the batch
                    // through. No timestamp is added, because buffered lines already carry their
                    // own.
                    Write(logs, false, _minPriority);
                    _logBuffer.Clear();
                }
            }
        }

        /// <summary>
        /// Overloaded version of the standard write, to allow the simplicity of passing a single line to be written to the log.
        /// </summary>
        public void Write(string line, bool applyTimeStamp, ePriority priority)
        {
            Write(new string[] { line }, applyTimeStamp, priority);
        }

        public void Write(string[] lines, bool applyTimeStamp, ePriority priority)
        {
            if (priority >= _minPriority)
            {
                lock (_lockObject)
                {
                    // AppendText creates the file if it is missing, and the file is opened and
                    // closed on every call.
                    using (System.IO.StreamWriter sw = System.IO.File.AppendText(_fullyQualifiedFilePath))
                    {
                        string line = string.Empty;
                        if (applyTimeStamp == true)
                        {
                            // One timestamp is taken per call and shared by every line in the
                            // batch.
                            line = DateTime.Now.ToString() + " ";
                        }

                        foreach (string s in lines)
                        {
                            // WriteLine plus NewLine leaves a blank line after each entry.
                            sw.WriteLine(line + s + Environment.NewLine);
                        }
                    }
                }
            }
        }
    }
}
