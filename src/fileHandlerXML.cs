/*
 * Loads one XML file into a document held by the handler and turns its elements into campaign
 * objects: entity types, maps, nations with their theatres, mission templates, operation
 * templates, weather types and messages. Each instance pairs one file name with one XmlDocument.
 * ReadXML has to load the file before the Get and Read methods are useful, because they run XPath
 * queries against that in-memory document. The write methods edit the same document, and the
 * changes reach disk only through WriteXML. Date elements are parsed and written through shared
 * helpers, while the static mission helpers build a handler per file in a folder, filter the
 * templates and draw one at random.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace CampaignGenerator
{
    /// <summary>
    /// Of the instance methods, only ReadXML and the two WriteXML overloads touch the file itself;
    /// every other instance method reads or edits the in-memory document, so its results reflect
    /// whatever was last loaded or changed there.
    /// </summary>
    public class FileHandlerXML
    {
        /// <summary>
        /// The document every instance method reads and edits. It starts empty, so queries made
        /// before ReadXML find nothing and DocumentElement is null.
        /// </summary>
        protected XmlDocument _xmldoc = new XmlDocument();
        /// <summary>
        /// Path given to the constructor. It is used for loading and saving, and it is copied into
        /// the XmlFilename of the maps, missions and operations read from this file.
        /// </summary>
        private string _filename;

        /// <summary>
        /// Only stores the path; nothing is read from disk until ReadXML or WriteXML(path, text)
        /// runs.
        /// </summary>
        public FileHandlerXML(string filename)
        {
            _filename = filename;
            // With no resolver, Load does not fetch external resources such as DTDs or entities
            // that the file refers to.
            _xmldoc.XmlResolver = null;
        }

        #region file
        /// <summary>
        /// Returns false without touching the document when the file is missing, so a new handler
        /// keeps its empty document. Malformed XML makes Load throw instead of returning false.
        /// </summary>
        public bool ReadXML()
        {
            if (File.Exists(_filename))
            {
                _xmldoc.Load(_filename);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Changes the text of one node directly on disk. The file is reloaded first, which
        /// discards any unsaved edits held in _xmldoc. The first node matched by the XPath then
        /// gets the new text, and the file is saved. Returns false and saves nothing when either
        /// the file or the node is missing.
        /// </summary>
        public bool WriteXML(string path, string text)
        {
            if (File.Exists(_filename))
            {
                _xmldoc.Load(_filename);
                if (_xmldoc.SelectSingleNode(path) != null)
                {
                    _xmldoc.SelectSingleNode(path).InnerText = text;
                }
                else
                {
                    return false;
                }

                _xmldoc.Save(_filename);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Saves the in-memory document over the file. WriteMap, UpdateMap and WriteOperation only
        /// edit the document, so their changes persist only after this call.
        /// </summary>
        public void WriteXML()
        {
            _xmldoc.Save(_filename);
        }

        /// <summary>
        /// Returns null, not an empty string, when the XPath matches nothing. An element that
        /// exists but is empty gives an empty string.
        /// </summary>
        public string GetInnerText(string path)
        {
            if (_xmldoc.SelectSingleNode(path) != null)
            {
                return _xmldoc.SelectSingleNode(path).InnerText;
            }
            return null;
        }

        /// <summary>
        /// Despite the name, returns the text of every node the XPath matches, in document order,
        /// rather than the text of their children. For example, "/missions/mission/script" yields
        /// one string per script element. Returns null when nothing matches, so a non-null result
        /// always has at least one entry.
        /// </summary>
        public List<string> GetChildNodesText(string path)
        {
            if (_xmldoc.SelectSingleNode(path) == null)
            {
                return null;
            }
            List<string> childnodes = new List<string>();
            XmlNodeList children = _xmldoc.SelectNodes(path);
            for (int i = 0; i < children.Count; i++)
            {
                childnodes.Add(children.Item(i).InnerText);
            }
            return childnodes;
        }

        /// <summary>
        /// Reads year, month and day child elements into a date, and each missing or empty part
        /// defaults to 1. &lt;year&gt;1943&lt;/year&gt; alone gives 1943-01-01, and an empty node
        /// gives 0001-01-01, which is the year-1 value that getAvailableMissionTemplates reads as
        /// no date limit. Non-numeric text makes Convert.ToInt32 throw, and an impossible month or
        /// day makes the DateTime constructor throw.
        /// </summary>
        private DateTime GetDateTime(XmlNode node)
        {
            int year = 1;
            int month = 1;
            int day = 1;

            if (node.SelectSingleNode("year") != null && !node.SelectSingleNode("year").InnerText.Equals(string.Empty))
                year = Convert.ToInt32(node.SelectSingleNode("year").InnerText);
            if (node.SelectSingleNode("month") != null && !node.SelectSingleNode("month").InnerText.Equals(string.Empty))
                month = Convert.ToInt32(node.SelectSingleNode("month").InnerText);
            if (node.SelectSingleNode("day") != null && !node.SelectSingleNode("day").InnerText.Equals(string.Empty))
                day = Convert.ToInt32(node.SelectSingleNode("day").InnerText);

            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Parses the same way as GetDateTime, except that a missing or empty day means the last
        /// day of the month. An end date given only to the month therefore still covers that whole
        /// month.
        /// </summary>
        private DateTime GetEndDateTime(XmlNode node)
        {
            int year = 1;
            int month = 1;
            int day = 1;

            if (node.SelectSingleNode("year") != null && !node.SelectSingleNode("year").InnerText.Equals(string.Empty))
                year = Convert.ToInt32(node.SelectSingleNode("year").InnerText);
            if (node.SelectSingleNode("month") != null && !node.SelectSingleNode("month").InnerText.Equals(string.Empty))
                month = Convert.ToInt32(node.SelectSingleNode("month").InnerText);
            // Example: year 1944 and month 2 with no day first gives 1944-02-01; adding one month
            // gives 1944-03-01, and subtracting one day gives 1944-02-29. If the month is missing
            // too, the result is January 31 of the year.
            if (node.SelectSingleNode("day") != null && !node.SelectSingleNode("day").InnerText.Equals(string.Empty))
                day = Convert.ToInt32(node.SelectSingleNode("day").InnerText);
            else
                return new DateTime(year, month, day).AddMonths(1).AddDays(-1);

            return new DateTime(year, month, day);
        }

        /// <summary>
        /// The inverse of GetDateTime. Writes the three parts as plain numbers without padding and
        /// creates any missing child, so 1944-06-05 becomes year 1944, month 6 and day 5. Existing
        /// children are reused, so other children of the node keep their place.
        /// </summary>
        private void WriteDateTime(XmlNode node, DateTime dateTime)
        {
            if (node.SelectSingleNode("year") == null)
            {
                XmlNode year = _xmldoc.CreateElement("year");
                node.AppendChild(year);
            }
            node.SelectSingleNode("year").InnerText = dateTime.Year.ToString();

            if (node.SelectSingleNode("month") == null)
            {
                XmlNode month = _xmldoc.CreateElement("month");
                node.AppendChild(month);
            }
            node.SelectSingleNode("month").InnerText = dateTime.Month.ToString();

            if (node.SelectSingleNode("day") == null)
            {
                XmlNode day = _xmldoc.CreateElement("day");
                node.AppendChild(day);
            }
            node.SelectSingleNode("day").InnerText = dateTime.Day.ToString();
        }

        /// <summary>
        /// Convenience overload that starts from an empty list.
        /// </summary>
        public List<EntityType> GetEntityTypes(string path)
        {
            List<EntityType> entitytypes = new List<EntityType>();
            this.GetEntityTypes(path, entitytypes);
            return entitytypes;
        }

        /// <summary>
        /// Appends to the given list and returns that same list, so callers can collect entity
        /// types from several paths or files into one collection. Each node matched by the XPath
        /// gives one entity, or one entity per nation listed in its nation element.
        /// </summary>
        public List<EntityType> GetEntityTypes(string path, List<EntityType> entitytypes)
        {
            XmlNodeList entitytypenodes = _xmldoc.SelectNodes(path);
            for (int i = 0; i < entitytypenodes.Count; i++)
            {
                // Stays null when the node has no nation element, which sends the node down the
                // single-entity branch below.
                String[] multination = null;
                String nationstring = String.Empty;
                //Handke multination units               
                if (entitytypenodes.Item(i).SelectSingleNode("nation") != null)
                {
                    nationstring = entitytypenodes.Item(i).SelectSingleNode("nation").InnerText;
                    multination = nationstring.Split(',');
                }
                // A node without a nation element lands here and is added once, with whatever
                // nation value ReadEntityData leaves on it.
                if (multination == null || multination.Length == 0)
                {
                    EntityType entitytype = ReadEntityData(entitytypenodes.Item(i));
                    if (!nationstring.Equals(string.Empty))
                    {
                        entitytype.nation  = Convert.ToInt32(nationstring);
                    }
                    entitytypes.Add(entitytype);
                }
                else
                {
                    // Each listed nation gets its own freshly parsed EntityType, so the copies
                    // share no lists or objects. For example, <nation>1,3</nation> adds two
                    // entities, one with nation 1 and one with nation 3. Split keeps empty pieces,
                    // so every piece, including one produced by an empty element or a trailing
                    // comma, must parse as an integer or Convert.ToInt32 throws.
                    foreach (String sn in multination)
                    {
                        EntityType entitytype = ReadEntityData(entitytypenodes.Item(i));
                        entitytype.nation = Convert.ToInt32(sn);
                        entitytypes.Add(entitytype);
                    }

                }
            }
            return entitytypes;
        }

        /// <summary>
        /// Builds one EntityType from a node's children. Each element is optional and overwrites
        /// the EntityType default only when present. Numeric and boolean elements go through
        /// Convert, so when present they must hold valid text, for example an integer or
        /// "true"/"False", or the call throws.
        /// </summary>
        private EntityType ReadEntityData(XmlNode node)
        {
            EntityType entitytype = new EntityType();

            if (node.SelectSingleNode("category") != null)
                entitytype.category = Convert.ToInt32(node.SelectSingleNode("category").InnerText);

            if (node.SelectSingleNode("type") != null)
                entitytype.type = node.SelectSingleNode("type").InnerText;

            if (node.SelectSingleNode("transport") != null)
                entitytype.transport = Convert.ToBoolean(node.SelectSingleNode("transport").InnerText);

            if (node.SelectSingleNode("noncombat") != null)
                entitytype.noncombat = Convert.ToBoolean(node.SelectSingleNode("noncombat").InnerText);

            if (node.SelectSingleNode("name") != null)
                entitytype.name = node.SelectSingleNode("name").InnerText;

            if (node.SelectSingleNode("value") != null)
                entitytype.value = Convert.ToInt32(node.SelectSingleNode("value").InnerText);

            if (node.SelectSingleNode("rarity") != null)
                entitytype.Rarity = node.SelectSingleNode("rarity").InnerText;

            if (node.SelectSingleNode("platoonsize") != null)
                entitytype.platoonSize = Convert.ToInt32(node.SelectSingleNode("platoonsize").InnerText);

            // Start dates use GetDateTime and end dates use GetEndDateTime, so an end date given
            // only to the month includes that month's last day.
            if (node.SelectSingleNode("startdate") != null)
                entitytype.startdate = GetDateTime(node.SelectSingleNode("startdate"));

            if (node.SelectSingleNode("enddate") != null)
                entitytype.enddate = GetEndDateTime(node.SelectSingleNode("enddate"));

            if (node.SelectSingleNode("icon") != null)
                entitytype.icon = node.SelectSingleNode("icon").InnerText;
            
            if (node.SelectSingleNode("picture") != null)
                entitytype.picture = node.SelectSingleNode("picture").InnerText;

            if (node.SelectSingleNode("description") != null)
                entitytype.description = node.SelectSingleNode("description").InnerText;

            if (node.SelectSingleNode("driver") != null)
                entitytype.driver = node.SelectSingleNode("driver").InnerText;

            if (node.SelectSingleNode("driver2") != null)
                entitytype.driver2 = node.SelectSingleNode("driver2").InnerText;

            if (node.SelectSingleNode("charger") != null)
                entitytype.charger = node.SelectSingleNode("charger").InnerText;

            if (node.SelectSingleNode("charger1") != null)
                entitytype.charger1 = node.SelectSingleNode("charger1").InnerText;

            if (node.SelectSingleNode("charger2") != null)
                entitytype.charger2 = node.SelectSingleNode("charger2").InnerText;

            if (node.SelectSingleNode("charger3") != null)
                entitytype.charger3 = node.SelectSingleNode("charger3").InnerText;

            if (node.SelectSingleNode("charger4") != null)
                entitytype.charger4 = node.SelectSingleNode("charger4").InnerText;

            if (node.SelectSingleNode("commander") != null)
                entitytype.commander = node.SelectSingleNode("commander").InnerText;

            if (node.SelectSingleNode("gunner") != null)
                entitytype.gunner = node.SelectSingleNode("gunner").InnerText;

            if (node.SelectSingleNode("gunner1") != null)
                entitytype.gunner1 = node.SelectSingleNode("gunner1").InnerText;

            if (node.SelectSingleNode("gunner2") != null)
                entitytype.gunner2 = node.SelectSingleNode("gunner2").InnerText;

            if (node.SelectSingleNode("gunner3") != null)
                entitytype.gunner3 = node.SelectSingleNode("gunner3").InnerText;

            if (node.SelectSingleNode("gunner4") != null)
                entitytype.gunner4 = node.SelectSingleNode("gunner4").InnerText;

            if (node.SelectSingleNode("gunner5") != null)
                entitytype.gunner5 = node.SelectSingleNode("gunner5").InnerText;

            if (node.SelectSingleNode("passenger") != null)
                entitytype.passenger = node.SelectSingleNode("passenger").InnerText;

            if (node.SelectSingleNode("gun1") != null)
                entitytype.gun1 = node.SelectSingleNode("gun1").InnerText;

            if (node.SelectSingleNode("place1") != null)
                entitytype.place1 = node.SelectSingleNode("place1").InnerText;

            if (node.SelectSingleNode("place2") != null)
                entitytype.place2 = node.SelectSingleNode("place2").InnerText;

            if (node.SelectSingleNode("place3") != null)
                entitytype.place3 = node.SelectSingleNode("place3").InnerText;

            if (node.SelectSingleNode("place4") != null)
                entitytype.place4 = node.SelectSingleNode("place4").InnerText;

            if (node.SelectSingleNode("place5") != null)
                entitytype.place5 = node.SelectSingleNode("place5").InnerText;

            if (node.SelectSingleNode("seat1") != null)
                entitytype.seat1 = node.SelectSingleNode("seat1").InnerText;

            if (node.SelectSingleNode("seat2") != null)
                entitytype.seat2 = node.SelectSingleNode("seat2").InnerText;

            if (node.SelectSingleNode("seat3") != null)
                entitytype.seat3 = node.SelectSingleNode("seat3").InnerText;

            if (node.SelectSingleNode("seat4") != null)
                entitytype.seat4 = node.SelectSingleNode("seat4").InnerText;

            if (node.SelectSingleNode("seat5") != null)
                entitytype.seat5 = node.SelectSingleNode("seat5").InnerText;

            if (node.SelectSingleNode("seat6") != null)
                entitytype.seat6 = node.SelectSingleNode("seat6").InnerText;

            if (node.SelectSingleNode("seat7") != null)
                entitytype.seat7 = node.SelectSingleNode("seat7").InnerText;

            if (node.SelectSingleNode("seat8") != null)
                entitytype.seat8 = node.SelectSingleNode("seat8").InnerText;

            if (node.SelectSingleNode("seat9") != null)
                entitytype.seat9 = node.SelectSingleNode("seat9").InnerText;

            if (node.SelectSingleNode("seat10") != null)
                entitytype.seat10 = node.SelectSingleNode("seat10").InnerText;

            if (node.SelectSingleNode("seat01") != null)
                entitytype.seat01 = node.SelectSingleNode("seat01").InnerText;

            if (node.SelectSingleNode("seat02") != null)
                entitytype.seat02 = node.SelectSingleNode("seat02").InnerText;

            if (node.SelectSingleNode("ro") != null)
                entitytype.ro = node.SelectSingleNode("ro").InnerText;

            if (node.SelectSingleNode("link") != null)
                entitytype.link = node.SelectSingleNode("link").InnerText;

            if (node.SelectSingleNode("unlinks") != null)
                entitytype.unlinks = node.SelectSingleNode("unlinks").InnerText;

            // Member texts are appended, in document order, to the list the new EntityType already
            // holds. Only members/member is queried, so member elements that sit outside a members
            // wrapper are ignored.
            if (node.SelectSingleNode("members") != null)
            {
                XmlNodeList memberlist = node.SelectNodes("members/member");

                for (int i = 0; i < memberlist.Count; i++)
                {
                    if (memberlist.Item(i) != null)
                    {
                        entitytype.members.Add(memberlist.Item(i).InnerText);
                    }
                }
            }
            // Each texture child becomes a TextureType with its optional file, number, season and
            // region. Season must be an integer when present.
            if (node.SelectSingleNode("textures") != null)
            {
                XmlNodeList texturelist = node.SelectNodes("textures/texture");

                foreach (XmlNode textureNode in texturelist)
                {
                    if (textureNode != null)
                    {
                        TextureType texture = new TextureType();

                        if (textureNode.SelectSingleNode("file") != null)
                            texture.texfile = textureNode.SelectSingleNode("file").InnerText;
                        if (textureNode.SelectSingleNode("number") != null)
                            texture.texnumber = textureNode.SelectSingleNode("number").InnerText;
                        if (textureNode.SelectSingleNode("season") != null)
                            texture.season = Convert.ToInt32(textureNode.SelectSingleNode("season").InnerText);
                        if (textureNode.SelectSingleNode("region") != null)
                            texture.region = textureNode.SelectSingleNode("region").InnerText;

                        entitytype.textures.Add(texture);
                    }
                }
            }
            if (node.SelectSingleNode("shield") != null)
                entitytype.shield = Convert.ToInt32(node.SelectSingleNode("shield").InnerText);

            if (node.SelectSingleNode("inventory") != null)
                entitytype.inventory = node.SelectSingleNode("inventory").InnerText;

            if (node.SelectSingleNode("chassis") != null)
                entitytype.chassis= node.SelectSingleNode("chassis").InnerText;

            if (node.SelectSingleNode("season") != null)
                entitytype.season = Convert.ToInt32(node.SelectSingleNode("season").InnerText);

            if (node.SelectSingleNode("region") != null)
                entitytype.region = node.SelectSingleNode("region").InnerText;

            if (node.SelectSingleNode("fueltank") != null)
                entitytype.fuelTank = Convert.ToInt32(node.SelectSingleNode("fueltank").InnerText);

            // Only overrides that have rarity, startdate and enddate are kept; incomplete ones are
            // dropped without notice. The collected list replaces rarityOverrides outright, even
            // when it ends up empty.
            if (node.SelectSingleNode("rarityoverrides") != null) 
            {
                XmlNodeList rarityOverrideList = node.SelectNodes("rarityoverrides/rarityoverride");
                List<RarityOverride> overrides = new List<RarityOverride>();

                foreach (XmlNode rarityOverrideNode in rarityOverrideList)
                {
                    if (rarityOverrideNode != null && rarityOverrideNode.SelectSingleNode("rarity") != null && rarityOverrideNode.SelectSingleNode("startdate") != null && rarityOverrideNode.SelectSingleNode("enddate") != null)
                    {
                        string rarity = rarityOverrideNode.SelectSingleNode("rarity").InnerText;
                        DateTime startdate = GetDateTime(rarityOverrideNode.SelectSingleNode("startdate"));
                        // The override end date follows GetEndDateTime, so an end date given only
                        // to the month runs through that month's last day.
                        DateTime enddate = GetEndDateTime(rarityOverrideNode.SelectSingleNode("enddate"));

                        RarityOverride roverride = new RarityOverride(rarity, startdate, enddate);
                        overrides.Add(roverride);
                    }
                }

                entitytype.rarityOverrides = overrides;
            }
            if (node.SelectSingleNode("counter") != null)
                entitytype.counter = node.SelectSingleNode("counter").InnerText;

            return entitytype;
        }

        /// <summary>
        /// Creates the document element. An XmlDocument accepts only one root, so this throws if
        /// the document already has one, for example after ReadXML loaded a file.
        /// </summary>
        public XmlNode WriteRoot(string Root)
        {
            XmlNode rootNode = _xmldoc.CreateElement(Root);
            _xmldoc.AppendChild(rootNode);
            return rootNode;
        }
        #endregion

        #region map
        /// <summary>
        /// Searches /maps/map for an entry whose mapfilename equals the map's file name exactly,
        /// comparing case-sensitively. On the first match it appends a new edges element holding
        /// the map's four edge values after that node's current children and returns true. Returns
        /// false when nothing matches, which tells WriteMap to create a new entry instead.
        /// </summary>
        private bool AddMapData(Map map)
        {
            XmlNodeList mapnodes = _xmldoc.SelectNodes("/maps/map");

            for (int i = 0; i < mapnodes.Count; i++)
            {
                XmlNode mapnode = mapnodes.Item(i);

                if (mapnode.SelectSingleNode("mapfilename") != null)
                {
                    String mapfilename = mapnode.SelectSingleNode("mapfilename").InnerText;
                    if (mapfilename.Equals(map.MapFilename))
                    {
                        XmlNode edgesnode = _xmldoc.CreateElement("edges");
                        mapnode.AppendChild(edgesnode);

                        // Exactly four edges are written, indexes 0 to 3, which is the same count
                        // that WriteMap and UpdateMap write.
                        for (int i2 = 0; i2 < 4; i2++)
                        {
                            XmlNode edgenode = _xmldoc.CreateElement("edge");
                            Int32 edgestate = Convert.ToInt32(map.getEdge(i2));
                            edgenode.InnerText = edgestate.ToString();
                            edgesnode.AppendChild(edgenode);
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a map to a document whose root holds map elements. If an entry for the same file
        /// already exists, AddMapData only appends edges to it. Otherwise a complete new map
        /// element with bounds, edges, mapfilename and one sourcefilename per pak file is appended
        /// under the root. Category, region, season, zones and objectives are written only by
        /// UpdateMap. Nothing is saved until WriteXML() runs.
        /// </summary>
        public void WriteMap(Map map)
        {
            if (this.AddMapData(map))
            {
                return;
            }

            // Uses the existing document element, so the document must already have a root, either
            // loaded by ReadXML or created by WriteRoot.
            XmlNode rootNode = _xmldoc.DocumentElement;
            XmlNode mapnode = _xmldoc.CreateElement("map");
            rootNode.AppendChild(mapnode);

            XmlNode boundsnode = _xmldoc.CreateElement("bounds");
            mapnode.AppendChild(boundsnode);

            for (int i = 0; i < 4; i++)
            {
                XmlNode boundnode = _xmldoc.CreateElement("bound");
                Int32 bound = Convert.ToInt32(map.getBound(i));
                boundnode.InnerText = bound.ToString();
                boundsnode.AppendChild(boundnode);
            }

            XmlNode edgesnode = _xmldoc.CreateElement("edges");
            mapnode.AppendChild(edgesnode);

            for (int i = 0; i < 4; i++)
            {
                XmlNode edgenode = _xmldoc.CreateElement("edge");
                Int32 edgestate = Convert.ToInt32(map.getEdge(i));
                edgenode.InnerText = edgestate.ToString();
                edgesnode.AppendChild(edgenode);
            }

            XmlNode mapfilenamenode = _xmldoc.CreateElement("mapfilename");
            mapfilenamenode.InnerText = map.MapFilename;
            mapnode.AppendChild(mapfilenamenode);

            // Each pak file becomes its own sourcefilename element directly under map, which is
            // the shape ReadMaps reads back.
            if (map.PakFiles != null)
            {
                for (int i = 0; i < map.PakFiles.Count; i++)
                {
                    XmlNode sourcefilenamenode = _xmldoc.CreateElement("sourcefilename");
                    sourcefilenamenode.InnerText = map.PakFiles[i].ToString();
                    mapnode.AppendChild(sourcefilenamenode);
                }
            }
        }

        /// <summary>
        /// Rebuilds the stored entry for the map with the same file name and swaps it in through
        /// ReplaceChild on the old node's parent, so the entry keeps its position among its
        /// siblings. The new node holds only what is built here, so children this method does not
        /// write, such as sourcefilename or restrictions, are not present afterwards. Returns false
        /// and leaves the document unchanged when no entry matches.
        /// </summary>
        public bool UpdateMap(Map map)
        {
            XmlNode rootNode = _xmldoc.DocumentElement;

            XmlNodeList mapnodes = _xmldoc.SelectNodes("/maps/map");

            for (int i = 0; i < mapnodes.Count; i++)
            {
                if (mapnodes.Item(i).SelectSingleNode("mapfilename") != null)
                {
                    String mapfilename = mapnodes.Item(i).SelectSingleNode("mapfilename").InnerText;
                    // map.MapFilename must not be null here, because Equals is called on it. The
                    // match is exact and case-sensitive, and only the first matching entry is
                    // replaced.
                    if (map.MapFilename.Equals(mapfilename))
                    {
                        XmlNode mapnode = _xmldoc.CreateElement("map");

                        XmlNode boundsnode = _xmldoc.CreateElement("bounds");
                        mapnode.AppendChild(boundsnode);

                        for (int i2 = 0; i2 < 4; i2++)
                        {
                            XmlNode boundnode = _xmldoc.CreateElement("bound");
                            int bound = Convert.ToInt32(map.getBound(i2));
                            boundnode.InnerText = bound.ToString();
                            boundsnode.AppendChild(boundnode);
                        }

                        XmlNode edgesnode = _xmldoc.CreateElement("edges");
                        mapnode.AppendChild(edgesnode);

                        for (int i2 = 0; i2 < 4; i2++)
                        {
                            XmlNode edgenode = _xmldoc.CreateElement("edge");
                            int edgestate = Convert.ToInt32(map.getEdge(i2));
                            edgenode.InnerText = edgestate.ToString();
                            edgesnode.AppendChild(edgenode);
                        }


                        XmlNode mapfilenamenode = _xmldoc.CreateElement("mapfilename");
                        mapfilenamenode.InnerText = map.MapFilename;
                        mapnode.AppendChild(mapfilenamenode);

                        // Optional values are written only when set: category and season when
                        // above zero, and region when non-null. A zero category or season
                        // therefore leaves its element out, and ReadMaps then keeps the Map
                        // defaults for it.
                        if (map.Category > 0)
                        {
                            XmlNode categorynode = _xmldoc.CreateElement("category");
                            categorynode.InnerText = map.Category.ToString();
                            mapnode.AppendChild(categorynode);
                        }

                        if (map.Region != null)
                        {
                            XmlNode regionnode = _xmldoc.CreateElement("region");
                            regionnode.InnerText = map.Region;
                            mapnode.AppendChild(regionnode);
                        }

                        if (map.Season > 0)
                        {
                            XmlNode seasonnode = _xmldoc.CreateElement("season");
                            seasonnode.InnerText = map.Season.ToString();
                            mapnode.AppendChild(seasonnode);
                        }

                        // When Zones is non-null, four zone elements are written from getZone(0)
                        // to getZone(3). Each holds the zone's ToString text, plus a type
                        // attribute only when Type is above zero. ReadMaps passes that text back
                        // to the Zone constructor and leaves Type at its default when the
                        // attribute is absent.
                        if (map.Zones != null)
                        {
                            XmlNode zonesnode = _xmldoc.CreateElement("zones");
                            mapnode.AppendChild(zonesnode);
                            for (int i2 = 0; i2 < 4; i2++)
                            {
                                XmlNode zonenode = _xmldoc.CreateElement("zone");
                                zonenode.InnerText = map.getZone(i2).ToString();
                                if (map.getZone(i2).Type > 0)
                                {
                                    XmlAttribute typeAttribute = _xmldoc.CreateAttribute("type");
                                    typeAttribute.Value = map.getZone(i2).Type.ToString();
                                    zonenode.Attributes.Append(typeAttribute);
                                }
                                zonesnode.AppendChild(zonenode);
                            }
                        }

                        // Objectives are stored as Point3D.ToString text with the description in a
                        // desc attribute, which is the form ReadMaps feeds back to the Point3D
                        // constructor. map.Objectives must be non-null here, because its Count is
                        // read.
                        if (map.Objectives.Count > 0)
                        {
                            XmlNode objectivesnode = _xmldoc.CreateElement("objectives");
                            mapnode.AppendChild(objectivesnode);
                            foreach (Point3D objective in map.Objectives) 
                            {
                                XmlNode objectivenode = _xmldoc.CreateElement("objective");
                                objectivenode.InnerText = objective.ToString();

                                XmlAttribute descriptionAttribute = _xmldoc.CreateAttribute("desc");
                                descriptionAttribute.Value=objective.Description;
                                objectivenode.Attributes.Append(descriptionAttribute);

                                objectivesnode.AppendChild(objectivenode);
                            }
                        }

                        mapnodes.Item(i).ParentNode.ReplaceChild(mapnode, mapnodes.Item(i));
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates one Map per /maps/map through the MapManager, so the manager produces each new
        /// map, and fills it from the optional child elements. Values absent from the XML keep
        /// whatever NewMap set, except zones and the nation restrictions, which get explicit
        /// fallbacks.
        /// </summary>
        public void ReadMaps(MapManager mapmanager)
        {
            XmlNodeList mapnodes = _xmldoc.SelectNodes("/maps/map");

            foreach (XmlNode mapnode in mapnodes)
            {
                Map map = mapmanager.NewMap();
                map.XmlFilename = _filename;

                // Bounds and edges are assigned by position, so the i-th bound element sets index
                // i whatever count the file holds. Each value is parsed as a float using the
                // current culture's number format.
                if (mapnode.SelectSingleNode("bounds") != null)
                {
                    XmlNodeList boundlist = mapnode.SelectNodes("bounds/bound");
                    for (int i = 0; i < boundlist.Count; i++)
                    {
                        if (boundlist.Item(i) != null)
                        {
                            map.setBound(i, Convert.ToSingle(boundlist.Item(i).InnerText));
                        }
                    }
                }
                if (mapnode.SelectSingleNode("edges") != null)
                {
                    XmlNodeList edgelist = mapnode.SelectNodes("edges/edge");
                    for (int i = 0; i < edgelist.Count; i++)
                    {
                        if (edgelist.Item(i) != null)
                        {
                            map.setEdge(i, Convert.ToSingle(edgelist.Item(i).InnerText));
                        }
                    }
                }

                if (mapnode.SelectSingleNode("mapfilename") != null)
                {
                    map.MapFilename = mapnode.SelectSingleNode("mapfilename").InnerText;
                }

                // Pak files are cleared only when at least one sourcefilename exists, so a map
                // with none keeps the list NewMap gave it.
                if (mapnode.SelectSingleNode("sourcefilename") != null)
                {
                    map.PakFiles.Clear();
                    XmlNodeList list = mapnode.SelectNodes("sourcefilename");
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list.Item(i) != null)
                        {
                            map.PakFiles.Add(list.Item(i).InnerText);
                        }
                    }
                }

                if (mapnode.SelectSingleNode("category") != null)
                {
                    map.Category = Convert.ToInt32(mapnode.SelectSingleNode("category").InnerText);
                }

                if (mapnode.SelectSingleNode("season") != null)
                {
                    map.Season= Convert.ToInt32(mapnode.SelectSingleNode("season").InnerText);
                }

                if (mapnode.SelectSingleNode("region") != null)
                {
                    map.Region = mapnode.SelectSingleNode("region").InnerText;
                }

                // Zone i fills slot i of the existing Zones array, so the file must not list more
                // zones than that array holds. A map without a zones element gets Zones set to
                // null, which UpdateMap treats as no zones to write.
                if (mapnode.SelectSingleNode("zones") != null)
                {
                    XmlNodeList zonelist = mapnode.SelectNodes("zones/zone");
                    for (int i = 0; i < zonelist.Count; i++)
                    {
                        if (zonelist.Item(i) != null)
                        {
                            Zone zone = new Zone(zonelist.Item(i).InnerText);
                            if (zonelist.Item(i).Attributes["type"] != null)
                            {
                                zone.Type = Convert.ToInt32(zonelist.Item(i).Attributes["type"].Value);
                            }
                            map.Zones[i] = zone;
                        }
                        else
                        {
                            map.Zones[i] = null;
                        }
                    }
                }
                else
                {
                    map.Zones = null;
                }

                if (mapnode.SelectSingleNode("objectives") != null)
                {
                    XmlNodeList objectivelist = mapnode.SelectNodes("objectives/objective");
                    for (int i = 0; i < objectivelist.Count; i++)
                    {
                        if (objectivelist.Item(i) != null)
                        {
                            Point3D objective = new Point3D(objectivelist.Item(i).InnerText);
                            if (objectivelist.Item(i).Attributes["desc"] != null)
                            {
                                objective.Description = objectivelist.Item(i).Attributes["desc"].Value;
                            }
                            map.Objectives.Add(objective);
                        }
                    }
                }

                // A missing or empty playernation means no restriction and is stored as -1. The
                // computer nation below follows the same rule.
                if (mapnode.SelectSingleNode("restrictions/playernation") != null && !mapnode.SelectSingleNode("restrictions/playernation").InnerText.Equals(string.Empty))
                {
                    map.PlayerNationRestriction = Convert.ToInt32(mapnode.SelectSingleNode("restrictions/playernation").InnerText);
                }
                else
                {
                    map.PlayerNationRestriction = -1;
                }

                if (mapnode.SelectSingleNode("restrictions/computernation") != null && !mapnode.SelectSingleNode("restrictions/computernation").InnerText.Equals(string.Empty))
                {
                    map.ComputerNationRestriction = Convert.ToInt32(mapnode.SelectSingleNode("restrictions/computernation").InnerText);
                }
                else
                {
                    map.ComputerNationRestriction = -1;
                }

                // Start and end dates are set only when present. The end date goes through
                // GetEndDateTime, so an end date given only to the month covers the whole month.
                if (mapnode.SelectSingleNode("restrictions/startdate") != null)
                {
                    map.StartDate = GetDateTime(mapnode.SelectSingleNode("restrictions/startdate"));
                }

                if (mapnode.SelectSingleNode("restrictions/enddate") != null)
                {
                    map.EndDate = GetEndDateTime(mapnode.SelectSingleNode("restrictions/enddate"));
                }
            }
        }
        #endregion

        #region operation
        /// <summary>
        /// Merges nations from /nations/nation into the given list instead of building a new one,
        /// so several files can add to or refine the same nations. Each node is matched to an
        /// existing nation by its id attribute, and only the elements present in the node overwrite
        /// that nation's fields.
        /// </summary>
        public void GetNations(List<Nation> nations)
        {
            XmlNodeList nationslist = _xmldoc.SelectNodes("/nations/nation");

            for (int i = 0; i < nationslist.Count; i++)
            {
                int id = -1;
                // Without an id attribute the id stays -1, and that value still matches any listed
                // nation whose Id is -1.
                if (nationslist.Item(i).Attributes["id"] != null)
                {
                    id = Convert.ToInt32(nationslist.Item(i).Attributes["id"].InnerText);
                }

                Nation nation = null;
                // The loop does not stop at the first match, so when several nations share an id
                // the last one is the one updated.
                foreach (Nation n in nations)
                {
                    if (n.Id == id)
                    {
                        nation = n;
                    }
                }
                // An unmatched id appends a new Nation to the end of the list. Its Id is then set
                // below only when the id is 0 or higher.
                if (nation == null)
                {
                    nation = new Nation();
                    nations.Add(nation);
                }
                
                if (id > -1)
                {
                    nation.Id = id;
                }
                if (nationslist.Item(i).SelectSingleNode("name") != null)
                {
                    nation.Name = nationslist.Item(i).SelectSingleNode("name").InnerText;
                }
                if (nationslist.Item(i).SelectSingleNode("color") != null)
                {
                    // Color.FromName expects a known color name such as "Red". An unknown name
                    // does not throw; it yields a color whose ARGB parts are all zero.
                    nation.Color = Color.FromName(nationslist.Item(i).SelectSingleNode("color").InnerText);
                }
                if (nationslist.Item(i).SelectSingleNode("icon") != null)
                {
                    nation.Icon = nationslist.Item(i).SelectSingleNode("icon").InnerText;
                }
                if (nationslist.Item(i).SelectSingleNode("refuelcostmultiplier") != null)
                {
                    nation.RefuelCostMultiplier = Convert.ToInt32(nationslist.Item(i).SelectSingleNode("refuelcostmultiplier").InnerText);
                }
                if (nationslist.Item(i).SelectSingleNode("overlays") != null)
                {
                    nation.Overlays = nationslist.Item(i).SelectSingleNode("overlays").InnerText;
                }
                if (nationslist.Item(i).SelectSingleNode("spotterbreed") != null)
                {
                    nation.SpotterBreed = nationslist.Item(i).SelectSingleNode("spotterbreed").InnerText;
                }

                // The theatres from this node are collected first and then attached. They become
                // the nation's list when it has none, and otherwise they are added to the end, so
                // reading the same file twice lists its theatres twice.
                if (nationslist.Item(i).SelectSingleNode("theatres") != null)
                {
                    List<Theatre> templatestheatres = new List<Theatre>();
                    XmlNodeList theatrelist = nationslist.Item(i).SelectNodes("theatres/theatre");
                    for (int i2 = 0; i2 < theatrelist.Count; i2++)
                    {
                        if (theatrelist.Item(i2) != null)
                        {
                            Theatre theatre = new Theatre();
                            if (theatrelist.Item(i2).SelectSingleNode("name") != null)
                            {
                                theatre.Name = theatrelist.Item(i2).SelectSingleNode("name").InnerText;
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("region") != null)
                            {
                                theatre.Region = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("region").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("missionpointsbonus") != null)
                            {
                                theatre.MissionPointsBonus = Convert.ToBoolean(theatrelist.Item(i2).SelectSingleNode("missionpointsbonus").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("unitsrandomcomputerbonus") != null)
                            {
                                theatre.UnitsRandomComputerBonus = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("unitsrandomcomputerbonus").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("unitsreservecomputerbonus") != null)
                            {
                                theatre.UnitsReserveComputerBonus = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("unitsreservecomputerbonus").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("invasionallowed") != null)
                            {
                                theatre.Invasionallowed = Convert.ToBoolean(theatrelist.Item(i2).SelectSingleNode("invasionallowed").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("massedarmoredattackallowed") != null)
                            {
                                theatre.MassedArmoredAttackAllowed = Convert.ToBoolean(theatrelist.Item(i2).SelectSingleNode("massedarmoredattackallowed").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("massedaerialattackallowed") != null)
                            {
                                theatre.MassedAerialAttackAllowed = Convert.ToBoolean(theatrelist.Item(i2).SelectSingleNode("massedaerialattackallowed").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("startingpointbonus") != null)
                            {
                                theatre.StartingPointBonus = Convert.ToBoolean(theatrelist.Item(i2).SelectSingleNode("startingpointbonus").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("airattackprobability") != null)
                            {
                                theatre.AirAttackProbability = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("airattackprobability").InnerText);
                            }

                            if (theatrelist.Item(i2).SelectSingleNode("closeairsupportcost") != null)
                            {
                                theatre.CloseAirSupportCost = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("closeairsupportcost").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("closeairsupportdispersionradius") != null)
                            {
                                theatre.CloseAirSupportDispersionRadius = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("closeairsupportdispersionradius").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("artilleryprobability") != null)
                            {
                                theatre.ArtilleryProbability = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("artilleryprobability").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("offmapartillerydispersionradius") != null)
                            {
                                theatre.OffMapArtilleryDispersionRadius = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("offmapartillerydispersionradius").InnerText);
                            }

                            if (theatrelist.Item(i2).SelectSingleNode("offmapartillerycost") != null)
                            {
                                theatre.OffMapArtilleryCost = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("offmapartillerycost").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("offmapartilleryicon") != null)
                            {
                                theatre.OffMapArtilleryIcon = theatrelist.Item(i2).SelectSingleNode("offmapartilleryicon").InnerText;
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("offmapartillerydelay") != null)
                            {
                                theatre.OffMapArtilleryDelay = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("offmapartillerydelay").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("offmapartillerytubes") != null)
                            {
                                theatre.OffMapArtilleryTubes = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("offmapartillerytubes").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("offmapartillerycorrection") != null)
                            {
                                theatre.OffMapArtilleryCorrection = Convert.ToBoolean(theatrelist.Item(i2).SelectSingleNode("offmapartillerycorrection").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("maxcivilians") != null)
                            {
                                theatre.MaxCivilians = Convert.ToInt32(theatrelist.Item(i2).SelectSingleNode("maxcivilians").InnerText);
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("startdate") != null)
                            {
                                theatre.Startdate = GetDateTime(theatrelist.Item(i2).SelectSingleNode("startdate"));
                            }
                            // The theatre end date is read with GetDateTime, so an end date
                            // without a day resolves to the first of that month rather than the
                            // last, as GetEndDateTime would give.
                            if (theatrelist.Item(i2).SelectSingleNode("enddate") != null)
                            {
                                theatre.Enddate = GetDateTime(theatrelist.Item(i2).SelectSingleNode("enddate"));
                            }
                            // The list is split on commas and each piece is parsed with int.Parse,
                            // which accepts surrounding spaces, so "1, 4" gives {1, 4}. A bad
                            // piece, including the single empty piece from an empty element, is
                            // logged together with the node text and leaves Allies as the new
                            // Theatre set it. The local allies below follow the same rules.
                            if (theatrelist.Item(i2).SelectSingleNode("allies") != null)
                            {
                                string[] allies = theatrelist.Item(i2).SelectSingleNode("allies").InnerText.Split(',');
                                try
                                {
                                    theatre.Allies = Array.ConvertAll<String, Int32>(allies, str => int.Parse(str));
                                }
                                catch (Exception e)
                                {
                                                        Logger.WriteToLog("Data in the node <allies>" + theatrelist.Item(i2).SelectSingleNode("allies").InnerText + "</allies> is not a valid list of numbers:"+e.Message);
                                }
                            }
                            if (theatrelist.Item(i2).SelectSingleNode("localallies") != null)
                            {
                                string[] allies = theatrelist.Item(i2).SelectSingleNode("localallies").InnerText.Split(',');
                                try
                                {
                                    theatre.LocalAllies = Array.ConvertAll<String, Int32>(allies, str => int.Parse(str));
                                }
                                catch (Exception e)
                                {
                                                        Logger.WriteToLog("Data in the node <localallies>" + theatrelist.Item(i2).SelectSingleNode("localallies").InnerText + "</localallies> is not a valid list of numbers:"+e.Message);
                                }
                            }

                            templatestheatres.Add(theatre);
                        }
                    }

                    if (nation.Theatres == null)
                    {
                        nation.Theatres = templatestheatres;
                    }
                    else
                    {
                        nation.Theatres.AddRange(templatestheatres);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one MissionTemplate per /missions/mission and tags each with this file's name.
        /// The nation, region and edge restrictions fall back to -1 when absent, which
        /// getAvailableMissionTemplates reads as unrestricted. Other fields keep the
        /// MissionTemplate defaults.
        /// </summary>
        public List<MissionTemplate> ReadMissions()
        {
            List<MissionTemplate> missions = new List<MissionTemplate>();
            XmlNodeList missionnodes = _xmldoc.SelectNodes("/missions/mission");

            foreach (XmlNode missionnode in missionnodes)
            {
                MissionTemplate mission = new MissionTemplate();
                mission.XmlFilename = _filename;

                if (missionnode.SelectSingleNode("restrictions/playernation") != null && !missionnode.SelectSingleNode("restrictions/playernation").InnerText.Equals(string.Empty))
                {
                    mission.PlayerNationRestriction = Convert.ToInt32(missionnode.SelectSingleNode("restrictions/playernation").InnerText);
                }
                else
                {
                    mission.PlayerNationRestriction = -1;
                }

                if (missionnode.SelectSingleNode("restrictions/computernation") != null && !missionnode.SelectSingleNode("restrictions/computernation").InnerText.Equals(string.Empty))
                {
                    mission.ComputerNationRestriction = Convert.ToInt32(missionnode.SelectSingleNode("restrictions/computernation").InnerText);
                }
                else
                {
                    mission.ComputerNationRestriction = -1;
                }

                // The number is cast directly to VictoryEffectEnum. C# accepts any integer in such
                // a cast, so a value outside the enum's members passes through unchanged.
                if (missionnode.SelectSingleNode("specialvictoryeffect") != null && !missionnode.SelectSingleNode("specialvictoryeffect").InnerText.Equals(string.Empty))
                {
                    mission.SpecialVictoryEffect = (MissionTemplate.VictoryEffectEnum)Convert.ToInt32(missionnode.SelectSingleNode("specialvictoryeffect").InnerText);
                }
                if (missionnode.SelectSingleNode("disabledefaultvictorytrigger") != null && !missionnode.SelectSingleNode("disabledefaultvictorytrigger").InnerText.Equals(string.Empty))
                {
                    mission.DisableDefaultVictoryTrigger = Convert.ToBoolean(missionnode.SelectSingleNode("disabledefaultvictorytrigger").InnerText);
                }

                if (missionnode.SelectSingleNode("restrictions/startdate") != null)
                {
                    mission.StartDate = GetDateTime(missionnode.SelectSingleNode("restrictions/startdate"));
                }

                if (missionnode.SelectSingleNode("restrictions/enddate") != null)
                {
                    mission.EndDate = GetEndDateTime(missionnode.SelectSingleNode("restrictions/enddate"));
                }

                if (missionnode.SelectSingleNode("restrictions/map") != null)
                {
                    mission.MapRestriction = missionnode.SelectSingleNode("restrictions/map").InnerText;
                }

                // Region and playeredge must hold an integer whenever the element is present.
                // Unlike the nation restrictions above, empty text is not treated as -1 here.
                if (missionnode.SelectSingleNode("restrictions/region") != null)
                {
                    mission.RegionRestriction = Convert.ToInt32(missionnode.SelectSingleNode("restrictions/region").InnerText);
                }
                else
                {
                    mission.RegionRestriction = -1;
                }

                if (missionnode.SelectSingleNode("restrictions/playeredge") != null)
                {
                    mission.PlayerEdgeRestriction = Convert.ToInt32(missionnode.SelectSingleNode("restrictions/playeredge").InnerText);
                }
                else
                {
                    mission.PlayerEdgeRestriction = -1;
                }

                // The attack-only and defend-only flags keep their defaults when absent. When
                // present, they must read as a boolean such as "true".
                if (missionnode.SelectSingleNode("playerattackonly") != null)
                {
                    mission.PlayerAttackOnlyRestriction = Convert.ToBoolean(missionnode.SelectSingleNode("playerattackonly").InnerText);
                }

                if (missionnode.SelectSingleNode("playerdefendonly") != null)
                {
                    mission.PlayerDefendOnlyRestriction = Convert.ToBoolean(missionnode.SelectSingleNode("playerdefendonly").InnerText);
                }

                if (missionnode.SelectSingleNode("script") != null)
                {
                    mission.Script = missionnode.SelectSingleNode("script").InnerText;
                }

                missions.Add(mission);
            }
            return missions;
        }
        
        /// <summary>
        /// Reads the operation and fills blank land map slots with random maps that suit the given
        /// nations and date.
        /// </summary>
        public OperationTemplate ReadOperations(MapManager mapmanager, int playernation, int computernation, DateTime date)
        {
            return ReadOperations(mapmanager, playernation, computernation, date, true);
        }

        /// <summary>
        /// Reads the operation as stored, with no substitution, so slots without a known map keep
        /// an empty file name. The -1 nations and the default date are not used when substitution
        /// is off.
        /// </summary>
        public OperationTemplate ReadOperations(MapManager mapmanager)
        {
            return ReadOperations(mapmanager, -1, -1, new DateTime(), false);
        }

        /// <summary>
        /// Reads the single operation element into an OperationTemplate in three passes: general
        /// fields, then per-player parallel lists, then map thumbnails, which can be completed with
        /// random maps. The root element must be named operation, because every query below starts
        /// from /operation.
        /// </summary>
        private OperationTemplate ReadOperations(MapManager mapmanager, int playernation, int computernation, DateTime date, bool substitution)
        {
            OperationTemplate op = new OperationTemplate();
            op.XmlFilename = _filename;

            #region general
            XmlNode opnode = _xmldoc.SelectSingleNode("/operation");

            if (opnode.SelectSingleNode("name") != null)
            {
                op.Name = opnode.SelectSingleNode("name").InnerText;
            }

            if (opnode.SelectSingleNode("historical") != null)
            {
                op.Historical = Convert.ToBoolean(opnode.SelectSingleNode("historical").InnerText);
            }

            if (opnode.SelectSingleNode("transit") != null)
            {
                op.Transit = Convert.ToBoolean(opnode.SelectSingleNode("transit").InnerText);
            }

            if (opnode.SelectSingleNode("transportentity") != null)
            {
                op.TransportEntity = opnode.SelectSingleNode("transportentity").InnerText;
            }

            // Season and region fall back to -1 when missing or empty. WriteOperation writes them
            // back only when they are above -1 or the element already exists.
            if (opnode.SelectSingleNode("season") != null && !opnode.SelectSingleNode("season").InnerText.Equals(string.Empty))
            {
                op.Season = Convert.ToInt32(opnode.SelectSingleNode("season").InnerText);
            }
            else
            {
                op.Season = -1;
            }

            if (opnode.SelectSingleNode("region") != null && !opnode.SelectSingleNode("region").InnerText.Equals(string.Empty))
            {
                op.Region = Convert.ToInt32(opnode.SelectSingleNode("region").InnerText);
            }
            else
            {
                op.Region = -1;
            }

            if (opnode.SelectSingleNode("regionlinks") != null)
            {
                op.RegionLinks = opnode.SelectSingleNode("regionlinks").InnerText;
            }

            if (opnode.SelectSingleNode("startdate") != null)
                op.StartDate = GetDateTime(opnode.SelectSingleNode("startdate"));

            if (opnode.SelectSingleNode("enddate") != null)
                op.EndDate = GetEndDateTime(opnode.SelectSingleNode("enddate"));

            // The element name maxDays must match this exact casing, because XPath names are
            // case-sensitive. A missing or empty value gives -1.
            if (opnode.SelectSingleNode("maxDays") != null && !opnode.SelectSingleNode("maxDays").InnerText.Equals(String.Empty))
                op.MaxDays = Convert.ToInt32(opnode.SelectSingleNode("maxDays").InnerText);
            else
                op.MaxDays = -1;
            #endregion

            #region player
            // Player data is gathered into parallel lists, one entry per player element in
            // document order, and the lists are stored on the template at the end.
            List<int> units = new List<int>();
            List<string> unitnames = new List<string>();
            List<string> unitoverlay = new List<string>();
            List<string> unitstartmapid = new List<string>();
            List<string> unitcategory = new List<string>();
            List<string> unitnations = new List<string>();
            List<int> playernations = new List<int>();
            List<int> playerprobabilities = new List<int>();

            XmlNodeList playernodes = _xmldoc.SelectNodes("/operation/players/player");
            for (int i = 0; i < playernodes.Count; i++)
            {
                // Nation and units are added only when present, whereas the other lists add null
                // or a default. Those two lists therefore line up with the player index only when
                // every player has both elements.
                if (playernodes.Item(i).SelectSingleNode("nation") != null && !playernodes.Item(i).SelectSingleNode("nation").InnerText.Equals(string.Empty))
                {
                    playernations.Add(Convert.ToInt32(playernodes.Item(i).SelectSingleNode("nation").InnerText));
                }

                if (playernodes.Item(i).SelectSingleNode("attackprobability") != null && !playernodes.Item(i).SelectSingleNode("attackprobability").InnerText.Equals(string.Empty))
                {
                    Int32 playerprobability = Convert.ToInt32(playernodes.Item(i).SelectSingleNode("attackprobability").InnerText);
                    playerprobabilities.Add(playerprobability);
                }
                else
                {
                    // A missing or empty attackprobability defaults to 50.
                    playerprobabilities.Add(50);
                }

                if (playernodes.Item(i).SelectSingleNode("units") != null && !playernodes.Item(i).SelectSingleNode("units").InnerText.Equals(string.Empty))
                {
                    Int32 playerunits = Convert.ToInt32(playernodes.Item(i).SelectSingleNode("units").InnerText);
                    units.Add(playerunits);
                }
                if (playernodes.Item(i).SelectSingleNode("unitnames") != null && !playernodes.Item(i).SelectSingleNode("unitnames").InnerText.Equals(string.Empty))
                {
                    string playerunitnames = playernodes.Item(i).SelectSingleNode("unitnames").InnerText;
                    unitnames.Add(playerunitnames);
                }
                else
                {
                    unitnames.Add(null);
                }

                if (playernodes.Item(i).SelectSingleNode("unitoverlay") != null && !playernodes.Item(i).SelectSingleNode("unitoverlay").InnerText.Equals(string.Empty))
                {
                    string playerunitoverlay  = playernodes.Item(i).SelectSingleNode("unitoverlay").InnerText;
                    unitoverlay.Add(playerunitoverlay);
                }
                else
                {
                    unitoverlay.Add(null);
                }

                if (playernodes.Item(i).SelectSingleNode("unitstartmapid") != null && !playernodes.Item(i).SelectSingleNode("unitstartmapid").InnerText.Equals(string.Empty))
                {
                    string playerunitstartmapid = playernodes.Item(i).SelectSingleNode("unitstartmapid").InnerText;
                    unitstartmapid.Add(playerunitstartmapid);
                }
                else
                {
                    unitstartmapid.Add(null);
                }

                if (playernodes.Item(i).SelectSingleNode("unitcategory") != null && !playernodes.Item(i).SelectSingleNode("unitcategory").InnerText.Equals(string.Empty))
                {
                    string playerunitcategory = playernodes.Item(i).SelectSingleNode("unitcategory").InnerText;
                   unitcategory.Add(playerunitcategory);
                }
                else
                {
                    unitcategory.Add(null);
                }

                if (playernodes.Item(i).SelectSingleNode("unitnation") != null && !playernodes.Item(i).SelectSingleNode("unitnation").InnerText.Equals(string.Empty))
                {
                    string playerunitnation = playernodes.Item(i).SelectSingleNode("unitnation").InnerText;
                    unitnations.Add(playerunitnation);
                }
                else
                {
                    unitnations.Add(null);
                }
            }
            op.PlayerNations = playernations;
            op.PlayerAttackProbability = playerprobabilities;
            op.Playerunits = units;
            op.PlayerUnitNames = unitnames;
            op.PlayerUnitOverlay = unitoverlay;
            op.PlayerUnitStartMapId = unitstartmapid;
            op.PlayerUnitCategory = unitcategory;
            op.PlayerUnitNations = unitnations;
            #endregion

            #region map

            // Each /operation/maps/map becomes a MapThumbnail. Missing values fall back to an
            // empty file name, position (0, 0), rotation -1 and owner 0.
            List<MapThumbnail> thumbnails = new List<MapThumbnail>();
            XmlNodeList mapnodes = _xmldoc.SelectNodes("/operation/maps/map");
            for (int i = 0; i < mapnodes.Count; i++)
            {
                string filename = "";
                Point position = new Point();
                int rotate = -1;
                int owner = 0;

                if (mapnodes.Item(i).SelectSingleNode("mapfilename") != null)
                {
                    filename = mapnodes.Item(i).SelectSingleNode("mapfilename").InnerText;
                    // A file name the MapManager does not know is blanked, which makes the slot a
                    // candidate for substitution below unless it is a sea slot.
                    if (mapmanager.getMap(filename) == null)
                    {
                        filename = "";
                    }
                }
                if (mapnodes.Item(i).SelectSingleNode("col") != null)
                {
                    position.X = Convert.ToInt32(mapnodes.Item(i).SelectSingleNode("col").InnerText);
                }
                if (mapnodes.Item(i).SelectSingleNode("row") != null)
                {
                    position.Y = Convert.ToInt32(mapnodes.Item(i).SelectSingleNode("row").InnerText);
                }
                // Rotation is kept only when it is 0 to 3; any other number, or an empty element,
                // leaves -1. For example, 2 stays 2 and 4 becomes -1.
                if (mapnodes.Item(i).SelectSingleNode("rotate") != null && !mapnodes.Item(i).SelectSingleNode("rotate").InnerText.Equals(""))
                {
                    int _rotate = Convert.ToInt32(mapnodes.Item(i).SelectSingleNode("rotate").InnerText);
                    if (_rotate > -1 && _rotate < 4)
                    {
                        rotate = _rotate;
                    }
                }
                if (mapnodes.Item(i).SelectSingleNode("owner") != null)
                {
                    owner = Convert.ToInt32(mapnodes.Item(i).SelectSingleNode("owner").InnerText);
                }

                // Supply, victory points, sea and label are set after construction and keep the
                // MapThumbnail defaults when absent.
                MapThumbnail mapthumbnail = new MapThumbnail(filename, position, rotate, owner);

                if (mapnodes.Item(i).SelectSingleNode("supply") != null)
                {
                    mapthumbnail.Supply = Convert.ToBoolean(mapnodes.Item(i).SelectSingleNode("supply").InnerText);
                }

                if (mapnodes.Item(i).SelectSingleNode("victorypoints") != null)
                {
                    mapthumbnail.Victorypoints = Convert.ToInt32(mapnodes.Item(i).SelectSingleNode("victorypoints").InnerText);
                }

                if (mapnodes.Item(i).SelectSingleNode("sea") != null)
                {
                    mapthumbnail.Sea = Convert.ToBoolean(mapnodes.Item(i).SelectSingleNode("sea").InnerText);
                }

                if (mapnodes.Item(i).SelectSingleNode("label") != null)
                {
                    mapthumbnail.Label = mapnodes.Item(i).SelectSingleNode("label").InnerText;
                }
                
                thumbnails.Add(mapthumbnail);
            }
            //eventually substitute random campaign maps
            if (substitution)
            {
                // Candidates are land slots that have no map; sea slots keep their empty file
                // name.
                List<MapThumbnail> substitutes = new List<MapThumbnail>();
                foreach (MapThumbnail thumbnail in thumbnails)
                {
                    if (thumbnail.MapFilename.Equals(string.Empty) && !thumbnail.Sea)
                    {
                        substitutes.Add(thumbnail);
                    }
                }

                int r;

                // Asks for as many maps as there are candidates, filtered by the player nation,
                // the computer nation and the date. Each returned map goes to a randomly chosen
                // remaining slot, which is then removed from the list, so no slot receives two
                // maps. This relies on getRandomMaps returning no more maps than requested.
                List<Map> maps = mapmanager.getRandomMaps(substitutes.Count, playernation, computernation, date);
                foreach (Map map in maps)
                {
                    r = Campaign.random.Next(substitutes.Count);
                    substitutes[r].MapFilename = map.MapFilename;
                    substitutes.RemoveAt(r);
                }

                // Slots that are still blank because fewer maps came back than were requested take
                // the result of getRandomMap, which is called without the nation and date
                // arguments. Example: 5 candidates and 3 returned maps leave 2 slots for this
                // pass.
                foreach (MapThumbnail thumbnail in thumbnails)
                {
                    if (thumbnail.MapFilename.Equals(string.Empty) && !thumbnail.Sea)
                    {
                        thumbnail.MapFilename = mapmanager.getRandomMap().MapFilename;
                    }
                }
            }

            op.Mapthumbnails = thumbnails;
            #endregion

            return op;
        }

        /// <summary>
        /// Writes the template into the document under /operation, reusing existing elements where
        /// possible, and returns true. The file itself changes only when WriteXML() runs
        /// afterwards. Name, season, region, dates, player nations and units are updated in place,
        /// while the maps element is emptied and rebuilt from the thumbnails.
        /// </summary>
        public bool WriteOperation(OperationTemplate template)
        {
            // When there is no root yet, WriteRoot creates an operation element as the document
            // element, and the /operation query below then finds it.
            XmlNode rootNode = _xmldoc.DocumentElement;
            if (rootNode == null)
            {
                this.WriteRoot("operation");
            }
            XmlNode opnode = _xmldoc.SelectSingleNode("/operation");

            if (opnode == null)
            {
                opnode = _xmldoc.CreateElement("operation");
                rootNode.AppendChild(opnode);
            }

            if (opnode.SelectSingleNode("name") == null)
            {
                XmlNode namenode = _xmldoc.CreateElement("name");
                opnode.AppendChild(namenode);
            }
            opnode.SelectSingleNode("name").InnerText = template.Name;

            // Season is written when the element already exists or the value is above -1, so an
            // existing element receives -1 instead of being removed. Region follows the same rule.
            if (opnode.SelectSingleNode("season") != null || template.Season > -1)
            {
                if (opnode.SelectSingleNode("season") == null)
                {
                    XmlNode seasonnode = _xmldoc.CreateElement("season");
                    opnode.AppendChild(seasonnode);
                }
                opnode.SelectSingleNode("season").InnerText = template.Season.ToString();
            }

            if (opnode.SelectSingleNode("region") != null || template.Region > -1)
            {
                if (opnode.SelectSingleNode("region") == null)
                {
                    XmlNode regionnode = _xmldoc.CreateElement("region");
                    opnode.AppendChild(regionnode);
                }
                opnode.SelectSingleNode("region").InnerText = template.Region.ToString();
            }

            if (opnode.SelectSingleNode("startdate") == null)
            {
                XmlNode startdatenode = _xmldoc.CreateElement("startdate");
                opnode.AppendChild(startdatenode);
            }
            // Both dates are always written through WriteDateTime, even when they hold the year-1
            // DateTime default.
            this.WriteDateTime(opnode.SelectSingleNode("startdate"), template.StartDate);

            if (opnode.SelectSingleNode("enddate") == null)
            {
                XmlNode enddatenode = _xmldoc.CreateElement("enddate");
                opnode.AppendChild(enddatenode);
            }
            this.WriteDateTime(opnode.SelectSingleNode("enddate"), template.EndDate);

            #region player
            XmlNode playersnode = opnode.SelectSingleNode("players");
            if (playersnode == null)
            {
                playersnode = _xmldoc.CreateElement("players");
                opnode.AppendChild(playersnode);
            }

            XmlNodeList playernodes = playersnode.SelectNodes("player");

            // Loops over as many players as the longer of the nation and units lists. For example,
            // 2 nations and 3 unit counts give 3 players, and the third player's nation stays
            // empty or unchanged.
            int count = Math.Max(template.PlayerNations.Count, template.Playerunits.Count);

            for (int i = 0; i < count; i++)
            {
                XmlNode playerNode;

                // Existing player elements are reused by position, so their other children, such
                // as attackprobability, are kept. Player elements beyond count are left untouched.
                if (i < playernodes.Count)
                {
                    playerNode = playernodes.Item(i);
                }
                else
                {
                    // A new player element gets an id attribute equal to its index.
                    playerNode = _xmldoc.CreateElement("player");
                    XmlAttribute id = _xmldoc.CreateAttribute("id");
                    id.InnerText = i.ToString();
                    playerNode.Attributes.Append(id);

                    playersnode.AppendChild(playerNode);
                    // The list is queried again after the append so that Item(i) below refers to
                    // the new element.
                    playernodes = playersnode.SelectNodes("player");
                }

                if (playernodes.Item(i).SelectSingleNode("nation") == null)
                {
                    XmlNode nationnode = _xmldoc.CreateElement("nation");
                    playerNode.AppendChild(nationnode);
                }
                // The nation text is written only when the template has a nation for this index;
                // otherwise the element stays empty or keeps its old text. Units follow the same
                // rule below.
                if (i < template.PlayerNations.Count)
                {
                    playernodes.Item(i).SelectSingleNode("nation").InnerText = template.PlayerNations[i].ToString();
                }

                if (playernodes.Item(i).SelectSingleNode("units") == null)
                {
                    XmlNode unitsnode = _xmldoc.CreateElement("units");
                    playerNode.AppendChild(unitsnode);
                }
                if (i < template.Playerunits.Count)
                {
                    playernodes.Item(i).SelectSingleNode("units").InnerText = template.Playerunits[i].ToString();
                }
            }
            #endregion

            #region map
            XmlNode mapsnode = opnode.SelectSingleNode("maps");
            if (mapsnode == null)
            {
                mapsnode = _xmldoc.CreateElement("maps");
                opnode.AppendChild(mapsnode);
            }
            // RemoveAll drops every existing map and any attributes on the maps element, so the
            // output holds only the template's thumbnails.
            mapsnode.RemoveAll();
            // The template's own list is sorted in place, so the caller sees its thumbnails
            // reordered by row and then by column. The id attributes then follow that order.
            template.Mapthumbnails.Sort(CompareThumbnails);
            for (int i = 0; i < template.Mapthumbnails.Count; i++)
            {
                MapThumbnail mapthumbnail = template.Mapthumbnails[i];

                XmlNode mapNode =  _xmldoc.CreateElement("map");

                XmlAttribute mapid = _xmldoc.CreateAttribute("id");
                mapid.InnerText = i.ToString();
                mapNode.Attributes.Append(mapid);

                XmlNode mapfilenamenode = _xmldoc.CreateElement("mapfilename");
                mapfilenamenode.InnerText = mapthumbnail.MapFilename;
                mapNode.AppendChild(mapfilenamenode);
                // Optional children are written only when set: col, row, rotate, owner and
                // victorypoints when above -1, supply and sea when true, and label when non-null.
                // An owner of 0 is therefore written, while a rotate of -1 is left out and
                // ReadOperations reads it back as -1.
                if (mapthumbnail.Position.X > -1)
                {
                    XmlNode mapcolnode = _xmldoc.CreateElement("col");
                    mapcolnode.InnerText = mapthumbnail.Position.X.ToString();
                    mapNode.AppendChild(mapcolnode);
                }
                if (mapthumbnail.Position.Y > -1)
                {
                    XmlNode maprownode = _xmldoc.CreateElement("row");
                    maprownode.InnerText = mapthumbnail.Position.Y.ToString();
                    mapNode.AppendChild(maprownode);
                }
                if (mapthumbnail.Rotate > -1)
                {
                    XmlNode maprotatenode = _xmldoc.CreateElement("rotate");
                    maprotatenode.InnerText = mapthumbnail.Rotate.ToString();
                    mapNode.AppendChild(maprotatenode);
                }
                if (mapthumbnail.Owner > -1)
                {
                    XmlNode mapownernode = _xmldoc.CreateElement("owner");
                    mapownernode.InnerText = mapthumbnail.Owner.ToString();
                    mapNode.AppendChild(mapownernode);
                }
                // bool.ToString gives "True", which Convert.ToBoolean reads back in
                // ReadOperations.
                if (mapthumbnail.Supply)
                {
                    XmlNode mapsupplynode = _xmldoc.CreateElement("supply");
                    mapsupplynode.InnerText = mapthumbnail.Supply.ToString();
                    mapNode.AppendChild(mapsupplynode);
                }
                if (mapthumbnail.Victorypoints > -1)
                {
                    XmlNode mapvictorypointsnode = _xmldoc.CreateElement("victorypoints");
                    mapvictorypointsnode.InnerText = mapthumbnail.Victorypoints.ToString();
                    mapNode.AppendChild(mapvictorypointsnode);
                }
                if (mapthumbnail.Sea)
                {
                    XmlNode seanode = _xmldoc.CreateElement("sea");
                    seanode.InnerText = mapthumbnail.Sea.ToString();
                    mapNode.AppendChild(seanode);
                }
                if (mapthumbnail.Label != null)
                {
                    XmlNode labelnode = _xmldoc.CreateElement("label");
                    labelnode.InnerText = mapthumbnail.Label;
                    mapNode.AppendChild(labelnode);
                }
                mapsnode.AppendChild(mapNode);
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Orders thumbnails by row (Y) and then by column (X), placing null before any thumbnail.
        /// Example: a thumbnail at col 2, row 0 comes before one at col 0, row 1, and within the
        /// same row col 0 comes before col 2.
        /// </summary>
        private static int CompareThumbnails(MapThumbnail x, MapThumbnail y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            int retval = x.Position.Y.CompareTo(y.Position.Y);

            if (retval != 0)
            {
                return retval;
            }

            return x.Position.X.CompareTo(y.Position.X);
        }
        #endregion

        #region missions
        /// <summary>
        /// Reads every .xml file directly in the folder, not in its subfolders, each through its
        /// own handler, and joins their mission templates into one list. Files without
        /// /missions/mission add nothing. Because the files are read on every call, each lookup
        /// sees them as they are on disk at that moment.
        /// </summary>
        public static List<MissionTemplate> getMissionTemplates(String folder)
        {
            List<MissionTemplate> allmissions = new List<MissionTemplate>();
            DirectoryInfo d = new DirectoryInfo(folder);
            FileInfo[] Files = d.GetFiles("*.xml");

            foreach (FileInfo file in Files)
            {
                FileHandlerXML fileHandlerXML = new FileHandlerXML(file.FullName);
                // A malformed file makes Load throw, and that ends the whole scan.
                fileHandlerXML.ReadXML();
                List<MissionTemplate> missions = fileHandlerXML.ReadMissions();

                allmissions.AddRange(missions);
            }

            return allmissions;
        }

        /// <summary>
        /// Keeps the templates whose restrictions all accept the given situation. Each restriction
        /// has a value that means any: nation restrictions below 1, region and edge below 0, a null
        /// or empty map name, false attack-only and defend-only flags, and a start or end date in
        /// year 1.
        /// </summary>
        public static List<MissionTemplate> getAvailableMissionTemplates(List<MissionTemplate> allTemplates, int playerNationRestriction, int computerNationRestriction, String mapRestriction, int regionRestriction, int playerEdgeRestriction, int playerTacticsRestriction, DateTime date)
        {
            bool playerdefend = false;
            bool playerattack = false;
            // Tactics values 3 and 0 set attack or defend, as Operation sets them for a moving or
            // halted player unit. Any other value, such as -1, sets neither.
            if (playerTacticsRestriction == Constants.Attack) //AllAttack
            {
                playerattack = true;
            }
            else if (playerTacticsRestriction == Constants.Defend) //AllDefend
            {
                playerdefend = true;
            }

            List<MissionTemplate> availableTemplates = new List<MissionTemplate>();

            foreach (MissionTemplate template in allTemplates)
            {
                // Example: a template with player nation 2, no map restriction and
                // PlayerAttackOnlyRestriction true, with its other restrictions open, passes for
                // player nation 2 with tactics Constants.Attack. It fails with tactics -1, because
                // playerattack then stays false. Date bounds are inclusive but compare the full
                // DateTime, so an EndDate of 1944-06-30 at midnight admits that moment and not a
                // later time on the same day.
                if ((template.PlayerNationRestriction < 1 || template.PlayerNationRestriction == playerNationRestriction)
                    && (template.ComputerNationRestriction < 1 || template.ComputerNationRestriction == computerNationRestriction)
                    && (template.MapRestriction == null || template.MapRestriction.Equals(string.Empty) || template.MapRestriction.Equals(mapRestriction))
                    && (template.RegionRestriction < 0 || template.RegionRestriction == regionRestriction)
                    && (template.PlayerEdgeRestriction < 0 || template.PlayerEdgeRestriction == playerEdgeRestriction)
                    && (!template.PlayerAttackOnlyRestriction || template.PlayerAttackOnlyRestriction == playerattack)
                    && (!template.PlayerDefendOnlyRestriction || template.PlayerDefendOnlyRestriction == playerdefend) 
                    && (template.StartDate.Year == 1 || template.StartDate <= date) 
                    && (template.EndDate.Year == 1 || template.EndDate >= date) )
                {
                        availableTemplates.Add(template);
                }
            }

            return availableTemplates;
        }

        /// <summary>
        /// Shorter overload that passes -1 for both edge and tactics. -1 matches no edge
        /// restriction of 0 or more and sets neither playerattack nor playerdefend, so templates
        /// with an edge restriction or an attack-only or defend-only flag are never picked through
        /// this overload.
        /// </summary>
        public static MissionTemplate getRandomMissionTemplate(int playerNationRestriction, int computerNationRestriction, String mapRestriction, int regionRestriction, DateTime date, string folder)
        {
            return getRandomMissionTemplate(playerNationRestriction, computerNationRestriction, mapRestriction, regionRestriction, -1, -1, date, folder);
        
        }
        /// <summary>
        /// Loads the folder's templates, filters them and picks one at random. Templates tied to
        /// exactly this map take priority: when any exist, the choice is made only among them.
        /// Otherwise any available template is drawn uniformly, and null is returned when none
        /// remain.
        /// </summary>
        public static MissionTemplate getRandomMissionTemplate(int playerNationRestriction, int computerNationRestriction, String mapRestriction, int regionRestriction, int playerEdgeRestriction, int playerTacticsRestriction, DateTime date, string folder)
        {
            List<MissionTemplate> availableTemplates = FileHandlerXML.getAvailableMissionTemplates(FileHandlerXML.getMissionTemplates(folder), playerNationRestriction, computerNationRestriction, mapRestriction, regionRestriction, playerEdgeRestriction, playerTacticsRestriction, date);
            List<MissionTemplate> mapMissionTemplates = new List<MissionTemplate>();

            for (int i = 0; i < availableTemplates.Count; i++)
            {
                // Uses string.IsNullOrEmpty so that templates without a map restriction, which the
                // filter lets through for any map, are not counted as specific to this map.
                if (!string.IsNullOrEmpty(availableTemplates[i].MapRestriction) && availableTemplates[i].MapRestriction.Equals(mapRestriction))
                {
                    mapMissionTemplates.Add(availableTemplates[i]);
                }
            }
            if (mapMissionTemplates.Count > 0)
            {
                return mapMissionTemplates[Campaign.random.Next(mapMissionTemplates.Count)];
            }
            else
            {
                // Random.Next(0) returns 0, so drawing r before the count check does not throw
                // when the list is empty.
                int r = Campaign.random.Next(availableTemplates.Count);
                if (availableTemplates.Count > 0)
                {
                    return availableTemplates[r];
                }
                else
                {
                    return null;
                }
            }

        }

        /// <summary>
        /// Returns true when a template restricted to exactly this map, and otherwise allowed for
        /// the nations and the date, has the ComputerAirSupportDisabled victory effect. Region,
        /// edge and tactics are passed as -1, so templates with a region, edge, attack-only or
        /// defend-only restriction are left out. A missing mission folder gives false.
        /// </summary>
        public static Boolean getMapHasAirBaseMission(int playerNationRestriction, int computerNationRestriction, String mapRestriction, DateTime date)
        {
            if (Directory.Exists(frmMain.startupPath + Constants.MissionFolder))
            {
                List<MissionTemplate> availableTemplates = FileHandlerXML.getAvailableMissionTemplates(FileHandlerXML.getMissionTemplates(frmMain.startupPath + Constants.MissionFolder), playerNationRestriction, computerNationRestriction, mapRestriction, -1, -1, -1, date);
                List<MissionTemplate> mapMissionTemplates = new List<MissionTemplate>();

                for (int i = 0; i < availableTemplates.Count; i++)
                {
                    if (!string.IsNullOrEmpty(availableTemplates[i].MapRestriction) && availableTemplates[i].MapRestriction.Equals(mapRestriction))
                    {
                        mapMissionTemplates.Add(availableTemplates[i]);
                    }
                }
                // Only templates specific to this map are checked; a general template with that
                // effect does not count.
                foreach (MissionTemplate template in mapMissionTemplates)
                {   
                    if (template.SpecialVictoryEffect.Equals (MissionTemplate.VictoryEffectEnum.ComputerAirSupportDisabled))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region Weather
        /// <summary>
        /// Turns every node matched by the XPath into a WeatherType. Folder, time of day, season
        /// and region are all optional, and timeofday and season must be integers when present.
        /// </summary>
        public List<WeatherType> GetWeatherTypes(String path)
        {
            List<WeatherType> wtypes = new List<WeatherType>();
            XmlNodeList weatherlist = _xmldoc.SelectNodes(path);

            foreach (XmlNode weathernode in weatherlist)
            {
                WeatherType wtype = new WeatherType();

                if (weathernode.SelectSingleNode("folder") != null)
                    wtype.Folder = weathernode.SelectSingleNode("folder").InnerText;
                if (weathernode.SelectSingleNode("timeofday") != null)
                    wtype.TimeOfDay = Convert.ToInt32(weathernode.SelectSingleNode("timeofday").InnerText);
                if (weathernode.SelectSingleNode("season") != null)
                    wtype.Season = Convert.ToInt32(weathernode.SelectSingleNode("season").InnerText);
                if (weathernode.SelectSingleNode("region") != null)
                    wtype.Region = weathernode.SelectSingleNode("region").InnerText;

                wtypes.Add(wtype);    
            }
            return wtypes;
        }
        #endregion

        #region Message
        /// <summary>
        /// Builds one Message per node the XPath matches. The text is the node's InnerText, which
        /// joins the text of all its descendants. The image attribute is optional, and a date is
        /// set only when the day, month and year attributes are all present, so a partial set
        /// leaves Date at its default.
        /// </summary>
        public List<Message> GetMessages(String path)
        {
            List<Message> messages = new List<Message>();
            XmlNodeList messagelist = _xmldoc.SelectNodes(path);
            foreach (XmlNode messagenode in messagelist)
            {
                Message message = new Message();
                message.Text = messagenode.InnerText;

                if (messagenode.Attributes["image"] != null)
                {
                    message.Image = messagenode.Attributes["image"].InnerText;
                }
                if (messagenode.Attributes["day"] != null && messagenode.Attributes["month"] != null && messagenode.Attributes["year"] != null)
                {
                    // The attribute values must be integers that form a real date; for example,
                    // day 31 with month 4 makes the DateTime constructor throw.
                    int day = Convert.ToInt32(messagenode.Attributes["day"].InnerText);
                    int month = Convert.ToInt32(messagenode.Attributes["month"].InnerText);
                    int year = Convert.ToInt32(messagenode.Attributes["year"].InnerText);
                    message.Date = new DateTime(year, month, day);
                }
                messages.Add(message);
            }
            return messages;
        }
        #endregion
    }
}
