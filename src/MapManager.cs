/*
 * Keeps a list of Map objects, fills it from an XML cache file or, when that file is missing, from
 * pak files and then writes the cache, and hands out maps picked at random. LoadMaps must run
 * before any selection call, and Region and Season should be set first because both selection
 * methods filter on them. getRandomMap returns one map and calls CopyMap on it. getRandomMaps
 * returns several distinct maps that also pass nation and date checks. Each method falls back to
 * looser criteria when a pass finds nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CampaignGenerator
{
    public class MapManager
    {
        /// <summary>
        /// Passed to every Map built by NewMap; LoadMapsNew takes its folder as the pak root, so it
        /// must contain a backslash.
        /// </summary>
        private string _mapfile = null;
        private List<Map> _maps = new List<Map>();
        private List<String> _pakfiles;
        private string _gamefolder;

        /// <summary>
        /// Same value as the index of "NorthAfrica" in Regions.
        /// </summary>
        public const int NorthAfrica = 3;

        /// <summary>
        /// Winter and Summer are indexes into Seasons; Night and Day reuse the same two values.
        /// </summary>
        public const int Winter = 1;
        public const int Summer = 3;
        public const int Night = 1;
        public const int Day = 3;

        public string[] Categories = new string[] { string.Empty, "Beach/Port", "River/Lake", "Urban", "Rural", "Desert", "Jungle" };
        public string[] Regions = new string[] { string.Empty, "Western Europe", "Eastern Europe", "NorthAfrica", "Southeast Asia", "Pacific Islands", "Northeast Asia", "Southern Europe" };
        /// <summary>
        /// Only indexes 1 and 3 have names, which matches the Winter and Summer constants.
        /// </summary>
        public string[] Seasons = new string[] { string.Empty, "Winter", string.Empty, "Summer", string.Empty };

        /// <summary>
        /// Zero turns off region filtering in both selection methods; inRegion compares it as text.
        /// </summary>
        int _region;
        /// <summary>
        /// Checked for exact equality against Map.Season; no value here means "any season".
        /// </summary>
        int _season;

        public MapManager(string mapfile, string gameFolder, List<String> pakfiles)
        {
            _mapfile = mapfile;
            _pakfiles = pakfiles;
            _gamefolder = gameFolder;
        }

        public void AddMap(Map map)
        {
            _maps.Add(map);
        }

        /// <summary>
        /// The returned instance is the one stored in _maps, so later changes to it show up in what
        /// LoadMapsNew writes and what the selection methods pick.
        /// </summary>
        public Map NewMap()
        {
            Map m = new Map(_mapfile, _pakfiles);
            _maps.Add(m);
            return m;
        }

        /// <summary>
        /// An existing file counts as the cache and the pak files are not read; deleting it makes
        /// the next load rebuild it.
        /// </summary>
        public void LoadMaps(string filename)
        {
            if (File.Exists(filename))
            {
                FileHandlerXML xmlHandler = new FileHandlerXML(filename);

                xmlHandler.ReadXML();
                xmlHandler.ReadMaps(this);
            }
            else
            {
                LoadMapsNew(filename);                
            }
        }

        /// <summary>
        /// With no pak files it returns before writing, so the cache file is still missing and the
        /// next LoadMaps tries again.
        /// </summary>
        public void LoadMapsNew(string filename)
        {
            // Kick out unless there's something to process.
            if (_pakfiles.Count <= 0)
                return;

            // Takes the folder part of the path, for example "a\\b\\maps.x" becomes "a\\b".
            string root = _mapfile.Substring(0, _mapfile.LastIndexOf("\\"));

            FileHandlerPak.ReadAllMaps(this, _pakfiles, root);

            // create and populate XML doc
            FileHandlerXML xmlHandler = new FileHandlerXML(filename);
            // The loop below writes whatever _maps holds at this point, including maps added
            // before this call.
            xmlHandler.WriteRoot("maps");

            // create 'map' nodes and attributes
            foreach (Map m in _maps)
            {
                xmlHandler.WriteMap(m);
            }

            // Write maps to .xml file
            xmlHandler.WriteXML();
        }

        /// <summary>
        /// With a region set, the first pass takes maps in the region with the same season, plus
        /// maps with no Region and Season 0. If that finds nothing, a second pass drops the season
        /// check. Without a region, only season matches count. If the filtered list is empty, any
        /// map in _maps may be returned, including ones with a negative Category.
        /// </summary>
        public Map getRandomMap()
        {
            if (_maps.Count > 0)
            {
                if (_region > 0)
                {
                    List<Map> MyMaps = new List<Map>();

                    foreach (Map M in _maps)
                    {
                        // A negative Category keeps a map out of the filtered passes but not out
                        // of the last fallback.
                        if (M.Category >= 0)
                        {
                            if (M.inRegion(_region) && M.Season == _season)
                            {
                                MyMaps.Add(M);
                            }
                            else if (M.Region == null && M.Season == 0)
                            {
                                MyMaps.Add(M);
                            }
                        }
                    }

                    //remove season from criteria 
                    if (MyMaps.Count == 0)
                    {
                        foreach (Map M in _maps)
                        {
                            if (M.Category >= 0 && M.inRegion(_region))
                            {
                                MyMaps.Add(M);
                            }
                        }
                    }

                    // return a randomly selected Map
                    if (MyMaps.Count > 0)
                    {
                        // CopyMap runs on every map this method returns, unlike getRandomMaps.
                        int MapChoice = Campaign.random.Next(MyMaps.Count);
                        Map M = MyMaps[MapChoice];
                        M.CopyMap();
                        return M;
                    }
                }
                else
                {
                    List<Map> MyMaps = new List<Map>();

                    foreach (Map M in _maps)
                    {
                        if (M.Category >= 0 && M.Season == _season)
                        {
                            MyMaps.Add(M);
                        }
                    }

                    // return a randomly selected Map
                    if (MyMaps.Count > 0)
                    {
                        int MapChoice = Campaign.random.Next(MyMaps.Count);
                        Map M = MyMaps[MapChoice];
                        M.CopyMap();
                        return M;
                    }
                }

                // Just return one at random
                int RandomMap = Campaign.random.Next(_maps.Count);

                Map M2 = _maps[RandomMap];
                M2.CopyMap();
                return M2;
            }
            else
            {
                // An empty list returns null after the message, so callers must handle null.
                MessageBox.Show("No maps found in Maps.xml. If Maps have just been added, it may be necessary to restart this program.", "No Maps Found");
            }
            return null;
        }

        /// <summary>
        /// Candidates are collected through AddMap, so nation and date limits apply in every pass.
        /// If nothing matches, a last pass drops region and season. The result is then capped:
        /// asking for 5 with 3 candidates returns all 3 in random order. It can be empty, and it is
        /// null when _maps is empty.
        /// </summary>
        public List<Map> getRandomMaps(int number, int playernation, int computernation, DateTime date)
        {
            List<Map> MyMaps = new List<Map>();

            // return a randomly selected Map
            if (_maps.Count > 0)
            {
                if (_region > 0)
                {
                    foreach (Map M in _maps)
                    {
                        if (M.Category >= 0)
                        {
                            if (M.inRegion(_region) && M.Season == _season)
                            {
                                AddMap(MyMaps, M, playernation, computernation, date);
                            }
                            else if (M.Region == null && M.Season == 0)
                            {
                                AddMap(MyMaps, M, playernation, computernation, date);
                            }
                        }
                    }

                    //remove season from criteria 
                    if (MyMaps.Count == 0)
                    {
                        foreach (Map M in _maps)
                        {
                            if (M.Category >= 0 && M.inRegion(_region))
                            {
                                AddMap(MyMaps, M, playernation, computernation, date);
                            }
                        }
                    }
                }
                else
                {
                    foreach (Map M in _maps)
                    {
                        if (M.Category >= 0 && M.Season == _season)
                        {
                            AddMap(MyMaps, M, playernation, computernation, date);
                        }
                    }
                }

                // This pass keeps the Category, nation and date rules, so the result can still be
                // empty.
                if (MyMaps.Count == 0)
                {
                    foreach (Map M in _maps)
                    {
                        if (M.Category >= 0)
                        {
                            AddMap(MyMaps, M, playernation, computernation, date);
                        }
                    }
                }

                // Limit never goes above the candidate count, so Next below always gets a positive
                // bound.
                int Limit = number;
                if (MyMaps.Count < Limit)
                    Limit = MyMaps.Count;
                List<Map> mylist = new List<Map>();

                //get n of them (random)
                for (int i = 0; i < Limit; i++)
                {
                    int MapChoice = Campaign.random.Next(MyMaps.Count);
                    Map M = MyMaps[MapChoice];
                    mylist.Add(M);
                    // Taking the pick out of the pool prevents duplicates, and the pool shrinks
                    // for the next Next call.
                    MyMaps.Remove(M);
                }

                return mylist;
            }
            else
            {
                MessageBox.Show("No maps found in Maps.xml. If Maps have just been added, it may be necessary to restart this program.", "No Maps Found");
            }
            return null;
        }


        /// <summary>
        /// A restriction below 1 means unrestricted. A date with Year 1, the DateTime default,
        /// means an open bound. For example, StartDate 1942-01-01 with a default EndDate accepts
        /// 1943-06-01 but rejects 1941-12-31.
        /// </summary>
        private static void AddMap(List<Map> MyMaps, Map M, int playerNationRestriction, int computerNationRestriction, DateTime date)
        {
            if (M.PlayerNationRestriction < 1 || M.PlayerNationRestriction == playerNationRestriction)
            {
                if (M.ComputerNationRestriction < 1 || M.ComputerNationRestriction == computerNationRestriction)
                {
                    if (M.StartDate.Year == 1 || M.StartDate <= date)
                    {
                        if (M.EndDate.Year == 1 || M.EndDate >= date)
                            MyMaps.Add(M);
                    }
                }
            }
        }


        /// <summary>
        /// Linear search by exact, case-sensitive filename that returns the first match, or null
        /// when nothing matches.
        /// </summary>
        public Map getMap(string mapfilename)
        {
            foreach (Map M in _maps)
            {
                if (M.MapFilename.Equals(mapfilename))
                {
                    return M;
                }
            }
            return null;
        }

        /// <summary>
        /// Splits a comma list and compares each piece as text with the current region. "3,5"
        /// matches region 5, but "3, 5" does not, because " 5" keeps its space. Null returns false.
        /// </summary>
        public bool inRegion(string regionFromType)
        {
            if (regionFromType!=null)
            {
                String[] regions = regionFromType.Split(',');

                foreach (String s in regions)
                {
                    if (s.Equals(_region.ToString()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same comparison as above, but with the region given by the caller instead of the stored
        /// one.
        /// </summary>
        public bool inRegion(int region, string regionFromType)
        {
            if (regionFromType != null)
            {
                String[] regions = regionFromType.Split(',');

                foreach (String s in regions)
                {
                    if (s.Equals(region.ToString()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public int Region
        {
            get { return _region; }
            set { _region = value; }
        }

        public int Season
        {
            get { return _season; }
            set { _season = value; }
        }

        /// <summary>
        /// Setting this replaces the list, so later AddMap and NewMap calls add to the new list.
        /// </summary>
        public List<Map> Maps
        {
            get { return _maps; }
            set { _maps = value; }
        }


    }
}
