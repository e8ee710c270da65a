/*
 * Writes a timestamped run log under the user's application data folder through one static
 * StreamWriter. openLog creates the writer once, and writes go through only while it exists.
 * closeLog closes it and clears the field, so a later openLog can start a new file. Every method
 * swallows its exceptions, so logging never stops the program; if opening fails, all writes are
 * silently skipped.
 */
using System;
using System.IO;

namespace RegisterIBMDatabaseAddIns
{
    public class Logger
    {
        /// <summary>
        /// Null until openLog succeeds, and null again after closeLog; every writer checks it
        /// first.
        /// </summary>
        private static StreamWriter log = null;

        #region Generate Log
        /// <summary>
        /// gets the user Application Data directory
        /// </summary>
        /// <returns></returns>
        public static String getAppDataLocation()
        {
            // Tries APPDATA first, then USERPROFILE plus "\Application Data", then SystemDrive
            // plus a Documents and Settings path built from the user name. If SystemDrive is also
            // unset, its null or empty value is returned unchanged.
            String appDataDir = null;
            appDataDir = Environment.GetEnvironmentVariable("APPDATA");
            if (appDataDir == null || appDataDir.Length == 0)
            {
                appDataDir = Environment.GetEnvironmentVariable("USERPROFILE");
                if (appDataDir == null || appDataDir.Length == 0)
                {
                    appDataDir = Environment.GetEnvironmentVariable("SystemDrive");
                    if (appDataDir != null && appDataDir.Length > 0)
                    {
                        appDataDir = appDataDir + "\\Documents and Settings\\" + Environment.UserName + "\\Application Data";
                    }
                }
                else
                {
                    appDataDir += "\\Application Data";
                }
            }
            return appDataDir;
        }

        public static void openLog(String exeName)
        {
            try
            {
                if (log == null)
                {
                    String appDataDir = getAppDataLocation();
                    // Only null is rejected; an empty string makes Path.Combine yield the relative
                    // folder IBM\vsnet2010 under the current directory.
                    if (appDataDir != null)
                    {
                        appDataDir = Path.Combine(appDataDir, "IBM");
                        appDataDir = Path.Combine(appDataDir, "vsnet2010");
                        // CreateDirectory does nothing if the folder already exists.
                        Directory.CreateDirectory(appDataDir);
                        // The file name stamp is yyMMddHHmmss, with a 24-hour clock. AppendText
                        // appends to an existing file of the same second.
                        String logFileName = Path.Combine(appDataDir, exeName + "_" + DateTime.Now.ToString("yyMMddHHmmss") + ".log");

                        log = File.AppendText(logFileName);
                        writeLineLog("");
                        writeLineLog("");
                        writeLineLog("-------------------------------------------------------------------------------");
                        writeLineLog(exeName + " started at " + DateTime.Now.ToString());
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        public static void closeLog(String exeName)
        {
            try
            {
                if (log != null)
                {
                    writeLineLog(exeName + " finished at " + DateTime.Now.ToString());
                    log.Close();
                    log.Dispose();
                    // Clearing the field lets openLog open a new file and turns later writes into
                    // no-ops.
                    log = null;
                }
            }
            catch (Exception)
            {

            }
        }
        internal static void writeLog(String content)
        {
            try
            {
                if (log != null)
                {
                    log.Write(content);
                    // Flushing after each write keeps the file complete up to the last line if the
                    // process ends abruptly.
                    log.Flush();
                }
            }
            catch (Exception)
            {

            }
        }
        public static void writeLineLog(String content)
        {
            try
            {
                if (log != null)
                {
                    log.WriteLine(content);
                    log.Flush();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
