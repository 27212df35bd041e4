/*
 * Holds one operation's state: a grid of map thumbnails with owners and supply zones, and a list
 * of units for both sides. newOperation builds the units and map rotations from a template.
 * DeployUnits traces supply, withdraws or eliminates units and places the rest, and moveUnitTo
 * records orders. ResolveDoubleAttacks and CheckForReactionMove adjust those orders,
 * getCurrentMapPlayerInfo sets up the four players for the battle on the player's map, and
 * ResolveBattles settles every other battle with a dice roll. StoreMap and RetrieveMap keep a copy
 * of each played map's scenario file under a startup subfolder so it can be loaded again. Units
 * and thumbnails are matched through grid Points compared with each thumbnail's Position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

namespace CampaignGenerator
{
    /// <summary>
    /// Serialized through ISerializable, so only the keys written in GetObjectData survive a round
    /// trip, and the constructor must read the same key names back.
    /// </summary>
    [Serializable]
    public class Operation : ISerializable
    {
        /// <summary>
        /// Folder name under frmMain.startupPath that holds one subfolder per map list index, each
        /// with a stored copy of that map; newOperation deletes it so maps stored by an earlier
        /// operation are not loaded again.
        /// </summary>
        public const String storagefolder = "map_storage";

        /// <summary>
        /// Only set by the constructors and the Trend setter, and serialized; nothing else in this
        /// class reads or changes it.
        /// </summary>
        private int _trend;

        /// <summary>
        /// Set to the thumbnail count by newOperation and serialized, separately from
        /// _mapthumbnails.Count.
        /// </summary>
        private int _mapcount;
        /// <summary>
        /// The map grid. Each thumbnail's Position is its grid cell, and its list index is the map
        /// number used for storage folders, CurrentMapIndex and the index-based accessors.
        /// </summary>
        private List<MapThumbnail> _mapthumbnails;
        /// <summary>
        /// Every unit of both sides; Owner 0 is the player's side and any higher owner counts as
        /// enemy in CheckAllEnemyUnitsEliminated. DeployUnits replaces this list with a new one
        /// holding the survivors.
        /// </summary>
        private List<Unit> _units;

        /// <summary>
        /// Used by role: 0 the player, 1 the computer, 2 the player's ally and 3 the computer's
        /// ally, as getCurrentMapPlayerInfo assigns edges; CheckForReactionMove changes entry 1
        /// directly.
        /// </summary>
        private List<Player> _players;

        /// <summary>
        /// Destination folder for RetrieveMap, which copies a stored map into it as "map".
        /// </summary>
        private String _missionfolder;
        /// <summary>
        /// Folder whose scenario files StoreMap reads after a battle.
        /// </summary>
        private String _savefolder;

        private Boolean _isInfiltrationMission;
        /// <summary>
        /// Grid position of the infiltration target; getPlayerCurrentMap returns it instead of the
        /// player's CurrentMap while _isInfiltrationMission is set.
        /// </summary>
        private Point _infiltrationMap;

        private MissionTemplate.VictoryEffectEnum _specialVictoryEffect;

        private Boolean _computerAirSupportDisabled;

        private MissionData.MissionTypeEnum _missionType;

        /// <summary>
        /// Entry k lists the thumbnails whose SupplyZoneIndex is k; TraceSupply rebuilds it, and
        /// IsPlayerInSupply and IsInSupply index it by SupplyZoneIndex, so a trace has to run
        /// before they are called.
        /// </summary>
        private List<List<MapThumbnail>> _supplyZones;

        #region Serialization

        /// <summary>
        /// Rebuilds state from the keys written by GetObjectData. Players, both folders and the
        /// supply zones are not in the stream, so they stay null until set through their properties
        /// or, for zones, until TraceSupply runs.
        /// </summary>
        public Operation(SerializationInfo info, StreamingContext context)
        {
            _trend = info.GetInt32("trend");
            _mapcount = info.GetInt32("mapcount");
            _mapthumbnails = (List<MapThumbnail>)info.GetValue("mapthumbnails", typeof(List<MapThumbnail>));
            _units = (List<Unit>)info.GetValue("units", typeof(List<Unit>));

            _isInfiltrationMission = info.GetBoolean("isinfiltrationmission");
            _infiltrationMap = (Point)info.GetValue("infiltrationmap", typeof(Point));

            // The victory effect is read as an int and cast back to the enum, matching the
            // Convert.ToInt32 in GetObjectData.
            _specialVictoryEffect = (MissionTemplate.VictoryEffectEnum)info.GetInt32("specialvictoryeffect");

            _computerAirSupportDisabled = info.GetBoolean("computerairsupportdisabled");

            _missionType = (MissionData.MissionTypeEnum)info.GetInt32("missiontype");
        }

        /// <summary>
        /// Writes the values the deserializing constructor reads; a key renamed here must be
        /// renamed there too.
        /// </summary>
        public void GetObjectData(SerializationInfo info,
            StreamingContext context)
        {
            info.AddValue("trend", _trend);
            info.AddValue("mapcount", _mapcount);
            info.AddValue("mapthumbnails", _mapthumbnails);
            info.AddValue("units", _units);

            info.AddValue("isinfiltrationmission", _isInfiltrationMission);
            info.AddValue("infiltrationmap", _infiltrationMap);

            info.AddValue("specialvictoryeffect", Convert.ToInt32(_specialVictoryEffect));

            info.AddValue("computerairsupportdisabled", _computerAirSupportDisabled);

            info.AddValue("missiontype", _missionType);
        }

        #endregion

        /// <summary>
        /// Leaves the map list, units and players null; newOperation fills them.
        /// </summary>
        public Operation()
        {
            _trend = 0;
        }

        /// <summary>
        /// Builds a fresh operation from a template: clears stored maps, creates every unit from
        /// the template's per-side lists, makes the first unit created the player's own, and gives
        /// unrotated land maps a random rotation. Both theatres supply local allies and the
        /// computer theatre's massed-armor rule.
        /// </summary>
        public void newOperation(MapManager mapmanager, List<Player> players, OperationTemplate template, Theatre playerTheatre, Theatre computerTheatre)
        {
            Logger.WriteToLog("New operation:");

            _players = players;

            // Removing the whole storage folder means RetrieveMap finds no stored map until a
            // battle of this operation is stored again.
            string startStorageFolder = frmMain.startupPath + "\\" + storagefolder;

            if (Directory.Exists(startStorageFolder))
            {
                Directory.Delete(startStorageFolder, true);
            }

            // When the template has no thumbnails, no units or maps are set up and only the two
            // log lines are written.
            _mapthumbnails = template.Mapthumbnails;

            if (_mapthumbnails != null)
            {
                // Set after the first unit is created, so exactly one unit of the whole operation
                // becomes the player's unit.
                Boolean firstPlayerUnit = false;
                // Advances once per template entry, including entries with a count of zero, so it
                // always equals i; it indexes _players and decides which theatre's local allies
                // apply.
                int nationIndex = 0;

                _units = new List<Unit>();

                // Entry i gives a unit count plus parallel comma-separated strings for names,
                // overlays, start map indexes, categories and nation ids, one item per unit. The
                // attack probability list is read at index i with no length check, so it needs an
                // entry for every entry of Playerunits.
                for (int i = 0; i < template.Playerunits.Count; i++)
                {
                    int count = template.Playerunits[i];

                    if (count > 0)
                    {
                        string[] playerunitnames = null;
                        // A parallel list shorter than Playerunits, or a null or empty string at
                        // i, leaves the array null, and the defaults below apply to every unit of
                        // this entry.
                        if (template.PlayerUnitNames.Count > i)
                        {
                            if (template.PlayerUnitNames[i] != null && !template.PlayerUnitNames[i].Equals(String.Empty))
                            {
                                playerunitnames = template.PlayerUnitNames[i].Split(',');
                            }
                        }
                        string[] playerunitoverlay = null;
                        if (template.PlayerUnitOverlay.Count > i)
                        {
                            if (template.PlayerUnitOverlay[i] != null && !template.PlayerUnitOverlay[i].Equals(String.Empty))
                            {
                                playerunitoverlay = template.PlayerUnitOverlay[i].Split(',');
                            }
                        }
                        string[] unitmapstart = null;
                        if (template.PlayerUnitStartMapId.Count > i)
                        {
                            if (template.PlayerUnitStartMapId[i] != null && !template.PlayerUnitStartMapId[i].Equals(String.Empty))
                            {
                                unitmapstart = template.PlayerUnitStartMapId[i].Split(',');
                            }
                        }
                        string[] playerunitcategories = null;
                        if (template.PlayerUnitCategory.Count > i)
                        {
                            if (template.PlayerUnitCategory[i] != null && !template.PlayerUnitCategory[i].Equals(String.Empty))
                            {
                                playerunitcategories = template.PlayerUnitCategory[i].Split(',');
                            }
                        }
                        string[] playerunitnations = null;
                        if (template.PlayerUnitNations.Count > i)
                        {
                            if (template.PlayerUnitNations[i] != null && !template.PlayerUnitNations[i].Equals(String.Empty))
                            {
                                playerunitnations = template.PlayerUnitNations[i].Split(',');
                            }
                        }

                        // The side's nation overlays, split by comma and indexed by category; they
                        // are used only for units whose category is rolled at random.
                        string[] playerUnitOverlays = null;
                        if ((_players[nationIndex].Nation.Overlays != null) && (!_players[nationIndex].Nation.Overlays.Equals(String.Empty)))
                        {
                            playerUnitOverlays = _players[nationIndex].Nation.Overlays.Split(',');
                        }

                        for (int j = 0; j < count; j++)
                        {
                            string name = string.Empty;

                            // A given comma list is indexed by j directly, so it needs at least
                            // count items; an empty item falls back to the default, as for the
                            // other lists below.
                            if ((playerunitnames != null) && (playerunitnames.Length > 0) && (playerunitnames[j] != null) && (!playerunitnames[j].Equals(String.Empty)))
                            {
                                name = playerunitnames[j];
                            }
                            else
                            {
                                // Default names are ordinals of the unit's 1-based position within
                                // its entry: j = 0 gives "1st", j = 2 gives "3rd", j = 3 gives
                                // "4th".
                                int number = j + 1;

                                switch (number)
                                {
                                    case 1:
                                        name = number + "st";
                                        break;
                                    case 2:
                                        name = number + "nd";
                                        break;
                                    case 3:
                                        name = number + "rd";
                                        break;
                                    default:
                                        name = number + "th";
                                        break;
                                }
                            }

                            Unit unit = new Unit(nationIndex, name);

                            // The first unit created, which is the first unit of the first entry
                            // with a nonzero count, becomes the player's unit.
                            if (!firstPlayerUnit)
                            {
                                unit.Player = true;

                                firstPlayerUnit = true;
                            }

                            if ((unitmapstart != null) && (unitmapstart.Length > 0) && (unitmapstart[j] != null) && (!unitmapstart[j].Equals(String.Empty)))
                            {
                                // The value is an index into _mapthumbnails, not a grid position;
                                // that thumbnail's Position becomes both origin and current map. A
                                // value of -1 sets no map yet leaves the unit counted as deployed.
                                int mapIndex = Convert.ToInt32(unitmapstart[j]);

                                if (mapIndex > -1)
                                {
                                    unit.Mapoforigin = _mapthumbnails[mapIndex].Position;
                                    unit.CurrentMap = _mapthumbnails[mapIndex].Position;
                                }
                            }
                            else
                            {
                                // Units without a start map are placed by DeployUnits, which
                                // leaves their supply zone at -1 so they may deploy along any
                                // border.
                                unit.NotDeployed = true;
                            }

                            if ((playerunitoverlay != null) && (playerunitoverlay.Length > 0) && (playerunitoverlay[j] != null) && (!playerunitoverlay[j].Equals(String.Empty)))
                            {
                                unit.Overlay = playerunitoverlay[j];
                            }
                            else
                            {
                                // Cleared so a unit without a template overlay gets one only from
                                // the nation overlays when its category is rolled below.
                                unit.Overlay = null;
                            }

                            if ((playerunitcategories != null) && (playerunitcategories.Length > 0) && (playerunitcategories[j] != null) && (!playerunitcategories[j].Equals(String.Empty)))
                            {
                                int playerCategory = Convert.ToInt32(playerunitcategories[j]);

                                unit.Category = playerCategory;
                            }
                            else
                            {
                                // Next(6) rolls 0 to 5. When the computer theatre allows massed
                                // armored attacks, a roll below 4 is rerolled once, so 4 or 5
                                // comes up with a chance of 2/6 + 4/6 × 2/6 = 5/9 instead of 2/6.
                                int category = Campaign.random.Next(6);
                                if (computerTheatre.MassedArmoredAttackAllowed && category < 4)
                                {
                                    // Re-roll once when the category is below 4
                                    category = Campaign.random.Next(6);
                                }

                                unit.Category = category;

                                // A rolled category also picks the nation overlay at that index
                                // when one exists, replacing any overlay taken from the template
                                // above.
                                if (playerUnitOverlays != null && playerUnitOverlays.Length > category && !String.IsNullOrEmpty(playerUnitOverlays[category]))
                                {
                                    unit.Overlay = playerUnitOverlays[category];
                                }
                            }

                            if ((playerunitnations != null) && (playerunitnations.Length > 0) && (playerunitnations[j] != null) && (!playerunitnations[j].Equals(String.Empty)))
                            {
                                int nationId = Convert.ToInt32(playerunitnations[j]);

                                unit.Nation = nationId;
                            }
                            else
                            {
                                // Without a template nation, the unit takes its side's nation; the
                                // player's own unit never switches to an ally.
                                unit.Nation = _players[nationIndex].Nation.Id;

                                if (!unit.Player)
                                {
                                    // 25% chance of the unit belonging to a local ally

                                    int[] allies = null;

                                    // Only entry 0 uses the player theatre's allies and entry 1
                                    // the computer theatre's; any later entry gets no allies.
                                    if (nationIndex == 0)
                                    {
                                        allies = playerTheatre.LocalAllies;
                                    }
                                    else if (nationIndex == 1)
                                    {
                                        allies = computerTheatre.LocalAllies;
                                    }

                                    if (allies != null && allies.Length > 0)
                                    {
                                        // Next(4) returns 0 to 3 and only 0 passes, a one-in-four
                                        // chance; the ally is then picked uniformly from the list.
                                        int chance = Campaign.random.Next(4);
                                        if (chance < 1)
                                        {
                                            int index = Campaign.random.Next(allies.Length);

                                            unit.Nation = allies[index];
                                        }
                                    }
                                }
                            }

                            // A percentage: DeployUnits attacks when a roll of 0 to 99 falls below
                            // it, battles move it by 5 within 0 to 100, and a unit at 0 is
                            // withdrawn.
                            unit.AttackProbability = template.PlayerAttackProbability[i];

                            _units.Add(unit);
                        }
                    }

                    nationIndex++;
                }

                // Set only when thumbnails exist; otherwise it keeps its earlier value.
                _mapcount = _mapthumbnails.Count;

                for (int x = 0; x < _mapthumbnails.Count; x++)
                {
                    if (!_mapthumbnails[x].Sea)
                    {
                        // Sea thumbnails are skipped; for land maps the Map is fetched from the
                        // manager only to log its file name.
                        Map map = mapmanager.getMap(_mapthumbnails[x].MapFilename);

                        Logger.WriteToLog("Map " + x + ": " + map.MapFilename);

                        // A rotation is drawn for every land map even when the thumbnail already
                        // has one, so the random numbers used here do not depend on which maps are
                        // preset; only a Rotate of -1 takes the drawn value.
                        int rotation = Campaign.random.Next(4);

                        if (_mapthumbnails[x].Rotate == -1)
                        {
                            _mapthumbnails[x].Rotate = rotation;
                        }
                    }
                }
            }

            Logger.WriteToLog("New operation generated.");
        }

        /// <summary>
        /// Linear search returning the first nation with the id, or null when none matches.
        /// </summary>
        public static Nation getNationById(List<Nation> nations, int id)
        {
            foreach (Nation n in nations)
            {
                if (n.Id == id)
                {
                    return n;
                }
            }

            return null;
        }

        /// <summary>
        /// Rolls every battle except the one on the player's current map, flips ownership of won
        /// maps, adjusts attack probabilities, and returns one ticker line per battle. When
        /// resultImage is given, a win or loss icon is drawn on it and the Graphics is disposed at
        /// the end.
        /// </summary>
        public String ResolveBattles(List<Nation> nations, int playernation, int computernation, Image resultImage)
        {
            Graphics graphics = null;

            if (resultImage != null)
            {
                graphics = Graphics.FromImage(resultImage);
            }

            String tickerupdate = string.Empty;

            // Determine where battles take place
            Dictionary<MapThumbnail, List<Unit>> battlefields = getBattlefields();

            // The battle on the player's own current map is not rolled here;
            // getCurrentMapPlayerInfo sets up that battle instead.
            if (battlefields.ContainsKey(getMapThumbnail(CurrentMapIndex)))
            {
                battlefields.Remove(getMapThumbnail(CurrentMapIndex));
            }

            foreach (MapThumbnail battlefield in battlefields.Keys)
            {
                List<Unit> battlefieldUnits = battlefields[battlefield];

                String battleunits = string.Empty;
                String and = " and ";

                foreach (Unit unit in battlefieldUnits)
                {
                    battleunits += "the " + unit.Name + " unit";

                    // The label uses the player or computer nation chosen by Owner, not the unit's
                    // own Nation, so an allied unit shows its side's nation; other owners get no
                    // nation label.
                    int unitnation = -1;

                    if (unit.Owner == 0)
                    {
                        unitnation = playernation;
                    }
                    else if (unit.Owner == 1)
                    {
                        unitnation = computernation;
                    }

                    Nation nation = getNationById(nations, unitnation);

                    if (nation != null)
                    {
                        battleunits += " (" + nation.Name + ")";
                    }

                    battleunits += and;
                }

                // Each key has at least one unit, so the text always ends with " and ", and
                // cutting that length removes the last separator.
                battleunits = battleunits.Substring(0, battleunits.Length - and.Length);

                int attackers = battlefieldUnits.Count;

                float defenders = 0.5f;

                // CurrentOccupant counts a moving unit as holding its origin, so the attackers
                // listed here are not defenders of the map they are entering; an empty map defends
                // at half strength.
                if (CurrentOccupant(battlefield) != null)
                {
                    defenders = 1.0f;
                }

                // Odds are attackers over defenders: one attacker against an occupied map gives 1,
                // against an empty map 2, and two attackers against an occupied map also 2.
                float odds = attackers / defenders;

                // Next(15) rolls 0 to 14 and the attack needs odds × roll above 10. At odds 1 only
                // rolls 11 to 14 win (4 in 15); at odds 2 rolls 6 to 14 win (9 in 15); at odds 3
                // rolls 4 to 14 win (11 in 15).
                int roll = Campaign.random.Next(15);

                Boolean attackSuccessful = false;

                if ((odds * roll) > 10)
                {
                    attackSuccessful = true;
                }

                // On a win the map changes hands before DefenderLoses runs; DefenderLoses looks up
                // the occupant by position, not by owner, so this order does not change which unit
                // loses probability.
                if (attackSuccessful)
                {
                    // Attacker Wins
                    SwitchOwner(battlefield);

                    DefenderLoses(battlefield, battlefieldUnits);

                    tickerupdate += Environment.NewLine + "The attack by " + battleunits + " succeeded. ";

                    Logger.WriteToLog("The attack at " + battlefield.Position + " succeeded. " +
                        "(Odds: " + odds + ":1, Roll: " + (odds * roll) + " (> 10 to win))");

                    if (graphics != null)
                    {
                        Campaign.DrawBattleIconCentered(graphics, battlefield, true);
                    }
                }
                else
                {
                    // Defender Wins
                    DefenderWins(battlefield, battlefieldUnits);

                    tickerupdate += Environment.NewLine + "The attack by " + battleunits + " failed. ";

                    Logger.WriteToLog("The attack at " + battlefield.Position + " failed. " +
                        "(Odds: " + odds + ":1, Roll: " + (odds * roll) + "(<= 10 to lose))");

                    if (graphics != null)
                    {
                        Campaign.DrawBattleIconCentered(graphics, battlefield, false);
                    }
                }
            }

            if (graphics != null)
            {
                graphics.Dispose();
            }

            return tickerupdate;
        }

        /// <summary>
        /// The occupant's attack probability drops by 5 but not below 0, and each attacker's rises
        /// by 5 but not above 100; an occupant at 3 goes to 0 and is withdrawn by DeployUnits.
        /// </summary>
        public void DefenderLoses(MapThumbnail thumb, List<Unit> battlefieldUnits)
        {
            // Defender loses

            if (CurrentOccupant(thumb) != null)
            {
                CurrentOccupant(thumb).AttackProbability = Math.Max(0, CurrentOccupant(thumb).AttackProbability - 5);
            }

            foreach (Unit unit in battlefieldUnits)
            {
                unit.AttackProbability = Math.Min(100, unit.AttackProbability + 5);
            }
        }

        /// <summary>
        /// The mirror of DefenderLoses: the occupant gains 5 up to 100 and each attacker loses 5
        /// down to 0, so 98 becomes 100 and 4 becomes 0.
        /// </summary>
        public void DefenderWins(MapThumbnail thumb, List<Unit> battlefieldUnits)
        {
            // Defender wins

            if (CurrentOccupant(thumb) != null)
            {
                CurrentOccupant(thumb).AttackProbability = Math.Min(100, CurrentOccupant(thumb).AttackProbability + 5);
            }

            foreach (Unit unit in battlefieldUnits)
            {
                unit.AttackProbability = Math.Max(0, unit.AttackProbability - 5);
            }
        }

        /// <summary>
        /// Same as the two-argument overload with computer units allowed to move.
        /// </summary>
        public String DeployUnits(Image resultImage)
        {
            return DeployUnits(resultImage, false);
        }

        /// <summary>
        /// Places every unit for the next round. It traces supply, removes units at zero attack
        /// probability or cut off from any friendly map, and clears every survivor's position. It
        /// then puts each survivor on a border of its supply zone, sends it across at random or
        /// holds it, and eliminates any unit with nowhere to go. computerImmobile holds every unit
        /// whose Owner is not 0, and the returned text holds one ticker line per withdrawal or
        /// elimination.
        /// </summary>
        public String DeployUnits(Image resultImage, Boolean computerImmobile)
        {
            Graphics graphics = null;

            if (resultImage != null)
            {
                graphics = Graphics.FromImage(resultImage);
            }

            String tickerupdate = string.Empty;

            // Supply zones are recomputed first because each map's SupplyZoneIndex is read below
            // and ownership may have changed since the last trace.
            TraceSupply();

            List<Unit> newUnits = new List<Unit>();

            foreach (Unit unit in _units)
            {
                // Reset so that undeployed units keep -1 and are later allowed onto any border.
                unit.SupplyZoneIndex = -1;

                if (!unit.NotDeployed)
                {
                    MapThumbnail currentmap = unit.getCurrentMap(this);
                    MapThumbnail origin = unit.getMapOfOrigin(this);

                        // Repeated lost battles, each taking 5, bring a unit down to 0; skipping
                        // it with continue drops it from the new unit list.
                        if (unit.AttackProbability < 1)
                        {
                            tickerupdate += Environment.NewLine + "The " + unit.Name + " has been withdrawn for refit.";

                            Logger.WriteToLog("The " + unit.Name + " has been withdrawn for refit.");

                            if (graphics != null)
                            {
                                Campaign.DrawTextCentered(graphics, currentmap, unit.Name + " withdrawn for refit");
                            }

                            continue;
                        }

                        // The zone comes from the current map if the unit's side still owns it,
                        // otherwise from its origin map.
                        if (currentmap.Owner == unit.Owner)
                        {
                            unit.SupplyZoneIndex = currentmap.SupplyZoneIndex;
                        }
                        else
                        {
                            if (origin.Owner == unit.Owner)
                            {
                                unit.SupplyZoneIndex = origin.SupplyZoneIndex;
                            }
                            else
                            {
                                // Look at adjacent maps for a friendly one to retreat into
                                List<MapThumbnail> supplyZoneList = new List<MapThumbnail>();

                                // With both maps lost, the zone of a randomly chosen friendly
                                // neighbour of the current map is used; with no friendly neighbour
                                // the unit is dropped.
                                List<MapThumbnail> adjacents = currentmap.GetAdjacentMapThumbnails(_mapthumbnails);

                                foreach (MapThumbnail adjacent in adjacents)
                                {
                                    if (adjacent.Owner == unit.Owner)
                                    {
                                        supplyZoneList.Add(adjacent);
                                    }
                                }

                                if (supplyZoneList.Count > 0)
                                {
                                    int index = Campaign.random.Next(supplyZoneList.Count);

                                    unit.SupplyZoneIndex = supplyZoneList[index].SupplyZoneIndex;
                                }
                                else
                                {
                                    // Failed to retreat
                                    tickerupdate += Environment.NewLine + "The " + unit.Name + " was eliminated due to the lack of a route of retreat.";

                                    Logger.WriteToLog("The " + unit.Name + " was eliminated due to the lack of a route of retreat.");

                                    if (graphics != null)
                                    {
                                        Campaign.DrawTextCentered(graphics, currentmap, unit.Name + " failed to retreat");
                                    }

                                    continue;
                                }
                            }
                        }
                }

                // Every survivor's position is cleared before placement, so positions are assigned
                // afresh in the loop below.
                unit.CurrentMap = new Point(-1, -1);
                unit.NotDeployed = false;

                newUnits.Add(unit);
            }

            // _units now holds only the survivors, so getUnitAtPosition below only finds units
            // still in the operation.
            _units = new List<Unit>(newUnits);

            foreach (Unit unit in newUnits)
            {
                if (_units.Contains(unit))
                {
                    // Try to move along any and all map borders that are in the supply zone of the origin map
                    List<MapBorder> allBorders;

                    // Units with a zone consider only borders touching maps of that zone; units
                    // with -1 consider every border of the grid.
                    if (unit.SupplyZoneIndex > -1)
                    {
                        allBorders = getSupplyZoneBorders(unit.SupplyZoneIndex);
                    }
                    else
                    {
                        allBorders = getAllBorders();
                    }

                    List<MapBorder> uncontestedBorders = new List<MapBorder>();

                    foreach (MapBorder border in allBorders)
                    {
                        // A border qualifies when the unit's side holds one of its two maps and no
                        // unit already holds that map; getUnitAtPosition matches halted units by
                        // current map and moving ones by origin.
                        MapThumbnail unitSide = border.getOwnerSide(unit.Owner);

                        if (unitSide != null)
                        {
                            if (getUnitAtPosition(unitSide.Position) == null)
                            {
                                uncontestedBorders.Add(border);
                            }
                        }
                    }

                    if (uncontestedBorders.Count > 0)
                    {
                        #region UncontestedBorder

                        int index = Campaign.random.Next(uncontestedBorders.Count);

                        // attackRoll is 0 to 99, so a unit with attack probability 30 crosses on
                        // rolls 0 to 29, a 30% chance; a unit whose own side of the border is sea
                        // always tries to cross.
                        int attackRoll = Campaign.random.Next(100);

                        if (attackRoll < unit.AttackProbability || uncontestedBorders[index].getOwnerSide(unit.Owner).Sea)
                        {
                            // A crossing onto a sea map is never made; the unit holds on its own
                            // side instead.
                            if (!uncontestedBorders[index].getOppositeSide(unit.Owner).Sea)
                            {
                                // With computerImmobile set, only Owner 0 units cross; every other
                                // unit holds on its own side of the chosen border.
                                if (!computerImmobile || unit.Owner == 0)
                                {
                                    unit.Move(uncontestedBorders[index].getOwnerSide(unit.Owner).Position,
                                        uncontestedBorders[index].getOppositeSide(unit.Owner).Position);
                                }
                                else
                                {
                                    // Halted unmoved
                                    unit.CurrentMap = uncontestedBorders[index].getOwnerSide(unit.Owner).Position;
                                }
                            }
                            else
                            {
                                // Halted unmoved
                                unit.CurrentMap = uncontestedBorders[index].getOwnerSide(unit.Owner).Position;
                            }
                        }
                        else
                        {
                            // Halted unmoved
                            unit.CurrentMap = uncontestedBorders[index].getOwnerSide(unit.Owner).Position;
                        }

                        #endregion
                    }
                    else
                    {
                        // Without a free border, the unit may still take any empty map its side
                        // owns, limited to its zone unless the zone is -1.
                        List<MapThumbnail> friendlyEmptyMaps = new List<MapThumbnail>();

                        foreach (MapThumbnail mapthumb in _mapthumbnails)
                        {
                            if (mapthumb.Owner == unit.Owner)
                            {
                                if (getUnitAtPosition(mapthumb.Position) == null)
                                {
                                    if (unit.SupplyZoneIndex == -1 || mapthumb.SupplyZoneIndex == unit.SupplyZoneIndex)
                                    {
                                        friendlyEmptyMaps.Add(mapthumb);
                                    }
                                }
                            }
                        }

                        if (friendlyEmptyMaps.Count > 0)
                        {
                            int index = Campaign.random.Next(friendlyEmptyMaps.Count);

                            unit.CurrentMap = friendlyEmptyMaps[index].Position;
                        }
                        else
                        {
                            MapThumbnail current = unit.getCurrentMap(this);

                            // Halted Eliminated
                            _units.Remove(unit);

                            // The unit is already out of _units; current only marks where the
                            // message is drawn.
                            tickerupdate += Environment.NewLine + "The " + unit.Name + " was eliminated due to a failure to find a map to which to deploy.";

                            Logger.WriteToLog("The " + unit.Name + " was eliminated due to a failure to find a map to which to deploy.");

                            if (graphics != null)
                            {
                                Campaign.DrawTextCentered(graphics, current, unit.Name + " was eliminated");
                            }
                        }
                    }
                }
            }

            if (graphics != null)
            {
                graphics.Dispose();
            }

            return tickerupdate;
        }

        /// <summary>
        /// Collects the borders of every map in the zone and drops any border
        /// MapBorder.FindMapBorder already finds in the result, since neighbouring maps can report
        /// the same border.
        /// </summary>
        public List<MapBorder> getSupplyZoneBorders(int supplyZoneIndex)
        {
            List<MapBorder> zoneBorders = new List<MapBorder>();

            foreach (MapThumbnail thumbnail in _mapthumbnails)
            {
                if (thumbnail.SupplyZoneIndex == supplyZoneIndex)
                {
                    List<MapBorder> borders = thumbnail.Borders(_mapthumbnails);

                    foreach (MapBorder border in borders)
                    {
                        MapBorder found = MapBorder.FindMapBorder(zoneBorders, border);

                        if (found == null)
                        {
                            zoneBorders.Add(border);
                        }
                    }
                }
            }

            return zoneBorders;
        }

        /// <summary>
        /// The same collection as getSupplyZoneBorders across the whole grid, with duplicates
        /// dropped.
        /// </summary>
        public List<MapBorder> getAllBorders()
        {
            List<MapBorder> zoneBorders = new List<MapBorder>();

            foreach (MapThumbnail thumbnail in _mapthumbnails)
            {
                List<MapBorder> borders = thumbnail.Borders(_mapthumbnails);

                foreach (MapBorder border in borders)
                {
                    MapBorder found = MapBorder.FindMapBorder(zoneBorders, border);

                    if (found == null)
                    {
                        zoneBorders.Add(border);
                    }
                }
            }

            return zoneBorders;
        }

        /// <summary>
        /// Groups every moving unit by the map it is entering; a map entered by two units gets one
        /// list of two. Halted units never appear.
        /// </summary>
        public Dictionary<MapThumbnail, List<Unit>> getBattlefields()
        {
            Dictionary<MapThumbnail, List<Unit>> battlefields = new Dictionary<MapThumbnail, List<Unit>>();

            foreach (Unit unit in Units)
            {
                if (!unit.IsHalted)
                {
                    MapThumbnail thumb = unit.getCurrentMap(this);

                    if (battlefields.ContainsKey(thumb))
                    {
                        List<Unit> attackers = battlefields[thumb];
                        attackers.Add(unit);
                    }
                    else
                    {
                        List<Unit> list = new List<Unit>();
                        list.Add(unit);
                        battlefields.Add(thumb, list);
                    }
                }
            }

            return battlefields;
        }

        /// <summary>
        /// Finds pairs of units attacking each other's origin along the same border and sends one
        /// unit of each pair back to its origin by a coin flip.
        /// </summary>
        public void ResolveDoubleAttacks()
        {
            Dictionary<Unit, MapBorder> attacks = getAttacks();

            Dictionary<Unit, MapBorder> attackscopy =
                new Dictionary<Unit, MapBorder>(attacks);

            // Each attack is compared with the attacks still in the copy, looking for one that
            // runs the other way along the same border.
            foreach (Unit unit in attacks.Keys)
            {
                MapBorder attack = attacks[unit];

                foreach (Unit checkunit in attackscopy.Keys)
                {
                    MapBorder checkattack = attacks[checkunit];

                    if (attack.FirstMap.Position.Equals(checkattack.SecondMap.Position))
                    {
                        if (attack.SecondMap.Position.Equals(checkattack.FirstMap.Position))
                        {
                            // Resolve head-on
                            int random = Campaign.random.Next(2);

                            // Next(2) gives 0 or 1: on 1 the other unit goes back to its origin,
                            // on 0 this one does.
                            if (random == 1)
                            {
                                checkunit.CurrentMap = checkunit.Mapoforigin;
                            }
                            else
                            {
                                unit.CurrentMap = unit.Mapoforigin;
                            }

                            // Removing this unit from the copy stops its partner from matching it
                            // again when the outer loop reaches the partner, so each pair is
                            // resolved once.
                            attackscopy.Remove(unit);

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only for a halted unit whose current map is also the current map of another, moving
        /// unit; a moving unit itself always gives false.
        /// </summary>
        public Boolean UnitIsBeingAttacked(Unit unitToCheck)
        {
            if (unitToCheck.IsHalted)
            {
                foreach (Unit unit in Units)
                {
                    if (!unit.Equals(unitToCheck))
                    {
                        if (!unit.IsHalted)
                        {
                            if (unit.CurrentMap == unitToCheck.CurrentMap)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Computer units (Owner 1) whose current map lies in the zone and that are not under
        /// attack. Moving computer units also qualify, because UnitIsBeingAttacked returns false
        /// for any unit that is not halted.
        /// </summary>
        private List<Unit> getIdleComputerUnitsInSupplyZone(int supplyZoneToCheck)
        {
            List<Unit> reactionUnits = new List<Unit>();

            foreach (Unit unit in Units)
            {
                if (unit.Owner == 1)
                {
                    MapThumbnail checkThumb = getMapThumbByPosition(unit.CurrentMap);

                    int thisSupplyZone = checkThumb.SupplyZoneIndex;

                    if (thisSupplyZone == supplyZoneToCheck)
                    {
                        if (!UnitIsBeingAttacked(unit))
                        {
                            reactionUnits.Add(unit);

                            Logger.WriteToLog("Computer " + unit.Name + " is idle and in supply zone " + supplyZoneToCheck);
                        }
                    }
                }
            }

            return reactionUnits;
        }

        /// <summary>
        /// When the player's unit is attacking, idle computer units in the target's supply zone may
        /// join the defense with a 50% chance. The strongest category among them changes computer
        /// player 1, and the returned briefing text is empty when nothing changes.
        /// </summary>
        public String CheckForReactionMove(Campaign campaign)
        {
            String result = string.Empty;

            Unit playerUnit = getPlayerUnit();

            Dictionary<Unit, MapBorder> attacks = getAttacks();

            if (attacks.ContainsKey(playerUnit))
            {
                MapThumbnail playerThumb = getMapThumbByPosition(playerUnit.CurrentMap);

                int playerSupplyZone = playerThumb.SupplyZoneIndex;

                List<Unit> reactionMoveCandidates = getIdleComputerUnitsInSupplyZone(playerSupplyZone);

                if (reactionMoveCandidates.Count > 0)
                {
                    // Next(2) gives 0 or 1, so a reaction happens half the time.
                    int chance = Campaign.random.Next(2);

                    if (chance == 1)
                    {
                        // This starts below every category, so the first candidate always sets a
                        // name and nation, even one of category 0.
                        int defendercategory = -1;
                        String defendername = string.Empty;
                        Nation defendernation = null;

                        // Strictly greater keeps the first candidate on ties, so of two category-4
                        // units the one earlier in Units is named.
                        foreach (Unit unit in reactionMoveCandidates)
                        {
                            if (unit.Category > defendercategory)
                            {
                                defendercategory = unit.Category;
                                defendername = unit.Name;
                                defendernation = getNationById(campaign.Nations, unit.Nation);
                            }
                        }

                        // Entry 1 of _players is the computer side's player.
                        Player computerPlayer = _players[1];

                        Unit occupier = CurrentOccupant(playerThumb);

                        // An empty target map gets a fresh defender at multiplier 1.0 with newly
                        // initialized types.
                        if (occupier == null)
                        {
                            // Player has moved into empty supply zone map priorly occupied by computer player;
                            // therefore, reset "defender"
                            computerPlayer.ForceMultiplier = 1.0f;
                            computerPlayer.Category = defendercategory;

                            computerPlayer.Nation = defendernation;

                            computerPlayer.InitializeAndAddTypes(campaign);

                            result = "Urgent dispatch from headquarters:" + Environment.NewLine +
                                "Intelligence reports indicate that in response to your activity, the enemy has committed elements of the " +
                                defendername + " to the defense." + Environment.NewLine;

                            Logger.WriteToLog("Idle unit participating in defense of empty map: set defending computer nation to " +
                                computerPlayer.Nation.Name + " with vehicle category " + computerPlayer.Category);
                        }
                        else
                        {
                            // An occupied map is reinforced only by a higher category than the
                            // occupier's; the multiplier becomes 2.0 and types are added on top of
                            // the existing ones. Otherwise nothing changes and the result stays
                            // empty.
                            if (defendercategory > occupier.Category)
                            {
                                computerPlayer.ForceMultiplier = 2.0f;
                                computerPlayer.Category = defendercategory;

                                computerPlayer.Nation = defendernation;

                                computerPlayer.AddTypesCumulative(campaign);

                                result = "Urgent dispatch from headquarters:" + Environment.NewLine +
                                    "Intelligence reports indicate that in response to your activity, the enemy has committed elements of the " +
                                    defendername + " to bolster the defense." + Environment.NewLine;

                                Logger.WriteToLog("Idle unit participating in defense: set defending computer nation to " +
                                    computerPlayer.Nation.Name + " with vehicle category " + computerPlayer.Category);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first unit holding the map: a halted unit by its current map, a moving unit
        /// by its origin, so a unit entering a map does not occupy it. Null when no unit holds it.
        /// </summary>
        public Unit CurrentOccupant(MapThumbnail thumbnail)
        {
            foreach (Unit unit in Units)
            {
                MapThumbnail uthumbnail = unit.getCurrentMap(this);

                if (!unit.IsHalted)
                {
                    uthumbnail = unit.getMapOfOrigin(this);
                }

                if (thumbnail.Position.Equals(uthumbnail.Position))
                {
                    return unit;
                }
            }

            return null;
        }

        /// <summary>
        /// Owner 0 becomes 1 and any other owner becomes 0.
        /// </summary>
        public void SwitchOwner(MapThumbnail thumbnail)
        {
            if (thumbnail.Owner == 0)
            {
                thumbnail.Owner = 1;
            }
            else
            {
                thumbnail.Owner = 0;
            }
        }

        /// <summary>
        /// A moving unit's attack is the border from its origin map to its current map, keyed by
        /// the unit; halted units are left out.
        /// </summary>
        public Dictionary<Unit, MapBorder> getAttacks()
        {
            Dictionary<Unit, MapBorder> attacks = new Dictionary<Unit, MapBorder>();

            foreach (Unit unit in Units)
            {
                MapThumbnail currentThumb = unit.getCurrentMap(this);
                if (!unit.IsHalted)
                {
                    MapThumbnail originThumb = unit.getMapOfOrigin(this);

                    MapBorder border = new MapBorder(originThumb, currentThumb);

                    attacks.Add(unit, border);
                }
            }

            return attacks;
        }

        /// <summary>
        /// Sets force multipliers, categories and nations for player1 (player), player2 (enemy) and
        /// player3 (player's ally), and returns the player's entry edge derived from the map
        /// rotation passed as edge. The player attacks, defends against named units, defends at a
        /// front line or sits behind the lines; the last two deduct procurement points.
        /// </summary>
        private int AdjustEdgeAndPlayers(int edge, Player player1, Player player2, Player player3, Campaign campaign)
        {
            // Cleared first because the branches below append to it.
            campaign.BriefingAddendum = string.Empty;

            Dictionary<Unit, MapBorder> attacks = getAttacks();
            if (attacks.ContainsKey(getPlayerUnit()))
            {
                Logger.WriteToLog("Player is attacking");

                int numberOfAttackingUnits = 0;
                int playerCategory = -1;
                // Starts at the player's nation so that an ally is recognised only when some
                // attacker has a different nation.
                int allyNationId = player1.Nation.Id;
                int allyCategory = -1;

                // Every unit attacking the player's target is counted here, including the player
                // unit itself, so numberOfAttackingUnits is the size of the attacking force.
                foreach (Unit unit in attacks.Keys)
                {
                    MapThumbnail target = attacks[unit].SecondMap;

                    // Every unit entering the player's target map is counted, including the
                    // player's unit, so one supporting unit makes the count 2.
                    if (target.Position.Equals(getPlayerUnit().CurrentMap))
                    {
                        numberOfAttackingUnits++;

                        // allyNationId ends as the nation of the last differing unit found, while
                        // allyCategory is the highest category among all such units.
                        if (player1.Nation.Id != unit.Nation)
                        {
                            allyNationId = unit.Nation;
                            allyCategory = Math.Max(allyCategory, unit.Category);
                        }
                        else
                        {
                            playerCategory = Math.Max(playerCategory, unit.Category);
                        }

                        Logger.WriteToLog("Player attack supported by " + unit.Name + " unit (" + getNationById(campaign.Nations, unit.Nation).Name + ")");
                    }
                }

                // The player's force scales with the attacking units: the player alone gives 1,
                // the player plus two supporters 3.
                player1.ForceMultiplier = numberOfAttackingUnits;
                player1.Category = playerCategory;

                Unit occupier = CurrentOccupant(getPlayerUnit().getCurrentMap(this));
                // An empty target gets a weak defender at 0.5 with category 0; an occupied one
                // gets 1.5 with the occupier's category and nation.
                if (occupier == null)
                {
                    player2.ForceMultiplier = 0.5f;
                    player2.Category = 0;

                    Logger.WriteToLog("Set defending computer nation to " +
                        player2.Nation.Name + " with vehicle category " + player2.Category + " due to no computer unit occypying the battle map");
                }
                else
                {
                    player2.ForceMultiplier = 1.5f;
                    player2.Category = occupier.Category;

                    player2.Nation = getNationById(campaign.Nations, occupier.Nation);

                    player2.InitializeAndAddTypes(campaign);

                    Logger.WriteToLog("Set defending computer nation to " +
                        player2.Nation.Name + " with vehicle category " + player2.Category);
                }

                // The ally side gets the same multiplier as the player, and takes a foreign nation
                // only when one of the attackers belongs to one.
                player3.ForceMultiplier = numberOfAttackingUnits;

                if (player1.Nation.Id != allyNationId)
                {
                    player3.Category = allyCategory;

                    player3.Nation = getNationById(campaign.Nations, allyNationId);

                    player3.InitializeAndAddTypes(campaign);

                    Logger.WriteToLog("Set player ally nation to " +
                        player3.Nation.Name + " with vehicle category " + player3.Category + " due to allied supporting attack");
                }
                else
                {
                    player3.Category = playerCategory;

                    Logger.WriteToLog("Left player ally nation same as player's with vehicle category " + player3.Category);
                }

                // The returned edge follows the attack direction: moving to higher X gives edge,
                // lower X edge + 2, higher Y edge + 1, lower Y edge + 3, each wrapped by
                // Map.Rollover.
                MapBorder vector = attacks[getPlayerUnit()];

                if (vector.FirstMap.Position.X < vector.SecondMap.Position.X)
                {
                    return edge;
                }
                if (vector.FirstMap.Position.X > vector.SecondMap.Position.X)
                {
                    return Map.Rollover(edge + 2);
                }
                if (vector.FirstMap.Position.Y < vector.SecondMap.Position.Y)
                {
                    return Map.Rollover(edge + 1);
                }
                if (vector.FirstMap.Position.Y > vector.SecondMap.Position.Y)
                {
                    return Map.Rollover(edge + 3);
                }
            }
            else
            {
                // The player is halted here, so both player-side entries take the player unit's
                // own category.
                player1.Category = getPlayerUnit().Category;
                player3.Category = player1.Category;
                Logger.WriteToLog("Left player ally nation same as player's with vehicle category " + player3.Category);

                int enemyCategory = -1;
                int enemyNation = player2.Nation.Id;
                List<MapBorder> enemyVector = new List<MapBorder>();

                foreach (Unit unit in attacks.Keys)
                {
                    MapThumbnail target = attacks[unit].SecondMap;

                    if (target.Position.Equals(getPlayerUnit().CurrentMap))
                    {
                        enemyVector.Add(attacks[unit]);

                        enemyCategory = Math.Max(enemyCategory, unit.Category);
                        // As in the attacking branch, the last attacker found sets the nation and
                        // the highest category wins.
                        enemyNation = unit.Nation;

                        Logger.WriteToLog("Computer attack supported by " + unit.Name + " unit (" + getNationById(campaign.Nations, unit.Nation).Name + ")");
                    }
                }

                if (enemyVector.Count > 0)
                {
                    Logger.WriteToLog("Player is defending against attacking enemy units");

                    // Attackers count plus a half: two enemy units give 2.5.
                    player2.ForceMultiplier = enemyVector.Count + 0.5f;

                    player2.Category = enemyCategory;

                    player2.Nation = getNationById(campaign.Nations, enemyNation);

                    player2.InitializeAndAddTypes(campaign);

                    Logger.WriteToLog("Set attacking computer nation to " +
                        player2.Nation.Name + " with vehicle category " + player2.Category);

                    int index = Campaign.random.Next(enemyVector.Count);

                    MapBorder chosenVector = enemyVector[index];

                    // The mapping is the reverse of the attacking branch: an enemy moving to
                    // higher X puts the player at edge + 2, lower X at edge, higher Y at edge + 3,
                    // lower Y at edge + 1.
                    if (chosenVector.FirstMap.Position.X < chosenVector.SecondMap.Position.X)
                    {
                        return Map.Rollover(edge + 2);
                    }
                    if (chosenVector.FirstMap.Position.X > chosenVector.SecondMap.Position.X)
                    {
                        return edge;
                    }
                    if (chosenVector.FirstMap.Position.Y < chosenVector.SecondMap.Position.Y)
                    {
                        return Map.Rollover(edge + 3);
                    }
                    if (chosenVector.FirstMap.Position.Y > chosenVector.SecondMap.Position.Y)
                    {
                        return Map.Rollover(edge + 1);
                    }
                }
                else
                {
                    // No enemy unit targets the player's map; getPlayerBorders decides between a
                    // front-line map and one behind the lines.
                    List<MapBorder> borders = getPlayerBorders();

                    if (borders.Count > 0)
                    {
                        Logger.WriteToLog("Player is defending, but no named enemy units are involved");

                        campaign.BriefingAddendum += "10 procurement points have been deducted because your unit is not participating in a planned attack or defense.";

                        // Currency is reduced with no lower limit; 10 points at the front, 20
                        // behind the lines.
                        campaign.Currency -= 10;

                        player2.ForceMultiplier = 0.5f;
                        player2.Category = 3;

                        int index = Campaign.random.Next(borders.Count);

                        MapBorder chosenVector = borders[index];

                        if (chosenVector.FirstMap.Position.X < chosenVector.SecondMap.Position.X)
                        {
                            return edge;
                        }
                        else if (chosenVector.FirstMap.Position.X > chosenVector.SecondMap.Position.X)
                        {
                            return Map.Rollover(edge + 2);
                        }
                        else if (chosenVector.FirstMap.Position.Y < chosenVector.SecondMap.Position.Y)
                        {
                            return Map.Rollover(edge + 1);
                        }
                        else if (chosenVector.FirstMap.Position.Y > chosenVector.SecondMap.Position.Y)
                        {
                            return Map.Rollover(edge + 3);
                        }
                    }
                    else
                    {
                        Logger.WriteToLog("Player is defending against unorganized opposition behind friendly lines");

                        campaign.BriefingAddendum += "20 procurement points have been deducted because your unit is stationed behind friendly lines and away from the front.";

                        campaign.Currency -= 20;

                        player2.ForceMultiplier = 0.25f;
                        player2.Category = -1;

                        // Behind the lines the edge is random from 0 to 3 and the rotation is
                        // ignored.
                        return Campaign.random.Next(4);
                    }
                }
            }

            // Reached when the chosen border's two maps share a position, which leaves the
            // rotation edge unchanged.
            return edge;
        }

        /// <summary>
        /// Assigns entry edges and tactics to the four players for the battle on the player's map.
        /// Player 3 always shares player 1's edge, player 4 shares player 2's, and player 2's edge
        /// is two steps on from player 1's. Infiltration and transit operations skip
        /// AdjustEdgeAndPlayers and make the player the attacker.
        /// </summary>
        public void getCurrentMapPlayerInfo(List<Player> players, Map m, Campaign campaign)
        {
            _players = players;
            Player p1 = _players[0];
            Player p2 = _players[1];
            Player p3 = _players[2];
            Player p4 = _players[3];

            if (_isInfiltrationMission)
            {
                // Randomize the edge of attack for the computer's simulated breakthrough
                p1.Edge = Campaign.random.Next(4);
                // Rollover(edge + 2) gives the computer the edge two steps around from the
                // player's, as in the other two cases below.
                p2.Edge = Map.Rollover(p1.Edge + 2);

                p3.Edge = p1.Edge;
                p4.Edge = p2.Edge;

                p1.Tactics = Constants.Attack;
                p2.Tactics = Constants.Defend;

                return;
            }

            if (campaign.CurrentOperationTemplate.Transit)
            {
                p1.Edge = Map.Right;
                p2.Edge = Map.Rollover(p1.Edge + 2);

                p3.Edge = p1.Edge;
                p4.Edge = p2.Edge;

                p1.Tactics = Constants.Attack;
                p2.Tactics = Constants.Defend;

                return;
            }

            // The player map's rotation is the base edge that AdjustEdgeAndPlayers turns by the
            // attack direction.
            int rotation = getMapThumbByPosition(getPlayerUnit().CurrentMap).Rotate;

            p1.Edge = AdjustEdgeAndPlayers(rotation, p1, p2, p3, campaign);

            p2.Edge = Map.Rollover(p1.Edge + 2);

            p3.Edge = p1.Edge;
            p4.Edge = p2.Edge;

            // A moving player unit attacks and the computer defends; a halted one defends.
            if (!getPlayerUnit().IsHalted)
            {
                p1.Tactics = Constants.Attack;
                p2.Tactics = Constants.Defend;
            }
            else
            {
                p1.Tactics = Constants.Defend;
                p2.Tactics = Constants.Attack;
            }
        }

        /// <summary>
        /// Stores the map the player just played under storagefolder\&lt;map index&gt;, using the
        /// infiltration map when one is set; returns null when there is no player unit.
        /// </summary>
        public List<Statistics> StorePreviousMap()
        {
            if (getPlayerUnit() != null)
            {
                Point playerMap = getPlayerCurrentMap();

                int mapNumber = getMapIndexByPosition(playerMap);

                String folder = storagefolder + "\\" + mapNumber;

                Logger.WriteToLog("Storing Map #" + mapNumber + " for position " + playerMap.X + " " + playerMap.Y + " in :" + folder);

                return StoreMap(folder);
            }

            return null;
        }

        /// <summary>
        /// Copies the saved map scenario into startupPath\folder\map and returns the statistics
        /// read from the game scenario; returns null when either file is missing from the save
        /// folder, and in the first case copies nothing.
        /// </summary>
        public List<Statistics> StoreMap(String folder)
        {
            if (File.Exists(_savefolder + "\\" + frmMain.map_scn))
            {
                if (!Directory.Exists(frmMain.startupPath + "\\" + folder))
                {
                    Directory.CreateDirectory(frmMain.startupPath + "\\" + folder);
                }

                File.Copy(_savefolder + "\\" + frmMain.map_scn, frmMain.startupPath + "\\" + folder + "\\map", true);

                if (File.Exists(_savefolder + "\\" + frmMain.game_scn))
                {
                    // Debris entities read from the mission scenario are appended to the stored
                    // copy, so they are present when RetrieveMap brings the map back.
                    ScnFileHandler debrisHandler = new ScnFileHandler(_savefolder + "\\" + frmMain.mission_scn);

                    String debrisEntities = debrisHandler.ReadDebrisEntities();

                    ScnFileHandler insertHandler = new ScnFileHandler(frmMain.startupPath + "\\" + folder + "\\map");

                    insertHandler.insertAtEnd(debrisEntities);

                    insertHandler.WriteFile();

                    ScnFileHandler handler = new ScnFileHandler(_savefolder + "\\" + frmMain.game_scn);

                    return handler.ReadStatistics();
                }
            }

            return null;
        }

        /// <summary>
        /// Copies a stored map over _missionfolder\map; returns false without touching the mission
        /// folder when nothing is stored.
        /// </summary>
        public Boolean RetrieveMap(String folder)
        {
            if (File.Exists(frmMain.startupPath + "\\" + folder + "\\map"))
            {
                File.Copy(frmMain.startupPath + "\\" + folder + "\\map", _missionfolder + "\\map", true);

                return true;
            }

            return false;
        }

        /// <summary>
        /// During an infiltration the battle happens on the infiltration map while the player's
        /// unit stays on its origin, so that map is returned instead.
        /// </summary>
        private Point getPlayerCurrentMap()
        {
            Point playerMapPosition = getPlayerUnit().CurrentMap;

            if (_isInfiltrationMission)
            {
                playerMapPosition = _infiltrationMap;
            }

            return playerMapPosition;
        }

        /// <summary>
        /// Loads the player's current map and copies it into place first, then lets RetrieveMap
        /// overwrite it with the stored version when one exists; the order matters because the
        /// stored copy must win.
        /// </summary>
        public Map loadMap(MapManager mapmanager)
        {
            Point playerMapPosition = getPlayerCurrentMap();

            Map map = mapmanager.getMap(getMapThumbByPosition(playerMapPosition).MapFilename);

            if (map != null)
            {
                map.CopyMap();

                RetrieveMap(storagefolder + "\\" + getMapIndexByPosition(playerMapPosition));
            }

            return map;
        }

        public Map getCurrentMap(MapManager mapmanager)
        {
            Point playerMapPosition = getPlayerCurrentMap();

            return mapmanager.getMap(getMapThumbByPosition(playerMapPosition).MapFilename);
        }

        /// <summary>
        /// Uses the same map as loadMap, so the infiltration map's rotation is returned during an
        /// infiltration.
        /// </summary>
        public int getCurrentMapRotation()
        {
            Point playerMapPosition = getPlayerCurrentMap();

            return getMapThumbByPosition(playerMapPosition).Rotate;
        }

        /// <summary>
        /// Takes a list index, not a grid position; getMapIndexByPosition converts one to the
        /// other.
        /// </summary>
        public Map getMap(MapManager mapmanager, int index)
        {
            return _mapthumbnails[index].getMap(mapmanager);
        }

        public MapThumbnail getMapThumbnail(int index)
        {
            return _mapthumbnails[index];
        }

        public int getMapRotation(int index)
        {
            return _mapthumbnails[index].Rotate;
        }

        /// <summary>
        /// Highest X plus one: thumbnails at X 0, 1 and 3 give 4. An empty list gives 1.
        /// </summary>
        public int Cols
        {
            get
            {
                    int cols = 0;

                    foreach (MapThumbnail thumbnail in _mapthumbnails)
                    {
                        if (thumbnail.Position.X > cols)
                        {
                            cols = thumbnail.Position.X;
                        }
                    }

                    return cols + 1;
            }
        }

        /// <summary>
        /// Highest Y plus one, as for Cols.
        /// </summary>
        public int Rows
        {
            get
            {
                    int rows = 0;

                    foreach (MapThumbnail thumbnail in _mapthumbnails)
                    {
                        if (thumbnail.Position.Y > rows)
                        {
                            rows = thumbnail.Position.Y;
                        }
                    }

                    return rows + 1;
            }
        }

        /// <summary>
        /// The first unit flagged Player, or null when the list is null or no unit is flagged.
        /// </summary>
        public Unit getPlayerUnit()
        {
            if (_units != null)
            {
                foreach (Unit u in _units)
                {
                    if (u.Player)
                    {
                        return u;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the unit holding a position: a halted unit by its current map, a moving unit by
        /// its origin. A unit only entering the position is not returned.
        /// </summary>
        public Unit getUnitAtPosition(Point point)
        {
            foreach (Unit u in _units)
            {
                if (u.IsHalted)
                {
                    Point up = u.CurrentMap;

                    if (up.Equals(point))
                    {
                        return u;
                    }
                }
                
                if (!u.IsHalted)
                {
                    if (u.Mapoforigin.Equals(point))
                    {
                        return u;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps the borders of thumb for which getOwnerSide finds a side owned by owner.
        /// </summary>
        public List<MapBorder> getOwnerBorders(MapThumbnail thumb, int owner)
        {
            List<MapBorder> borders = new List<MapBorder>();

            List<MapBorder> allborders = thumb.Borders(_mapthumbnails);

            foreach (MapBorder b in allborders)
            {
                MapThumbnail thumbAtSide = b.getOwnerSide(owner);

                if (thumbAtSide != null)
                {
                    borders.Add(b);
                }
            }

            return borders;
        }

        /// <summary>
        /// Uses the player's current map, not its origin.
        /// </summary>
        private List<MapBorder> getPlayerBorders()
        {
            Unit player = getPlayerUnit();

            MapThumbnail currentPlayerMap = getMapThumbByPosition(player.CurrentMap);

            return getOwnerBorders(currentPlayerMap, player.Owner);
        }

        /// <summary>
        /// Orders unit to point and returns whether the order was accepted. Inside its own supply
        /// zone the unit is simply moved there. Into enemy ground it moves across a border from a
        /// free friendly map of its origin's zone. The player's unit with no friendly border there
        /// starts an infiltration instead.
        /// </summary>
        public Boolean moveUnitTo(Unit unit, Point point)
        {
            // Any order for the player's unit ends a pending infiltration first; the last branch
            // sets it again when needed.
            if (unit.Equals(getPlayerUnit()))
            {
                _isInfiltrationMission = false;
            }

            MapThumbnail pointThumb = getMapThumbByPosition(point);

            // A sea map the unit's side does not own can never be entered.
            if (pointThumb.Owner != unit.Owner && pointThumb.Sea)
            {
                return false;
            }

            Unit occupier = getUnitAtPosition(pointThumb.Position);

            // Targeting the map the unit already holds is always accepted and just sets its
            // current map there.
            if (occupier == unit)
            {
                unit.CurrentMap = point;

                return true;
            }

            if (occupier != null)
            {
                if (occupier.Owner == unit.Owner)
                {
                    return false;
                }
            }

            // A move inside friendly ground needs the target in the same supply zone as the unit's
            // origin; a target in another zone is refused.
            if (pointThumb.Owner == unit.Owner)
            {
                int supplyZone = unit.getMapOfOrigin(this).SupplyZoneIndex;

                if (supplyZone != pointThumb.SupplyZoneIndex)
                {
                    return false;
                }

                unit.CurrentMap = point;

                return true;
            }

            // Enemy ground: only borders with a friendly side of the unit's owner are candidates.
            List<MapBorder> borders = getOwnerBorders(pointThumb, unit.Owner);

            if (borders.Count > 0)
            {
                MapThumbnail friendlySide;

                List<MapBorder> permittedBorders = new List<MapBorder>(borders);

                // Iterates a copy so borders can be removed from the original; a border drops out
                // when its friendly side is held by another unit or lies outside the origin's
                // supply zone.
                foreach (MapBorder border in permittedBorders)
                {
                    friendlySide = border.getOwnerSide(unit.Owner);

                    occupier = getUnitAtPosition(friendlySide.Position);

                    int originSupplyZone = unit.getMapOfOrigin(this).SupplyZoneIndex;

                    if ((occupier != null && !occupier.Equals(unit)) || originSupplyZone != friendlySide.SupplyZoneIndex)
                    {
                        borders.Remove(border);
                    }
                }

                if (borders.Count > 0)
                {
                    MapThumbnail current;

                    // The preferred start is the map the unit holds: its current map when halted,
                    // its origin when moving.
                    if (unit.IsHalted)
                    {
                        current = unit.getCurrentMap(this);
                    }
                    else
                    {
                        current = unit.getMapOfOrigin(this);
                    }

                    MapBorder found = MapBorder.FindMapBorder(borders, new MapBorder(current, pointThumb));

                    // When the held map does not border the target, a random remaining border's
                    // friendly side becomes the start.
                    if (found == null)
                    {
                        int index = Campaign.random.Next(borders.Count);

                        current = borders[index].getOwnerSide(unit.Owner);
                    }

                    unit.Move(current.Position, pointThumb.Position);

                    return true;
                }
            }
            else if (unit.Equals(getPlayerUnit()))
            {
                // Is this an infiltration?

                unit.CurrentMap = unit.Mapoforigin;

                // The player's unit stays at its origin while the target is recorded, and
                // getPlayerCurrentMap then returns the infiltration map.
                _infiltrationMap = point;
                _isInfiltrationMission = true;

                return true;
            }

            // Also reached when friendly borders exist but every one was filtered out; that case
            // never starts an infiltration.
            return false;
        }

        /// <summary>
        /// True when getPlayerBorders finds no border of the player's current map with a side owned
        /// by the player's side.
        /// </summary>
        public Boolean isPlayerBehindFriendlyLines()
        {
            List<MapBorder> borders = getPlayerBorders();

            if (borders.Count == 0) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first thumbnail whose IsAt accepts the pixel, or null.
        /// </summary>
        public MapThumbnail getMapAtPixel(Point point)
        {
            foreach (MapThumbnail thumb in _mapthumbnails)
            {
                if (thumb.IsAt(point))
                {
                    return thumb;
                }
            }

            return null;
        }

        public MapThumbnail getMapThumbByPosition(Point point)
        {
            int index = getMapIndexByPosition(point);

            if (index > -1)
            {
                return _mapthumbnails[index];
            }

            return null;
        }

        /// <summary>
        /// Returns the list index of the thumbnail at the grid position, or -1 when none matches.
        /// </summary>
        public int getMapIndexByPosition(Point point)
        {
            for (int i = 0; i < _mapthumbnails.Count; i++)
            {
                if (_mapthumbnails[i].Position.Equals(point))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// True when no unit has an Owner above 0.
        /// </summary>
        public Boolean CheckAllEnemyUnitsEliminated()
        {
            int enemycount = 0;

            foreach (Unit unit in _units)
            {
                if (unit.Owner > 0)
                {
                    enemycount ++;
                }
            }

            if (enemycount == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With supply maps present, owner wins only by holding every one of them and may lose
        /// other maps; with none, owner must hold the whole grid. Two supply maps both held with
        /// one other map lost is a win, but one supply map lost is not.
        /// </summary>
        public Boolean CheckVictory(int owner)
        {
            Boolean allowned = true;
            Boolean nosupplysector = true;

            foreach (MapThumbnail thumb in _mapthumbnails)
            {
                if (thumb.Supply)
                {
                    nosupplysector = false;

                    if (thumb.Owner != owner)
                    {
                        return false;
                    }
                }

                if (thumb.Owner != owner)
                {
                    allowned = false;
                }
            }

            if (nosupplysector && !allowned)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sums the positive victory points of the maps owner holds; zero or negative values are
        /// ignored.
        /// </summary>
        public int CalculateVictoryPoints(int owner)
        {
            int result = 0;

            foreach (MapThumbnail thumb in _mapthumbnails)
            {
                if (thumb.Owner == owner && thumb.Victorypoints > 0)
                {
                    result += thumb.Victorypoints;
                }
            }

            return result;
        }

        /// <summary>
        /// Clears every zone index so TraceSupply assigns each map afresh.
        /// </summary>
        private void ResetSupply()
        {
            foreach (MapThumbnail thumb in _mapthumbnails)
            {
                thumb.SupplyZoneIndex = -1;
            }
        }

        /// <summary>
        /// Numbers supply zones from 0 in list order: each thumbnail still at -1 starts a new zone,
        /// and GetSupplyZone adds the thumbnails it reaches to that zone's list. Three separate
        /// groups give zones 0, 1 and 2.
        /// </summary>
        public void TraceSupply()
        {
            ResetSupply();

            int supplyZoneIndex = 0;

            _supplyZones = new List<List<MapThumbnail>>();

            foreach (MapThumbnail thumb in _mapthumbnails)
            {
                if (thumb.SupplyZoneIndex < 0)
                {
                    // New List in current supply zone
                    List<MapThumbnail> mapIndexesInSupplyZone = new List<MapThumbnail>();

                    thumb.SupplyZoneIndex = supplyZoneIndex;

                    mapIndexesInSupplyZone.Add(thumb);

                    thumb.GetSupplyZone(_mapthumbnails, supplyZoneIndex, mapIndexesInSupplyZone);

                    _supplyZones.Add(mapIndexesInSupplyZone);

                    supplyZoneIndex++;
                }
            }
        }

        /// <summary>
        /// Checks the zone of the player's origin map, not its current map, and needs TraceSupply
        /// to have run.
        /// </summary>
        public Boolean IsPlayerInSupply()
        {
            MapThumbnail origin = getPlayerUnit().getMapOfOrigin(this);

            return IsZoneInSupply(_supplyZones[origin.SupplyZoneIndex]);
        }

        public Boolean IsInSupply(MapThumbnail thumb)
        {
            return IsZoneInSupply(_supplyZones[thumb.SupplyZoneIndex]);
        }

        /// <summary>
        /// A zone is in supply when any of its maps is a supply map; an empty zone is not.
        /// </summary>
        private Boolean IsZoneInSupply(List<MapThumbnail> supplyZone)
        {
            Boolean zoneInSupply = false;

            foreach (MapThumbnail thumb in supplyZone)
            {
                if (thumb.Supply)
                {
                    zoneInSupply = true;

                    break;
                }
            }

            return zoneInSupply;
        }

        #region Properties

        public int Trend
        {
            get
            {
                return _trend;
            }
            set
            {
                _trend = value;
            }
        }

        public int MapCount
        {
            get
            {
                return _mapcount;
            }
            set
            {
                _mapcount = value;
            }
        }

        /// <summary>
        /// Requires a player unit; gives -1 when the player's current map matches no thumbnail.
        /// </summary>
        public int CurrentMapIndex
        {
            get
            {
                return getMapIndexByPosition(getPlayerUnit().CurrentMap);
            }
        }

        public List<Player> Players
        {
            get
            {
                return _players;
            }
            set
            {
                _players = value;
            }
        }

        public String MissionFolder
        {
            get
            {
                return _missionfolder;
            }
            set
            {
                _missionfolder = value;
            }
        }

        public String SaveFolder
        {
            get
            {
                return _savefolder;
            }
            set
            {
                _savefolder = value;
            }
        }

        /// <summary>
        /// DeployUnits assigns a new list, so a list read from here earlier no longer reflects the
        /// operation after that call.
        /// </summary>
        public List<Unit> Units
        {
            get
            {
                return _units;
            }
            set
            {
                _units = value;
            }
        }

        public Boolean IsInfiltrationMission
        {
            get
            {
                return _isInfiltrationMission;
            }
            set
            {
                _isInfiltrationMission = value;
            }
        }

        public Point InfiltrationMap
        {
            get
            {
                return _infiltrationMap;
            }
            set
            {
                _infiltrationMap = value;
            }
        }

        public MissionTemplate.VictoryEffectEnum SpecialVictoryEffect
        {
            get
            {
                return _specialVictoryEffect;
            }
            set
            {
                _specialVictoryEffect = value;
            }
        }

        public Boolean ComputerAirSupportDisabled
        {
            get
            {
                return _computerAirSupportDisabled;
            }
            set
            {
                _computerAirSupportDisabled = value;
            }
        }

        public MissionData.MissionTypeEnum MissionType
        {
            get
            {
                return _missionType;
            }
            set
            {
                _missionType = value;
            }
        }

        #endregion
    }
}
