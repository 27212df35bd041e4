/*
 * Describes one side in a campaign: its nation, tactics, edge, category and force multiplier, plus
 * the lists of vehicle, aircraft, squad and human types it may field. AddTypesCumulative fills
 * those lists from the campaign's master lists. It keeps only types that fit the map manager's
 * current region and season and belong to this player's nation. When a type has both dates set,
 * its service window must also cover the campaign date. InitializeAndAddTypes gives fresh empty
 * lists before filling, while calling AddTypesCumulative alone appends to whatever the lists
 * already hold.
 */
using System;
using System.Collections.Generic;

namespace CampaignGenerator
{
    public class Player
    {
        private int _index;
        private int _number;
        private Nation _nation;
        private int _tactics;
        private int _edge;
        private int _category;
        /// <summary>
        /// Starts at 1.0, while every other numeric field starts at 0.
        /// </summary>
        private float _forcemultiplier = 1.0f;

        /// <summary>
        /// Protected so derived types can fill or read these lists directly; the public setters
        /// replace the list reference, so code still holding an old list no longer sees later
        /// additions.
        /// </summary>
        protected List<EntityType> _vehicletypes = new List<EntityType>();
        protected List<EntityType> _aircrafttypes = new List<EntityType>();
        protected List<EntityType> _squadtypes = new List<EntityType>();
        protected List<EntityType> _humantypes = new List<EntityType>();

        #region Constructors

        /// <summary>
        /// Tactics, edge and category stay 0 until set, and the type lists start empty.
        /// </summary>
        public Player(int index, int number, Nation nation)
        {
            _index = index;
            _number = number;
            _nation = nation;
        }
        #endregion

        #region Properties
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
        public int Number
        {
            get { return _number; }
            set { _number = value; }
        }
        public Nation Nation
        {
            get { return _nation; }
            set { _nation = value; }
        }
        public int Tactics
        {
            get { return _tactics; }
            set { _tactics = value; }
        }
        public int Edge
        {
            get { return _edge; }
            set { _edge = value; }
        }
        public List<EntityType> VehicleTypes
        {
            get { return _vehicletypes; }
            set { _vehicletypes = value; }
        }
        public List<EntityType> AircraftTypes
        {
            get { return _aircrafttypes; }
            set { _aircrafttypes = value; }
        }
        public List<EntityType> SquadTypes
        {
            get { return _squadtypes; }
            set { _squadtypes = value; }
        }
        public List<EntityType> HumanTypes
        {
            get { return _humantypes; }
            set { _humantypes = value; }
        }

        #endregion

        /// <summary>
        /// Replaces all four lists with new empty ones before filling, so a list obtained earlier
        /// from a property keeps its old contents and is no longer updated.
        /// </summary>
        public void InitializeAndAddTypes(Campaign campaign)
        {
            _vehicletypes = new List<EntityType>();
            _aircrafttypes = new List<EntityType>();
            _squadtypes = new List<EntityType>();
            _humantypes = new List<EntityType>();
            AddTypesCumulative(campaign);
        }
        /// <summary>
        /// Appends without clearing, so a second call with the same campaign adds every matching
        /// type again. Aircraft come from the campaign's vehicle list, split off by category Air,
        /// while squad and human types are not filtered by category. For each type, a null region
        /// or a season of 0 or less matches anything.
        /// </summary>
        public void AddTypesCumulative(Campaign campaign)
        {
            List<EntityType> vehicletypes = campaign.Vehicletypes;
            List<EntityType> squadtypes = campaign.Squadtypes;
            List<EntityType> humantypes = campaign.Humantypes;
            DateTime date = campaign.Date;
            MapManager mapmanager = campaign.MapManager;
            // Dates on or before this one count as not entered. Example: a type with both dates
            // set whose end date falls before the campaign date is dropped. A type whose end date
            // is left at the default DateTime.MinValue skips the window test and is added whatever
            // the campaign date.
            DateTime compareDate = new DateTime(1900, 1, 1);

            for (int i = 0; i < vehicletypes.Count; ++i)
            {
                EntityType vehicletype = vehicletypes[i];
                if ((vehicletype.region == null) || mapmanager.inRegion(mapmanager.Region, vehicletype.region))
                {
                    if ((vehicletype.season <= 0) || (vehicletype.season == mapmanager.Season))
                    {
                        if ((vehicletype.nation == _nation.Id) && (vehicletype.category != Categories.Air))
                        {
                            if ((vehicletype.startdate > compareDate) && (vehicletype.enddate > compareDate)) // do not apply unless BOTH dates have been entered
                            {
                                // Both bounds are inclusive, so a type is available on its start
                                // date and on its end date.
                                if ((vehicletype.startdate <= date) && (vehicletype.enddate >= date))
                                {
                                    _vehicletypes.Add(vehicletype);
                                }
                            }
                            else
                            {
                                _vehicletypes.Add(vehicletype);
                            }
                        }
                    }
                }
            }
            // This second pass over the same vehicle list keeps only Air category types, the exact
            // complement of the first pass, so each vehicle type that passes the other tests lands
            // in exactly one of the two lists.
            for (int i = 0; i < vehicletypes.Count; ++i)
            {
                EntityType vehicletype = vehicletypes[i];
                if ((vehicletype.region == null) || mapmanager.inRegion(mapmanager.Region, vehicletype.region))
                {
                    if ((vehicletype.season <= 0) || (vehicletype.season == mapmanager.Season))
                    {
                        if ((vehicletype.nation == _nation.Id) && (vehicletype.category == Categories.Air))
                        {
                            if ((vehicletype.startdate > compareDate) && (vehicletype.enddate > compareDate)) // do not apply unless BOTH dates have been entered
                            {
                                if ((vehicletype.startdate <= date) && (vehicletype.enddate >= date))
                                {
                                    _aircrafttypes.Add(vehicletype);
                                }
                            }
                            else
                            {
                                _aircrafttypes.Add(vehicletype);
                            }
                        }
                    }
                }
            }
            // Squad types use the same region, season, nation and date tests, with no category
            // check.
            for (int i = 0; i < squadtypes.Count; ++i)
            {
                EntityType squadtype = squadtypes[i];
                if ((squadtype.region == null) || mapmanager.inRegion(mapmanager.Region, squadtype.region))
                {
                    if ((squadtype.season <= 0) || (squadtype.season == mapmanager.Season))
                    {
                        if (squadtype.nation == _nation.Id)
                        {
                            if ((squadtype.startdate > compareDate) && (squadtype.enddate > compareDate)) // do not apply unless BOTH dates have been entered
                            {
                                if ((squadtype.startdate <= date) && (squadtype.enddate >= date))
                                {
                                    _squadtypes.Add(squadtype);
                                }
                            }
                            else
                            {
                                _squadtypes.Add(squadtype);
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < humantypes.Count; ++i)
            {
                EntityType humantype = humantypes[i];
                if ((humantype.region == null) || mapmanager.inRegion(mapmanager.Region, humantype.region))
                {
                    if ((humantype.season <= 0) || (humantype.season == mapmanager.Season))
                    {
                        if (humantype.nation == _nation.Id)
                        {
                            if ((humantype.startdate > compareDate) && (humantype.enddate > compareDate)) // do not apply unless BOTH dates have been entered
                            {
                                if ((humantype.startdate <= date) && (humantype.enddate >= date))
                                {
                                    _humantypes.Add(humantype);
                                }
                            }
                            else
                            {
                                _humantypes.Add(humantype);
                            }
                        }
                    }
                }
            }
        }

        public float ForceMultiplier
        {
            get { return _forcemultiplier; }
            set { _forcemultiplier = value; }
        }
        public int Category
        {
            get { return _category; }
            set { _category = value; }
        }
    }
}
