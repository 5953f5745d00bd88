/*
 * Gathers log output: the Log methods write to the Unity console and forward each message to one
 * optional delegate, while file helpers manage a log folder and a logzip folder under
 * persistentDataPath. CompressAllLogFiles moves the log folder into a new temporaryCachePath
 * folder, merges its non-empty files into one timestamped file, compresses that into a .log.lzma
 * file in the logzip folder (SharpCompress's LZMA encoder), then cleans up. Six lock objects,
 * keyed by log file name, serialize the append, delete and move helpers for files directly in the
 * log folder. Singleton creates the instance lazily, it survives scene loads, and Release tears it
 * down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Timers;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace LogUtil
{
    public class LogManager : MonoBehaviour
    {
        /// <summary>
        /// Payload handed to the console delegate; log carries the message object as given, except
        /// that exceptions arrive as their string.
        /// </summary>
        public struct ConsoleLogData
        {
            public LogType type;
            public object log;
        }
        public delegate void AddLogInConsoleDelegate(ConsoleLogData logData);

        /// <summary>
        /// Single subscriber, replaced by SetAddLogInConsoleDelegate; while it is null, nothing is
        /// forwarded.
        /// </summary>
        private static AddLogInConsoleDelegate m_AddLogInConsoleDelegate;

        /// <summary>
        /// When false, every Log method returns at once, and nothing reaches Debug or the delegate.
        /// </summary>
        public bool m_IsShowLog = true;
        /// <summary>
        /// Six counters, one per entry of m_LogFilePath in the same order: lines written since
        /// the last reset in CompressAllLogFiles.
        /// </summary>
        private static int[] m_LogFileCount;
        /// <summary>
        /// Keyed by bare file name: for example, LogType.Error gives Path.ChangeExtension("Error",
        /// "log") = "Error.log". Each value is a fresh object used only as a lock.
        /// </summary>
        private static Dictionary<string,object> m_LogFileLocker;
        /// <summary>
        /// Full paths of the six log files; null until Awake runs.
        /// </summary>
        private static string[] m_LogFilePath;
        private static LogManager m_LogManager;
        private static string m_LogStorePath;
        private static string m_LogZipStorePath;
        /// <summary>
        /// Runs before any member is used, so the locker table exists even before Awake sets the
        /// paths.
        /// </summary>
        static LogManager()
        {
            #region 日志文件引用计数器初始化
            m_LogFileCount = new int[] { 0, 0, 0, 0, 0, 0 };
            #endregion

            #region 日志文件路径初始化
            m_LogFilePath = null;
            #endregion

            #region 日志管理对象初始化
            m_LogManager = null;
            #endregion

            #region 日志文件存储路径初始化
            m_LogStorePath = null;
            m_LogZipStorePath = null;
            #endregion

            #region 日志文件加锁类初始化
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(Path.ChangeExtension(LogType.Error.ToString(), "log"), new object());
            dict.Add(Path.ChangeExtension(LogType.Assert.ToString(), "log"), new object());
            dict.Add(Path.ChangeExtension(LogType.Warning.ToString(), "log"), new object());
            dict.Add(Path.ChangeExtension(LogType.Log.ToString(), "log"), new object());
            dict.Add(Path.ChangeExtension(LogType.Exception.ToString(), "log"), new object());
            dict.Add(Path.ChangeExtension("Record", "log"), new object());
            m_LogFileLocker = dict;
            #endregion
        }
        private void AddLogInConsole(LogType type, object context)
        {
            if (m_AddLogInConsoleDelegate != null)
            {
                ConsoleLogData data;
                data.type = type;
                data.log = context;
                m_AddLogInConsoleDelegate.Invoke(data);
            }
        }
        /// <summary>
        /// Runs inside the AddComponent call in Singleton, so the paths are set before Singleton
        /// returns. Both callbacks point at OutPutLog, and the threaded one may invoke it off the
        /// main thread.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Application.RegisterLogCallback(OutPutLog);
            Application.RegisterLogCallbackThreaded(OutPutLog);

            #region initialize log folder and log zip folder paths
            // Example: persistentDataPath P gives P/log/ and P/logzip/. The trailing slash makes
            // Path.GetDirectoryName return P/log, the value GetLogLocker compares against.
            m_LogStorePath = Application.persistentDataPath + "/" + "log" + "/";
            m_LogZipStorePath = Application.persistentDataPath + "/" + "logzip" + "/";

            //initialize the log file path array form log type array
            m_LogFilePath = new string[]
            {
                Path.ChangeExtension(Path.Combine(m_LogStorePath, LogType.Error.ToString()), "log"),
                Path.ChangeExtension(Path.Combine(m_LogStorePath, LogType.Assert.ToString()), "log"),
                Path.ChangeExtension(Path.Combine(m_LogStorePath, LogType.Warning.ToString()), "log"),
                Path.ChangeExtension(Path.Combine(m_LogStorePath, LogType.Log.ToString()), "log"),
                Path.ChangeExtension(Path.Combine(m_LogStorePath, LogType.Exception.ToString()), "log"),
                Path.ChangeExtension(Path.Combine(m_LogStorePath,"Record"),"log")
            };
            #endregion
        }

        #region log zip files

        /// <summary>
        /// Only IOException is caught and reported through LogException; other exceptions reach the
        /// caller. Returns early when the moved folder is missing or every file is empty, because
        /// the merge then yields an empty name.
        /// </summary>
        public void CompressAllLogFiles()
        {
            try
            {
                string compressFolder = MoveLogDirectory();
                string mergedFile = MergeAllLogFileIntoOne(compressFolder);

                if (!File.Exists(mergedFile))
                {
                    return;
                }

                // Example: X.log becomes X.log.lzma beside it; FileMove below acts only if a file
                // with that name exists.
                string name = Path.ChangeExtension(mergedFile, "log.lzma");
                CompressFile(mergedFile, name);

                FileDelete(mergedFile);

                // FileMove creates the logzip folder first when it is missing.
                FileMove(name, Path.Combine(m_LogZipStorePath, Path.GetFileName(name)));

                DirectoryDelete(compressFolder);

                //clear all log file reference
                for (int i = 0; i < m_LogFileCount.Length; i++)
                {
                    m_LogFileCount[i] = 0;
                }

            }
            catch (IOException e)
            {
                LogException(e);
            }
        }
        /// <summary>
        /// delete all log zip files
        /// </summary>
        public void DeleteLogZipFiles()
        {
            try
            {
                DirectoryDelete(m_LogZipStorePath);
            }
            catch (IOException e)
            {
                LogException(e);
            }
        }
        /// <summary>
        /// get all zip file into an array
        /// </summary>
        /// <returns>zip file path array</returns>
        public string[] GetLogZipFiles()
        {
            // Returns null both when the folder is missing and after an IOException, so callers
            // must check for null.
            try
            {
                if (!Directory.Exists(m_LogZipStorePath))
                {
                    return null;
                }

                return Directory.GetFiles(m_LogZipStorePath);
            }
            catch (IOException e)
            {
                LogException(e);
            }
            return null;


        }
        #endregion

        #region File and Directory Operation by System.IO
        /// <summary>
        /// Copies top-level files only, no subfolders. CopyTo with overwrite false throws
        /// IOException if the destination already holds a file of the same name.
        /// </summary>
        private void DirectoryCopy(string sourceDirName, string destDirName)
        {
            if (Directory.Exists(sourceDirName))
            {
                //create directoryInfo from sourceDirName
                DirectoryInfo dirInfo = new DirectoryInfo(sourceDirName);

                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }

                //copy all files in source directory to dist directory
                foreach (FileInfo fileInfo in dirInfo.GetFiles())
                {
                    string destFileName = Path.Combine(destDirName, fileInfo.Name);
                    fileInfo.CopyTo(destFileName, false);
                }
            }
        }

        /// <summary>
        /// Writes source as an .lzma file: the 5 LZMA property bytes, the length as 8 bytes, then the
        /// compressed data.
        /// </summary>
        private static void CompressFile(string source, string dest)
        {
            using (FileStream input = File.OpenRead(source))
            using (FileStream output = File.Create(dest))
            {
                var lzma = new SharpCompress.Compressors.LZMA.LzmaStream(new SharpCompress.Compressors.LZMA.LzmaEncoderProperties(), false, output);
                output.Write(lzma.Properties, 0, lzma.Properties.Length);
                output.Write(BitConverter.GetBytes(input.Length), 0, 8);
                input.CopyTo(lzma);
                lzma.Dispose();
            }
        }

        private void DirectoryCreate(string dirName)
        {
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }
        }
        /// <summary>
        /// Deletes the top-level files, then the folder through a non-recursive Directory.Delete,
        /// which throws IOException if a subfolder remains.
        /// </summary>
        private void DirectoryDelete(string dirName)
        {
            if (Directory.Exists(dirName))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dirName);

                //delete all files in the directory
                foreach (FileInfo fileInfo in dirInfo.GetFiles())
                {
                    fileInfo.Delete();
                }

                //delete directory
                Directory.Delete(dirName);
            }
        }
        /// <summary>
        /// Copies then deletes instead of renaming; if the copy throws, the source stays in place.
        /// </summary>
        private void DirectoryMove(string sourceDirName, string destDirName)
        {
            if (Directory.Exists(sourceDirName))
            {
                DirectoryCopy(sourceDirName, destDirName);
                DirectoryDelete(sourceDirName);
            }
        }
        /// <summary>
        /// Holds the file's lock object while appending, so the other helpers here wait on the same
        /// log file; a file without a locker is appended unlocked.
        /// </summary>
        private void FileAppendText(string fileName, string content)
        {
            object locker = GetLogLocker(fileName);

            if (locker != null)
            {
                lock (locker)
                {
                    File.AppendAllText(fileName, content);
                }
            }
            else
            {
                File.AppendAllText(fileName, content);
            }
        }

        private void FileDelete(string fileName)
        {
            if (File.Exists(fileName))
            {
                object locker = GetLogLocker(fileName);

                if (locker != null)
                {
                    lock (locker)
                    {
                        File.Delete(fileName);
                    }
                }
                else
                {
                    File.Delete(fileName);
                }
            }
        }
        private void FileMove(string sourceFileName, string destFileName)
        {
            if (File.Exists(sourceFileName))
            {
                string dir = Path.GetDirectoryName(destFileName);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                object locker = GetLogLocker(sourceFileName);

                if (locker != null)
                {
                    lock (locker)
                    {
                        File.Move(sourceFileName, destFileName);
                    }
                }
                else
                {
                    File.Move(sourceFileName, destFileName);
                }
            }
        }
        /// <summary>
        /// Returns a locker only for a file directly in the log folder whose name is one of the six
        /// keys. Example: P/log/Error.log gives the Error.log lock, while the same name under a
        /// temp folder, or P/log/Other.log, gives null.
        /// </summary>
        private object GetLogLocker(string fileName)
        {
            object locker = null;

            if (!string.Equals(Path.GetDirectoryName(fileName), Path.GetDirectoryName(m_LogStorePath)))
            {
                return locker;
            }

            string file = Path.GetFileName(fileName);
            if (m_LogFileLocker.TryGetValue(file, out locker))
            {

                return locker;
            }


            return null;
        }
        /// <summary>
        /// Names the file after the current second in yyyyMMddHHmmss form under temporaryCachePath.
        /// Create overwrites an existing file, so two calls in the same second share one name. The
        /// caller owns the returned stream and must close it.
        /// </summary>
        private FileStream GetTempFile()
        {
            string tempFileName = Path.ChangeExtension(DateTime.Now.ToString("yyyyMMddHHmmss"), ".log");
            FileInfo fileInfo = new FileInfo(Path.Combine(Application.temporaryCachePath, tempFileName));
            return fileInfo.Create();
        }
        /// <summary>
        /// Appends "time [type] message", then the stack trace, to the type's file (m_LogFilePath
        /// order: Error, Assert, Warning, Log, Exception).
        /// </summary>
        private void OutPutLog(string condition, string stackTrace, LogType type)
        {
            int index;
            switch (type)
            {
                case LogType.Error: index = 0; break;
                case LogType.Assert: index = 1; break;
                case LogType.Warning: index = 2; break;
                case LogType.Exception: index = 4; break;
                default: index = 3; break;
            }
            WriteLogFile(index, string.Format("{0} [{1}] {2}\n{3}\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), type, condition, stackTrace));
        }
        private void WriteLogFile(int index, string text)
        {
            DirectoryCreate(m_LogStorePath);
            FileAppendText(m_LogFilePath[index], text);
            m_LogFileCount[index]++;
        }
        #endregion

        #region  local log
        public void Log(object message)
        {
            if (!this.m_IsShowLog)
            {
                return;
            }
            Debug.Log(message);

            AddLogInConsole(LogType.Log, message);
        }
        public void LogError(object message)
        {
            if (!this.m_IsShowLog)
            {
                return;
            }
            Debug.LogError(message);
            AddLogInConsole(LogType.Error, message);
        }
        public void LogException(Exception message)
        {
            if (!this.m_IsShowLog)
            {
                return;
            }
            Debug.LogException(message);
            AddLogInConsole(LogType.Exception, message.ToString());
        }
        /// <summary>
        /// Wraps the text in a new Exception for Debug.LogException, but forwards the plain text to
        /// the delegate.
        /// </summary>
        public void LogException(string message)
        {
            if (!this.m_IsShowLog)
            {
                return;
            }
            Debug.LogException(new Exception(message));
            AddLogInConsole(LogType.Exception, message);
        }
        public void LogRecord(string message)
        {
            if (!this.m_IsShowLog)
            {
                return;
            }
            OutPutRecordLog(message);
        }

        public void LogWarning(object message)
        {
            if (!this.m_IsShowLog)
            {
                return;
            }
            Debug.LogWarning(message);
            AddLogInConsole(LogType.Warning, message);
        }


        /// <summary>
        /// Returns an empty string when the folder is missing or every file is empty; the merged
        /// file is created only at the first non-empty file. Each source is opened with
        /// FileShare.ReadWrite, and its bytes are copied in 1024-byte chunks after its header.
        /// </summary>
        private string MergeAllLogFileIntoOne(string filePath)
        {
            try
            {
                if (!Directory.Exists(filePath))
                {
                    return string.Empty;
                }

                string[] logFiles = Directory.GetFiles(filePath);
                FileStream mergeStream = null;
                string mergedFile = string.Empty;

                try
                {

                    foreach (string logFile in logFiles)
                    {
                        FileStream readStream = null;
                        try
                        {
                            readStream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            // Empty files add no header: for example, files of 0 and 300 bytes
                            // give one header followed by 300 bytes.
                            if (readStream.Length > 0)
                            {
                                if (mergeStream == null)
                                {
                                    mergeStream = GetTempFile();
                                    mergedFile = mergeStream.Name;
                                }
                                //将每个log文件的绝对路径作为merge file的开头，中间以回车符替代，用于区分上下两个log文件的记录
                                byte[] buffer = Encoding.ASCII.GetBytes(string.Format("{0}{1}{0}", "\r\n\r\n\r\n", readStream.Name));
                                mergeStream.Write(buffer, 0, buffer.Length);

                                int len = 0;
                                byte[] streamBuffer = new byte[1024];
                                while ((len = readStream.Read(streamBuffer, 0, 1024)) > 0)
                                {
                                    mergeStream.Write(streamBuffer, 0, len);
                                }
                            }
                        }
                        catch (IOException e)
                        {
                            throw e;
                        }
                        finally
                        {
                            if (readStream != null)
                            {
                                readStream.Close();
                            }
                        }
                    }
                }
                catch (IOException e)
                {

                    if (mergeStream != null)
                    {
                        mergeStream.Close();
                    }
                    FileDelete(mergedFile);//如果merged file file clean up掉已经写入的log文件
                    throw e;
                }
                finally
                {
                    if (mergeStream != null)
                    {
                        mergeStream.Close();
                    }
                }

                return mergedFile;
            }
            catch (IOException e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Moves the log folder under temporaryCachePath with a new GUID name. If the log folder is
        /// missing, nothing moves and the returned path does not exist.
        /// </summary>
        private string MoveLogDirectory()
        {
            try
            {
                string tempPath = Path.Combine(Application.temporaryCachePath, Guid.NewGuid().ToString());
                DirectoryMove(m_LogStorePath, tempPath);
                return tempPath;
            }
            catch (IOException e)
            {
                throw e;
            }
        }
        private void OutPutRecordLog(string condition)
        {
            WriteLogFile(5, string.Format("{0} {1}\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), condition));
        }
        /// <summary>
        /// Acts only when an instance exists: it unregisters both log callbacks, destroys the
        /// GameObject at once and clears the static, so Singleton builds a new instance next time.
        /// </summary>
        public static void Release()
        {
            if (m_LogManager != null)
            {
                Application.RegisterLogCallback(null);
                Application.RegisterLogCallbackThreaded(null);
                DestroyImmediate(m_LogManager.gameObject);
                m_LogManager = null;
            }
        }

        /// <summary>
        /// Replaces any previous delegate instead of combining with it.
        /// </summary>
        public static void SetAddLogInConsoleDelegate(AddLogInConsoleDelegate dele)
        {
            m_AddLogInConsoleDelegate = dele;
        }
        /// <summary>
        /// On first access, creates a GameObject named LogManager with this component. Awake runs
        /// during AddComponent, so the instance comes back with its paths set and kept across
        /// scenes.
        /// </summary>
        public static LogManager Singleton
        {
            get
            {
                if (m_LogManager == null)
                {
                    m_LogManager = new GameObject
                    {
                        name = typeof(LogManager).Name
                    }.AddComponent<LogManager>();
                }

                return m_LogManager;
            }
        }
        #endregion
    }
}
