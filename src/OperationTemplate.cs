/*
 * Holds the settings of one operation (name, flags, season, region, dates, day limit, several
 * player-unit lists and a grid of map thumbnails) and round-trips them through .NET's
 * ISerializable mechanism. The serialization constructor reads each field back under the same key
 * that GetObjectData writes, so the two key lists must stay in step. Cols and Rows derive the grid
 * size from the largest thumbnail position. The lookup methods reach into the thumbnail list by
 * index, by pixel point or by grid position. The list properties hand out and accept the live list
 * objects rather than copies.
 */
namespace CampaignGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.Serialization;

    /// <summary>
    /// Serializable together with ISerializable means the formatter calls the (SerializationInfo,
    /// StreamingContext) constructor on load and GetObjectData on save, instead of copying fields
    /// itself.
    /// </summary>
    [Serializable]
    public class OperationTemplate : ISerializable
    {
        private string _xmlFilename;
        private string _name;
        private bool _historical;
        private bool _transit;
        private string _transportEntity;
        private int _season;
        private int _region;
        private string _regionLinks;
        private DateTime _startDate;
        private DateTime _endDate;
        private int _MaxDays;
        /// <summary>
        /// Nothing in this class ties the lengths of the player-unit lists together, so callers
        /// that read them side by side by index must add and remove entries in step themselves.
        /// </summary>
        private List<int> _playerunits = new List<int>();
        private List<string> _playerUnitNames = new List<string>();
        private List<string>  _playerUnitOverlay = new List<string>();
        private List<string> _playerUnitStartMapId = new List<string>();
        private List<string> _playerUnitCategory = new List<string>();
        private List<string> _playerUnitNations = new List<string>();
        private List<int> _playerNations = new List<int>();
        private List<int> _playerAttackProbability = new List<int>();
        /// <summary>
        /// Cols, Rows and both position lookups scan this whole list on every call, so they always
        /// reflect its current contents.
        /// </summary>
        private List<MapThumbnail> _mapthumbnails = new List<MapThumbnail>();

        /// <summary>
        /// Deserialization constructor: every key must be present in the stream, because
        /// SerializationInfo's getters throw SerializationException for a missing name.
        /// </summary>
        public OperationTemplate(SerializationInfo info, StreamingContext context)
        {
            _xmlFilename = info.GetString("xmlFilename");
            _name = info.GetString("name");
            _historical = info.GetBoolean("historical");
            _transit = info.GetBoolean("transit");
            _transportEntity = info.GetString("transportentity");
            _season = info.GetInt32("season");
            _region = info.GetInt32("region");
            _regionLinks = info.GetString("regionlinks");
            _startDate = info.GetDateTime("startdate");
            _endDate = info.GetDateTime("enddate");
            _MaxDays = info.GetInt32("maxDays");
            // GetValue returns object, hence the casts; the lists read here replace the empty
            // lists created by the field initializers.
            _playerunits = (List<int>)info.GetValue("playerunits", typeof(List<int>));
            _playerUnitNames = (List<string>)info.GetValue("playerunitnames", typeof(List<string>));
            _playerUnitOverlay = (List<string>)info.GetValue("playerUnitOverlay", typeof(List<string>));
            _playerUnitStartMapId = (List<string>)info.GetValue("playerUnitStartMapId", typeof(List<string>));
            _playerUnitCategory = (List<string>)info.GetValue("playerUnitCategory", typeof(List<string>));
            _playerUnitNations = (List<string>)info.GetValue("playerUnitNations", typeof(List<string>));
            _playerNations = (List<int>)info.GetValue("playerNations", typeof(List<int>));
            _playerAttackProbability = (List<int>)info.GetValue("playerAttackProbability", typeof(List<int>));
            _mapthumbnails = (List<MapThumbnail>)info.GetValue("mapthumbnails", typeof(List<MapThumbnail>));
        }

        /// <summary>
        /// Writes every field under the key the constructor reads; renaming a key on only one side
        /// breaks loading.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("xmlFilename", _xmlFilename);
            info.AddValue("name", _name);
            info.AddValue("historical", _historical);
            info.AddValue("transit", _transit);
            info.AddValue("transportentity", _transportEntity);
            info.AddValue("season", _season);
            info.AddValue("region", _region);
            info.AddValue("regionlinks", _regionLinks);
            info.AddValue("startdate", _startDate);
            info.AddValue("enddate", _endDate);
            info.AddValue("maxDays", _MaxDays);
            info.AddValue("playerunits", _playerunits);
            info.AddValue("playerunitnames", _playerUnitNames);
            info.AddValue("playerUnitOverlay", _playerUnitOverlay);
            info.AddValue("playerUnitStartMapId", _playerUnitStartMapId);
            info.AddValue("playerUnitCategory", _playerUnitCategory);
            info.AddValue("playerUnitNations", _playerUnitNations);
            info.AddValue("playerNations", _playerNations);
            info.AddValue("playerAttackProbability", _playerAttackProbability);
            info.AddValue("mapthumbnails", _mapthumbnails);
        }

        // Default constructor
        public OperationTemplate()
        {
        }

        // Methods
        public int Cols
        {
            // Largest X among thumbnail positions plus one. For example, thumbnails at X 0, 2 and
            // 1 give 3. With no thumbnails the result is 1, not 0, and negative X values never
            // lower it because ret starts at 0.
            get
            {
                int ret = 0;
                foreach (MapThumbnail map in _mapthumbnails)
                    ret = Math.Max(ret, map.Position.X);
                return ret + 1;		// zero-based
            }
        }

        public int Rows
        {
            // Same rule on Y: thumbnails at Y 0 and 4 give 5; an empty list gives 1.
            get
            {
                int ret = 0;
                foreach (MapThumbnail map in _mapthumbnails)
                    ret = Math.Max(ret, map.Position.Y);
                return ret + 1;		// zero-based
            }
        }

        /// <summary>
        /// Can be smaller than Cols * Rows when some grid cells hold no thumbnail.
        /// </summary>
        public int MapCount()
        {
            return _mapthumbnails.Count;
        }

        // Get the map data object.  The MapThumbnail only stores MID number, we need
        // the MapManager to get the actual map data name.
        public Map getMap(MapManager mapmanager, int index)
        {
            // The index goes straight into the thumbnail list, so an out-of-range index throws
            // ArgumentOutOfRangeException rather than returning null.
            return _mapthumbnails[index].getMap(mapmanager);
        }

        // Retrieve a Map Thumbnail by index.
        public MapThumbnail getMapThumbnail(int index)
        {
            return _mapthumbnails[index];
        }

        public int getMapRotation(int index)
        {
            // Returns the thumbnail's Rotate value as stored; only the list index is checked.
            return _mapthumbnails[index].Rotate;
        }

        // Retrieve a Map Thumbnail by pixel point
        public MapThumbnail getMapAtPixel(Point point)
        {
            // The first thumbnail whose IsAt accepts the point wins, so if thumbnails overlap, the
            // earlier one in the list is returned; null when none match.
            foreach (MapThumbnail map in _mapthumbnails)
            {
                if (map.IsAt(point))
                    return map;
            }
            return null;
        }

        // Retrieve a Map Thumbnail by screen position, where position (0,0) is the upper left corner.
        public MapThumbnail getMapAtPosition(Point point)
        {
            foreach (MapThumbnail map in _mapthumbnails)
            {
                // Compares grid coordinates with Point.Equals, not pixels; null when no thumbnail
                // occupies that cell.
                if (map.Position.Equals(point))
                    return map;
            }
            return null;
        }

        /// <summary>
        /// The getter returns the live list, so changes made through it become part of the
        /// serialized state; the setter replaces the reference outright.
        /// </summary>
        public List<int> Playerunits
        {
            get { return _playerunits; }
            set { _playerunits = value; }
        }

        public List<string> PlayerUnitNames
        {
            get { return _playerUnitNames; }
            set { _playerUnitNames = value; }
        }

        public List<int> PlayerNations
        {
            get { return _playerNations; }
            set { _playerNations = value; }
        }

        public List<int> PlayerAttackProbability
        {
            get { return _playerAttackProbability; }
            set { _playerAttackProbability = value; }
        }

        /// <summary>
        /// Replacing this list immediately changes Cols, Rows, MapCount and every lookup, since
        /// they all compute from it on each call.
        /// </summary>
        public List<MapThumbnail> Mapthumbnails
        {
            get { return _mapthumbnails; }
            set { _mapthumbnails = value; }
        }

        public string XmlFilename
        {
            get { return _xmlFilename; }
            set { _xmlFilename = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool Historical
        {
            get { return _historical; }
            set { _historical = value; }
        }

        public bool Transit
        {
            get { return _transit; }
            set { _transit = value; }
        }

        public string TransportEntity
        {
            get { return _transportEntity; }
            set { _transportEntity = value; }
        }

        public int Season
        {
            get { return _season; }
            set { _season = value; }
        }

        public int Region
        {
            get { return _region; }
            set { _region = value; }
        }

        public string RegionLinks
        {
            get { return _regionLinks; }
            set { _regionLinks = value; }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        /// <summary>
        /// Serialized under the key "maxDays".
        /// </summary>
        public int MaxDays
        {
            get { return _MaxDays; }
            set { _MaxDays = value; }
        }

        public List<string> PlayerUnitOverlay
        {
            get { return _playerUnitOverlay; }
            set { _playerUnitOverlay = value; }
        }

        public List<string> PlayerUnitStartMapId
        {
            get { return _playerUnitStartMapId; }
            set { _playerUnitStartMapId = value; }
        }

        public List<string> PlayerUnitCategory
        {
            get { return _playerUnitCategory; }
            set { _playerUnitCategory = value; }
        }

        public List<string> PlayerUnitNations
        {
            get { return _playerUnitNations; }
            set { _playerUnitNations = value; }
        }
    }
}
