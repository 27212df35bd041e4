/*
 * Loads a text file as a list of lines, finds brace-delimited sections by key, and writes the list
 * back to the same filename. A search looks for "{key" on some line, and getBraceText then
 * collects text up to the matching close brace. findEndBrace finds that brace by counting the
 * braces that findNextBrace reports one by one, tracked as a Brace of line, column and open flag.
 * ReadFile must fill the list before any search gives results. Filename must be set, through the
 * constructor or the property, before reading or writing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CampaignGenerator
{
    /// <summary>
    /// Base class for files that must be handled a bit more than just xml 
    /// Used for mp.ini, map, and car files
    /// Provides a common way to load entire file into memory, to get individual sections from the list in memory,
    /// and save entire file
    /// </summary>
    public class FileHandler
    {
        /// <summary>
        /// Path used by both ReadFile and WriteFile.
        /// </summary>
        private string _filename;

        /// <summary>
        /// The file's lines, without line terminators, shared by every search method. ReadFile
        /// appends to this list and never clears it, so a second read duplicates the lines.
        /// </summary>
        protected List<string> _filearray = new List<string>();

        public FileHandler() { }

        public FileHandler(string filename)
        {
            _filename = filename;
        }

        public List<string> FileArray
        {
            get { return _filearray; }
            set { _filearray = value; }
        }

        /// <summary>
        /// Read file to memory
        /// </summary>
        protected int ReadFile()
        {
            // Returns 1 after reading, -1 if the file does not exist, and 0 on IOException. Only
            // IOException is caught, and callers can tell the results apart only by these codes.
            try
            {
                if (File.Exists(_filename))
                {
                    TextReader reader = new StreamReader(_filename);
                    string lineread = reader.ReadLine();
                    while (lineread != null)
                    {
                        _filearray.Add(lineread);
                        lineread = reader.ReadLine();
                    }
                    reader.Close();
                    return 1;
                }
                else
                {
                    Logger.WriteToLog("File not found: " + _filename);
                    return (-1);
                }
            }
            catch (IOException exc)
            {
                Logger.WriteToLog("IOException: " + _filename + ":" + exc.Message);
                return 0;
            }
        }

        /// <summary>
        /// Save file from memory
        /// </summary>
        public void WriteFile()
        {
            // Overwrites the file with each held line followed by a newline. An exception on
            // opening or writing reaches the caller.
            TextWriter writer = new StreamWriter(_filename);
            for (int i = 0; i < _filearray.Count; i++)
            {
                writer.WriteLine(_filearray[i].ToString());
            }
            writer.Close();
        }

        /// <summary>
        /// Return data between given section tag
        /// </summary>
        public string FindData(string key)
        {
            Brace b = new Brace(0, 0, false);
            return FindData(key, b);
        }

        public string FindData(string key, Brace start)
        {
            // start.pos is used as the starting column on every line searched, not only on
            // start.line.
            for (int i = start.line; i < _filearray.Count; i++)
            {
                string line = _filearray[i];
                // "{key " with a trailing space is tried first. The bare "{key" fallback also
                // matches longer keys that begin with key, such as "{cameras" for key "camera".
                string searchstring = "{" + key + " ";
                int start_section_pos = line.IndexOf(searchstring, start.pos);
                if (start_section_pos == -1)
                {
                    searchstring = "{" + key;
                    start_section_pos = line.IndexOf(searchstring, start.pos);
                }
                if (start_section_pos > -1)
                {
                    Brace sectionStart = new Brace(i, start_section_pos, true);
                    string result = getBraceText(sectionStart);
                    if (result != null)
                    {
                        // Strips the leading search string and the closing brace. Example:
                        // "{camera 0 0 100 200}" is 20 characters and "{camera " is 8, so
                        // Substring(8, 11) gives "0 0 100 200". A multi-line section keeps its
                        // inner line breaks.
                        result = result.Substring(searchstring.Length, result.Length - (1 + searchstring.Length));
                    }
                    // Only the first matching line is used. The result is null if that section's
                    // closing brace is never found.
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Return an entire section between given section tag (for recursive sections)
        /// </summary>
        public string findSection(string key)
        {
            // Returns the first matching section whole, braces and key included, always searching
            // from the top of the file.
            for (int i = 0; i < _filearray.Count; i++)
            {
                string line = _filearray[i];
                string searchstring = "{" + key + " ";
                int start_section_pos = line.IndexOf(searchstring);
                if (start_section_pos == -1)
                {
                    searchstring = "{" + key;
                    start_section_pos = line.IndexOf(searchstring);
                }
                if (start_section_pos > -1)
                {
                    Brace start = new Brace(i, start_section_pos, true);
                    return getBraceText(start);
                }
            }
            return null;
        }

        /// <summary>
        /// Return data between given section tag (recursive)
        /// </summary>
        public string FindSectionSet(string key, string between)
        {
            string result = null;
            // Every line holding "{key" adds its section, including lines inside an earlier
            // matched section. Only the first match on each line counts.
            for (int i = 0; i < _filearray.Count; i++)
            {
                string line = _filearray[i];
                string searchstring = "{" + key + " ";
                int start_section_pos = line.IndexOf(searchstring, 0);
                if (start_section_pos == -1)
                {
                    searchstring = "{" + key;
                    start_section_pos = line.IndexOf(searchstring, 0);
                }
                if (start_section_pos > -1)
                {
                    Brace start = new Brace(i, start_section_pos, true);
                    string part = getBraceText(start);
                    if (part != null)
                    {
                        result += part + between;
                    }
                }
            }
            // Removes the separator after the last part. Example: between "," and sections "{a 1}"
            // and "{a 2}" give "{a 1},{a 2}". The result is null when no section matched.
            if (result != null && result.Length > between.Length)
            {
                result = result.Substring(0, result.Length - between.Length);
            }
            return result;
        }

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        /// <summary>
        /// start must point at an opening brace. Returns the text from that brace through its
        /// matching close brace, or null if the file ends first.
        /// </summary>
        public string getBraceText(Brace start)
        {
            string result = null;
            Brace end = findEndBrace(start);
            if (end.line != -1)
            {
                string line = _filearray[start.line];
                if (start.line == end.line)
                {
                    // On a single line the substring ends at end.pos inclusive, hence the + 1.
                    return line.Substring(start.pos, (end.pos + 1) - start.pos);
                }
                else
                {
                    // Over several lines the result is the rest of the first line, every line in
                    // between in full, and the last line up to and including the close brace,
                    // joined with Environment.NewLine.
                    result += line.Substring(start.pos) + Environment.NewLine;
                    int i = start.line + 1;
                    for (; i < end.line; i++)
                    {
                        result += _filearray[i].ToString() + Environment.NewLine;
                    }
                    line = _filearray[i];
                    result += line.Substring(0, end.pos + 1);
                }
            }
            return result;
        }

        /// <summary>
        /// Start should have string position of opening brace of a section
        /// </summary>
        protected Brace findEndBrace(Brace start)
        {
            // count starts at 1 for the brace at start. Example: in "{a {b} }" the open at 3 makes
            // it 2, the close at 5 makes it 1, and the close at 7 makes it 0, so the brace at
            // column 7 is returned.
            int count = 1;

            Brace brace = start;
            while (count > 0)
            {
                brace = findNextBrace(brace);
                if (brace.line == -1)
                {
                    // A line of -1 means no matching close brace exists before the end of the
                    // file.
                    return brace;
                }
                if (brace.open)
                {
                    count++;
                }
                else
                {
                    count--;
                }
            }
            return brace;
        }

        protected Brace findNextBrace(Brace start)
        {
            Brace brace = start;
            while (brace.line < _filearray.Count)
            {
                string line = _filearray[brace.line];
                if (!line.Equals(String.Empty))
                {
                    // The search begins just after brace.pos, so the brace at the current position
                    // itself is never found again.
                    int open = line.IndexOf("{", brace.pos + 1);
                    int close = line.IndexOf("}", brace.pos + 1);
                    if (open == -1 && close > -1)
                    {
                        brace.pos = close;
                        brace.open = false;
                        return brace;
                    }
                    else if (open > -1 && close == -1)
                    {
                        brace.pos = open;
                        brace.open = true;
                        return brace;
                    }
                    else if (open > close)
                    {
                        brace.pos = close;
                        brace.open = false;
                        return brace;
                    }
                    else if (open < close)
                    {
                        brace.pos = open;
                        brace.open = true;
                        return brace;
                    }
                }
                // When a line holds no further brace, the scan moves to the next line and starts
                // again at its first column.
                brace.pos = -1;
                brace.line = brace.line + 1;
            }
            // (-1,-1) marks that no further brace exists in the file.
            brace.line = -1;
            brace.pos = -1;
            return brace;
        }
    }
}
