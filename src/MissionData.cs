/*
 * Builds one generated battle from campaign state. Units come from three sources: the players'
 * existing forces, random computer forces (with optional waves, a reserve and aircraft), random
 * allies, and civilians. AddNewUnits rolls whether the player attacks, defends or meets the enemy,
 * and from that picks the mission type, time limit, night flag and computer maneuver type. It then
 * places objectives and creates units through the shared entity and squad managers. Each unit gets
 * an index into the shared waypoint list, and every waypoint is placed relative to the objectives,
 * deployment zones or the map as a whole. The map must be supplied through AddMap before
 * AddNewUnits, and PositionEntities comes last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CampaignGenerator
{
    /// <summary>
    /// Holds the players, objectives, waypoints and mission settings for one battle, together with
    /// the EntityManager and SquadManager that own the units. Almost every random choice draws on
    /// the single generator Campaign.random, so adding or reordering a draw changes every roll that
    /// follows it.
    /// </summary>
    public class MissionData
    {
        /// <summary>
        /// Nation catalogue passed in by the constructor; GetNation looks nations up in it by id.
        /// </summary>
        private List<Nation> _nations = new List<Nation>();
        /// <summary>
        /// Players in insertion order; index 0 is the first player, whose Edge drives objective,
        /// waypoint and zone placement.
        /// </summary>
        private List<Player> _players = new List<Player>();
        /// <summary>
        /// Index into _objectives that the ConcentrateOnOneObjective maneuver favours; AddNewUnits
        /// rolls it once for the computer and again for the ally.
        /// </summary>
        private int _primaryObjective;
        /// <summary>
        /// Target points used to place most waypoints; AddNewUnits fills it before any waypoint is
        /// generated, and the waypoint code indexes it with Random.Next(_objectives.Count).
        /// </summary>
        private List<Point3D> _objectives = new List<Point3D>();
        /// <summary>
        /// Shared list of all waypoints; units store the index of their first waypoint here rather
        /// than a point.
        /// </summary>
        private List<Point3D> _waypoints = new List<Point3D>();
        /// <summary>
        /// Maneuver type in force while waypoints are generated; AddNewUnits overwrites it for the
        /// ally after the computer's units are placed.
        /// </summary>
        private ManeuverTypeEnum _maneuverType;
        private MissionTypeEnum _missionType;
        /// <summary>
        /// Copy of the computer's maneuver type taken before the ally reroll, so it survives after
        /// _maneuverType changes.
        /// </summary>
        private ManeuverTypeEnum _storeComputerManeuverType;
        private MapManager _mapmanager;
        private EntityManager _entitymanager;
        private SquadManager _squadmanager;
        private Map _map;
        private DateTime _date;
        private Settings _settings;
        /// <summary>
        /// Trend value set by the caller; higher values raise computer unit counts, the
        /// massed-armor and tank-counter chances, and the air-attack chance.
        /// </summary>
        private int _trend;
        private int _currency;
        /// <summary>
        /// Upper bound for computer unit rolls and the maximum number of rarity rolls in getAmount.
        /// </summary>
        private int _maxplayerunits;
        /// <summary>
        /// Becomes true whenever reserve units are added; addComputerReserve resets it to false
        /// when its roll yields no units.
        /// </summary>
        private bool _reserve;
        private Theatre _playerTheatre;
        private Theatre _computerTheatre;
        private bool _massedArmor;
        /// <summary>
        /// Time limit, in minutes judging by the "12 hours" note on 12 * 60; AddNewUnits replaces
        /// it for every engagement type.
        /// </summary>
        private int _time = 120;
        private string _saveResultMessage;
        private List<string> _destroyedEnemyEntityNames = new List<string>();
        private List<string> _destroyedFriendlyEntityNames = new List<string>();
        private int _playerOffMapArtillerySupport;
        private string _hiddenMIDs = string.Empty;
        /// <summary>
        /// Null until a caller assigns it through UncheckedEntities; nothing in this class reads
        /// it.
        /// </summary>
        private List<Entity> _uncheckedEntities;
        private List<Squad> _uncheckedSquads;
        /// <summary>
        /// Highest wave number for WaveDefense; AddNewUnits adds tagged waves 2 to this value on
        /// top of the first untagged wave.
        /// </summary>
        private int _maxWaves = 5;
        /// <summary>
        /// Objective distance divided by ten, for example 7 becomes 0.7; FormLine waypoints reuse
        /// it.
        /// </summary>
        private float _distance;
        /// <summary>
        /// The shortest map side must exceed this before extra units are granted; see
        /// GetMapSizeForceAdjustment.
        /// </summary>
        private int _mapSizeForceAdjustmentMin = 5000;
        /// <summary>
        /// Map-side length per extra unit above _mapSizeForceAdjustmentMin.
        /// </summary>
        private int _mapSizeForceAdjustmentStep = 1000;
        private bool _isTransitMission;
        private bool _night;

        /// <summary>
        /// Copies date, theatres and the transit flag from the campaign, then builds the managers.
        /// InitializeEntityManagers runs last because it reads _mapmanager. The map is not set
        /// here; AddMap must be called before generating units.
        /// </summary>
        public MissionData(Settings settings, MapManager mapManager, List<Nation> nations, List<EntityType> VehicleTypes, List<EntityType> SquadTypes, List<EntityType> HumanTypes, Campaign campaign)
        {
            _settings = settings;
            _mapmanager = mapManager;
            _date = campaign.Date;
            _nations = nations;
            _playerTheatre = campaign.PlayerTheatre;
            _computerTheatre = campaign.ComputerTheatre;
            _isTransitMission = campaign.CurrentOperationTemplate.Transit;
            InitializeEntityManagers(VehicleTypes, SquadTypes, HumanTypes);
        }

        /// <summary>
        /// Linear search by id; an unknown id yields a new Nation named "Civilian" each call, not
        /// one stored in _nations.
        /// </summary>
        private Nation GetNation(int id)
        {
            foreach (Nation n in _nations)
            {
                if (n.Id == id)
                {
                    return n;
                }
            }
            return new Nation(id, "Civilian");
        }

        /// <summary>
        /// The player's index is the list count before adding, so the first call creates index 0,
        /// which getFirstPlayer returns. No duplicate check is made on number.
        /// </summary>
        public Player AddPlayer(int number, int nation)
        {
            Player p = new Player(_players.Count, number, GetNation(nation));
            _players.Add(p);
            return p;
        }

        /// <summary>
        /// Stores the map and hands it to both managers; AddNewUnits and every placement method
        /// read _map, so this must come first.
        /// </summary>
        public void AddMap(Map map)
        {
            _map = map;
            _entitymanager.map = _map;
            _squadmanager.map = _map;
        }

        /// <summary>
        /// The two managers reference each other: the squad manager is built with the entity
        /// manager, which is then told about the squad manager. Calling this again discards all
        /// existing units.
        /// </summary>
        public void InitializeEntityManagers(List<EntityType> VehicleTypes, List<EntityType> SquadTypes, List<EntityType> HumanTypes)
        {
            _entitymanager = new EntityManager(VehicleTypes, HumanTypes, _mapmanager);
            _squadmanager = new SquadManager(_entitymanager, SquadTypes);
            _entitymanager.setSquadManager(_squadmanager);
        }

        /// <summary>
        /// Main generation pass; returns any messages for the player, currently only the notice
        /// from EnsureMinimumPlayerForce. Later steps depend on the order here: objectives must
        /// exist before any waypoint, and the player's force is checked before computer units are
        /// added.
        /// </summary>
        public string AddNewUnits(Campaign campaign)
        {
            string result = string.Empty;
            bool infiltration = campaign.CurrentOperation.IsInfiltrationMission;
            bool computerAirSupportDisabled = campaign.CurrentOperation.ComputerAirSupportDisabled;
            if (infiltration)
            {
                _missionType = MissionTypeEnum.Infiltration;
            }
            else
            {
                _missionType = MissionTypeEnum.TakeAndHoldSimultaneous;
            }
            // Random.Next(3) gives 0, 1 or 2. Attack tactics shift it to 1..3 and Defend to -1..1.
            // With Defend the player ends up defending on rolls 0 and 1, two times in three. With
            // Attack, rolls 1 and 2 give an attack. Neutral tactics give each outcome once in
            // three.
            int attackDefenseRoll = Campaign.random.Next(3);
            Logger.WriteToLog("Random Attack/Defense variable d (0..2): " + attackDefenseRoll);
            if (getFirstPlayer().Tactics == Constants.Attack) // player is attacking
            {
                attackDefenseRoll += 1;
            }
            else if (getFirstPlayer().Tactics == Constants.Defend) // player is defending
            {
                attackDefenseRoll -= 1;
            }
            Logger.WriteToLog("Adjusted Attack/Defense variable d (-1..3): " + attackDefenseRoll);
            int objective_distance = 5;
            Player computer = getPlayer(Constants.IDComputer);
            // Below 1 the player defends, above 1 the player attacks, and exactly 1 is a meeting
            // engagement.
            if (attackDefenseRoll < 1) // player is defending
            {
                // Next(2, 4) returns 2 or 3, so defensive objectives sit at 0.2 or 0.3 after
                // division by ten.
                objective_distance = Campaign.random.Next(2, 4);
                Logger.WriteToLog("Player defending random objective distance number (2..3): " + objective_distance.ToString());
                _time = 180;
                // WaveDefense is only possible outside infiltration, with alternate mission types
                // enabled, and when the computer's multiplier is at least 1.0. Random.Next(2) then
                // gives it one chance in two.
                if (!infiltration && !_settings.DisableAlternateMissionTypes && (computer.ForceMultiplier >= 1.0f))
                {
                    int missionTypeRoll2 = Campaign.random.Next(2);
                    Logger.WriteToLog("Mission type roll for defending only (0..2; 0 is not wave; > 0 is wave): " + missionTypeRoll2.ToString());
                    if (missionTypeRoll2 > 0)
                    {
                        _time = 12 * 60; // 12 hours
                        _missionType = MissionTypeEnum.WaveDefense;
                    }
                }
                // Defending missions never use FormLine here; Next(2) splits evenly between the
                // other two maneuvers.
                int maneuverTypeRoll = Campaign.random.Next(2);
                if (maneuverTypeRoll > 0) 
                {
                    _maneuverType = ManeuverTypeEnum.ConcentrateOnOneObjective;
                }
                else
                {
                    _maneuverType = ManeuverTypeEnum.EvenlyDistributeToObjectives;
                }
            }
            else if (attackDefenseRoll > 1) //player is attacking
            {
                // Next(7, 9) returns 7 or 8, so attacking objectives sit at 0.7 or 0.8.
                objective_distance = Campaign.random.Next(7, 9);
                Logger.WriteToLog("Player attacking random objective distance number (7..8): " + objective_distance.ToString());
                _time = 60;
                if (!infiltration && !_settings.DisableAlternateMissionTypes)
                {
                    int missionTypeRoll2 = Campaign.random.Next(2);
                    Logger.WriteToLog("Mission type roll for attacking only (0..2; 0 is not timed; > 0 is timed): " + missionTypeRoll2.ToString());
                    if (missionTypeRoll2 > 0) 
                    {
                        _time = 10 * 60; // 10 hours
                        _missionType = MissionTypeEnum.ApproachAndClearTimed;
                        // A timed mission replaces the distance with 6 or 7, that is 0.6 or 0.7.
                        objective_distance = Campaign.random.Next(6, 8);
                        Logger.WriteToLog("Override for missionTypeRoll > 0: Player attacking random objective distance number (6..7): " + objective_distance.ToString());
                    }
                }
                // Next(5) gives 0..4. Rolls 3 and 4 (two in five) choose FormLine, roll 2 chooses
                // concentrate, and 0 or 1 spread evenly. A timed mission always forms a line
                // whatever the roll.
                int maneuverTypeRoll = Campaign.random.Next(5);
                if ((maneuverTypeRoll == 3) || (maneuverTypeRoll == 4) || (_missionType == MissionTypeEnum.ApproachAndClearTimed))
                {
                    _maneuverType = ManeuverTypeEnum.FormLine;
                }
                else if (maneuverTypeRoll == 2)
                {
                    _maneuverType = ManeuverTypeEnum.ConcentrateOnOneObjective;
                }
                else
                {
                    _maneuverType = ManeuverTypeEnum.EvenlyDistributeToObjectives;
                }
            }
            else // meeting engagement
            {
                // Meeting engagements use 4, 5 or 6. Of the four maneuver rolls, one concentrates,
                // one forms a line and two spread evenly.
                objective_distance = Campaign.random.Next(4, 7);
                Logger.WriteToLog("Meeting engagement random objective distance number (4..6): " + objective_distance.ToString());
                _time = 120;
                int maneuverTypeRoll = Campaign.random.Next(4);
                if (maneuverTypeRoll == 2)
                {
                    _maneuverType = ManeuverTypeEnum.ConcentrateOnOneObjective;
                }
                else if (maneuverTypeRoll == 3 )
                {
                    _maneuverType = ManeuverTypeEnum.FormLine;
                }
                else
                {
                    _maneuverType = ManeuverTypeEnum.EvenlyDistributeToObjectives;
                }
            }
            campaign.CurrentOperation.MissionType = _missionType;
            // Saved before the ally reroll further down overwrites _maneuverType.
            _storeComputerManeuverType = _maneuverType;
            Logger.WriteToLog("Mission type: " + _missionType.ToString());
            Logger.WriteToLog("AI maneuver type: " + _maneuverType.ToString());
            // Drawn even when night battles are disabled, which keeps the sequence of later random
            // draws the same either way. Roll 0 (one in six) or any infiltration mission makes it
            // night.
            int nightRoll = Campaign.random.Next(6);
            if (!_settings.Nonightbattles)
            {
                if((nightRoll == 0) || (_missionType == MissionTypeEnum.Infiltration))
                {
                    _night = true;
                }
            }
            Logger.WriteToLog("Night mission: " + _night.ToString());
            _distance = objective_distance / 10.0f;
            Logger.WriteToLog("Objective distance fraction: " + _distance.ToString());
            // Objective placement: wave defense uses the player's deployment edge; a timed
            // approach or an entrenched computer uses the computer's edge; a map without preset
            // objectives gets 1..3 generated points; otherwise presets are picked.
            if (_missionType == MissionTypeEnum.WaveDefense)
            {
                generatePlayerDeploymentZoneObjective();
            }
            else if (_missionType == MissionTypeEnum.ApproachAndClearTimed || ComputerIsEntrenched())
            {
                generateComputerDeploymentZoneObjective();
            }
            else if (_map.Objectives.Count == 0)
            {
                int o = Campaign.random.Next(3) + 1;
                Logger.WriteToLog("Random number of objectives o (1..3): " + o);
                for (int i = 0; i < o; i++)
                {
                    generateObjective(_distance);
                }
            }
            else
            {
                // Each call may add nothing if no preset lands near its random point, so the
                // fallback below guarantees at least one objective.
                int o = Campaign.random.Next(3) + 1;
                for (int i = 0; i < o; i++)
                {
                    selectPresetObjective(_distance);
                }
                if (_objectives.Count == 0)
                {
                    int index = Campaign.random.Next(_map.Objectives.Count);
                    Point3D point = _map.Objectives[index];
                    _objectives.Add(point);
                }
            }
            // Runs before waypoints and computer units so a granted squad counts in the player's
            // force and gets its own waypoint.
            result += EnsureMinimumPlayerForce(getFirstPlayer());
            // Existing units get waypoints using the computer maneuver type, since the ally reroll
            // has not happened yet.
            GetWaypointsForPlayerOrders();
            // Needs at least one objective; every branch above adds one.
            _primaryObjective = Campaign.random.Next(_objectives.Count);
            // A null tag marks the first wave; later waves carry "wave2", "wave3" and so on up to
            // _maxWaves, 4 extra waves at the default of 5.
            addComputerUnits(computer, null);
            if (_missionType == MissionTypeEnum.WaveDefense)
            {
                for (int w = 2; w <= _maxWaves; w++)
                {
                    Logger.WriteToLog("Adding computer forces for wave " + w.ToString());
                    addComputerUnits(computer, "wave" + w.ToString());
                }
            }
            Player ally = getPlayer(Constants.IDPlayerAlly);
            // Infiltration skips reserves, aircraft and ally reinforcements, and removes loose
            // ally units instead.
            if (_missionType != MissionTypeEnum.Infiltration)
            {
                if (_missionType != MissionTypeEnum.WaveDefense)
                {
                    addComputerReserve(computer, attackDefenseRoll);
                }
                Player computerAlly = getPlayer(Constants.IDComputerAlly);
                // Aircraft go to the computer's ally player, never at night or when the operation
                // disables computer air support.
                if (!computerAirSupportDisabled && !_night)
                {
                    addComputerAirSupport(computerAlly);
                }
                // Fresh coin flip for the ally; FormLine is never chosen for it. The primary
                // objective is rerolled next, so ally units may concentrate on a different point
                // from the computer.
                int maneuverTypeRoll = Campaign.random.Next(2);
                if (maneuverTypeRoll > 0)
                {
                    _maneuverType = ManeuverTypeEnum.ConcentrateOnOneObjective;
                }
                else
                {
                    _maneuverType = ManeuverTypeEnum.EvenlyDistributeToObjectives;
                }
                Logger.WriteToLog("Ally maneuver type: " + _maneuverType.ToString());
                _primaryObjective = Campaign.random.Next(_objectives.Count);
                addPlayerAllyUnits(ally);
            }
            else
            {
                removePlayerAllyUnits();
            }
            // Civilians are added in every mission type, infiltration included.
            Player civilian = getPlayer(Constants.IDCivilian);
            addCivilians(civilian);
            return result;
        }

        /// <summary>
        /// True only when the zone on edge Map.Rollover(first player's edge + 2) exists, is
        /// Entrenched, and the computer's tactics are Defend. A missing zone yields false.
        /// </summary>
        public bool ComputerIsEntrenched()
        {
            Zone z = _map.getZone(Map.Rollover(getFirstPlayer().Edge + 2));
            Player computer = getPlayer(Constants.IDComputer);
            if (z != null && z.Type == ZoneType.Entrenched && computer.Tactics == Constants.Defend)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same zone as ComputerIsEntrenched, but it must be an Invasion zone with the computer
        /// attacking.
        /// </summary>
        public bool ComputerIsInvading()
        {
            Zone z = _map.getZone(Map.Rollover(getFirstPlayer().Edge + 2));
            Player computer = getPlayer(Constants.IDComputer);
            if (z != null && z.Type == ZoneType.Invasion && computer.Tactics == Constants.Attack)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same zone again, checking for an Invasion zone while the human player attacks.
        /// </summary>
        public bool PlayerIsCounterAttackingInvasion()
        {
            Zone z = _map.getZone(Map.Rollover(getFirstPlayer().Edge + 2));
            Player player = getPlayer(Constants.IDPlayer);
            if (z != null && z.Type == ZoneType.Invasion && player.Tactics == Constants.Attack)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the three checks above, this one reads the zone on the first player's own edge,
        /// not the rolled-over edge.
        /// </summary>
        public bool ComputerIsCounterAttackingInvasion()
        {
            Zone z = _map.getZone(getFirstPlayer().Edge);
            Player computer = getPlayer(Constants.IDComputer);
            if (z != null && z.Type == ZoneType.Invasion && computer.Tactics == Constants.Attack)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up by player number, so it returns the player with Constants.IDPlayer rather than
        /// getFirstPlayer.
        /// </summary>
        public int getPlayerTactics()
        {
            Player player = getPlayer(Constants.IDPlayer);
            return player.Tactics;
        }

        /// <summary>
        /// Assigns waypoints to units that already exist, including the player's own units only
        /// when the Playerorders setting is on. Only top-level entities (no Parent, no squad) and
        /// non-crew squads get one, so members follow their group.
        /// </summary>
        private void GetWaypointsForPlayerOrders()
        {
            for (int i = 0; i < _entitymanager.getCount(); i++)
            {
                Entity e = _entitymanager.getEntity(i);
                Player p = e.player;
                if (p.Number == Constants.IDPlayer && !_settings.Playerorders)
                {
                    continue;
                }
                EntityType et = _entitymanager.getEntityType(i);
                // Ally aircraft are skipped here; all other ally categories receive waypoints.
                if (et != null && et.category == Categories.Air && e.player.Number == Constants.IDPlayerAlly) // don't generate waypoints for category 8 units of the ally
                {
                    continue;
                }
                if (e.Parent == null && e.squad == null)
                {
                    Logger.WriteToLog("Generate waypoint for player: " + p.Nation.Name + " - entity mid: " + e.MID);
                    e.Waypoint = GenerateWaypointForUnit(p);
                }
            }
            for (int i = 0; i < _squadmanager.getCount(); i++)
            {
                Squad s = _squadmanager.getSquad(i);
                Player p = s.player;
                if (p.Number == Constants.IDPlayer && !_settings.Playerorders)
                {
                    continue;
                }
                if (!s.Crew)
                {
                    Logger.WriteToLog("Generate waypoint for player: " + p.Nation.Name + " - squad name: " + s.Name);
                    s.Waypoint = GenerateWaypointForUnit(p);
                }
            }
        }

        /// <summary>
        /// Returns the index in _waypoints of the unit's first waypoint. Civilians and every side
        /// in an infiltration mission get random map points. An entrenched computer gets a zone
        /// waypoint. Everyone else heads for a random objective.
        /// </summary>
        private int GenerateWaypointForUnit(Player p)
        {
            int i = -1;
            if (p.Nation.Id == Constants.Civilian || _missionType == MissionTypeEnum.Infiltration) // civilians, or any side in an infiltration mission
            {
                i = generateWaypoint(p);
            }
            else // computer, ally or player
            {
                if (p.Equals(getPlayer(Constants.IDComputer)) && ComputerIsEntrenched())
                {
                    return generateZoneWaypoint(p);
                }
                int o = Campaign.random.Next(_objectives.Count);
                Point3D point = _objectives[o];
                // Example: with concentrate, an objective equal to _primaryObjective gets an 800
                // radius. Any other objective gets 300 and a second random pick; the radius stays
                // 300 even if that second pick lands on the primary. Even distribution and
                // FormLine keep 500.
                int radius = 500; // standard / default radius for disperse warfare between objectives
                if (_maneuverType == ManeuverTypeEnum.ConcentrateOnOneObjective)
                {
                    radius = 300;  // tighter radius for concentrate on one objective
                    if (o == _primaryObjective) // ally or computer concentrate on primary objective
                    {
                        radius = 800; // larger radius for concentrate on primary objective because the primary objective is usually swarming with friendlies
                    }
                    else
                    {
                        o = Campaign.random.Next(_objectives.Count);
                        point = _objectives[o];
                    }
                }
                i = generateWaypointNear(point, p, radius);
            }
            return i;
        }
        
        /// <summary>
        /// Adds up to numvehicles vehicles, either singly or as platoons; a platoon of k vehicles
        /// consumes k from the count. A player with no vehicle types gets none.
        /// </summary>
        private void addRandomVehicles(Player player, int numvehicles, bool reserve, string tag)
        {
            if (player.VehicleTypes.Count > 0)
            {
                for (int i = 0; i < numvehicles; i++)
                {
                    int numvehiclesleft = numvehicles - i;
                    // A null type (no acceptable type found) still counts as one iteration, so
                    // fewer vehicles than requested may appear.
                    EntityType et = getRandomVehicle(player, _trend); 
                    if (et != null)
                    {
                        // Half the time, when more than one vehicle remains and the type has a
                        // positive category and a platoon size above 1, a platoon is built instead
                        // of a single vehicle.
                        int groupChance = Campaign.random.Next(2);
                        if ((groupChance > 0) && (numvehiclesleft > 1)  && (et.category > 0) && (et.platoonSize > 1))
                        {
                            List<Entity> pevs = new List<Entity>();
                            // The first vehicle is always added. Each later one draws Next(10),
                            // and a 0 stops further additions, so each extra vehicle has a 9 in 10
                            // chance of being followed by another. The count of remaining vehicles
                            // also caps the platoon.
                            int groupVariability = 1;
                            for (int j = 0; j < et.platoonSize; j++)
                            {
                                if ((groupVariability > 0) && (numvehiclesleft > 0))
                                {
                                    Entity pev = _entitymanager.AddVehicle(et, player, reserve, tag);
                                    if (pevs.Count > 0)
                                    {
                                        // Later platoon members copy the first member's TexModDir
                                        // and TexModNum.
                                        pev.TexModDir = pevs[0].TexModDir;
                                        pev.TexModNum = pevs[0].TexModNum;
                                    }
                                    pevs.Add(pev);
                                    numvehiclesleft--;
                                    if (pevs.Count == 1)
                                    {
                                        groupVariability = 1;
                                    }
                                    else
                                    {
                                        groupVariability = Campaign.random.Next(10);
                                    }
                                }
                            }
                            // The loop's own step counts the platoon's first vehicle.
                            i += pevs.Count - 1;
                            if (pevs.Count > 0)
                            {
                                // Only the platoon gets a waypoint; its member vehicles do not get
                                // one of their own.
                                Squad pv = _squadmanager.AddPlatoon(pevs, player, reserve, tag);
                                Logger.WriteToLog("Generate waypoint for player: " + player.Nation.Name + " - squad name: " + pv.Name);
                                pv.Waypoint = GenerateWaypointForUnit(player);
                            }
                        }
                        else
                        {
                            Entity v = _entitymanager.AddVehicle(et, player, reserve, tag);
                            // Category 4 or 5 vehicles become a team with seven random humans of
                            // the player's nation, and the team takes the waypoint.
                            if (et.category == 4 || et.category == 5)
                            {
                                List<Entity> evs = new List<Entity>();
                                evs.Add(v);
                                for (int j = 0; j < 7; j++)
                                {
                                    string humantype = _entitymanager.getRandomHumanType(player);
                                    Entity h = _entitymanager.AddHuman(humantype, player);
                                    evs.Add(h);
                                }
                                Squad vs = _squadmanager.AddTeam(evs, player, reserve, tag);
                                Logger.WriteToLog("Generate waypoint for player: " + player.Nation.Name + " - squad name: " + vs.Name);
                                vs.Waypoint = GenerateWaypointForUnit(player);
                            }
                            else
                            {
                                Logger.WriteToLog("Generate waypoint for player: " + player.Nation.Name + " - entity MID: " + v.MID);
                                v.Waypoint = GenerateWaypointForUnit(player);
                            }
                        }
                    }
                    // Set on every iteration when reserve is true, even when no type was found.
                    if (reserve)
                    {
                        _reserve = true;
                    }
                }
            }
        }

        /// <summary>
        /// Adds numsquads random squads, each with its own waypoint. Skipped entirely when the
        /// player has no squad types.
        /// </summary>
        private void addRandomSquads(Player player, int numsquads, bool reserve, string tag)
        {
            if (player.SquadTypes.Count > 0)
            {
                for (int i = 0; i < numsquads; i++)
                {
                    EntityType squadType = getRandomSquad(player);
                    Squad s = _squadmanager.AddSquad(squadType, player, reserve, tag);
                    Logger.WriteToLog("Generate waypoint for player: " + player.Nation.Name + " - squad name: " + s.Name);
                    s.Waypoint = GenerateWaypointForUnit(player);
                    if (reserve)
                    {
                        _reserve = true;
                    }
                }
            }
        }

        /// <summary>
        /// Grants one squad, tagged "transit", when the player has no free infantry and either the
        /// mission is an infiltration or the player has no vehicles. Otherwise it returns an empty
        /// string.
        /// </summary>
        private string EnsureMinimumPlayerForce(Player player)
        {
            if (!PlayerHasInfantry())
            {
                if ((_missionType == MissionTypeEnum.Infiltration) || !PlayerHasVehicles())
                {
                    EntityType squadType = getRandomSquad(player);
                    Squad squad = _squadmanager.AddSquad(squadType, player, false, "transit");
                    Logger.WriteToLog("Minimum Player Force Squad added - Generate waypoint for player: " + player.Nation.Name + " - squad name: " + squad.Name);
                    squad.Waypoint = GenerateWaypointForUnit(player);
                    return "Headquarters has temporarily transferred a squad to your command for this mission." + Environment.NewLine;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Counts only humans with no Crew and no Parent, so vehicle crews and members of other
        /// entities do not qualify.
        /// </summary>
        private bool PlayerHasInfantry()
        {
            for (int i = 0; i < _entitymanager.getCount(); i++)
            {
                Entity e = _entitymanager.getEntity(i);
                Player p = e.player;
                if (p.Number == Constants.IDPlayer)
                {
                    if (e.Human && e.Crew == null && e.Parent == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Any non-human entity owned by the player counts, whatever its category.
        /// </summary>
        public bool PlayerHasVehicles()
        {
            for (int i = 0; i < _entitymanager.getCount(); i++)
            {
                Entity e = _entitymanager.getEntity(i);
                Player p = e.player;
                if (p.Number == Constants.IDPlayer)
                {
                    if (!e.Human)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Example: m = 6 gives 1..6 units. A multiplier above 1 keeps the better of two rolls.
        /// With trend 2 and a trend bonus cap of 4, Next(2)+1 adds 1 or 2. Scaling by 1.5 then
        /// turns 5 into 8, because Convert.ToInt32 rounds 7.5 to even. A map whose short side is
        /// 7000 adds 2.
        /// </summary>
        private void addComputerUnits(Player computer, string tag)
        {
            int m = _maxplayerunits;
            if (_settings.UseUnitsRandomComputerBonus)
            {
                m += _computerTheatre.UnitsRandomComputerBonus;
            }
            // Next(trend + 1) above 2 is impossible below trend 3. At trend 5 the rolls 3, 4 and 5
            // succeed, three chances in six. Once set, _massedArmor stays true for later waves.
            if (_trend > 0)
            {
                int smaChance = Campaign.random.Next(_trend + 1);
                if (smaChance > 2)
                {
                    _massedArmor = true;
                    Logger.WriteToLog("AI massed armor attack declared due to random number " + smaChance + " > 2 (trend: " + _trend + ")");
                }
            }
            Logger.WriteToLog("Computer standard maximum randomized unit amount for this mission: " + m);
            int numunits = Campaign.random.Next(m) + 1;
            Logger.WriteToLog("Computer initial randomized unit amount: " + numunits);
            if (computer.ForceMultiplier > 1)
            {
                int numunits2 = Campaign.random.Next(m) + 1;
                numunits = Math.Max(numunits, numunits2);
                Logger.WriteToLog("Computer force multiplier greater than 1; second chance randomized unit amount: " + numunits2 + "; final number: " + numunits);
            }
            if ((_trend > 0) && (_settings.UnitsMaxComputerTrendBonus > 0))
            {
                // The bonus is 1..trend while trend is below the setting, otherwise 1..setting.
                if (_trend < _settings.UnitsMaxComputerTrendBonus)
                {
                    numunits += Campaign.random.Next(_trend) + 1;
                }
                else
                {
                    numunits += Campaign.random.Next(_settings.UnitsMaxComputerTrendBonus) + 1;
                }
            }
            Logger.WriteToLog("Computer trend-adjusted randomized unit amount: " + numunits);
            if (numunits > 0)
            {
                numunits = Convert.ToInt32(numunits * computer.ForceMultiplier);
                numunits = Math.Max(1, numunits);
                Logger.WriteToLog("Computer force multiplier-adjusted units available: " + numunits);
                numunits += GetMapSizeForceAdjustment();
                Logger.WriteToLog("Computer map-size-adjusted units available: " + numunits);
                int numsquads = 0;
                int numvehicles = 0;
                // A negative category means squads only. Category 4 or 5 caps squads at half the
                // units, for example 7 units allow 0..3 squads. Otherwise squads take 0..all units
                // and vehicles the rest.
                if (computer.Category < 0)
                {
                    numsquads = numunits;
                }
                else if ((computer.Category == 4) || (computer.Category == 5))
                {
                    int divide = numunits / 2;
                    numsquads = Campaign.random.Next(divide + 1);
                    numvehicles = numunits - numsquads;
                }
                else
                {
                    numsquads = Campaign.random.Next(numunits + 1);
                    numvehicles = numunits - numsquads;
                }
                Logger.WriteToLog("Computer squads allocated: " + numsquads + "; Computer vehicles allocated: " + numvehicles);
                addRandomVehicles(computer, numvehicles, false, tag);
                addRandomSquads(computer, numsquads, false, tag);
                // Next(10) < trend gives trend in ten chances, for example 30% at trend 3; at
                // trend 10 or more it always adds one.
                if (_trend > 0)
                {
                    int chance = Campaign.random.Next(10);
                    if (chance < _trend)
                    {
                        AddTankCounter(computer, tag);
                    }
                }
            }
        }

        /// <summary>
        /// Example: a 8500 by 9000 map gives (8500 - 5000) / 1000 = 3 extra units; a shortest side
        /// of 5000 or less gives 0.
        /// </summary>
        private int GetMapSizeForceAdjustment()
        {
            int minDimension = Math.Min(_map.Width, _map.Height);
            Logger.WriteToLog("Map Size (shortest side): " + minDimension);
            if (minDimension > _mapSizeForceAdjustmentMin)
            {
                int remainder = minDimension - _mapSizeForceAdjustmentMin;
                return (remainder / _mapSizeForceAdjustmentStep);
            }
            return 0;
        }

        /// <summary>
        /// Adds at most one vehicle, and nothing when the computer has no type matching the
        /// player's counter tags.
        /// </summary>
        private void AddTankCounter(Player computer, string tag)
        {
            EntityType et = GetTankCounterType(computer);
            if (et != null)
            {
                Entity v = _entitymanager.AddVehicle(et, computer, false, tag);
                Logger.WriteToLog("Generate " + et.name + " as tank counter for player: " + computer.Nation.Name + " - entity MID: " + v.MID);
                v.Waypoint = GenerateWaypointForUnit(computer);
            }
        }

        /// <summary>
        /// Returns the counter string of the first player-owned entity whose type has a non-empty
        /// one, scanning in entity order; null when none has one.
        /// </summary>
        private string GetTankCounters()
        {
            for (int i = 0; i < _entitymanager.getCount(); i++)
            {
                Entity e = _entitymanager.getEntity(i);
                Player p = e.player;
                if (p.Number == Constants.IDPlayer)
                {
                    EntityType pet = _entitymanager.getEntityType(i);
                    if (pet != null && pet.counter != null && pet.counter.Length > 0)
                    {
                        return pet.counter;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Splits the same counter string on commas and returns the first computer vehicle type, in
        /// the computer's list order, whose type exactly equals one of the tags. Text around a
        /// comma, spaces included, stays part of the tag.
        /// </summary>
        private EntityType GetTankCounterType(Player computer)
        {
            for (int i = 0; i < _entitymanager.getCount(); i++)
            {
                Entity e = _entitymanager.getEntity(i);
                Player p = e.player;
                if (p.Number == Constants.IDPlayer)
                {
                    EntityType pet = _entitymanager.getEntityType(i);
                    if (pet != null && pet.counter != null && pet.counter.Length > 0)
                    {
                        string[] tags = pet.counter.Split(',');
                        foreach (EntityType et in computer.VehicleTypes)
                        {
                            foreach (string tag in tags)
                            {
                                if (et.type.Equals(tag))
                                {
                                    return et;
                                }
                            }

                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the second-wave reserve. The cap is the theatre's reserve bonus, doubled when the
        /// player is defending. Next(cap) can return 0, in which case no reserve is added and
        /// _reserve is cleared.
        /// </summary>
        private void addComputerReserve(Player computer, int attackDefenseRoll)
        {
            #region Wave 2
            if (_computerTheatre.UnitsReserveComputerBonus > 0)
            {
                Logger.WriteToLog("Computer standard maximum randomized reserve (2nd wave) unit amount for this mission: " + _computerTheatre.UnitsReserveComputerBonus);
                int maxReserveUnits = _computerTheatre.UnitsReserveComputerBonus;
                if (attackDefenseRoll < 1)
                {
                    maxReserveUnits *= 2;
                    Logger.WriteToLog("Computer maximum randomized reserve (2nd wave) unit amount with bonus for computer attacking: " + maxReserveUnits);
                }
                int numunits = Campaign.random.Next(maxReserveUnits);
                Logger.WriteToLog("Computer initial randomized reserve (2nd wave) unit amount for this mission: " + numunits);
                if (numunits > 0)
                {
                    // Example: 3 units at multiplier 0.3 round to 1; Math.Max keeps at least one
                    // unit after scaling.
                    numunits = Convert.ToInt32(numunits * computer.ForceMultiplier);
                    numunits = Math.Max(1, numunits);
                    Logger.WriteToLog("Computer force multiplier-adjusted reserve (2nd wave) available: " + numunits);
                    numunits += GetMapSizeForceAdjustment();
                    Logger.WriteToLog("Computer map-size-adjusted reserve (2nd wave) available: " + numunits);
                    int numsquads = 0;
                    int numvehicles = 0;
                    if (computer.Category < 0)
                    {
                        numsquads = numunits;
                    }
                    else if ((computer.Category == 4) || (computer.Category == 5))
                    {
                        int divide = numunits / 2;
                        numsquads = Campaign.random.Next(divide + 1);
                        numvehicles = numunits - numsquads;
                    }
                    else
                    {
                        // Next(numunits) is below numunits, so this branch always leaves at least
                        // one reserve vehicle.
                        numsquads = Campaign.random.Next(numunits);
                        numvehicles = numunits - numsquads;
                    }
                    Logger.WriteToLog("Computer reserve (2nd wave) squads allocated: " + numsquads + "; Computer reserve (2nd wave) vehicles allocated: " + numvehicles);
                    addRandomVehicles(computer, numvehicles, true, null);
                    addRandomSquads(computer, numsquads, true, null);
                }
                else
                {
                    _reserve = false;
                }
            }
            #endregion
        }

        /// <summary>
        /// Lower ac means a better chance of an attack. Example: AirAttackProbability 30 and trend
        /// 4 with a countered player vehicle subtracts 20, so rolls 0..49 succeed, a 50% chance.
        /// Trend above 5 subtracts a further 25.
        /// </summary>
        private void addComputerAirSupport(Player computerally)
        {
            if (_computerTheatre.AirAttackProbability > 0)
            {
                int ac = Campaign.random.Next(100);
                if (_trend > 5) { ac -= 25; Logger.WriteToLog("Air attack chance increased by: 25% due to 5 or more consecutive victories by player."); }
                if (_trend > 1 && !string.IsNullOrEmpty(GetTankCounters()))
                {
                    int decrease = 5 * _trend;
                    ac -= decrease;
                    Logger.WriteToLog("Air attack chance increased by: " + decrease + "% due to presence of vehicles with counter tags.");
                }
                if(ac < _computerTheatre.AirAttackProbability)
                {
                    int q = 1;
                    // One aircraft normally; massed attacks allow 1..3. Each slot may still yield
                    // nothing if no aircraft type passes its checks.
                    if(_computerTheatre.MassedAerialAttackAllowed)
                    {
                        q += Campaign.random.Next(3);
                    }
                    for (int i = 0; i < q; i++)
                    {
                        EntityType aircraftType = getRandomAircraft(computerally);
                        if (aircraftType != null)
                        {
                            Entity v = _entitymanager.AddVehicle(aircraftType, computerally, false, true, null);
                            Logger.WriteToLog("Generate waypoint for player: " + computerally.Nation.Name + " - entity MID: " + v.MID);
                            v.Waypoint = GenerateWaypointForUnit(computerally);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds allies only when trend is below 3, the ally's multiplier exceeds 1, or the player's
        /// force size is under 24. d is the exclusive roll bound, 3 when the player is small,
        /// giving 0..2.
        /// </summary>
        private void addPlayerAllyUnits(Player ally)
        {
            int d = 2;
            int playerForceSize = PanelPurchase.getForceSize(this);
            if (playerForceSize < 24)
            {
                d += 1;
            }
            if (_trend < 3 || ally.ForceMultiplier > 1.0f || playerForceSize < 24)
            {
                int squadamount = 0;
                if (ally.ForceMultiplier > 1.0f) // Ally has a superior force level
                {
                    // Example: PlayerAllyUnits 3, a 6000-short-side map and a small player force
                    // make m = 5. That gives 0..4 vehicles, doubled for categories 4 and 5, and
                    // (1..5) times the multiplier in squads.
                    int m = _settings.PlayerAllyUnits;
                    Logger.WriteToLog("Ally standard maximum randomized unit amount for this mission: " + m);
                    m += GetMapSizeForceAdjustment();
                    Logger.WriteToLog("Ally map-size-adjusted units available: " + m);
                    if (playerForceSize < 24)
                    {
                        m += 1;
                    }
                    Logger.WriteToLog("Ally player-force-size-adjusted units available: " + m);
                    int vehicleamount = Campaign.random.Next(m);
                    if (ally.Category == 4 || ally.Category == 5)
                    {
                        vehicleamount *= 2;
                    }
                    // Vehicles are skipped for negative-category allies even though they were
                    // rolled and logged.
                    if (vehicleamount > 0 && ally.VehicleTypes.Count > 0 && ally.Category > -1)
                    {
                        addRandomVehicles(ally, vehicleamount, false, null);
                    }
                    squadamount = Campaign.random.Next(m) + 1;
                    squadamount = Convert.ToInt32(squadamount * ally.ForceMultiplier);
                    Logger.WriteToLog("Ally squads allocated (force multiplier bonus): " + squadamount + "; Ally vehicles allocated: " + vehicleamount);
                }
                else if (ally.Category == 4 || ally.Category == 5)
                {
                    // Category 4 or 5 allies without the multiplier bonus get 0..d-1 vehicles and
                    // no squads.
                    int vehicleamount = Campaign.random.Next(d);
                    if (vehicleamount > 0 && ally.VehicleTypes.Count > 0)
                    {
                        addRandomVehicles(ally, vehicleamount, false, null);
                    }
                    Logger.WriteToLog("Ally squads allocated (category 4/5 bonus): " + squadamount + "; Ally vehicles allocated: " + vehicleamount);
                }
                else
                {
                    squadamount = Campaign.random.Next(d);
                    Logger.WriteToLog("Ally squads allocated: " + squadamount);
                }
                if (ally.SquadTypes.Count > 0)
                {
                    addRandomSquads(ally, squadamount, false, null);
                }
            }
        }

        /// <summary>
        /// Removes top-level ally entities not in a squad, except aircraft.
        /// </summary>
        private void removePlayerAllyUnits() // remove entities/squads that ally may have transferred prior to infiltration mission
        {
            for (int i = 0; i < _entitymanager.getCount(); i++)
            {
                Entity e = _entitymanager.getEntity(i);
                Player p = e.player;
                if (p.Number == Constants.IDPlayerAlly)
                {
                    EntityType et = _entitymanager.getEntityType(i);
                    if (et != null && et.category == Categories.Air)
                    {
                        continue;
                    }
                    if (e.Parent == null && e.squad == null)
                    {
                        Logger.WriteToLog("Remove disbanded entity transferred to player ally during infiltration mission: - entity mid: " + e.MID);
                        _entitymanager.RemoveEntity(i);
                        // RemoveEntity shifts later entities down, so the index is stepped back to
                        // examine the one that moved into slot i.
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Next(MaxCivilians) gives 0..MaxCivilians-1. Map category 3 widens the bound by ten, for
        /// example 0..14 for a bound of 5.
        /// </summary>
        private void addCivilians(Player civilian)
        {
            int numunits = Campaign.random.Next(_computerTheatre.MaxCivilians);
            if (_map.Category == 3)
            {
                numunits = Campaign.random.Next(_computerTheatre.MaxCivilians + 10);
            }
            for (int i = 0; i < numunits; i++)
            {
                EntityType et = getRandomCivilian(civilian);
                Entity c = _entitymanager.AddHuman(et.type, civilian);
                Logger.WriteToLog("Generate waypoint for player: " + civilian.Nation.Name + " - entity MID: " + c.MID);
                c.Waypoint = GenerateWaypointForUnit(civilian);
            }
        }
        
        /// <summary>
        /// Call after AddNewUnits, since placement depends on the mission type it chose and on the
        /// units it created.
        /// </summary>
        public void PositionEntities()
        {
            bool infiltration = _missionType == MissionTypeEnum.Infiltration;
            _entitymanager.PositionEntities(infiltration, _isTransitMission, this);
        }
        
        /// <summary>
        /// Uses the same rolled-over edge as ComputerIsEntrenched.
        /// </summary>
        private void generateComputerDeploymentZoneObjective()
        {
            int e = getFirstPlayer().Edge;
            int o = Map.Rollover(e + 2);
            PointF point = _map.getRandomLocation(o);
            Logger.WriteToLog("Computer deployment zone objective generated for edge " + o + " - placement: " + point.X + ", " + point.Y);
            _objectives.Add(new Point3D(point));
        }

        private void generatePlayerDeploymentZoneObjective()
        {
            int e = getFirstPlayer().Edge;
            PointF point = _map.getRandomLocation(e);
            Logger.WriteToLog("Player deployment zone objective generated for edge " + e + " - placement: " + point.X + ", " + point.Y);
            _objectives.Add(new Point3D(point));
        }

        /// <summary>
        /// Repeats random placement until the objective list is empty or the new point is more than
        /// 250 units from at least one existing objective; it has no retry limit.
        /// </summary>
        private void generateObjective(float Distance)
        {
            int e = getFirstPlayer().Edge;
            bool far = false;
            PointF point = new PointF();
            while (!far)
            {
                point = _map.getRandomLocation(e, 0.1, 0.1, Distance, false);
                Logger.WriteToLog("Objective generated for distance " + Distance + " - placement: " + point.X + ", " + point.Y);
                if (_objectives.Count == 0)
                {
                    far = true;
                }
                for (int i = 0; i < _objectives.Count; i++)
                {
                    Point3D p = _objectives[i];
                    if (_map.getDistance(point, p.ConvertToPointF()) > 250)
                    {
                        far = true;
                        break;
                    }
                }
            }
            _objectives.Add(new Point3D(point));
        }

        /// <summary>
        /// Each try costs 10 of a 999 budget, so at most 100 tries. The acceptance radius grows
        /// with attempt, from 500 to 990. A preset is taken only if fewer than 3 objectives exist
        /// and it is not already chosen, so a call may add nothing.
        /// </summary>
        private void selectPresetObjective(float Distance)
        {
            int e = getFirstPlayer().Edge;
            int attempt = 0;
            int retries = 999;
            PointF point = new PointF();
            while (attempt < retries)
            {
                point = _map.getRandomLocation(e, 0.1, 0.1, Distance, false);
                Logger.WriteToLog("Checking distance " + Distance + " - for preset objective proximity from placement: " + point.X + ", " + point.Y);
                int i = Campaign.random.Next(_map.Objectives.Count);
                Point3D p = _map.Objectives[i];
                if (_objectives.Count < 3 && !_objectives.Contains(p) && _map.getDistance(point, p.ConvertToPointF()) < 500 + attempt)
                {
                    _objectives.Add(p);
                    attempt = retries;
                }
                else
                {
                    attempt += 10;
                }
            }
        }

        /// <summary>
        /// Adds an ingress waypoint and a final waypoint, both at random map points. The ingress's
        /// Transition holds the final's index. Example: with 4 existing waypoints, ingress is 4
        /// with Transition 5, and the method returns 4.
        /// </summary>
        private int generateWaypoint(Player player)
        {
            int size = _waypoints.Count;
            PointF ilocation = _map.getRandomLocation();
            Point3D iwaypoint = new Point3D(ilocation.X, ilocation.Y, 0);
            iwaypoint.Transition = size + 1;
            _waypoints.Add(iwaypoint);
            PointF location = _map.getRandomLocation();
            Point3D waypoint = new Point3D(location);
            _waypoints.Add(waypoint);
            Logger.WriteToLog("Ingress waypoint " + size + " placement: " + ilocation.X + ", " + ilocation.Y);
            Logger.WriteToLog("Final waypoint " + iwaypoint.Transition + " placement: " + location.X + ", " + location.Y);
            return size;
        }

        /// <summary>
        /// Same two-waypoint pattern as generateWaypoint. The ingress point lies within five times
        /// the radius of the objective, for example 1500 for radius 300, except on the 1-in-10 roll
        /// of 0, which picks any point on the map.
        /// </summary>
        private int generateWaypointNear(Point3D Location, Player player, int radius)
        {
            int size = _waypoints.Count;
            int ilocrad = radius * 5; // extra distance for the ingress location to create a flanking maneuver for some attacks
            PointF ilocation;
            int ingressRoll = Campaign.random.Next(10); // 10% chance to use a random location for ingress
            if (ingressRoll > 0)
            {
                ilocation = _map.getRandomLocationNear(Location.ConvertToPointF(), ilocrad);
            }
            else
            {
                ilocation = _map.getRandomLocation();
            }
            Point3D iwaypoint = new Point3D(ilocation.X, ilocation.Y, 0);
            iwaypoint.Transition = size + 1;
            _waypoints.Add(iwaypoint);
            PointF location;
            // FormLine ignores the objective for the final point and takes a line location from
            // the first player's edge at _distance.
            if (_maneuverType == ManeuverTypeEnum.FormLine)
            {
                int e = getFirstPlayer().Edge;
                location = _map.getRandomLineLocation(e, 0.1, 0.1, _distance);
            }
            else
            {
                location = _map.getRandomLocationNear(Location.ConvertToPointF(), radius);
            }
            Point3D waypoint = new Point3D(location);
            _waypoints.Add(waypoint);
            Logger.WriteToLog("Ingress waypoint " + size + " placement: " + ilocation.X + ", " + ilocation.Y);
            Logger.WriteToLog("Final waypoint " + iwaypoint.Transition + " placement: " + location.X + ", " + location.Y);
            return size;
        }

        /// <summary>
        /// Adds a single waypoint with no Transition set. The edge matches ComputerIsEntrenched
        /// unless the given player defends, in which case that player's own edge is used.
        /// </summary>
        private int generateZoneWaypoint(Player player)
        {
            int size = _waypoints.Count;
            int e = Map.Rollover(player.Edge + 2); // goes along with how the computer entrenched zone is calculated
            if (player.Tactics == Constants.Defend) // the player is defending
            {
                e = player.Edge;
            }
            PointF location = _map.getRandomZoneLocation(e);
            Point3D waypoint = new Point3D(location);
            _waypoints.Add(waypoint);
            Logger.WriteToLog("Zone waypoint " + size + " placement: " + location.X + ", " + location.Y);
            return size;
        }

        /// <summary>
        /// Counts consecutive successes of a d100 roll below a threshold, up to _maxplayerunits
        /// rolls and stopping at the first failure. Callers test only amount &gt; 0, which happens
        /// with threshold/100 probability, for example 77% for "1.0". A null rarity takes the else
        /// branch and returns 1.._maxplayerunits.
        /// </summary>
        public int getAmount(string rarity)
        {
            if (rarity is string)
            {
                int amount = 0;
                bool keepRolling = true;
                for (int i = 0; i < _maxplayerunits; i++)
                {
                    if (keepRolling)
                    {
                        // Unlisted rarity strings keep 99, the same as "0.9".
                        int rv = 99;
                        switch (rarity)
                        {
                            case "1.6":
                                rv = 2;
                                break;
                            case "1.5":
                                rv = 7;
                                break;
                            case "1.4":
                                rv = 16;
                                break;
                            case "1.3":
                                rv = 27;
                                break;
                            case "1.2":
                                rv = 41;
                                break;
                            case "1.1":
                                rv = 57;
                                break;
                            case "1.0":
                                rv = 77;
                                break;
                            case "0.9":
                                rv = 99;
                                break;
                        }
                        int r = Campaign.random.Next(100);
                        if (r < rv)
                        {
                            amount++;
                        }
                        else
                        {
                            keepRolling = false;
                        }
                    }
                }
                return amount;
            }
            else
            {
                return (Campaign.random.Next(_maxplayerunits) + 1);
            }
        }
        
        /// <summary>
        /// Tries up to 999999 random picks and returns null if none passes. Transport types are
        /// always rejected; noncombat types are allowed only in infiltration. Region and season
        /// must match when set, and the rarity roll must give at least one.
        /// </summary>
        public EntityType getRandomVehicle(Player p, int trend)
        {
            for (int i = 0; i < 999999; i++)
            {
                int index = Campaign.random.Next(p.VehicleTypes.Count);
                EntityType et = p.VehicleTypes[index];
                if (!et.transport && (!et.noncombat || _missionType == MissionTypeEnum.Infiltration))
                {
                    if (et.region == null || _mapmanager.inRegion(_mapmanager.Region, et.region))
                    {
                        if (et.season <= 0 || et.season == _mapmanager.Season)
                        {
                            int massedArmorChance = Campaign.random.Next(5);
                            int preferLightArmorChance = Campaign.random.Next(2);
                            // During a massed armor attack (allowed by the theatre, declared,
                            // trend above 3, and 4 in 5 on this roll), category 4 or 5 types get
                            // an immediate rarity check. Other types fall through to the normal
                            // rarity check.
                            if (_computerTheatre.MassedArmoredAttackAllowed && _massedArmor && trend > 3 && massedArmorChance > 0)
                            {
                                if ((et.category == 4 || et.category == 5) && getAmount(et.getAdjustedRarity(_date)) > 0)
                                {
                                    return et;
                                }
                            }
                            else if ((p.Category == 4 || p.Category == 5) && (et.category < 4 && preferLightArmorChance > 0) || et.category > p.Category)
                            {
                                continue;
                            }
                            if (getAmount(et.getAdjustedRarity(_date)) > 0)
                            {
                                return et;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first randomly picked human type whose nation is Constants.Civilian, or null
        /// when the player has no human types or no pick matches.
        /// </summary>
        public EntityType getRandomCivilian(Player p)
        {
            if (p.HumanTypes.Count > 0)
            {
                for (int i = 0; i < 999999; i++)
                {
                    int index = Campaign.random.Next(p.HumanTypes.Count);
                    EntityType et = p.HumanTypes[index];
                    if (et.nation == Constants.Civilian)
                    {
                        return et;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Like getRandomVehicle without the transport, combat and category filters; only region,
        /// season and rarity apply.
        /// </summary>
        public EntityType getRandomAircraft(Player p)
        {
            if (p.AircraftTypes.Count > 0)
            {
                for (int i = 0; i < 999999; i++)
                {
                    int index = Campaign.random.Next(p.AircraftTypes.Count);
                    EntityType et = p.AircraftTypes[index];
                    if (et.region == null || _mapmanager.inRegion(_mapmanager.Region, et.region))
                    {
                        if (et.season <= 0 || et.season == _mapmanager.Season)
                        {
                            if (getAmount(et.getAdjustedRarity(_date)) > 0)
                            {
                                return et;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// No empty-list guard here; addRandomSquads checks SquadTypes.Count before calling.
        /// </summary>
        public EntityType getRandomSquad(Player p)
        {
            for (int i = 0; i < 999999; i++)
            {
                int index = Campaign.random.Next(p.SquadTypes.Count);
                EntityType et = p.SquadTypes[index];
                if (et.region == null || _mapmanager.inRegion(_mapmanager.Region, et.region))
                {
                    if (et.season <= 0 || et.season == _mapmanager.Season)
                    {
                        if (getAmount(et.getAdjustedRarity(_date)) > 0)
                        {
                            return et;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Throws if no player has been added.
        /// </summary>
        public Player getFirstPlayer()
        {
            return _players[0];
        }

        /// <summary>
        /// Returns the first player with that number, or null; callers here dereference the result
        /// without checking.
        /// </summary>
        public Player getPlayer(int number)
        {
            for (int i = 0; i < _players.Count; i++)
            {
                Player p = _players[i];
                if (p.Number == number)
                {
                    return p;
                }
            }
            return null;
        }

        public EntityManager getEntityManager()
        {
            return _entitymanager;
        }

        public SquadManager getSquadManager()
        {
            return _squadmanager;
        }

        public Map getMap()
        {
            return _map;
        }
        
        public enum MissionTypeEnum
        {
            TakeAndHoldSimultaneous = 0,
            Infiltration = 1,
            ApproachAndClearTimed = 2,
            WaveDefense = 3
        }

        public enum ManeuverTypeEnum
        {
            EvenlyDistributeToObjectives = 0,
            ConcentrateOnOneObjective = 1,
            FormLine = 2
        }

        /// <summary>
        /// Returns the computer's maneuver type saved before the ally reroll, not the current
        /// _maneuverType.
        /// </summary>
        public ManeuverTypeEnum StoreComputerManeuverType
        {
            get
            {
                return _storeComputerManeuverType;
            }
            set
            {
                _storeComputerManeuverType = value;
            }
        }

        public MissionTypeEnum MissionType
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

        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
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

        public List<Point3D> Objectives
        {
            get
            {
                return _objectives;
            }
            set
            {
                _objectives = value;
            }
        }

        /// <summary>
        /// Read-only list; the indices units hold are positions in it, so entries must not be
        /// removed or reordered.
        /// </summary>
        public List<Point3D> Waypoints
        {
            get
            {
                return _waypoints;
            }
        }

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

        public int Currency
        {
            get
            {
                return _currency;
            }
            set
            {
                _currency = value;
            }
        }

        public int MaxPlayerUnits
        {
            get
            {
                return _maxplayerunits;
            }
            set
            {
                _maxplayerunits = value;
            }
        }

        /// <summary>
        /// Read-only; AddNewUnits sets it from the engagement roll.
        /// </summary>
        public int Time
        {
            get
            {
                return _time;
            }
        }

        /// <summary>
        /// Read-only; true after reserve units were added and not cleared by a zero reserve roll.
        /// </summary>
        public bool Reserve
        {
            get
            {
                return _reserve;
            }
        }

        public Settings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }
        
        public List<string> DestroyedEnemyEntityNames
        {
            get
            {
                return _destroyedEnemyEntityNames;
            }
            set
            {
                _destroyedEnemyEntityNames = value;
            }
        }

        public List<string> DestroyedFriendlyEntityNames
        {
            get
            {
                return _destroyedFriendlyEntityNames;
            }
            set
            {
                _destroyedFriendlyEntityNames = value;
            }
        }

        public string SaveResultMessage
        {
            get
            {
                return _saveResultMessage;
            }
            set
            {
                _saveResultMessage = value;
            }
        }
        
        public int PlayerOffMapArtillerySupport
        {
            get
            {
                return _playerOffMapArtillerySupport;
            }
            set
            {
                _playerOffMapArtillerySupport = value;
            }
        }
        
        public string HiddenMIDs
        {
            get
            {
                return _hiddenMIDs;
            }
            set
            {
                _hiddenMIDs = value;
            }
        }

        public List<Entity> UncheckedEntities
        {
            get
            {
                return _uncheckedEntities;
            }
            set
            {
                _uncheckedEntities = value;
            }
        }

        public List<Squad> UncheckedSquads
        {
            get
            {
                return _uncheckedSquads;
            }
            set
            {
                _uncheckedSquads = value;
            }
        }

        public int MaxWaves
        {
            get
            {
                return _maxWaves;
            }
            set
            {
                _maxWaves = value;
            }
        }

        /// <summary>
        /// AddNewUnits sets only true, so a value assigned here before generation persists into the
        /// mission.
        /// </summary>
        public bool Night
        {
            get
            {
                return _night;
            }
            set
            {
                _night = value;
            }
        }
    }
}
