/*
 * Holds one theatre's campaign settings (name, region number, bonus flags, air and artillery
 * support parameters, civilian cap, date span and two integer ally arrays) and persists them
 * through .NET custom serialization. GetObjectData writes every field under a string key, and the
 * serialization constructor reads the same keys back, so the two lists must stay in step. A key
 * that is written but never read is dropped on load, and a key that is read but absent from the
 * stream makes the read throw. New instances come from the parameterless constructor, and the
 * public properties set and return each field as given.
 */
using System;
using System.Text;

namespace CampaignGenerator
{
    /// <summary>
    /// With ISerializable also implemented, the formatter calls GetObjectData and the
    /// (SerializationInfo, StreamingContext) constructor rather than copying the fields itself.
    /// </summary>
    [Serializable()]
    public class Theatre : System.Runtime.Serialization.ISerializable
    {
        private string _name;
        private int _region;
        private bool _missionPointsBonus;

        /// <summary>
        /// These starting values (5 and 5 here, 10 and 20 below) only survive in objects built with
        /// the parameterless constructor. The deserialization constructor runs the initializers
        /// too, then overwrites each field with its stored value.
        /// </summary>
        private int _unitsRandomComputerBonus = 5;
        private int _unitsReserveComputerBonus = 5;
        private bool _invasionallowed;
        private bool _massedarmoredattackallowed;
        private bool _massedaerialattackallowed;
        private bool _startingpointbonus;
        private int _airAttackProbability = 10;
        /// <summary>
        /// Fields without an initializer start at the type default (0, false, null for strings and
        /// arrays, DateTime.MinValue for the dates) until a setter or deserialization assigns them.
        /// </summary>
        private int _closeAirSupportCost;
        private int _closeAirSupportDispersionRadius;
        private int _artilleryProbability = 20;
        private int _offMapArtilleryDispersionRadius;
        private int _offMapArtilleryCost;
        private string _offMapArtilleryIcon;
        private int _offMapArtilleryDelay;
        private int _offMapArtilleryTubes;
        private bool _offMapArtilleryCorrection;
        private int _maxCivilians;
        private DateTime _startdate;
        private DateTime _enddate;
        private int[] _allies;
        private int[] _localAllies;

        /// <summary>
        /// The formatter invokes this constructor when deserializing. Each Get call looks up its
        /// key by name, so the spelling must match GetObjectData exactly, including the mixed
        /// styles such as "airattackprobability" beside "closeAirSupportCost". A stream saved
        /// without one of these keys makes that Get call throw SerializationException. Adding a
        /// field therefore stops older saved data from loading unless its read is guarded.
        /// </summary>
        public Theatre(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        {
            _name = info.GetString("name");
            _region = info.GetInt32("region");

            _missionPointsBonus = info.GetBoolean("missionpointsbonus");
            _unitsRandomComputerBonus = info.GetInt32("unitsrandomcomputerbonus");
            _unitsReserveComputerBonus = info.GetInt32("unitsreservecomputerbonus");
            _invasionallowed = info.GetBoolean("invasionallowed");
            _massedarmoredattackallowed = info.GetBoolean("massedarmoredattackallowed");
            _massedaerialattackallowed = info.GetBoolean("massedaerialattackallowed");
            _startingpointbonus = info.GetBoolean("startingpointbonus");
            _airAttackProbability = info.GetInt32("airattackprobability");
            _closeAirSupportCost = info.GetInt32("closeAirSupportCost");
            _closeAirSupportDispersionRadius = info.GetInt32("closeAirSupportDispersionRadius");
            _artilleryProbability = info.GetInt32("artilleryprobability");
            _offMapArtilleryDispersionRadius = info.GetInt32("offMapArtilleryDispersionRadius");
            _offMapArtilleryCost = info.GetInt32("offMapArtilleryCost");
            _offMapArtilleryIcon = info.GetString("offMapArtilleryIcon");
            _offMapArtilleryDelay = info.GetInt32("offMapArtilleryDelay");
            _offMapArtilleryTubes = info.GetInt32("offMapArtilleryTubes");
            _offMapArtilleryCorrection = info.GetBoolean("offMapArtilleryCorrection");
            _maxCivilians = info.GetInt32("maxCivilians");
            _startdate = info.GetDateTime("startdate");
            _enddate = info.GetDateTime("enddate");
            // GetValue returns object converted to the requested type, and the cast to int[]
            // matches what GetObjectData stored under these keys.
            _allies = (int[])info.GetValue("allies", typeof(int[]));
            _localAllies = (int[])info.GetValue("localAllies", typeof(int[]));
        }

        /// <summary>
        /// The formatter calls this during serialization. It adds 24 entries, one per field, each
        /// of which the constructor above reads back under the same string. The order of the
        /// AddValue calls does not matter, because the reader fetches entries by name rather than
        /// by position.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("name", _name);
            info.AddValue("region", _region);

            info.AddValue("missionpointsbonus", _missionPointsBonus);
            info.AddValue("unitsrandomcomputerbonus", _unitsRandomComputerBonus);
            info.AddValue("unitsreservecomputerbonus", _unitsReserveComputerBonus);
            info.AddValue("invasionallowed", _invasionallowed);
            info.AddValue("massedarmoredattackallowed", _massedarmoredattackallowed);
            info.AddValue("massedaerialattackallowed", _massedaerialattackallowed);
            info.AddValue("startingpointbonus", _startingpointbonus);
            info.AddValue("airattackprobability", _airAttackProbability);
            info.AddValue("closeAirSupportCost", _closeAirSupportCost);
            info.AddValue("closeAirSupportDispersionRadius", _closeAirSupportDispersionRadius);
            info.AddValue("artilleryprobability", _artilleryProbability);
            info.AddValue("offMapArtilleryDispersionRadius", _offMapArtilleryDispersionRadius);
            info.AddValue("offMapArtilleryCost", _offMapArtilleryCost);
            info.AddValue("offMapArtilleryIcon", _offMapArtilleryIcon);
            info.AddValue("offMapArtilleryDelay", _offMapArtilleryDelay);
            info.AddValue("offMapArtilleryTubes", _offMapArtilleryTubes);
            info.AddValue("offMapArtilleryCorrection", _offMapArtilleryCorrection);
            info.AddValue("maxCivilians", _maxCivilians);
            info.AddValue("startdate", _startdate);
            info.AddValue("enddate", _enddate);
            info.AddValue("allies", _allies);
            info.AddValue("localAllies", _localAllies);
        }

        /// <summary>
        /// Leaves every field at its initializer or type default, so the name, icon and both arrays
        /// are null until they are assigned through the properties.
        /// </summary>
        public Theatre()
        {
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public int Region
        {
            get { return _region; }
            set { _region = value; }
        }
        public bool MissionPointsBonus
        {
            get { return _missionPointsBonus; }
            set { _missionPointsBonus = value; }
        }
        public int UnitsRandomComputerBonus
        {
            get { return _unitsRandomComputerBonus; }
            set { _unitsRandomComputerBonus = value; }
        }
        public int UnitsReserveComputerBonus
        {
            get { return _unitsReserveComputerBonus; }
            set { _unitsReserveComputerBonus = value; }
        }
        public bool Invasionallowed
        {
            get { return _invasionallowed; }
            set { _invasionallowed = value; }
        }

        public bool MassedArmoredAttackAllowed
        {
            get { return _massedarmoredattackallowed; }
            set { _massedarmoredattackallowed = value; }
        }
        public bool MassedAerialAttackAllowed
        {
            get { return _massedaerialattackallowed; }
            set { _massedaerialattackallowed = value; }
        }
        public bool StartingPointBonus
        {
            get { return _startingpointbonus; }
            set { _startingpointbonus = value; }
        }
        /// <summary>
        /// The probability, cost, radius, delay and tube setters store any int as given, with no
        /// range check of their own.
        /// </summary>
        public int AirAttackProbability
        {
            get { return _airAttackProbability; }
            set { _airAttackProbability = value; }
        }
        public int CloseAirSupportCost
        {
            get { return _closeAirSupportCost; }
            set { _closeAirSupportCost = value; }
        }
        public int CloseAirSupportDispersionRadius
        {
            get { return _closeAirSupportDispersionRadius; }
            set { _closeAirSupportDispersionRadius = value; }
        }
        public int ArtilleryProbability
        {
            get { return _artilleryProbability; }
            set { _artilleryProbability = value; }
        }
        public int OffMapArtilleryDispersionRadius
        {
            get { return _offMapArtilleryDispersionRadius; }
            set { _offMapArtilleryDispersionRadius = value; }
        }
        public int OffMapArtilleryCost
        {
            get { return _offMapArtilleryCost; }
            set { _offMapArtilleryCost = value; }
        }
        /// <summary>
        /// The icon is kept as an opaque string; nothing here reads or resolves it.
        /// </summary>
        public string OffMapArtilleryIcon
        {
            get { return _offMapArtilleryIcon; }
            set { _offMapArtilleryIcon = value; }
        }
        public int OffMapArtilleryDelay
        {
            get { return _offMapArtilleryDelay; }
            set { _offMapArtilleryDelay = value; }
        }
        public int OffMapArtilleryTubes
        {
            get { return _offMapArtilleryTubes; }
            set { _offMapArtilleryTubes = value; }
        }
        public bool OffMapArtilleryCorrection
        {
            get { return _offMapArtilleryCorrection; }
            set { _offMapArtilleryCorrection = value; }
        }
        public int MaxCivilians
        {
            get { return _maxCivilians; }
            set { _maxCivilians = value; }
        }
        /// <summary>
        /// Startdate and Enddate are set independently, and neither setter compares its value with
        /// the other.
        /// </summary>
        public DateTime Startdate
        {
            get { return _startdate; }
            set { _startdate = value; }
        }
        public DateTime Enddate
        {
            get { return _enddate; }
            set { _enddate = value; }
        }
        /// <summary>
        /// The getter returns the stored array itself rather than a copy, and the setter keeps the
        /// caller's array. Afterward both sides share one array, so changing an element through
        /// either reference alters this theatre's serialized state. Null is accepted and stored.
        /// </summary>
        public int[] Allies
        {
            get { return _allies; }
            set { _allies = value; }
        }
        /// <summary>
        /// The same sharing of the array reference applies here as for Allies.
        /// </summary>
        public int[] LocalAllies
        {
            get { return _localAllies; }
            set { _localAllies = value; }
        }
    }
}
