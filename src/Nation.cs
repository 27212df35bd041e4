/*
 * Holds a nation's settings (id, name, colour, icon, overlays, refuel multiplier, spotter breed)
 * and its theatres. It finds a theatre by name or the theatres of the same region whose time spans
 * overlap a given one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CampaignGenerator
{
    public class Nation
    {
        private int _id;
        private string _name;
        private Color _color;
        private string _icon = null;
        private int _refuelCostMultiplier;
        private string _overlays = null;
        private string _spotterBreed;
        /// <summary>
        /// Stays null until Theatres is set, and both lookup methods enumerate it, so they need it
        /// assigned first.
        /// </summary>
        private List<Theatre> _theatres;

        #region constructors

        public Nation() { }

        /// <summary>
        /// Matching is exact and case-sensitive; the first theatre with that name wins, and null
        /// comes back when none matches.
        /// </summary>
        public Theatre getTheatreByName(string name)
        {
            foreach (Theatre theatre in _theatres)
            {
                if (theatre.Name.Equals(name))
                {
                    return theatre;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps theatres that end after campaignDate, share the given theatre's region and overlap
        /// its span. Both overlap tests are strict, so theatres that only touch at an endpoint are
        /// left out. Example: for a given span of 1941-06-01 to 1942-01-01, a candidate from
        /// 1941-12-31 to 1943 is kept, but one starting on 1942-01-01 is not. The given theatre
        /// itself is included when it is in the list and still running at campaignDate.
        /// </summary>
        public List<Theatre> getMatchingTheatreByRegion(Theatre theatre, DateTime campaignDate)
        {
            List<Theatre> theatres = new List<Theatre>();
            foreach (Theatre tempTheatre in _theatres)
            {
                DateTime compare = tempTheatre.Enddate;
                if (compare.CompareTo(campaignDate) > 0)
                {
                    if (tempTheatre.Region == theatre.Region)
                    {
                        bool startsBeforeEnd = tempTheatre.Startdate.CompareTo(theatre.Enddate) < 0;
                        bool endsAfterStart = tempTheatre.Enddate.CompareTo(theatre.Startdate) > 0;
                        if (startsBeforeEnd && endsAfterStart)
                        {
                            theatres.Add(tempTheatre);
                        }
                    }
                }
            }
            return theatres;
        }

        /// <summary>
        /// Leaves the theatre list null, so Theatres must still be assigned before any lookup.
        /// </summary>
        public Nation(int id, string name)
        {
            this._id = id;
            this._name = name;
        }

        #endregion

        #region accessors and mutators

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public int RefuelCostMultiplier
        {
            get { return _refuelCostMultiplier; }
            set { _refuelCostMultiplier = value; }
        }

        public string Overlays
        {
            get { return _overlays; }
            set { _overlays = value; }
        }

        public string SpotterBreed
        {
            get { return _spotterBreed; }
            set { _spotterBreed = value; }
        }

        public List<Theatre> Theatres
        {
            get { return _theatres; }
            set { _theatres = value; }
        }

        #endregion
    }
}
