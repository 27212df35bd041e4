/*
 * Plain data holder for one mission template: the XML file it comes from, the nation, map, region
 * and edge restrictions that limit where it may be used, a date window, an optional script and a
 * special victory effect; it has no logic of its own.
 */
using System;

namespace CampaignGenerator
{
    public class MissionTemplate
    {
        /// <summary>
        /// None is the first member, so a new template with no effect set reads as None.
        /// </summary>
        public enum VictoryEffectEnum
        {
            None,
            ComputerImmobilized,
            ComputerAirSupportDisabled,
            BonusPoints
        }

        /// <summary>
        /// Fixed at 50 and shares its name with the BonusPoints effect member, but nothing in this
        /// class reads it.
        /// </summary>
        public const int BonusPoints = 50;

        private string _xmlFilename;
        private int _playerNationRestriction;
        private int _computerNationRestriction;
        private string _mapRestriction;
        private int _regionRestriction; // added v4.0
        private int _playerEdgeRestriction;
        /// <summary>
        /// Attack-only and defend-only are separate flags, and nothing here stops both from being
        /// set at once.
        /// </summary>
        private bool _playerAttackOnlyRestriction;  // added v4.0
        private bool _playerDefendOnlyRestriction;  // added v4.0
        private VictoryEffectEnum _specialVictoryEffect; // added v4.0
        private bool _disableDefaultVictoryTrigger;  // added v4.0
        private string _script;  // added v4.0
        /// <summary>
        /// Dates that are never assigned stay at DateTime.MinValue.
        /// </summary>
        private DateTime _startDate;  // added v4.0
        private DateTime _endDate;  // added v4.0

        public string XmlFilename
        {
            get { return _xmlFilename; }
            set { _xmlFilename = value; }
        }
        public int PlayerNationRestriction
        {
            get { return _playerNationRestriction; }
            set { _playerNationRestriction = value; }
        }
        public int ComputerNationRestriction
        {
            get { return _computerNationRestriction; }
            set { _computerNationRestriction = value; }
        }
        public string MapRestriction
        {
            get { return _mapRestriction; }
            set { _mapRestriction = value; }
        }
        public int RegionRestriction
        {
            get { return _regionRestriction; }
            set { _regionRestriction = value; }
        }
        public int PlayerEdgeRestriction
        {
            get { return _playerEdgeRestriction; }
            set { _playerEdgeRestriction = value; }
        }
        public bool PlayerAttackOnlyRestriction
        {
            get { return _playerAttackOnlyRestriction; }
            set { _playerAttackOnlyRestriction = value; }
        }
        public bool PlayerDefendOnlyRestriction
        {
            get { return _playerDefendOnlyRestriction; }
            set { _playerDefendOnlyRestriction = value; }
        }
        public VictoryEffectEnum SpecialVictoryEffect
        {
            get { return _specialVictoryEffect; }
            set { _specialVictoryEffect = value; }
        }
        public bool DisableDefaultVictoryTrigger
        {
            get { return _disableDefaultVictoryTrigger; }
            set { _disableDefaultVictoryTrigger = value; }
        }
        public string Script
        {
            get { return _script; }
            set { _script = value; }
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

        #region Constructors
        /// <summary>
        /// Leaves every field at its default: numeric restrictions 0, flags false, strings null,
        /// effect None and both dates DateTime.MinValue, so each restriction must be assigned after
        /// construction.
        /// </summary>
        public MissionTemplate()
        {
        }
        #endregion
    }
}
