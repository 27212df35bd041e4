/*
 * Reads the game's PAK archives as zip files through the Java zip classes and copies chosen
 * entries to disk. Map entries are found by their "/map" suffix, and the companion files .grs,
 * .net and .ply share that entry name as a prefix. ReadAllMaps loads every map into a MapManager,
 * ExtractFolder copies one randomly chosen map, and ExtractAllMaps and ExtractIcons unpack files
 * in bulk. Every write ends in the ExtractFile overload that takes an open ZipFile, which streams
 * the entry through CopyStream.
 */
using java.io;
using java.util.zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CampaignGenerator
{
    
    public class FileHandlerPak
    {
        /// <summary>
        /// Copies in 8 KB chunks until read returns zero or less; the Java stream returns -1 at the
        /// end of its data. The caller closes both streams.
        /// </summary>
        public static void CopyStream(InputStream from, OutputStream to)
        {
            // The Java stream API works on signed bytes, so the buffer is sbyte rather than byte.
            sbyte[] buffer = new sbyte[8192];

            int read;
            while ((read = from.read(buffer, 0, buffer.Length)) > 0)
            {
                to.write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Read the first .PAK file in the list and load all maps. 
        /// The map is completely loaded into memory. 
        /// </summary>
        public static void ReadAllMaps(MapManager mapmanager, List<string> pakfiles, string outputfolder)
        {
            // Only the first archive is scanned for maps, but the whole list goes to every Map.
            ZipFile zipfile = new ZipFile(pakfiles[0]);
            try
            {
                java.util.Enumeration entries = zipfile.entries();
                while (entries.hasMoreElements())
                {
                    ZipEntry ze = (ZipEntry)entries.nextElement();
                    string name = ze.getName();

                    if (name.EndsWith("/map"))
                    {
                        // Every map is written to the same output file, so LoadMap must finish
                        // reading it before the next entry overwrites it.
                        ExtractFile(zipfile, name, outputfolder + "\\" + @"map");
                        Map map = new Map(outputfolder + "\\" + @"map", pakfiles);
                        map.MapFilename = name;
                        map.LoadMap();
                        mapmanager.AddMap(map);
                    }
                }
            }
            finally
            {
                zipfile.close();
            }
        }

        public static void ExtractAllMaps(string pakfilename, string outputfolder)
        {
            ZipFile zipfile = new ZipFile(pakfilename);
            java.util.Enumeration entries = zipfile.entries();
            while (entries.hasMoreElements())
            {
                ZipEntry ze = (ZipEntry)entries.nextElement();
                string name = ze.getName();

                // Only the map and its companion files are taken, and each keeps its folder path
                // inside the archive.
                if (name.EndsWith("/map") || 
                    name.EndsWith("/map.grs") || 
                    name.EndsWith("/map.net") ||
                    name.EndsWith("/map.ply") ||
                    name.EndsWith("/minimap.dds"))
                {
                    // Entry names are appended to outputfolder as they are, so any name whose full
                    // path falls outside outputfolder is skipped.
                    if (!IsInsideFolder(outputfolder, outputfolder + name))
                        continue;
                    // For an entry "maps/x/map", this folder is outputfolder + "maps/x", and it is
                    // created before the file is written.
                    string folder = outputfolder + name.Substring(0, name.LastIndexOf("/"));
                    MakeFolder(folder);
                    ExtractFile(zipfile, name, outputfolder + name);
                    // Lets the UI keep responding during a long extraction.
                    Application.DoEvents();
                }
            }

            zipfile.close();
        }

        /// <summary>
        /// Extract all the unit icons from the pak file. 
        /// </summary>
        public static void ExtractIcons(string pakfilename, string outputfolder)
        {
            string path = outputfolder + "icon/";
            MakeFolder(path);

            ZipFile zipfile = new ZipFile(pakfilename);
            java.util.Enumeration entries = zipfile.entries();
            while (entries.hasMoreElements())
            {
                ZipEntry ze = (ZipEntry)entries.nextElement();
                string name = ze.getName();

                // Only the "_01" variant of each icon is kept, and folders are flattened: two
                // entries with the same file name overwrite each other in icon/.
                if (name.StartsWith("interface/scene/unit_icon"))
                    if (name.EndsWith("_01.dds") || name.EndsWith("_01.tga"))
                    {
                        string shortname = name.Substring(name.LastIndexOf("/") + 1);
                        if (!IsInsideFolder(path, path + shortname))
                            continue;
                        ExtractFile(zipfile, name, path + shortname);
                        Application.DoEvents();
                    }
            }

            zipfile.close();
        }

        /// <summary>
        /// Creates a folder if it doesnt exist yet. 
        /// </summary>
        /// <param name="folder"></param>
        public static void MakeFolder(string folder)
        {
            MakeFolder(new DirectoryInfo(folder));
        }

        /// <summary>
        /// Resolves the root folder and the target path to full paths and checks the target's
        /// prefix, ignoring case. For "C:\out\", adding "_" gives "C:\out\_", whose directory is
        /// "C:\out", so the root becomes "C:\out\".
        /// </summary>
        private static bool IsInsideFolder(string outputfolder, string path)
        {
            string root = Path.GetDirectoryName(Path.GetFullPath(outputfolder + "_"));
            root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static void MakeFolder(DirectoryInfo oDirInfo)
        {
            // Works up to the drive root first, then creates each missing folder from the top
            // down.
            if (oDirInfo.Parent != null)
                MakeFolder(oDirInfo.Parent);

            if (!oDirInfo.Exists)
                oDirInfo.Create();
        }

        public static string ExtractFolder(Map map, string filename, string outputfolder)
        {
            // Check which maps are available in the package. 
            List<string> mapsfound = new List<string>();
            ZipFile zipfile = new ZipFile(filename);
            java.util.Enumeration entries = zipfile.entries();
            while (entries.hasMoreElements())
            {
                ZipEntry ze = (ZipEntry)entries.nextElement();
                string name = ze.getName();

                // Collects only the main map entries; the companion files are found later from
                // each entry's name.
                if (name.EndsWith("/map"))
                {
                    mapsfound.Add(name);
                }
            }

            // A pak without maps has nothing to pick from.
            if (mapsfound.Count == 0)
            {
                zipfile.close();
                return null;
            }

            // Extract a random map: 
            int randommap = Campaign.random.Next(mapsfound.Count);
            string mapArchive = mapsfound[randommap];
            
            ExtractFile(zipfile, mapArchive, outputfolder + "\\" + @"map");
            // The overload called here skips entries it cannot find, so a map without a .grs, .net
            // or .ply file simply leaves that output file unwritten.
            ExtractFile(zipfile, mapArchive + ".grs", outputfolder + "\\" + @"map.grs");
            ExtractFile(zipfile, mapArchive + ".net", outputfolder + "\\" + @"map.net");
            ExtractFile(zipfile, mapArchive + ".ply", outputfolder + "\\" + @"map.ply");

            zipfile.close();

            // Returns the chosen entry name so the caller knows which map was used.
            return mapArchive;
        }

        /// <summary>
        /// Finds the source file in the filename and stores in the destination. 
        /// </summary>
        /// <param name="filename">The .GR2 file (which is a PAK file)</param>
        /// <param name="source">The file to extract</param>
        /// <param name="destination">Where to save the file</param>
        public static void ExtractFile(string filename, string source, string destination)
        {
            // Opens and closes the archive on each call. To pull several files from one archive,
            // the ZipFile overload avoids reopening it each time.
            ZipFile zipfile = new ZipFile(filename);
            try
            {
                ExtractFile(zipfile, source, destination);
            }
            finally
            {
                zipfile.close();
            }
        }

        public static void ExtractFile(ZipFile file, string source, string destination)
        {
            ZipEntry ze = file.getEntry(source);
            // A missing entry is skipped silently, and no destination file is created.
            if (ze != null)
            {
                InputStream sis = file.getInputStream(ze);
                try
                {
                    // The nested try blocks close both streams even when the copy fails. The
                    // destination file is created or overwritten.
                    FileOutputStream fos = new FileOutputStream(destination);
                    try {
                        CopyStream(sis, fos);
                    }
                    finally {
                        fos.close();
                    }
                }
                finally {
                    sis.close();
                }
            }
        }
    }

    /// <summary>
    /// Holds a dated text entry with an image, where Image stores a file name rather than image
    /// data.
    /// </summary>
    public class Message
    {
        private DateTime _date;
        private string _text;
        private string _image; // Filename

        public Message() { }
        public Message(DateTime date, string text, string image) { _date = date; _text = text; _image = image; }
        public DateTime Date { get { return _date; } set { _date = value; } }
        public string Text { get { return _text; } set { _text = value; } }
        public string Image { get { return _image; } set { _image = value; } }
    }
}
