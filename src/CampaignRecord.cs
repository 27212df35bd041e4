/*
 * Holds campaign-wide tallies and a list of per-operation records, and turns them into a readable
 * text summary. CampaignRecord's counters, dictionaries and list are public and are not written
 * anywhere in this file. GenerateRecord only reads them and builds one sentence per line in a
 * fixed order: battles, losses on each side, soldiers procured, then one line per dictionary entry
 * and per operation. Both types carry [Serializable], so instances can go through .NET runtime
 * serialization.
 */
using System;
using System.Collections.Generic;

namespace CampaignGenerator
{
    [Serializable]
    public struct OperationRecord
    {
        public DateTime StartDate;
        public DateTime EndDate;
        public string OperationName;
        public string TheatreName;
        public int Region;
        public OperationResult Result;

        /// <summary>
        /// Opens a record as a zero-length operation: EndDate starts equal to StartDate and Result
        /// starts as inconclusive, so both must be set afterwards for the summary to show a real
        /// span and outcome.
        /// </summary>
        public OperationRecord(DateTime startDate, string operationName, string theatreName, int region)
        {
            StartDate = startDate;
            EndDate = startDate;
            OperationName = operationName;
            TheatreName = theatreName;
            Region = region;
            
            Result = OperationResult.inconclusive;
        }

        /// <summary>
        /// GenerateRecord prints these member names as they stand, for example "The result of that
        /// operation was victory."
        /// </summary>
        public enum OperationResult
        {
            defeat,
            inconclusive,
            victory
        }
    }

    [Serializable]
    public class CampaignRecord
    {
        /// <summary>
        /// Counts keyed by type name; GenerateRecord prints one "You have procured" line per key.
        /// </summary>
        public Dictionary<string, int> PlayerVehiclesPurchasedByType = new Dictionary<string, int>();
        public Dictionary<string, int> ComputerVehiclesLostByType = new Dictionary<string, int>();
        public Dictionary<string, int> AllyVehiclesLostByType = new Dictionary<string, int>();

        public List<OperationRecord> OperationRecords = new List<OperationRecord>();

        public int NumberOfBattles;
        public int NumberOfBattlesWon;

        public int PlayerTotalHumanLosses;
        public int PlayerTotalVehicleLosses;

        public int PlayerAllyTotalHumanLosses;
        public int PlayerAllyTotalVehicleLosses;

        public int PlayerSoldiersPurchased;

        public int ComputerTotalHumanLosses;
        public int ComputerTotalVehicleLosses;

        public string GenerateRecord()
        {
            // Every piece starts with Environment.NewLine, so the text begins with a line break
            // and has none at the end; for example 3 wins out of 5 battles gives "You have won 3
            // battles out of 5 fought."
            string campaignrecord = string.Empty;

            campaignrecord += Environment.NewLine + "Your campaign record follows:";
            campaignrecord += Environment.NewLine + "You have won " + NumberOfBattlesWon + " battles out of " +
                                                    NumberOfBattles + " fought.";

            campaignrecord += Environment.NewLine + "You have lost " + PlayerTotalHumanLosses + " soldiers and " +
                                                    PlayerTotalVehicleLosses + " vehicles and heavy weapons.";

            campaignrecord += Environment.NewLine + "Your allies have lost " + PlayerAllyTotalHumanLosses +
                              " soldiers and " + PlayerAllyTotalVehicleLosses + " vehicles and heavy weapons.";

            campaignrecord += Environment.NewLine + "Your opponents have lost " + ComputerTotalHumanLosses +
                              " soldiers and " + ComputerTotalVehicleLosses + " vehicles and heavy weapons.";

            campaignrecord += Environment.NewLine + "You have procured " + PlayerSoldiersPurchased + " soldiers.";

            // Dictionary lines come out in each dictionary's enumeration order, not sorted by type
            // or count.
            foreach (KeyValuePair<string, int> vehiclestats in PlayerVehiclesPurchasedByType)
            {
                campaignrecord += Environment.NewLine + "You have procured " + vehiclestats.Value + " " +
                                  vehiclestats.Key + ".";
            }


            foreach (KeyValuePair<string, int> vehiclestats in ComputerVehiclesLostByType)
            {
                campaignrecord += Environment.NewLine + "You have destroyed " + vehiclestats.Value + " " +
                                  vehiclestats.Key + ".";
            }


            foreach (KeyValuePair<string, int> vehiclestats in AllyVehiclesLostByType)
            {
                campaignrecord += Environment.NewLine + "Your allies have lost " + vehiclestats.Value + " " +
                                  vehiclestats.Key + ".";
            }

            foreach (OperationRecord opstats in OperationRecords)
            {
                // ToShortDateString uses the current culture, so the same record can print
                // differently on machines with different settings.
                campaignrecord += Environment.NewLine + "You have fought in an operation called " + opstats.OperationName + " in " 
                    + opstats.TheatreName + " between " + opstats.StartDate.ToShortDateString() + " and " +
                    opstats.EndDate.ToShortDateString() + ". The result of that operation was " + opstats.Result + ".";
            }

            return campaignrecord;
        }
    }
}
