/*
 * Writes timestamped lines to log.txt in the program's startup folder, and plain text to any named
 * file. Every method opens its file, writes, then closes it in a finally block, so no handle stays
 * open between calls.
 */
using System;
using System.IO;

namespace CampaignGenerator {
    public class Logger {
        public static string GetLogFilename() {
            return (frmMain.startupPath + "\\log.txt");
        }

        public static void ClearLog() {
            // CreateText creates or truncates the file, so clearing leaves only this one line.
            StreamWriter sw = System.IO.File.CreateText(GetLogFilename());
            try {
                string logLine = System.String.Format("{0:G}: {1}", System.DateTime.Now, "Log cleared.");
                sw.WriteLine(logLine);
            } finally {
                sw.Close();
            }
        }

        public static void WriteToLog(string msg) {
            StreamWriter sw = System.IO.File.AppendText(GetLogFilename());
            try {
                string logLine = System.String.Format("{0:G}: {1}", System.DateTime.Now, msg);
                sw.WriteLine(logLine);
            } finally {
                sw.Close();
            }
        }

        public static void WriteTextToFile(string filename, string text) {
            StreamWriter sw = System.IO.File.CreateText(filename);
            try {
                sw.WriteLine(text);
            } finally {
                sw.Close();
            }
        }
    }
}
