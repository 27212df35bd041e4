/*
 * Entity holds one unit's mission data and turns it into the brace-delimited text blocks of a
 * mission file. getDefinition writes the unit's own block and, when a transport type is given for
 * a non-human unit, a generated vehicle and optional driver whose ids are derived from _hex.
 * getLink is run in a separate pass to write seat links to a parent, and getInventory writes
 * inventory text keyed by the same id. _hex is the shared id across all of these, so UpdateId must
 * run after Hex changes, or a stored full inventory block keeps its old id.
 */
using System;
using System.Drawing;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace CampaignGenerator
{
    public class Entity
    {
        private bool _human;
        private string _type;
        /// <summary>
        /// Id written into every emitted block; getHex prints it as at least four lowercase hex
        /// digits, so the default prints as 0x8000.
        /// </summary>
        private int _hex = 0x8000;
        private PointF _position;
        private float _turn;
        private Player _player;
        private int _mid;
        /// <summary>
        /// -1 is the "not set" marker: getDefinition writes the Chassis/FuelBag block only when the
        /// value differs from -1.
        /// </summary>
        private float _fuelbag = -1;
        private string _nameid = null;
        private Squad _squad = null;
        private Squad _crew = null;
        private Entity _parent = null; //parent entity if this is being seated into another entity (vehicle)
        private string _seat = null; //seat name to link to parent with
        private string _inventory;
        private string _chassis;
        private string _skeleton;
        private string _texmoddir;
        private string _texmodnum;
        private string _armor;
        /// <summary>
        /// -1 means no enumerator; any other value makes getExtender emit both the detail and
        /// enumerator extenders.
        /// </summary>
        private int _enumerator = -1;
        /// <summary>
        /// Read only by getExtender: 1 picks on or off at random, -1 forces off, -2 forces on, and
        /// any other value writes no shield extender.
        /// </summary>
        private int _shield = 0;
        private bool _reserve = false;
        private string _tag;
        private bool _offmapstart = false;
        private int _waypoint = -1;

        [Obsolete("should not generate location during instatiation")]
        public Entity(bool human, string Type, int Hex, PointF Position, float Turn, Player player, int Mid, Squad squad)
        {
            _human = human;
            _type = Type;
            _hex = Hex;
            _position = Position;
            _turn = Turn;
            _player = player;
            _mid = Mid;
            _squad = squad;
        }

        /// <summary>
        /// Position and turn are left at their defaults (0,0 and 0) until set through the
        /// properties; getDefinition writes them for free-standing units.
        /// </summary>
        public Entity(bool human, string Type, int Hex, Player player, int Mid, Squad squad)
        {
            _human = human;
            _type = Type;
            _hex = Hex;
            _player = player;
            _mid = Mid;
            _squad = squad;
        }

        [Obsolete("should not generate location during instatiation")]
        public Entity(bool human, string Type, int Hex, PointF Position, float Turn, Player player, int Mid)
        {
            _human = human;
            _type = Type;
            _hex = Hex;
            _position = Position;
            _turn = Turn;
            _player = player;
            _mid = Mid;
        }

        /// <summary>
        /// Seated units are always human and keep a parent and seat name; getDefinition then writes
        /// no position for them, and getLink writes the link to the parent.
        /// </summary>
        public Entity(string Type, int Hex, Player player, int Mid, Entity Parent, string Seat)
        {
            _human = true;
            _type = Type;
            _hex = Hex;
            _player = player;
            _mid = Mid;
            _parent = Parent;
            _seat = Seat;
        }

        public Entity(bool human, string Type, int Hex, Player player, int Mid)
        {
            _human = human;
            _type = Type;
            _hex = Hex;
            _player = player;
            _mid = Mid;
        }

        /// <summary>
        /// Format width 4 is a minimum: 255 gives "0x00ff", 0x8000 gives "0x8000", and ids above
        /// 0xffff print with more digits.
        /// </summary>
        public static string getHex(int hex)
        {
            return "0x" + String.Format("{0:x4}", hex);
        }

        public string getHexString()
        {
            return "0x" + String.Format("{0:x4}", _hex);
        }

        private String getPosition()
        {
            return "{Position " + Local.FloatToString(_position.X) + " " + Local.FloatToString(_position.Y) + "}";
        }

        /// <summary>
        /// The altitude is scaled by 20 for the third position coordinate, so altitude 50 gives a
        /// height of 1000, while getAircraftDefinition writes the unscaled 50 in its Altitude
        /// entry.
        /// </summary>
        private String getAirbornePosition(int altitude)
        {
            return "{Position " + Local.FloatToString(_position.X) + " " + Local.FloatToString(_position.Y) + " " + Convert.ToString(altitude * 20) + "}";
        }

        private String getTurn()
        {
            return "{xform zl " + Local.FloatToString(_turn) + "}";
        }

        /// <summary>
        /// Returns an empty string when there is no texture number, so callers can append it
        /// without checking.
        /// </summary>
        private String getTexMod()
        {
            if (_texmodnum != null) return "\t\t{TexMod \"" + _texmodnum + "\"}\n";
            return "";
        }

        private String getExtender()
        {
            String data = "";
            if (_enumerator != -1)
            {
                data += "\t\t{Extender \"detail\"\n\t\t\t{random 0}\n\t\t}\n";
                data += "\t\t{Extender \"enumerator\"\n\t\t\t{number " + _enumerator + "}\n\t\t}\n";
            }
            if (_shield == 1)
            {
                // Next(2) yields 0 or 1, so on and off are equally likely; each call advances the
                // shared Campaign.random and so shifts later random draws.
                int r = Campaign.random.Next(2);
                if (r > 0)
                {
                    data += "\t\t{Extender \"shield\"\n\t\t\t{on}\n\t\t}\n";
                }
                else
                {
                    data += "\t\t{Extender \"shield\"\n\t\t\t{off}\n\t\t}\n";
                }
            }
            else if (_shield == -1)
            {
                data += "\t\t{Extender \"shield\"\n\t\t\t{off}\n\t\t}\n";
            }
            else if (_shield == -2)
            {
                data += "\t\t{Extender \"shield\"\n\t\t\t{on}\n\t\t}\n";
            }

            return data;
        }

        /// <summary>
        /// With a null transport only this unit's block and tags are written; a non-null transport
        /// also adds a vehicle and driver, but only for non-human units that have no parent.
        /// </summary>
        public String getDefinition(EntityType transport)
        {

            String data = null;

            if (_human)
            {
                data = "\t{Human \"" + _type + "\" " + getHex(_hex) + "\n";
            }
            else
            {
                data = "\t{Entity \"" + _type + "\" " + getHex(_hex) + "\n";
            }
            
            
            // Only free-standing units get their own position and facing; for transported cargo
            // the same position and facing are written on the generated vehicle instead.
            if (_parent == null && transport == null)
            {
                data += "\t\t" + getPosition() + "\n";
                data += "\t\t" + getTurn() + "\n";
            }
            data += getTexMod();
            // Any non-null skeleton writes the Skeleton block, and an empty string gives an empty
            // one.
            if (_skeleton != null)
            {
                data += "\t\t{Skeleton\n"; //still may be empty even if parent not null			
                if (!_skeleton.Equals(""))
                {
                    data += "\t\t\t" + _skeleton + "\n";
                }
                data += "\t\t}\n";
            }
            if (_armor != null)
            {
                data += "\t\t" + _armor + "\n";
            }
            data += getExtender();
            // The player is dereferenced without a check, so every entity rendered here needs a
            // non-null player.
            data += "\t\t{Player " + _player.Number + "}\n";
            data += "\t\t{MID " + _mid + "}\n";
            if (_fuelbag != -1)
            {
                data += "\t\t{Chassis\n";
                data += "\t\t\t{FuelBag\n";
                data += "\t\t\t\t{Remain " + Local.FloatToString(_fuelbag) + "}\n";
                data += "\t\t\t}\n";
                data += "\t\t}\n";
            }

            if (_nameid != null)
            {
                data += "\t\t{NameId " + _nameid + "}\n";
            }

            // The entity block is closed here; the tag is written after it as a separate top-level
            // Tags block that points back by id.
            data += "\t}";

            if (_tag != null)
            {
                data += "\n\t{Tags \"" + _tag + "\" " + getHex(_hex) + "}";
            }

            // Only units owned by the player numbered Constants.IDPlayer are logged.
            if (_player.Number == Constants.IDPlayer) Logger.WriteToLog("Adding player entity to mission: " + _type + " hex: " + getHex(_hex) + " MID: " + _mid);
                        
            // Human units and seated units skip this branch even when a transport is passed, so
            // they get no generated vehicle.
            if (transport != null && !_human && _parent == null)
            {
                //add missing non-human tag
                if (_tag == null) data += "\n\t{Tags \"cargo\" " + getHex(_hex) + "}";
                //create transport entity with linked and single hex offset
                data += "\n\t{Entity \"" + transport.type + "\" " + getHex(_hex + 1) + "\n";
                // The vehicle's id is _hex + 1, so a unit 0x8000 rides in vehicle 0x8001, and the
                // unit's position and facing are written here.
                data += "\t\t" + getPosition() + "\n";
                data += "\t\t" + getTurn() + "\n";
                if (!string.IsNullOrEmpty(transport.unlinks))
                {
                    // unlinks is a comma-separated list of state names, each written as an
                    // Unlinked state; "a,b" gives two entries, and the names are not trimmed.
                    string[] state = transport.unlinks.Split(',');
                    data += "\t\t{Placer\n";
                    foreach (string s in state)
                    {                        
                        data += "\t\t\t{State \"" + s + "\" {Unlinked}}\n";                        
                    }
                    data += "\t\t}\n";
                }
                data += "\t\t{Player " + _player.Number + "}\n";
                data += "\t}\n";
                //transport not cargo
                if (!string.IsNullOrEmpty(transport.link)) data += "\t{Link " + getHex(_hex) + " {" + getHex(_hex + 1) + " \"" + transport.link + "\"}}\n";
                // The vehicle is tagged transit, while the cargo keeps its own tag or the cargo
                // tag added above.
                data += "\t{Tags \"transit\" " + getHex(_hex + 1) + "}\n";
                if (!string.IsNullOrEmpty(transport.driver))
                {
                    // The driver's id is _hex + 1001, so cargo 0x8000 gives driver 0x83e9 next to
                    // vehicle 0x8001.
                    data += "\t{Human \"" + transport.driver + "\" " + getHex(_hex + 1001) + "\n";
                    data += "\t\t{Player " + _player.Number + "}\n";
                    data += "\t}\n";
                    //link to parent
                    data += "\t{Link " + getHex(_hex + 1001) + " {" + getHex(_hex + 1) + " \"driver\"}}\n";
                    // Unlike the vehicle-only path, this text ends without a trailing newline.
                    data += "\t{Tags \"transit\" " + getHex(_hex + 1001) + "}";
                }
            }
 
            return data;
        }

        /// <summary>
        /// Aircraft are always written as Entity, never Human, with the raw altitude inside an
        /// airborne chassis and _chassis text appended there; skeleton, armor, extenders, fuel and
        /// name id are not written.
        /// </summary>
        public String getAircraftDefinition(string tag, int altitude)
        {
            String data = "\t{Entity \"" + _type + "\" " + getHex(_hex) + "\n";
            data += "\t\t" + getAirbornePosition(altitude) + "\n";
            data += "\t\t" + getTurn() + "\n";
            data += "\t\t{SpawnedInFog}\n";
            data += "\t\t{Constrain none}\n";
            data += "\t\t{DisableObstacles}\n";
            data += getTexMod();
            data += "\t\t{Player " + _player.Number + "}\n";
            data += "\t\t{MID " + _mid + "}\n";
            data += "\t\t{Able \"fight\"}\n";
            data += "\t\t{Chassis \"airborne\"\n";
            data += "\t\t\t{AirborneMode 1}\n";
            data += "\t\t\t{Altitude " + altitude + "}\n";
            if (_chassis != null) data += "\t\t\t" + _chassis + "\n";
            data += "\t\t}\n";
            data += "\t\t{ChassisManager\n";
            data += "\t\t\t{Current \"airborne\"}\n";
            data += "\t\t}\n";
            data += "\t}\n";
            // The given tag and "hidden" both go on the aircraft's id.
            data += "\t{Tags \"" + tag + "\" \"hidden\" " + getHex(_hex) + "}";

            return data;
        }

        /// <summary>
        /// Returns null for units without a parent; otherwise it returns a direct Link line, or,
        /// when a transport is given, the same link as the message text of a trigger named "link"
        /// plus this unit's id.
        /// </summary>
        public String getLink(EntityType transport)
        {
            //second pass after all entities created so all exist
            //for vehicles sets up link between entity and the vehicle's seat (need seat name)
            if (_parent != null)
            {
                // The parent's Hex is read now, so this has to run after the parent's id is final.
                String data = "\t{Link " + getHex(_hex) + " {" + getHex(_parent.Hex) + " \"" + _seat + "\"}}";
                if (transport != null)
                {
                    data = "\t{Helpers\n";
                    data += "\t\t{triggers\n";
                    data += "\t\t\t{\"link" + getHex(_hex) + "\"\n";
                    data += "\t\t\t\t{actions\n";
                    data += "\t\t\t\t\t{\"scenario\"\n";
                    data += "\t\t\t\t\t\t{message\n";
                    // The seat name is quoted with single quotes here because the whole link sits
                    // inside a double-quoted text string.
                    data += "\t\t\t\t\t\t\t{text \"{Link " + getHex(_hex) + " {" + getHex(_parent.Hex) + " '" + _seat + "'}}\"}\n";
                    data += "\t\t\t\t\t\t}\n";
                    data += "\t\t\t\t\t}\n";
                    data += "\t\t\t\t}\n";
                    data += "\t\t\t}\n";
                    data += "\t\t}\n";
                    data += "\t}";
                }
                return data;
            }

            return null;
        }

        /// <summary>
        /// Rewrites the id inside stored inventory text to the current _hex; with no inventory it
        /// does nothing.
        /// </summary>
        public void UpdateId()
        {
            if (_inventory != null) _inventory = replaceHex(_inventory, _hex);
        }

        private string replaceHex(string data, int hex)
        {
            // Replaces the first "0x" plus four characters found; plain box contents without an
            // id are returned as they are. Every occurrence of that exact text is replaced.
            int pos = data.IndexOf("0x");
            if (pos == -1) return data;
            // Six characters are taken, so fewer than four characters after "0x" makes Substring
            // throw ArgumentOutOfRangeException; for "0x8000" and hex 0x8005 every "0x8000"
            // becomes "0x8005".
            string hextoreplace = data.Substring(pos, 6);
            string newhex = "0x" + String.Format("{0:x4}", hex);
            return data.Replace(hextoreplace, newhex);
        }


        /// <summary>
        /// Text that already contains an Inventory block is returned unchanged; bare box contents
        /// are wrapped in an Inventory block keyed by this id; with no inventory the result is
        /// null.
        /// </summary>
        public string getInventory()
        {
            if (_inventory != null && (_inventory.IndexOf("{Inventory ") > -1)) return _inventory;
            if (_inventory != null && (_inventory.IndexOf("{Inventory ") == -1)) return "\t{Inventory " + getHex(_hex) + "\n\t\t{box\n\t\t\t" + _inventory + "\n\t\t}\n\t}";
            return null;
        }

        /// <summary>
        /// Writes a box holding only clear for this id, whatever _inventory holds.
        /// </summary>
        public string getClearInventory()
        {
            return "\t{Inventory " + getHex(_hex) + "\n\t\t{box\n\t\t\t{clear}\n\t\t}\n\t}";
        }
        
        #region getter/setter region

        public string Inventory
        {
            get { return _inventory; }
            set { _inventory = value; }
        }

        public string Chassis
        {
            get { return _chassis; }
            set { _chassis = value; }
        }

        public string Skeleton
        {
            get { return _skeleton; }
            set { _skeleton = value; }
        }

        public bool Human
        {
            get { return _human; }
            set { _human = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int Hex
        {
            get { return _hex; }
            set { _hex = value; }
        }

        public PointF Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public float Turn
        {
            get { return _turn; }
            set { _turn = value; }
        }

        public Player player
        {
            get { return _player; }
            set { _player = value; }
        }

        public int MID
        {
            get { return _mid; }
            set { _mid = value; }
        }

        public float FuelBag
        {
            get { return _fuelbag; }
            set { _fuelbag = value; }
        }
        public string NameId
        {
            get { return _nameid; }
            set { _nameid = value; }
        }

        public Squad squad
        {
            get { return _squad; }
            set { _squad = value; }
        }

        public Squad Crew
        {
            get { return _crew; }
            set { _crew = value; }
        }

        public Entity Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public string Seat
        {
            get { return _seat; }
            set { _seat = value; }
        }

        public string TexModDir
        {
            get { return _texmoddir; }
            set { _texmoddir = value; }
        }

        public string TexModNum
        {
            get { return _texmodnum; }
            set { _texmodnum = value; }
        }

        public string Armor
        {
            get { return _armor;}
            set { _armor = value;}
        }

        public int Enumerator
        {
            get { return _enumerator; }
            set { _enumerator = value; }
        }

        public int Shield
        {
            get { return _shield; }
            set { _shield = value; }
        }

        public bool Reserve
        {
            get { return _reserve; }
            set { _reserve = value; }
        }

        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public bool Offmapstart
        {
            get { return _offmapstart; }
            set { _offmapstart = value; }
        }

        public int Waypoint
        {
            get { return _waypoint; }
            set { _waypoint = value; }
        }
        #endregion
    }
}
