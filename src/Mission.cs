/*
 * Builds one mission script as text by appending lines to the inherited FileArray buffer, then
 * saves it with WriteFile. WriteMission makes several passes in a fixed order over the entity
 * manager, the squad manager and the mission objectives. It writes unit definitions, links,
 * inventories and brains, then a Helpers section of events, zones, tasks, reinforcement entries,
 * camera, variables and triggers. After that come the waypoint list, players, squads and an
 * optional template script. The private get* builders return text blocks, but some also hand out
 * waypoint numbers through shared fields, so the waypoint list written near the end only holds
 * once those builders have run. The mission type and the current operation's Transit flag decide
 * which objective, timer, wave and artillery blocks appear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace CampaignGenerator
{
    /// <summary>
    /// Each instance writes one mission file. The constructor seeds the buffer; WriteMission fills
    /// it and saves it, clearing the per-run collections first so that fields from a previous call
    /// are not reused.
    /// </summary>
    public class Mission : FileHandler
    {
        /// <summary>
        /// Supplies everything written: map, entity and squad managers, objectives, mission
        /// waypoints, settings, mission type and date.
        /// </summary>
        private MissionData _missiondata;
        /// <summary>
        /// Seconds between waves in WaveDefense missions. The start trigger delays once by this
        /// value before issuing first orders, and wave q gets a delay of q times it: 240 for wave
        /// 2, 360 for wave 3.
        /// </summary>
        private int _waveInterval = 120;
        /// <summary>
        /// Keyed by entity MID and holding every air entity not owned by EnemyAIPlayer, in entity
        /// order. Each MissionEntity carries the "friendlyplaneN" tag used in its aircraft
        /// definition; getActions fills in its waypoint later.
        /// </summary>
        private Dictionary<int, MissionEntity> _friendlyPlanes;
        /// <summary>
        /// Support waypoint numbers handed to friendly AI planes inside getActions. They are
        /// written in this order after the mission waypoints.
        /// </summary>
        private List<int> _friendlyPlaneWaypoints;
        /// <summary>
        /// Waypoint numbers for the player's off-map batteries, appended by
        /// getFriendlyArtilleryTask. Index v belongs to battery v, and the reinforcement entries
        /// read it back by that index.
        /// </summary>
        private List<int> _friendlyArtilleryWaypoints;
        /// <summary>
        /// One record per computer battery: target point, spotter MID and spotter point, filled
        /// while rolling artillery; getComputerArtilleryTask then adds two waypoint numbers.
        /// </summary>
        private List<ComputerArtilleryData> _computerArtilleryData;
        /// <summary>
        /// Next free waypoint number. It starts at the count of mission waypoints, so support
        /// waypoints follow them without overlap. With 5 mission waypoints (0 to 4), two friendly
        /// planes take 5 and 6, one player battery takes 7, and one computer battery takes 8 for
        /// its target and 9 for its spotter, which is the order the waypoint list writes them.
        /// </summary>
        private int _maxSupportWaypoint;
        /// <summary>
        /// MID to waypoint for single units that received an actor_to_waypoint order in getAction.
        /// getContactActions reads it to choose the waypoint a unit resumes toward after contact.
        /// </summary>
        private Dictionary<int, int> _MIDwaypointMap;
        /// <summary>
        /// Squad name to waypoint for tank platoons ordered by getSquadAction, read by
        /// getContactActions in the same way.
        /// </summary>
        private Dictionary<string, int> _squadNameWaypointMap;

        /// <summary>
        /// The buffer opens with the mission block; the closing brace that WriteMission adds just
        /// before WriteFile balances it.
        /// </summary>
        public Mission(string missionfile, MissionData missiondata)
            : base(missionfile)
        {
            FileArray.Add("{mission");

            _missiondata = missiondata;
        }

        /// <summary>
        /// Writes the whole mission in one pass and saves it. playerInSupply false strips
        /// inventories from friendly-player units that carry none; newoperation re-rolls textures
        /// for friendly-player units. Besides writing, it adds spotter entities to the entity
        /// manager, changes entity textures and sets SpecialVictoryEffect on the campaign's current
        /// operation when a template is used. Section order matters because later sections read
        /// waypoint numbers and maps set by earlier ones.
        /// </summary>
        public void WriteMission(bool playerInSupply, bool newoperation, MapManager mapManager, Campaign campaign)
        {
            // Logs the map file, its four bounds and its four edges before anything is written.
            Logger.WriteToLog("Write Mission with map: " + _missiondata.getMap().MapFilename);            
            Logger.WriteToLog("Bounds: " + _missiondata.getMap().getBound(0) + ", " + _missiondata.getMap().getBound(1) + ", " + _missiondata.getMap().getBound(2) + ", " + _missiondata.getMap().getBound(3));
            Logger.WriteToLog("Edges: " + _missiondata.getMap().getEdge(0) + ", " + _missiondata.getMap().getEdge(1) + ", " + _missiondata.getMap().getEdge(2) + ", " + _missiondata.getMap().getEdge(3));

            // Tags of enemy planes in the order they are defined. Each tag later gets an air
            // attack task aimed at the friendly player.
            List<string> enemyplane = new List<string>();
            // These collections are recreated on every call, so a second WriteMission on the same
            // instance starts from empty support lists.
            _friendlyPlanes = new Dictionary<int, MissionEntity>();
            _friendlyPlaneWaypoints = new List<int>();
            _friendlyArtilleryWaypoints = new List<int>();
            _computerArtilleryData = new List<ComputerArtilleryData>();

            // Support waypoint numbering restarts right after the last mission waypoint on every
            // call.
            _maxSupportWaypoint = _missiondata.Waypoints.Count;

            // Stays 0 unless the roll below succeeds. Zero later suppresses the computer artillery
            // zones, the artyinit and spotterstart triggers and the artillery tasks.
            int usableartillery = 0;
            // Computer artillery needs a positive theatre probability and a positive battery
            // maximum, and is never rolled for Infiltration missions or transit operations.
            if (campaign.ComputerTheatre.ArtilleryProbability > 0 && _missiondata.Settings.ArtilleryBatteriesMax > 0 && _missiondata.MissionType != MissionData.MissionTypeEnum.Infiltration && !campaign.CurrentOperationTemplate.Transit)
            {
                // Next(100) returns 0 to 99, so the probability acts as a percentage: with 30,
                // rolls 0 to 29 succeed, 30 chances in 100.
                int artillerydiceroll = Campaign.random.Next(100);
                Logger.WriteToLog("Artillery roll: " + artillerydiceroll + " Probability: " + campaign.ComputerTheatre.ArtilleryProbability);
                if (artillerydiceroll < campaign.ComputerTheatre.ArtilleryProbability)
                {
                    // Next(max) + 1 gives 1 to max batteries; with a maximum of 3 the count is 1,
                    // 2 or 3.
                    usableartillery = Campaign.random.Next(_missiondata.Settings.ArtilleryBatteriesMax) + 1;
                    for(int n = 0; n < usableartillery; n++)
                    {
                        // Default target point is anywhere on the map.
                        PointF artilleryPosition = _missiondata.getMap().getRandomLocation();
                        // A roll of 0 out of 0 to 2 (one chance in three) moves the target near a
                        // random objective, but only if any objective exists.
                        int objectiveNear = Campaign.random.Next(3);
                        if (objectiveNear == 0 && _missiondata.Objectives.Count > 0)
                        {
                            int objIndex = Campaign.random.Next(_missiondata.Objectives.Count);
                            Point3D objPosition = _missiondata.Objectives[objIndex];
                            // Target lands within 400 of the chosen objective, the same radius the
                            // objective zones use.
                            artilleryPosition = _missiondata.getMap().getRandomLocationNear(new PointF(objPosition.X, objPosition.Y), 400);
                        }

                        ComputerArtilleryData artilleryData = new ComputerArtilleryData();
                        artilleryData.computerArtilleryWaypointPosition = artilleryPosition;

                        // The computer nation's configured spotter breed is used only if it names
                        // a type in campaign.Humantypes; otherwise a random human type is picked
                        // below.
                        string spotterBreedType = _missiondata.getPlayer(Constants.IDComputer).Nation.SpotterBreed;
                        bool useFallBackSpotter = true;
                        if(!String.IsNullOrEmpty(spotterBreedType))
                        {
                            // Scans the whole list with no early exit; one match is enough to keep
                            // the configured breed.
                            foreach(EntityType eType in campaign.Humantypes)
                            {
                                if(eType.type.Equals(spotterBreedType))
                                {
                                    useFallBackSpotter = false;
                                }
                            }
                        }

                        if(useFallBackSpotter)
                        {
                            // Fallback is a random human type for the computer player, drawn from
                            // the entity manager.
                            spotterBreedType = _missiondata.getEntityManager().getRandomHumanType(_missiondata.getPlayer(Constants.IDComputer));
                        }
                        // The spotter is created before the entity passes below, so it is written
                        // with the other entities' definitions, inventories and brains.
                        Entity spotter = _missiondata.getEntityManager().AddHuman(spotterBreedType, _missiondata.getPlayer(Constants.IDComputer));                        
                        // The spotter starts at a computer deployment spot for its player's edge,
                        // not at the battery target; spotterstart later moves it.
                        spotter.Position = _missiondata.getMap().getRandomLocationForComputerDeployment(spotter.player.Edge, _missiondata);
                        if(useFallBackSpotter)
                        {
                            // Only the fallback spotter is given a radio station item; a
                            // configured spotter breed keeps its own inventory.
                            spotter.Inventory = "{item \"radio_station\"}";
                        }
                        // The spotter MID is used by the battery's fire condition (spotter alive
                        // and seeing an enemy) and by the spotterstart trigger.
                        artilleryData.spotterMID = spotter.MID;

                        // The spotter's destination is within 1000 of the target point; it becomes
                        // the spotter waypoint's position in the waypoint list.
                        artilleryData.spotterWaypointPosition = _missiondata.getMap().getRandomLocationNear(artilleryPosition, 1000);
                        _computerArtilleryData.Add(artilleryData);
                    }
                }
            }

            // Collects MIDs of human units during transit, each prefixed by a space, for the
            // hidecrews trigger.
            string transportunitsstring = string.Empty;
            // Stays null outside transit; the definition and link writers receive null then.
            EntityType transporttype = null;
            // For transit operations the operation template names a transport vehicle type,
            // resolved for the player's nation.
            if(campaign.CurrentOperationTemplate.Transit)
            {
                string transporttypestring = campaign.CurrentOperationTemplate.TransportEntity;
                transporttype = _missiondata.getEntityManager().getVehicleEntityTypeFromType(transporttypestring, campaign.Playernation);
            }
            // Starting altitudes for aircraft definitions. Each plane on a side is placed 10 lower
            // than the previous one, down to a floor of 20.
            int enemyAirAltitude = 40;
            int friendlyAirAltitude = 40;
            // First entity pass: textures, aircraft definitions and other unit definitions, in
            // entity manager order.
            for (int e=0; e<_missiondata.getEntityManager().getCount(); e++)
            {                
                Entity entity = _missiondata.getEntityManager().getEntity(e);
                EntityType entitytype = _missiondata.getEntityManager().getEntityType(e);
                if (entitytype != null)
                {
                    // Textures are re-rolled only when a new operation starts, and only
                    // friendly-player units receive them; other units are left unchanged.
                    if(newoperation)
                    {
                        TextureType textureType = entitytype.getRandomTexNumber(mapManager);
                        if (textureType != null && entity.player.Number == PlayerType.FriendlyPlayer)
                        {
                            entity.TexModDir = textureType.texfile;
                            entity.TexModNum = textureType.texnumber;
                        }
                    }
                }
                
                // Air entities are written as aircraft with a tag; every other entity, including
                // one with no entity type, goes through getDefinition.
                if (entitytype != null && entitytype.category == Categories.Air)
                {
                    if (entity.player.Number == PlayerType.EnemyAIPlayer)
                    {
                        // Tags count from zero: enemyplane0, enemyplane1, and so on.
                        string tag = "enemyplane" + enemyplane.Count;
                        enemyplane.Add(tag);

                        FileArray.Add(_missiondata.getEntityManager().getAircraftDefinition(e, tag, enemyAirAltitude));
                        Logger.WriteToLog("Enemy plane: " + tag + " added at altitude: " + enemyAirAltitude.ToString());
                        // Successive enemy planes get altitudes 40, 30, 20, 20, 20 and so on.
                        enemyAirAltitude = enemyAirAltitude - 10;
                        enemyAirAltitude = Math.Max(enemyAirAltitude, 20);
                    }
                    else
                    {
                        // Every air unit not owned by EnemyAIPlayer takes this branch, tagged
                        // friendlyplane0, friendlyplane1 and so on.
                        string tag = "friendlyplane" + _friendlyPlanes.Count;
                        MissionEntity missionEntity = new MissionEntity();
                        missionEntity.tag = tag;
                        missionEntity.MID = entity.MID;
                        missionEntity.entityType = entitytype;
                        // Dictionary.Add throws on a duplicate key, so each air entity's MID must
                        // be unique.
                        _friendlyPlanes.Add(entity.MID, missionEntity);

                        FileArray.Add(_missiondata.getEntityManager().getAircraftDefinition(e, tag, friendlyAirAltitude));
                        Logger.WriteToLog("Friendly plane: " + tag + " added at altitude: " + friendlyAirAltitude.ToString());
                        // Friendly planes follow the same altitude schedule as enemy planes,
                        // counted separately.
                        friendlyAirAltitude = friendlyAirAltitude - 10;
                        friendlyAirAltitude = Math.Max(friendlyAirAltitude, 20);
                    }
                }
                else
                {
                    // During transit every human MID is collected, whatever its player, so the
                    // hidecrews trigger can deactivate them at start.
                    if(campaign.CurrentOperationTemplate.Transit && entity.Human)
                    {
                        transportunitsstring = transportunitsstring + " " + entity.MID;
                    }
                    // Non-air units receive the transport type so their definition can refer to it
                    // during transit.
                    FileArray.Add(_missiondata.getEntityManager().getDefinition(e, transporttype));
                }
            }
            // Each player off-map battery becomes a hidden pointer entity tagged "batteryN", which
            // its artillery trigger activates and places on the target.
            if(_missiondata.PlayerOffMapArtillerySupport > 0)
            {
                for(int v = 0; v < _missiondata.PlayerOffMapArtillerySupport; v++)
                {
                    string tag = "battery" + v;
                    // Takes the manager's current handle and then advances it, so each pointer
                    // gets a handle no other entity uses. The handle is written as four hex
                    // digits: 42 becomes 0x002a.
                    int handle = _missiondata.getEntityManager().Hex;
                    _missiondata.getEntityManager().Increment();
                    FileArray.Add("\t{Entity \"pointer\" 0x" + string.Format("{0:x4}", handle));
                    FileArray.Add("\t\t{ZClipVisibility 1}");
                    FileArray.Add("\t\t{Fogable never}");
                    FileArray.Add("\t}");
                    // The "battery" tag is the selector the artillery trigger uses to activate,
                    // place and deactivate this pointer.
                    FileArray.Add("\t{Tags \"pointer\" \"" + tag + "\" \"hidden\" 0x" + string.Format("{0:x4}", handle) + "}");
                }
            }
            // Minefields appear only when the first player uses tactics 3. Then a roll of 1 to 4
            // out of 0 to 9 (four chances in ten) is the number of minefields laid.
            if (!campaign.CurrentOperationTemplate.Transit && _missiondata.getFirstPlayer().Tactics == Constants.Attack)
            {
                int minefieldCount = Campaign.random.Next(10);
                if (minefieldCount > 0 && minefieldCount < 5)
                {
                    FileArray.Add(_missiondata.getEntityManager().getMinefields(_missiondata.getFirstPlayer().Edge, minefieldCount, 2, 250));
                }
            }
            // One pointer entity per objective, in objective order. Index p must match the zone
            // "objp" and task "tp" written later, which loop over the same list in the same order.
            if(_missiondata.MissionType != MissionData.MissionTypeEnum.Infiltration && !campaign.CurrentOperationTemplate.Transit)
            {
                for (int p = 0; p < _missiondata.Objectives.Count; p++)
                {
                    int handle = _missiondata.getEntityManager().Hex;
                    _missiondata.getEntityManager().Increment();                    
                    FileArray.Add("\t{Entity \"pointer\" 0x" + string.Format("{0:x4}", handle));
                    Point3D vector = _missiondata.Objectives[p];
                    FileArray.Add("\t\t{position " + Local.FloatToString(vector.X) + " " + Local.FloatToString(vector.Y) + "}");
                    FileArray.Add("\t}");
                    // Task tp names this pointer as its point.
                    FileArray.Add("\t{Tags \"pointer\" \"pointer" + p +  "\" 0x" + string.Format("{0:x4}", handle) + "}");
                }
            }
            // Links are written for every entity for which getLink returns text when given the
            // transport type.
            for (int e = 0; e < _missiondata.getEntityManager().getCount(); e++)
            {
                if (_missiondata.getEntityManager().getLink(e, transporttype) != null)
                {
                    Entity entity = _missiondata.getEntityManager().getEntity(e);
                    // Only the first player's units keep the transport type in their link; other
                    // players' links are built without it.
                    if (entity.player.Equals(_missiondata.getFirstPlayer()))
                    {
                        FileArray.Add(_missiondata.getEntityManager().getLink(e, transporttype));
                    }
                    else
                    {
                        FileArray.Add(_missiondata.getEntityManager().getLink(e, null));
                    }
                }
            }
            // Inventories: a non-empty one is written as it is.
            for (int e = 0; e < _missiondata.getEntityManager().getCount(); e++)
            {
                if (_missiondata.getEntityManager().getInventory(e) != null && _missiondata.getEntityManager().getInventory(e) != string.Empty)
                {
                    FileArray.Add(_missiondata.getEntityManager().getInventory(e));
                }
                else
                {
                    // An out-of-supply friendly-player unit with no inventory gets an explicit
                    // cleared inventory instead of nothing.
                    if (!playerInSupply && _missiondata.getEntityManager().getEntity(e).player.Number == PlayerType.FriendlyPlayer)
                    {
                        if (_missiondata.getEntityManager().getInventory(e) == null || _missiondata.getEntityManager().getInventory(e).Equals(string.Empty))
                        {
                            FileArray.Add(_missiondata.getEntityManager().getClearInventory(e));
                        }
                    }
                }
            }
            // One Brain block per entity, in entity order, setting control, fire, move and AI move
            // properties.
            for (int e = 0; e < _missiondata.getEntityManager().getCount(); e++)
            {
                Entity entity = _missiondata.getEntityManager().getEntity(e);
                EntityType entitytype = _missiondata.getEntityManager().getEntityType(e);
                // During transit the first player's non-human units get their Brain on the handle
                // one above their own; all others use their own handle.
                if (campaign.CurrentOperationTemplate.Transit && entity.player.Equals(_missiondata.getFirstPlayer()) && !entity.Human)
                {
                    FileArray.Add("\t{Brain " + Entity.getHex(entity.Hex + 1));
                }
                else
                {
                    FileArray.Add("\t{Brain " + entity.getHexString());
                }

                FileArray.Add("\t\t{Properties");
                // User control goes to friendly-player units when the Ammofuel setting is on, and
                // to every air unit owned by FriendlyAIPlayer.
                if( (entity.player.Number == PlayerType.FriendlyPlayer && _missiondata.Settings.Ammofuel) || 
                    (entitytype != null && entitytype.category == Categories.Air && entity.player.Number == PlayerType.FriendlyAIPlayer)
                  )
                {
                    FileArray.Add("\t\t\t{control user}");
                }
                // Friendly-player units on Infiltration missions only return fire; all other units
                // fire freely.
                if (entity.player.Number == PlayerType.FriendlyPlayer && _missiondata.MissionType == MissionData.MissionTypeEnum.Infiltration)
                {
                    FileArray.Add("\t\t\t{fire_mode return}");
                }
                else
                {
                    FileArray.Add("\t\t\t{fire_mode open}");
                }
                // With the PlayerHold setting, friendly-player units start holding position;
                // everyone else moves freely.
                if (entity.player.Number == PlayerType.FriendlyPlayer && _missiondata.Settings.PlayerHold)
                {
                    FileArray.Add("\t\t\t{move_mode hold}");
                }
                else
                {
                    FileArray.Add("\t\t\t{move_mode free}");
                }
                // Every brain gets the same move radius and enabled AI movement.
                FileArray.Add("\t\t\t{move_radius 400}");
                FileArray.Add("\t\t\t{ai_move");
                FileArray.Add("\t\t\t\t{mode enable}");
                FileArray.Add("\t\t\t}");
                FileArray.Add("\t\t}");
                FileArray.Add("\t}");
            }
            string weatherlocation = _missiondata.Settings.WeatherLocation;
            // The weather file path is the mod folder joined directly to the file name, with no
            // separator added.
            string weatherfile = _missiondata.Settings.Modfolder + _missiondata.Settings.WeatherFile;
            // Weather.writeWeather returns the environment name, using night, map, location, file
            // and the campaign's weather types.
            FileArray.Add("\t{Environment \"" + Weather.writeWeather(_missiondata.Night, _missiondata.getMap(), weatherlocation, weatherfile, mapManager, campaign.Weathertypes) + "\"}");

            // Opens the Helpers section; it stays open through events, zones, tasks,
            // reinforcements, cameras, vars, triggers and waypoints and is closed just before
            // Players.
            FileArray.Add("\t{Helpers");

            // Declares one event per unchecked entity, named by MID; the matching reinforcement
            // entry starts it and the showunit trigger waits on it.
            if(_missiondata.UncheckedEntities != null)
            {
                foreach (Entity entity in _missiondata.UncheckedEntities)
                {
                    FileArray.Add("\t\t{event \"reinforcement" + entity.MID + "\"}");
                }
            }

            // Same for unchecked squads, named by squad name.
            if (_missiondata.UncheckedSquads != null)
            {
                foreach (Squad squad in _missiondata.UncheckedSquads)
                {
                    FileArray.Add("\t\t{event \"reinforcement" + squad.Name + "\"}");
                }
            }

            // Declares the events that the close air support and off-map artillery entries end
            // with and that their triggers wait on.
            if (_friendlyPlanes.Count > 0 || _missiondata.PlayerOffMapArtillerySupport > 0)
            {
                if (_friendlyPlanes.Count > 0)
                {
                    foreach (int mid in _friendlyPlanes.Keys)
                    {
                        FileArray.Add("\t\t{event \"closeairsupport" + mid + "\"}");
                    }
                }

                if (_missiondata.PlayerOffMapArtillerySupport > 0)
                {
                    for (int v = 0; v < _missiondata.PlayerOffMapArtillerySupport; v++)
                    {
                        FileArray.Add("\t\t{event \"artillerysupport" + v + "\"}");
                    }
                }
            }

            // Allied units that can be redeployed: owned by FriendlyAIPlayer, with a waypoint and
            // no parent. Each gets an event here, a trigger and a reinforcement entry later.
            List<Entity> missionEntities = new List<Entity>();
            for (int e = 0; e < _missiondata.getEntityManager().getCount(); e++)
            {
                Entity entity = _missiondata.getEntityManager().getEntity(e);
                if (entity.player.Number == PlayerType.FriendlyAIPlayer && entity.Waypoint > -1 && entity.Parent == null)
                {
                    missionEntities.Add(entity);
                    FileArray.Add("\t\t{event \"movealliedtroops" + entity.MID + "\"}");
                }
            }

            // Allied squads with a waypoint are collected the same way, named by squad name.
            List<Squad> missionSquads = new List<Squad>();
            for (int e = 0; e < _missiondata.getSquadManager().getCount(); e++)
            {
                Squad squad = _missiondata.getSquadManager().getSquad(e);
                if (squad.player.Number == PlayerType.FriendlyAIPlayer && squad.Waypoint > -1)
                {
                    missionSquads.Add(squad);
                    FileArray.Add("\t\t{event \"movealliedtroops" + squad.Name + "\"}");
                }
            }

            // A single halt event serves every redeployable ally.
            if (missionEntities.Count > 0 || missionSquads.Count > 0)
            {
                FileArray.Add("\t\t{event \"haltallies\"}");
            }

            // One circular zone of radius 400 per objective, named obj0, obj1, and so on; the
            // objective trigger terms select units inside these zones.
            if (_missiondata.MissionType != MissionData.MissionTypeEnum.Infiltration && !campaign.CurrentOperationTemplate.Transit)
            {
                for (int e = 0; e < _missiondata.Objectives.Count; e++)
                {
                    FileArray.Add("\t\t{zone \"circle\"");
                    // A 2D objective is written with height 0; otherwise its own Z is used.
                    if (_missiondata.Objectives[e].Is2D)
                    {
                        Point3D vector = _missiondata.Objectives[e];
                        FileArray.Add("\t\t\t{position " + Local.FloatToString(vector.X) + " " + Local.FloatToString(vector.Y) + " 0}");
                    }
                    else
                    {
                        Point3D vector = _missiondata.Objectives[e];
                        FileArray.Add("\t\t\t{position " + Local.FloatToString(vector.X) + " " + Local.FloatToString(vector.Y) + " " + Local.FloatToString(vector.Z) + "}");
                    }
                    FileArray.Add("\t\t\t{Name \"obj" + e + "\"}");
                    FileArray.Add("\t\t\t{Radius 400.0}");
                    FileArray.Add("\t\t}");
                }
            }
            // One circular zone per computer battery around its target point; the battery's fire
            // condition checks who is inside.
            if (usableartillery > 0)
            {
                for (int e = 0; e < _computerArtilleryData.Count; e++)
                {
                    FileArray.Add("\t\t{zone \"circle\"");
                    PointF vector = _computerArtilleryData[e].computerArtilleryWaypointPosition;
                    FileArray.Add("\t\t\t{position " + Local.FloatToString(vector.X) + " " + Local.FloatToString(vector.Y) + " 0}");

                    string computerArtilleryzoneTag = "computerartilleryzone" + e;
                    FileArray.Add("\t\t\t{Name \"" + computerArtilleryzoneTag + "\"}");
                    FileArray.Add("\t\t\t{Radius 400.0}");
                    FileArray.Add("\t\t}");
                }
            }

            // The tasks list shows one primary task per objective, but only when objective zones
            // were written, so the same mission-type and transit test applies.
            if (_missiondata.MissionType != MissionData.MissionTypeEnum.Infiltration && !campaign.CurrentOperationTemplate.Transit)
            {
                FileArray.Add("\t\t{tasks");
                for (int e = 0; e < _missiondata.Objectives.Count; e++)
                {
                    FileArray.Add("\t\t\t{\"t" + e + "\"");
                    // The description depends on mission type. Other types use the objective's own
                    // description when it has one, falling back to the generic hold text.
                    if (_missiondata.MissionType == MissionData.MissionTypeEnum.ApproachAndClearTimed)
                    {
                        FileArray.Add("\t\t\t\t{desc \"$/objective_clear\"}");
                    }
                    else if (_missiondata.MissionType == MissionData.MissionTypeEnum.WaveDefense)
                    {
                        FileArray.Add("\t\t\t\t{desc \"$/objective_defend\"}");
                    }
                    else if (String.IsNullOrEmpty(_missiondata.Objectives[e].Description))
                    {
                        FileArray.Add("\t\t\t\t{desc \"$/objective_hold\"}");
                    }
                    else
                    {
                        Point3D point = _missiondata.Objectives[e];
                        FileArray.Add("\t\t\t\t{desc \"take and hold this " + point.Description + "\"}");
                    }
                    FileArray.Add("\t\t\t\t{primary}");
                    // Links task te to pointer entity "pointere" written earlier with the same
                    // index.
                    FileArray.Add("\t\t\t\t{point pointer" + e + "}");
                    FileArray.Add("\t\t\t}");
                }
                FileArray.Add("\t\t}");
            }

            // Reinforcement entries for unchecked units are written only when at least one list is
            // non-null and non-empty.
            if((_missiondata.UncheckedEntities != null && _missiondata.UncheckedEntities.Count > 0) || (_missiondata.UncheckedSquads != null && _missiondata.UncheckedSquads.Count > 0))
            {
                FileArray.Add("\t\t{reinforcements");
                FileArray.Add("\t\t\t{scoreTotal 0}");
                FileArray.Add("\t\t\t{scoreCurrent 0}");

                if (_missiondata.UncheckedEntities != null)
                {
                    foreach(Entity entity in _missiondata.UncheckedEntities)
                    {
                        FileArray.Add("\t\t\t{\"unit" + entity.MID + "\"");
                        FileArray.Add("\t\t\t\t{state \"-\"}");
                        // Vehicle name stays empty when the entity's type is not a known vehicle
                        // type, leaving only the first line of text.
                        string vehicleName = string.Empty;
                        EntityType vehicleType = _missiondata.getEntityManager().getVehicleEntityTypeFromType(entity.Type);
                        if(vehicleType != null)
                        {
                            vehicleName = vehicleType.name;
                        }
                        FileArray.Add("\t\t\t\t{text \"Call reinforcement\\n" + vehicleName + "\"}");
                        FileArray.Add("\t\t\t\t{image " + entity.Type + "}");
                        FileArray.Add("\t\t\t\t{hint \"Click here to call in this unit (10 second delay)\"}");
                        FileArray.Add("\t\t\t\t{count 1}");
                        FileArray.Add("\t\t\t\t{score 0}");
                        FileArray.Add("\t\t\t\t{delay 10}");
                        // Starting event "reinforcementMID" fires the showunit trigger below,
                        // which waits 10 seconds, matching the hint and the delay here.
                        FileArray.Add("\t\t\t\t{eventStart \"reinforcement" + entity.MID + "\"}");
                        FileArray.Add("\t\t\t\t");
                        FileArray.Add("\t\t\t}");
                    }
                }

                if (_missiondata.UncheckedSquads != null)
                {
                    foreach(Squad squad in _missiondata.UncheckedSquads)
                    {
                        FileArray.Add("\t\t\t{\"unit" + squad.Name + "\"");
                        FileArray.Add("\t\t\t\t{state \"-\"}");
                        // Pluralised by count: 1 gives "1 soldier", 3 gives "3 soldiers", 0 gives
                        // "0 soldiers".
                        string numSoldiers = squad.Members.Count + " soldier";
                        if(squad.Members.Count != 1)
                        {
                            numSoldiers += "s";
                        }
                        FileArray.Add("\t\t\t\t{text \"Call reinforcement\\n" + numSoldiers +  "\"}");
                        FileArray.Add("\t\t\t\t{image \"icon\"}");
                        FileArray.Add("\t\t\t\t{hint \"Click here to call in this unit (10 second delay)\"}");
                        FileArray.Add("\t\t\t\t{count 1}");
                        FileArray.Add("\t\t\t\t{score 0}");
                        FileArray.Add("\t\t\t\t{delay 10}");
                        FileArray.Add("\t\t\t\t{eventStart \"reinforcement" + squad.Name + "\"}");
                        FileArray.Add("\t\t\t\t");
                        FileArray.Add("\t\t\t}");
                    }
                }

                FileArray.Add("\t\t}");
            }

            // The opening camera is placed from the first player's edge: position at offset 0 and
            // height 300, aimed at the point at offset 500 on the ground.
            FileArray.Add("\t\t{cameras");
            FileArray.Add("\t\t\t{\"begin\"");
            FileArray.Add("\t\t\t\t{\"key000\"");
            PointF position = _missiondata.getMap().getCenter(_missiondata.getFirstPlayer().Edge, 0);
            FileArray.Add("\t\t\t\t\t{position " + Local.FloatToString(position.X) + " " + Local.FloatToString(position.Y) + " 300}");
            PointF lookposition = _missiondata.getMap().getCenter(_missiondata.getFirstPlayer().Edge, 500);
            FileArray.Add("\t\t\t\t\t{look_at " + Local.FloatToString(lookposition.X) + " " + Local.FloatToString(lookposition.Y) + " 0}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");
            FileArray.Add("\t\t}");
                        
            // Integer variables shared by the triggers: timer state, capture counters, loss
            // counter, victory (1 win, -1 loss, 0 undecided) and the artillery start gate.
            FileArray.Add("\t\t{vars");
            FileArray.Add("\t\t\t{\"timeractive\"}");
            FileArray.Add("\t\t\t{\"captured1\"}");
            FileArray.Add("\t\t\t{\"captured2\"}");
            FileArray.Add("\t\t\t{\"lost\"}");
            FileArray.Add("\t\t\t{\"victory\"}");
            FileArray.Add("\t\t\t{\"artyinitdelay\"}");
            // "approached" is declared only when the ApproachAndClearTimed triggers and the
            // reserve condition will read it.
            if (_missiondata.MissionType == MissionData.MissionTypeEnum.ApproachAndClearTimed && !campaign.CurrentOperationTemplate.Transit)
            {
                FileArray.Add("\t\t\t{\"approached\"}");
            }
            // One contact variable per unit or tank platoon that the contact triggers may set;
            // getContactVars filters the same way as getContactActions.
            FileArray.Add(getContactVars());
            FileArray.Add("\t\t}");
            
            FileArray.Add("\t\t{triggers");
            // The start trigger has no condition; its actions set the camera, ready weapons for
            // players 1 to 3, and then issue initial orders.
            FileArray.Add("\t\t\t{\"start\"");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"scenario\"");
            FileArray.Add("\t\t\t\t\t\t{camera");
            FileArray.Add("\t\t\t\t\t\t\t{name \"begin\"}");
            FileArray.Add("\t\t\t\t\t\t\t{smooth_begin 0}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t{do_not_restore_camera}");
            FileArray.Add("\t\t\t\t\t\t{force_auto_complete}");
            FileArray.Add("\t\t\t\t\t}");
            for(int q = 1; q <= 3; q++)
            {
                FileArray.Add("\t\t\t\t\t{\"actor_state\"");
                FileArray.Add("\t\t\t\t\t\t{selector");
                FileArray.Add("\t\t\t\t\t\t\t{player \"" + q.ToString() + "\"}");
                FileArray.Add("\t\t\t\t\t\t}");
                FileArray.Add("\t\t\t\t\t\t{weapon_prepare on}");
                FileArray.Add("\t\t\t\t\t}");
            }
            // In WaveDefense, units tagged wave2 up to MaxWaves are made inactive at start so each
            // startwave trigger can wake its own wave. With MaxWaves below 2 nothing is written
            // here.
            if(_missiondata.MissionType == MissionData.MissionTypeEnum.WaveDefense && !campaign.CurrentOperationTemplate.Transit)
            {
                for(int q = 2; q <= _missiondata.MaxWaves; q++)
                {
                    FileArray.Add("\t\t\t\t\t{\"entity_state\"");
                    FileArray.Add("\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t{tag wave" + q + "}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t{inactive on}");
                    FileArray.Add("\t\t\t\t\t}");
                }

                // This delay is written before the orders, so untagged units get their first
                // orders after one wave interval.
                FileArray.Add("\t\t\t\t\t{\"delay\"");
                FileArray.Add("\t\t\t\t\t\t{time " + _waveInterval + "}");
                FileArray.Add("\t\t\t\t\t}");
            }
            // Both maps are rebuilt right before the getActions calls because getAction and
            // getSquadAction Add into them, and Add throws on a key already present.
            _MIDwaypointMap = new Dictionary<int, int>();
            _squadNameWaypointMap = new Dictionary<string, int>();
            // Orders for non-reserve units without a wave tag; this call also gives non-reserve
            // friendly AI planes their support waypoints.
            FileArray.Add(getActions(campaign));
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            // One trigger per later wave, from 2 to MaxWaves.
            if(_missiondata.MissionType == MissionData.MissionTypeEnum.WaveDefense && !campaign.CurrentOperationTemplate.Transit)
            {
                for(int q = 2; q <= _missiondata.MaxWaves; q++)
                {
                    FileArray.Add("\t\t\t{\"startwave" + q + "\"");
                    FileArray.Add("\t\t\t\t{actions");
                    FileArray.Add("\t\t\t\t\t{\"delay\"");
                    // Delay grows with the wave number: wave 2 waits 240, wave 3 waits 360.
                    int time = q * _waveInterval;
                    FileArray.Add("\t\t\t\t\t\t{time " + time + "}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t{\"entity_state\"");
                    FileArray.Add("\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t{tag wave" + q + "}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t{inactive off}");
                    FileArray.Add("\t\t\t\t\t}");
                    // Orders for non-reserve units tagged "waveq"; only units with exactly that
                    // tag are included.
                    FileArray.Add(getActions(false, "wave" + q, campaign));
                    FileArray.Add("\t\t\t\t}");
                    FileArray.Add("\t\t\t}");
                }
            }

            // The reserve trigger is written only when the mission has a reserve and the operation
            // is not a transit.
            if (_missiondata.Reserve && !campaign.CurrentOperationTemplate.Transit)
            {
                FileArray.Add("\t\t\t{\"tasks/activatereserve\"");
                FileArray.Add("\t\t\t\t{condition");
                // For ApproachAndClearTimed the reserve starts when objectives are captured or
                // approached. Other types write a single term, so only captured1 == 1 is tested.
                if (_missiondata.MissionType == MissionData.MissionTypeEnum.ApproachAndClearTimed)
                {
                    FileArray.Add("\t\t\t\t\t{expression \"1 | 2\"}");
                }
                FileArray.Add("\t\t\t\t\t{terms");
                FileArray.Add("\t\t\t\t\t\t{\"1.cmp_i\"");
                FileArray.Add("\t\t\t\t\t\t\t{var \"captured1$\"}");
                FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
                FileArray.Add("\t\t\t\t\t\t\t{value 1}");
                FileArray.Add("\t\t\t\t\t\t}");
                if (_missiondata.MissionType == MissionData.MissionTypeEnum.ApproachAndClearTimed)
                {
                    FileArray.Add("\t\t\t\t\t\t{\"2.cmp_i\"");
                    FileArray.Add("\t\t\t\t\t\t\t{var \"approached$\"}");
                    FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
                    FileArray.Add("\t\t\t\t\t\t\t{value 1}");
                    FileArray.Add("\t\t\t\t\t\t}");
                }
                FileArray.Add("\t\t\t\t\t}");
                FileArray.Add("\t\t\t\t}");
                FileArray.Add("\t\t\t\t{actions");
                // Orders for reserve units, issued inside the reserve trigger; reserve friendly AI
                // planes also get their support waypoints here.
                FileArray.Add(getActions(true, campaign));
                FileArray.Add("\t\t\t\t}");
                FileArray.Add("\t\t\t}");
            }

            // Contact triggers must come after every getActions call, because they read the
            // waypoint maps those calls fill.
            if(!campaign.CurrentOperationTemplate.Transit)
            {
                FileArray.Add(getContactActions());
            }

            // Every enemy plane gets an air attack task against the friendly player, each with its
            // own random delay and run count.
            foreach (string tag in enemyplane)
            {
                FileArray.Add(getAirTask("airattack", tag, PlayerType.FriendlyPlayer));
            }

            // Support triggers are written when any friendly plane, player battery or redeployable
            // ally exists.
            if (_friendlyPlanes.Count > 0 || _missiondata.PlayerOffMapArtillerySupport > 0 || missionEntities.Count > 0 || missionSquads.Count > 0)
            {
                if (_friendlyPlanes.Count > 0)
                {
                    foreach (KeyValuePair<int, MissionEntity> pair in _friendlyPlanes)
                    {
                        // Each friendly plane's trigger waits for its "closeairsupportMID" event
                        // and attacks the plane's support waypoint.
                        FileArray.Add(getFriendlyAirTask("closeairsupport" + pair.Key, pair.Value, PlayerType.EnemyPlayers));
                    }
                }

                if (_missiondata.PlayerOffMapArtillerySupport > 0)
                {
                    for (int v = 0; v < _missiondata.PlayerOffMapArtillerySupport; v++)
                    {
                        // Each call assigns the battery's support waypoint, so it must run before
                        // the reinforcement entries below read _friendlyArtilleryWaypoints.
                        FileArray.Add(getFriendlyArtilleryTask(v, campaign));
                    }
                }

                if (missionEntities.Count > 0)
                {
                    foreach (Entity entity in missionEntities)
                    {
                        FileArray.Add(getAlliedMoveTask(entity, campaign));
                    }
                }

                if (missionSquads.Count > 0)
                {
                    foreach (Squad squad in missionSquads)
                    {
                        FileArray.Add(getAlliedMoveTask(squad, campaign));
                    }
                }

                if (missionEntities.Count > 0 || missionSquads.Count > 0)
                {
                    // One halt trigger covers all redeployable entities and squads.
                    FileArray.Add(getAlliedHaltTask(missionEntities, missionSquads));
                }
            }

            if (usableartillery > 0)
            {
                // artyinit has an empty condition. After 45 seconds it sets artyinitdelay to 1,
                // which every computer battery's fire condition requires.
                FileArray.Add("\t\t\t{\"artyinit\"");
                FileArray.Add("\t\t\t\t{condition");
                FileArray.Add("\t\t\t\t}");
                FileArray.Add("\t\t\t\t{actions");
                FileArray.Add("\t\t\t\t\t{\"delay\"");
                FileArray.Add("\t\t\t\t\t\t{time 45}");
                FileArray.Add("\t\t\t\t\t}");
                FileArray.Add("\t\t\t\t\t{\"set_i\"");
                FileArray.Add("\t\t\t\t\t\t{var \"artyinitdelay$\"}");
                FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
                FileArray.Add("\t\t\t\t\t\t{value 1}");
                FileArray.Add("\t\t\t\t\t}");
                FileArray.Add("\t\t\t\t}");
                FileArray.Add("\t\t\t}");

                // Each call assigns the battery's target and spotter waypoint numbers, which
                // spotterstart and the waypoint list read afterwards.
                for (int e = 0; e < usableartillery; e++)
                {
                    FileArray.Add(getComputerArtilleryTask(e, campaign));
                }

                // spotterstart sends each spotter toward its spotter waypoint; it relies on
                // spotterWaypoint being set by the loop above.
                FileArray.Add("\t\t\t{\"spotterstart\"");
                FileArray.Add("\t\t\t\t{actions");
                for(int e = 0; e < usableartillery; e++)
                {
                    FileArray.Add("\t\t\t\t\t{\"actor_to_waypoint\"");
                    FileArray.Add("\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t{mids " + _computerArtilleryData[e].spotterMID + "}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t{waypoint \"" + _computerArtilleryData[e].spotterWaypoint + "\"}");
                    FileArray.Add("\t\t\t\t\t}");
                }
                FileArray.Add("\t\t\t\t}");
                FileArray.Add("\t\t\t}");
            }

            // During transit, the human units collected in the first pass are made inactive by one
            // trigger.
            if(campaign.CurrentOperationTemplate.Transit && !String.IsNullOrEmpty(transportunitsstring))
            {
                FileArray.Add("\t\t\t{\"hidecrews\"");
                FileArray.Add("\t\t\t\t{actions");
                FileArray.Add("\t\t\t\t\t{\"entity_state\"");
                FileArray.Add("\t\t\t\t\t\t{selector");
                // The collected string already starts with a space, so "{mids" plus " 12 34" gives
                // "{mids 12 34}".
                FileArray.Add("\t\t\t\t\t\t\t{mids" + transportunitsstring + "}");
                FileArray.Add("\t\t\t\t\t\t}");
                FileArray.Add("\t\t\t\t\t\t{inactive on}");
                FileArray.Add("\t\t\t\t\t}");
                FileArray.Add("\t\t\t\t}");
                FileArray.Add("\t\t\t}");
            }

            // HiddenMIDs must be non-null and start with a space, because it is appended straight
            // after "{mids".
            if(!_missiondata.HiddenMIDs.Equals(string.Empty))
            {
                FileArray.Add("\t\t\t{\"hideunits\"");
                FileArray.Add("\t\t\t\t{actions");
                FileArray.Add("\t\t\t\t\t{\"entity_state\"");
                FileArray.Add("\t\t\t\t\t\t{selector");
                FileArray.Add("\t\t\t\t\t\t\t{mids" + _missiondata.HiddenMIDs + "}");
                FileArray.Add("\t\t\t\t\t\t}");
                FileArray.Add("\t\t\t\t\t\t{inactive on}");
                FileArray.Add("\t\t\t\t\t}");
                FileArray.Add("\t\t\t\t}");
                FileArray.Add("\t\t\t}");
            }

            // Each unchecked entity gets a pair of triggers: hideunit deactivates it at start, and
            // showunit reactivates it 10 seconds after its reinforcement event.
            if(_missiondata.UncheckedEntities != null)
            {
                foreach(Entity entity in _missiondata.UncheckedEntities)
                {
                    FileArray.Add("\t\t\t{\"hideunit" + entity.MID + "\"");
                    FileArray.Add("\t\t\t\t{actions");
                    FileArray.Add("\t\t\t\t\t{\"entity_state\"");
                    FileArray.Add("\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t{mids " + entity.MID + "}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t{inactive on}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t}");
                    FileArray.Add("\t\t\t}");

                    FileArray.Add("\t\t\t{\"showunit" + entity.MID + "\"");
                    FileArray.Add("\t\t\t\t{condition");
                    FileArray.Add("\t\t\t\t\t{terms");
                    FileArray.Add("\t\t\t\t\t\t{\"1.event\"");
                    // Must match the "reinforcementMID" event declared in Helpers and started by
                    // the unit's reinforcement entry.
                    FileArray.Add("\t\t\t\t\t\t\t\t{id \"reinforcement"+ entity.MID + "\"}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t}");
                    FileArray.Add("\t\t\t\t{actions");
                    FileArray.Add("\t\t\t\t\t{\"delay\"");
                    FileArray.Add("\t\t\t\t\t\t{time 10}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t{\"entity_state\"");
                    FileArray.Add("\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t{mids " + entity.MID + "}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t{inactive off}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t}");
                    FileArray.Add("\t\t\t}");
                }
            }

            if(_missiondata.UncheckedSquads != null)
            {
                foreach(Squad squad in _missiondata.UncheckedSquads)
                {
                    // Builds a space-prefixed MID list of the members: MIDs 4 and 9 give " 4 9",
                    // written as "{mids 4 9}".
                    string MIDs = string.Empty;
                    foreach(Entity entity in squad.Members)
                    {
                        MIDs = MIDs + " " + entity.MID;
                    }

                    // Squads use the same hide and show pair, selecting every member's MID at
                    // once.
                    FileArray.Add("\t\t\t{\"hideunit" + squad.Name + "\"");
                    FileArray.Add("\t\t\t\t{actions");
                    FileArray.Add("\t\t\t\t\t{\"entity_state\"");
                    FileArray.Add("\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t{mids" + MIDs + "}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t{inactive on}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t}");
                    FileArray.Add("\t\t\t}");

                    FileArray.Add("\t\t\t{\"showunit" + squad.Name + "\"");
                    FileArray.Add("\t\t\t\t{condition");
                    FileArray.Add("\t\t\t\t\t{terms");
                    FileArray.Add("\t\t\t\t\t\t{\"1.event\"");
                    FileArray.Add("\t\t\t\t\t\t\t\t{id \"reinforcement" + squad.Name + "\"}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t}");
                    FileArray.Add("\t\t\t\t{actions");
                    FileArray.Add("\t\t\t\t\t{\"delay\"");
                    FileArray.Add("\t\t\t\t\t\t{time 10}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t{\"entity_state\"");
                    FileArray.Add("\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t{mids" + MIDs + "}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t{inactive off}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t}");
                    FileArray.Add("\t\t\t}");
                }
            }

            // Shows a dated message one second in, pointing the player to the objectives.
            FileArray.Add("\t\t\t{\"tasks/showobjectives\"");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"delay\"");
            FileArray.Add("\t\t\t\t\t\t{time 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"scenario\"");
            FileArray.Add("\t\t\t\t\t\t{message");
            FileArray.Add("\t\t\t\t\t\t\t{text \"" + _missiondata.Date.ToLongDateString() + ": check the list of objectives for your orders.\"}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            // Picks an optional mission template. Infiltration draws from the mission folder by
            // nations, map, region and date; other missions draw from the overlay folder, adding
            // edge and tactics.
            MissionTemplate mtemplate = null;
            if (_missiondata.MissionType == MissionData.MissionTypeEnum.Infiltration && Directory.Exists(frmMain.startupPath + Constants.MissionFolder))
            {
                mtemplate = FileHandlerXML.getRandomMissionTemplate(campaign.Playernation, campaign.Computernation, _missiondata.getMap().MapFilename, campaign.CurrentRegion, campaign.Date, frmMain.startupPath + Constants.MissionFolder);
            }
            else if (!_missiondata.PlayerIsCounterAttackingInvasion() && !_missiondata.ComputerIsCounterAttackingInvasion() && Directory.Exists(frmMain.startupPath + Constants.OverlayFolder))
            {
                // Overlays are skipped when either side is counterattacking an invasion, or when
                // the folder is missing.
                mtemplate = FileHandlerXML.getRandomMissionTemplate(campaign.Playernation, campaign.Computernation, _missiondata.getMap().MapFilename, campaign.CurrentRegion, _missiondata.getFirstPlayer().Edge, _missiondata.getPlayerTactics(), campaign.Date, frmMain.startupPath + Constants.OverlayFolder);
            }

            // A template can switch off the default win-by-elimination trigger; with no template
            // it is always considered.
            if (mtemplate == null || !mtemplate.DisableDefaultVictoryTrigger)
            {
                // ApproachAndClearTimed wins through objectiveclear, so it never gets the
                // elimination victory.
                if (_missiondata.MissionType != MissionData.MissionTypeEnum.ApproachAndClearTimed)
                {
                    FileArray.Add("\t\t\t{\"tasks/computereliminated\"");
                    FileArray.Add("\t\t\t\t{condition");
                    // True when neither term matches: no enemy human is alive and no enemy vehicle
                    // is operable. Victory is then set to 1.
                    FileArray.Add("\t\t\t\t\t{expression \"!1 & !2\"}");
                    FileArray.Add("\t\t\t\t\t{terms");
                    FileArray.Add("\t\t\t\t\t\t{\"1.entities\"");
                    FileArray.Add("\t\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t\t{player \"" + PlayerType.EnemyPlayers + "\"}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{type human}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{state \"not dead\"}");
                    FileArray.Add("\t\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t{\"2.entities\"");
                    FileArray.Add("\t\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t\t{player \"" + PlayerType.EnemyPlayers + "\"}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{type vehicle}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{state operatable}");
                    FileArray.Add("\t\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t}");
                    FileArray.Add("\t\t\t\t{actions");
                    FileArray.Add("\t\t\t\t\t{\"set_i\"");
                    FileArray.Add("\t\t\t\t\t\t{var \"victory$\"}");
                    FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
                    FileArray.Add("\t\t\t\t\t\t{value 1}");
                    FileArray.Add("\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t}");
                    FileArray.Add("\t\t\t}");
                }
            }

            // Mirrors computereliminated for the friendly player: no living friendly humans and no
            // operable friendly vehicles set victory to -1. It is written for every mission.
            FileArray.Add("\t\t\t{\"tasks/playereliminated\"");
            FileArray.Add("\t\t\t\t{condition");
            FileArray.Add("\t\t\t\t\t{expression \"!1 & !2\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            FileArray.Add("\t\t\t\t\t\t{\"1.entities\"");
            FileArray.Add("\t\t\t\t\t\t\t{selector");
            FileArray.Add("\t\t\t\t\t\t\t\t{player \"" + PlayerType.FriendlyPlayer + "\"}");
            FileArray.Add("\t\t\t\t\t\t\t\t{type human}");
            FileArray.Add("\t\t\t\t\t\t\t\t{state \"not dead\"}");
            FileArray.Add("\t\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t{\"2.entities\"");
            FileArray.Add("\t\t\t\t\t\t\t{selector");
            FileArray.Add("\t\t\t\t\t\t\t\t{player \"" + PlayerType.FriendlyPlayer + "\"}");
            FileArray.Add("\t\t\t\t\t\t\t\t{type vehicle}");
            FileArray.Add("\t\t\t\t\t\t\t\t{state operatable}");
            FileArray.Add("\t\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value -1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            // Mission-type triggers are skipped entirely during transit. Types other than these
            // three add no objective triggers.
            if (!campaign.CurrentOperationTemplate.Transit)
            {
                if (_missiondata.MissionType == MissionData.MissionTypeEnum.TakeAndHoldSimultaneous)
                {
                    WriteTakeAndHoldSimultaneous();
                }
                else if (_missiondata.MissionType == MissionData.MissionTypeEnum.ApproachAndClearTimed)
                {
                    WriteApproachAndClearTimed();
                }
                else if (_missiondata.MissionType == MissionData.MissionTypeEnum.WaveDefense)
                {
                    WriteWaveDefense();
                }
            }

            // Fires when victory is 1, marks every objective task complete and shows the win
            // message.
            FileArray.Add("\t\t\t{\"tasks/success\"");
            FileArray.Add("\t\t\t\t{condition");
            FileArray.Add("\t\t\t\t\t{terms");
            FileArray.Add("\t\t\t\t\t\t{\"1.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            // Task names t0, t1, and so on exist only when the tasks list was written, so the same
            // test applies.
            if(_missiondata.MissionType != MissionData.MissionTypeEnum.Infiltration && !campaign.CurrentOperationTemplate.Transit)
            {
                for(int u = 0; u < _missiondata.Objectives.Count; u++)
                {
                    FileArray.Add("\t\t\t\t\t{\"task\"");
                    FileArray.Add("\t\t\t\t\t\t{name \"t" + u + "\"}");
                    FileArray.Add("\t\t\t\t\t\t{state complete}");
                    FileArray.Add("\t\t\t\t\t}");
                }
            }
            FileArray.Add("\t\t\t\t\t{\"scenario\"");
            FileArray.Add("\t\t\t\t\t\t{message");
            FileArray.Add("\t\t\t\t\t\t\t{text \"$/01\"}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");
            // Fires when victory is -1, fails every objective task and shows the loss message.
            FileArray.Add("\t\t\t{\"tasks/failure\"");
            FileArray.Add("\t\t\t\t{condition");
            FileArray.Add("\t\t\t\t\t{terms");
            FileArray.Add("\t\t\t\t\t\t{\"1.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value -1}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            if (_missiondata.MissionType != MissionData.MissionTypeEnum.Infiltration && !campaign.CurrentOperationTemplate.Transit)
            {
                for (int u = 0; u < _missiondata.Objectives.Count; u++)
                {
                    FileArray.Add("\t\t\t\t\t{\"task\"");
                    FileArray.Add("\t\t\t\t\t\t{name \"t" + u + "\"}");
                    FileArray.Add("\t\t\t\t\t\t{state fail}");
                    FileArray.Add("\t\t\t\t\t}");
                }
            }

            FileArray.Add("\t\t\t\t\t{\"scenario\"");
            FileArray.Add("\t\t\t\t\t\t{message");
            FileArray.Add("\t\t\t\t\t\t\t{text \"$/00\"}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");
            // Closes the triggers block.
            FileArray.Add("\t\t}");

            // A second reinforcements block, holding the support entries; it is separate from the
            // one for unchecked units.
            if (_friendlyPlanes.Count > 0 || _missiondata.PlayerOffMapArtillerySupport > 0 || missionEntities.Count > 0 || missionSquads.Count > 0)
            {
                FileArray.Add("\t\t{reinforcements");
                FileArray.Add("\t\t\t{scoreTotal 0}");
                FileArray.Add("\t\t\t{scoreCurrent 0}");

                // airplanes
                if (_friendlyPlanes.Count > 0)
                {
                    foreach (KeyValuePair<int, MissionEntity> mp in _friendlyPlanes)
                    {
                        FileArray.Add("\t\t\t{\"closeairsupport" + mp.Key + "\"");
                        FileArray.Add("\t\t\t\t{state \"-\"}");
                        FileArray.Add("\t\t\t\t{text \"Close Air Support\"}");
                        // The plane entry's image is its entity type name.
                        FileArray.Add("\t\t\t\t{image \"" + mp.Value.entityType.type + "\"}");
                        FileArray.Add("\t\t\t\t{hint \"Click here and then click on the target area to call in air support\"}");
                        FileArray.Add("\t\t\t\t{count 1}");
                        FileArray.Add("\t\t\t\t{score 0}");
                        FileArray.Add("\t\t\t\t{delay 0}");
                        FileArray.Add("\t\t\t\t{eventEnd \"closeairsupport" + mp.Key + "\"}");
                        // The waypoint number comes from getActions. A plane whose Reserve flag
                        // matched no getActions call was never given one there.
                        FileArray.Add("\t\t\t\t{waypoint \"" + mp.Value.waypoint + "\"}");
                        FileArray.Add("\t\t\t}");
                    }
                }

                // artillery
                if (_missiondata.PlayerOffMapArtillerySupport > 0)
                {
                    for (int v = 0; v < _missiondata.PlayerOffMapArtillerySupport; v++)
                    {
                        // Drawn separately from the draw inside getFriendlyArtilleryTask, so the
                        // entry count and the loop length are independent random values.
                        int shellsQuantity = getSalvoQuantity();
                        FileArray.Add("\t\t\t{\"artillerysupport" + v + "\"");
                        FileArray.Add("\t\t\t\t{state \"-\"}");
                        FileArray.Add("\t\t\t\t{text \"Off-Map Artillery\"}");
                        FileArray.Add("\t\t\t\t{image \"" + campaign.PlayerTheatre.OffMapArtilleryIcon + "\"}");
                        FileArray.Add("\t\t\t\t{hint \"Click here and then click on the target area to call in artillery support\"}");
                        // With correction, the entry can be used that many times, each use firing
                        // one volley of tube count shells. Without correction it is used once, and
                        // the trigger multiplies the shells instead. Example with 4 tubes and a
                        // quantity of 3: three uses of 4 shells, against one use of 12.
                        if (campaign.PlayerTheatre.OffMapArtilleryCorrection)
                        {
                            FileArray.Add("\t\t\t\t{count " + shellsQuantity + "}");
                        }
                        else
                        {
                            FileArray.Add("\t\t\t\t{count 1}");
                        }
                        FileArray.Add("\t\t\t\t{score 0}");
                        FileArray.Add("\t\t\t\t{delay 0}");
                        FileArray.Add("\t\t\t\t{eventEnd \"artillerysupport" + v + "\"}");
                        // Reads the battery's waypoint by index; getFriendlyArtilleryTask has
                        // already appended one per battery in battery order.
                        FileArray.Add("\t\t\t\t{waypoint \"" + _friendlyArtilleryWaypoints[v] + "\"}");
                        FileArray.Add("\t\t\t}");
                    }
                }

                // allied entities
                if (missionEntities.Count > 0)
                {
                    foreach (Entity entity in missionEntities)
                    {
                        FileArray.Add("\t\t\t{\"movealliedtroops" + entity.MID + "\"");
                        FileArray.Add("\t\t\t\t{state \"-\"}");

                        string vehicleName = string.Empty;
                        EntityType vehicleType = _missiondata.getEntityManager().getVehicleEntityTypeFromType(entity.Type);
                        if(vehicleType != null)
                        {
                            vehicleName = vehicleType.name;
                        }
                        FileArray.Add("\t\t\t\t{text \"Request redeploy\\n" + vehicleName + "\"}");

                        string type = entity.Type;
                        EntityType vt = _missiondata.getEntityManager().getVehicleEntityTypeFromType(type);
                        // The image falls back to "icon" when the unit's type is not a known
                        // vehicle type.
                        FileArray.Add("\t\t\t\t{image \"" + (vt != null ? vt.type : "icon") + "\"}");

                        FileArray.Add("\t\t\t\t{hint \"Click here and then click on the target area to request allied troop redeployment\"}");
                        // A count of 99 lets allied redeploy requests be repeated across a
                        // mission.
                        FileArray.Add("\t\t\t\t{count 99}");
                        FileArray.Add("\t\t\t\t{score 0}");
                        FileArray.Add("\t\t\t\t{delay 0}");
                        FileArray.Add("\t\t\t\t{eventEnd \"movealliedtroops" + entity.MID + "\"}");
                        // Names the same waypoint that the allied move trigger sends the unit to.
                        FileArray.Add("\t\t\t\t{waypoint \"" + entity.Waypoint + "\"}");
                        FileArray.Add("\t\t\t}");
                    }
                }

                // allied squads
                if (missionSquads.Count > 0)
                {
                    foreach (Squad squad in missionSquads)
                    {
                        FileArray.Add("\t\t\t{\"movealliedtroops" + squad.Name + "\"");
                        FileArray.Add("\t\t\t\t{state \"-\"}");

                        // Tank platoons show their first member's vehicle type as the image; other
                        // squads show a generic icon and their soldier count.
                        if (squad.IsTankPlatoon)
                        {
                            FileArray.Add("\t\t\t\t{text \"Request redeploy\"}");

                            string type = squad.Members[0].Type;
                            EntityType vt = _missiondata.getEntityManager().getVehicleEntityTypeFromType(type);
                            // Reads the vehicle type's name with no null check, so the first
                            // member's type must be a known vehicle type.
                            FileArray.Add("\t\t\t\t{image \"" + vt.type + "\"}");
                        }
                        else
                        {
                            string numSoldiers = squad.Members.Count + " soldier";
                            if (squad.Members.Count != 1)
                            {
                                numSoldiers += "s";
                            }
                            FileArray.Add("\t\t\t\t{text \"Request redeploy\\nallied squad\\n(" + numSoldiers + ")\"}");
                            FileArray.Add("\t\t\t\t{image \"icon\"}");
                        }

                        FileArray.Add("\t\t\t\t{hint \"Click here and then click on the target area to request allied troop redeployment\"}");
                        FileArray.Add("\t\t\t\t{count 99}");
                        FileArray.Add("\t\t\t\t{score 0}");
                        FileArray.Add("\t\t\t\t{delay 0}");
                        FileArray.Add("\t\t\t\t{eventEnd \"movealliedtroops" + squad.Name + "\"}");
                        FileArray.Add("\t\t\t\t{waypoint \"" + squad.Waypoint + "\"}");
                        FileArray.Add("\t\t\t}");
                    }
                }

                // One halt entry serves every redeployable ally, matching the single haltallies
                // event and trigger.
                if (missionEntities.Count > 0 || missionSquads.Count > 0)
                {
                    FileArray.Add("\t\t\t{\"haltallies\"");
                    FileArray.Add("\t\t\t\t{state \"-\"}");
                    FileArray.Add("\t\t\t\t{text \"Request allied\\ntroops halt\"}");
                    FileArray.Add("\t\t\t\t{image \"icon\"}");
                    FileArray.Add("\t\t\t\t{hint \"Click here to request allied troops to halt\"}");
                    FileArray.Add("\t\t\t\t{count 99}");
                    FileArray.Add("\t\t\t\t{score 0}");
                    FileArray.Add("\t\t\t\t{delay 0}");
                    FileArray.Add("\t\t\t\t{eventEnd \"haltallies\"}");
                    FileArray.Add("\t\t\t}");
                }
                FileArray.Add("\t\t}");
            }
            
            // Waypoint numbers run in the same order they were handed out: mission waypoints,
            // friendly planes, player batteries, then each computer battery's target and spotter.
            if(_missiondata.Waypoints.Count > 0 || _friendlyPlaneWaypoints.Count > 0 || _friendlyArtilleryWaypoints.Count > 0 || _computerArtilleryData.Count > 0)
            {
                FileArray.Add("\t\t{waypoints");

                for(int p = 0; p < _missiondata.Waypoints.Count; p++)
                {
					// Mission waypoints are named by their list index, which is what units'
					// Waypoint values and the contact resume step (waypoint + 1) refer to.
					FileArray.Add(getWaypoint(p, _missiondata.Waypoints));
                }

                for(int p = 0; p < _friendlyPlaneWaypoints.Count; p++)
                {
                    // Friendly support waypoints carry no position, only the theatre's dispersion
                    // radius.
                    FileArray.Add(getSupportWaypoint(_friendlyPlaneWaypoints[p], campaign.PlayerTheatre.CloseAirSupportDispersionRadius, false, new PointF()));
                }

                for(int p = 0; p < _friendlyArtilleryWaypoints.Count; p++)
                {
                    FileArray.Add(getSupportWaypoint(_friendlyArtilleryWaypoints[p], campaign.PlayerTheatre.OffMapArtilleryDispersionRadius, false, new PointF()));
                }

                for(int p = 0; p < _computerArtilleryData.Count; p++)
                {
                    // Computer battery waypoints do carry positions: the target with the computer
                    // theatre's dispersion radius, the spotter with radius 0, which writes no
                    // radius line.
                    FileArray.Add(getSupportWaypoint(_computerArtilleryData[p].computerArtilleryWaypoint, campaign.ComputerTheatre.OffMapArtilleryDispersionRadius, true, _computerArtilleryData[p].computerArtilleryWaypointPosition));
                    FileArray.Add(getSupportWaypoint(_computerArtilleryData[p].spotterWaypoint, 0, true, _computerArtilleryData[p].spotterWaypointPosition));
                }
                FileArray.Add("\t\t}");
            }
            // Closes the Helpers section opened before the events.
            FileArray.Add("\t}");
            // Players are written as a fixed block: user 1 and an 8 by 8 diplomacy table that does
            // not depend on mission data.
            FileArray.Add("\t{Players");
            FileArray.Add("\t\t{user 1}");
            FileArray.Add("\t\t{diplomacy");

            FileArray.Add("\t\t\t1 1 2 1 2 1 1 0");
            FileArray.Add("\t\t\t1 1 1 2 1 1 1 0");
            FileArray.Add("\t\t\t2 1 1 1 2 1 1 0");
            FileArray.Add("\t\t\t1 2 1 1 1 1 1 0");
            FileArray.Add("\t\t\t2 1 2 1 1 1 1 0");
            FileArray.Add("\t\t\t1 1 1 1 1 1 1 0");
            FileArray.Add("\t\t\t1 1 1 1 1 1 1 0");
            FileArray.Add("\t\t\t0 0 0 0 0 0 0 1");

            FileArray.Add("\t\t}");
            FileArray.Add("\t}");
            FileArray.Add("\t{Squads");

            // Each squad definition is given the first player to compare against.
            for(int p = 0; p < _missiondata.getSquadManager().getCount(); p++)
            {                
                FileArray.Add(_missiondata.getSquadManager().getDefinition(p, _missiondata.getFirstPlayer()));
            }
            FileArray.Add("\t}");

            // The template script is appended after all generated sections, with its placeholders
            // replaced by map positions.
            if(mtemplate != null)
            {
                string script = mtemplate.Script;
                // The template's special victory effect is copied to the current operation even
                // when the script has no placeholders.
                campaign.CurrentOperation.SpecialVictoryEffect = mtemplate.SpecialVictoryEffect;

                PointF midPosition = _missiondata.getMap().getRandomLocationNearCenter();
                // The far reference point comes from the edge two steps on from the first player's
                // edge, wrapped by Map.Rollover.
                int side = Map.Rollover(_missiondata.getFirstPlayer().Edge + 2);
                PointF farPosition = _missiondata.getMap().getRandomLocation(side);

                // Every occurrence of this placeholder gets the same middle position.
                script = script.Replace("[objectivePositionMiddle]", Local.FloatToString(midPosition.X) + " " + Local.FloatToString(midPosition.Y));
                // Each occurrence of these placeholders gets its own random point near the middle
                // position: within 100 for the normal form, within 500 for the wide form.
                script = ReplacePositionOccurrences(script, "[placeNearObjectivePositionMiddle]", midPosition, 100);
                script = ReplacePositionOccurrences(script, "[placeNearObjectivePositionMiddleWideRadius]", midPosition, 500);

                // Same scheme around the far position: one shared exact position, then separate
                // nearby points within 100 and within 500.
                script = script.Replace("[objectivePositionOppositeSide]", Local.FloatToString(farPosition.X) + " " + Local.FloatToString(farPosition.Y));
                script = ReplacePositionOccurrences(script, "[placeNearObjectivePositionOppositeSide]", farPosition, 100);
                script = ReplacePositionOccurrences(script, "[placeNearObjectivePositionOppositeSideWideRadius]", farPosition, 500);

                // Each occurrence of this placeholder gets a separate random location anywhere on
                // the map.
                script = ReplacePositionOccurrences(script, "[randomPosition]");

                FileArray.Add(script);
            }

            // Closes the mission block opened in the constructor; WriteFile then saves the buffer.
            FileArray.Add("}");
			
            WriteFile();
        }

        /// <summary>
        /// Writes three triggers for holding every objective at the same time. captureobjectives
        /// starts a hold timer when all zones are held, loseobjectives counts a loss while the
        /// timer runs, and objectivecapture declares victory once a hold has run its full time.
        /// They share captured1, captured2, lost and timeractive.
        /// </summary>
        private void WriteTakeAndHoldSimultaneous()
        {
            FileArray.Add("\t\t\t{\"tasks/captureobjectives\"");
            FileArray.Add("\t\t\t\t{autoreset}");
            FileArray.Add("\t\t\t\t{condition");

            int count = _missiondata.Objectives.Count;
            string expression1 = "";
            for (int n = 0; n < count; n++)
            {
                // Each objective has four terms from insertObjectiveTasks: friendly humans,
                // friendly vehicles, enemy humans, enemy vehicles. The objective is held when
                // either friendly term is true and neither enemy term is.
                int N = n * 4;
                // With two objectives the expression is "((1 | 2) & !3 & !4) & ((5 | 6) & !7 &
                // !8)", so every zone must be held together.
                expression1 = expression1 + "((" + (N + 1) + " | " + (N + 2) + ") & !" + (N + 3) + " & !" + (N + 4) + ")";
                if(n < count - 1)
                {
                    expression1 = expression1 + " & ";
                }
            }
            FileArray.Add("\t\t\t\t\t{expression \"" + expression1 + "\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            // Writes the numbered terms the expression refers to; it assumes the player range from
            // FriendlyPlayer to EnemyPlayers yields four terms per objective.
            insertObjectiveTasks(PlayerType.FriendlyPlayer, PlayerType.EnemyPlayers);
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            // captured1 counts holds that started. The timer runs for the mission's Time, and
            // captured2 counts holds that lasted that long.
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"captured1$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"+\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"timeractive$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"timer\"");
            FileArray.Add("\t\t\t\t\t\t{time \"" + _missiondata.Time + "\"}");
            FileArray.Add("\t\t\t\t\t\t{title \"$/timer_hold\"}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"delay\"");
            FileArray.Add("\t\t\t\t\t\t{time " + _missiondata.Time + "}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"captured2$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"+\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            FileArray.Add("\t\t\t{\"tasks/loseobjectives\"");
            FileArray.Add("\t\t\t\t{autoreset}");
            FileArray.Add("\t\t\t\t{condition");

            expression1 = "";
            for (int n = 0; n < count; n++)
            {
                int N = n * 4;
                // An objective is lost when it has no friendly unit or has an enemy one. Two
                // objectives give "((!1 & !2) | 3 | 4) | ((!5 & !6) | 7 | 8)".
                expression1 = expression1 + "((!" + (N + 1) + " & !" + (N + 2) + ") | " + (N + 3) + " | " + (N + 4) + ")";

                if (n < count - 1)
                {
                    expression1 = expression1 + " | ";
                }
            }
            // The timer test takes the number after the objective terms: two objectives use terms
            // 1 to 8, so it is term 9.
            int timerTerm = (count * 4) + 1;
            FileArray.Add("\t\t\t\t\t{expression \"(" + expression1 + ") & " + timerTerm + "\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            // Writes the same objective terms again, followed by the timer term, so this trigger's
            // numbering matches its expression.
            insertObjectiveTasks(PlayerType.FriendlyPlayer, PlayerType.EnemyPlayers);
            FileArray.Add("\t\t\t\t\t\t{\"" + timerTerm + ".cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"timeractive$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            // A loss while the timer runs clears timeractive, counts the loss and hides the timer.
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"timeractive$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 0}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"lost$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"+\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"timer\"");
            FileArray.Add("\t\t\t\t\t\t{hide}");
            FileArray.Add("\t\t\t\t\t\t{title \"\"}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            FileArray.Add("\t\t\t{\"tasks/objectivecapture\"");
            FileArray.Add("\t\t\t\t{autoreset}");
            FileArray.Add("\t\t\t\t{condition");
            // Victory needs a hold to have started (captured1 > 0), every started hold to have
            // completed (captured1 == captured2), and more holds than losses. Example: one
            // uninterrupted hold gives 1, 1 and 0, which wins. After one loss and a retake,
            // captured1 is 2 and lost is 1, so it wins once captured2 reaches 2.
            FileArray.Add("\t\t\t\t\t{expression \"1 & 2 & 3\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            FileArray.Add("\t\t\t\t\t\t{\"1.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"captured1$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \">\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 0}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t{\"2.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"captured1$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value \"captured2$\"}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t{\"3.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"captured1$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \">\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value \"lost$\"}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");
        }

        /// <summary>
        /// Writes the triggers for a timed clear. A countdown runs for the mission's Time and then
        /// sets timeractive to 2. Holding every objective sets captured1, and reaching them sets
        /// approached. objectiveclear wins if captured1 is set while victory is still 0;
        /// timerexpired loses if time ran out with nothing captured.
        /// </summary>
        private void WriteApproachAndClearTimed()
        {
            // The starttimer trigger has no condition. It shows the timer, waits the mission time,
            // then marks expiry with timeractive = 2 and hides the timer.
            FileArray.Add("\t\t\t{\"tasks/starttimer\"");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"timeractive$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"timer\"");
            FileArray.Add("\t\t\t\t\t\t{time \"" + _missiondata.Time + "\"}");
            FileArray.Add("\t\t\t\t\t\t{title \"$/timer_clear\"}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"delay\"");
            FileArray.Add("\t\t\t\t\t\t{time " + _missiondata.Time + "}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"timeractive$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 2}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"timer\"");
            FileArray.Add("\t\t\t\t\t\t{hide}");
            FileArray.Add("\t\t\t\t\t\t{title \"\"}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            FileArray.Add("\t\t\t{\"tasks/captureobjectives\"");
            FileArray.Add("\t\t\t\t{condition");

            int count = _missiondata.Objectives.Count;
            string expression1 = "";
            for (int n = 0; n < count; n++)
            {
                int N = n * 4;
                // Same four-terms-per-objective capture test as the simultaneous hold: friendly
                // present and no enemy in every zone.
                expression1 = expression1 + "((" + (N + 1) + " | " + (N + 2) + ") & !" + (N + 3) + " & !" + (N + 4) + ")";
                if (n < count - 1)
                {
                    expression1 = expression1 + " & ";
                }
            }
            FileArray.Add("\t\t\t\t\t{expression \"" + expression1 + "\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            insertObjectiveTasks(PlayerType.FriendlyPlayer, PlayerType.EnemyPlayers);
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"captured1$\"}");
            // Here captured1 is set to 1 rather than counted.
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            FileArray.Add("\t\t\t{\"tasks/approachobjectives\"");
            FileArray.Add("\t\t\t\t{condition");

            expression1 = "";
            for (int n = 0; n < count; n++)
            {
                // The approach test only checks friendly units, so it has two terms per objective:
                // two objectives give "(1 | 2) & (3 | 4)".
                int N = n * 2;
                expression1 = expression1 + "(" + (N + 1) + " | " + (N + 2) + ")";
                if (n < count - 1)
                {
                    expression1 = expression1 + " & ";
                }
            }
            FileArray.Add("\t\t\t\t\t{expression \"" + expression1 + "\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            // Passing FriendlyPlayer as both start and end limits the terms to friendly humans and
            // vehicles, matching the two-term expression.
            insertObjectiveTasks(PlayerType.FriendlyPlayer, PlayerType.FriendlyPlayer);
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"approached$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            // Loses when the timer has expired (timeractive == 2) and captured1 is still 0.
            FileArray.Add("\t\t\t{\"tasks/timerexpired\"");
            FileArray.Add("\t\t\t\t{condition");
            FileArray.Add("\t\t\t\t\t{expression \"1 & 2\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            FileArray.Add("\t\t\t\t\t\t{\"1.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"timeractive$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 2}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t{\"2.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"captured1$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 0}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");

            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value -1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            // Wins when captured1 is set and victory is still undecided, then hides the timer; a
            // loss already recorded blocks this.
            FileArray.Add("\t\t\t{\"tasks/objectiveclear\"");
            FileArray.Add("\t\t\t\t{condition");
            FileArray.Add("\t\t\t\t\t{expression \"1 & 2\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            FileArray.Add("\t\t\t\t\t\t{\"1.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"captured1$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \">\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 0}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t{\"2.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 0}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");

            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");

            FileArray.Add("\t\t\t\t\t{\"timer\"");
            FileArray.Add("\t\t\t\t\t\t{hide}");
            FileArray.Add("\t\t\t\t\t\t{title \"\"}");
            FileArray.Add("\t\t\t\t\t}");

            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");
        }

        /// <summary>
        /// Writes the defence triggers. A countdown runs for the mission's Time. The objectives
        /// count as captured by the enemy when every zone has enemies and no friendly units, and
        /// that capture loses. Surviving the timer without it wins.
        /// </summary>
        private void WriteWaveDefense()
        {
            // Same starttimer pattern as the timed clear, with the defend title.
            FileArray.Add("\t\t\t{\"tasks/starttimer\"");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"timeractive$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"timer\"");
            FileArray.Add("\t\t\t\t\t\t{time \"" + _missiondata.Time + "\"}");
            FileArray.Add("\t\t\t\t\t\t{title \"$/timer_defend\"}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"delay\"");
            FileArray.Add("\t\t\t\t\t\t{time " + _missiondata.Time + "}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"timeractive$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 2}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t{\"timer\"");
            FileArray.Add("\t\t\t\t\t\t{hide}");
            FileArray.Add("\t\t\t\t\t\t{title \"\"}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            FileArray.Add("\t\t\t{\"tasks/captureobjectives\"");
            FileArray.Add("\t\t\t\t{condition");
            int count = _missiondata.Objectives.Count;
            string expression1 = "";
            for (int n = 0; n < count; n++)
            {
                int N = n * 4;
                // Reversed capture test: no friendly humans or vehicles and some enemy in the
                // zone. Two objectives give "(!1 & !2 & (3 | 4)) & (!5 & !6 & (7 | 8))".
                expression1 = expression1 + "(!" + (N + 1) + " & !" + (N + 2) + " & (" + (N + 3) + " | " + (N + 4) + "))";
                if (n < count - 1)
                {
                    expression1 = expression1 + " & ";
                }
            }
            FileArray.Add("\t\t\t\t\t{expression \"" + expression1 + "\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            insertObjectiveTasks(PlayerType.FriendlyPlayer, PlayerType.EnemyPlayers);
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"captured1$\"}");
            // captured1 here marks enemy capture, which objectivelost turns into a loss.
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            FileArray.Add("\t\t\t{\"tasks/timerexpired\"");
            FileArray.Add("\t\t\t\t{condition");
            // Wins when the timer has expired, the enemy never captured, and no result is set yet.
            FileArray.Add("\t\t\t\t\t{expression \"1 & 2 & 3\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            FileArray.Add("\t\t\t\t\t\t{\"1.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"timeractive$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 2}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t{\"2.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"captured1$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 0}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t\t{\"3.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \"==\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 0}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");

            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value 1}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");

            // Any enemy capture sets victory to -1 and hides the timer.
            FileArray.Add("\t\t\t{\"tasks/objectivelost\"");
            FileArray.Add("\t\t\t\t{condition");
            FileArray.Add("\t\t\t\t\t{expression \"1\"}");
            FileArray.Add("\t\t\t\t\t{terms");
            FileArray.Add("\t\t\t\t\t\t{\"1.cmp_i\"");
            FileArray.Add("\t\t\t\t\t\t\t{var \"captured1$\"}");
            FileArray.Add("\t\t\t\t\t\t\t{op \">\"}");
            FileArray.Add("\t\t\t\t\t\t\t{value 0}");
            FileArray.Add("\t\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t\t}");
            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t\t{actions");
            FileArray.Add("\t\t\t\t\t{\"set_i\"");
            FileArray.Add("\t\t\t\t\t\t{var \"victory$\"}");
            FileArray.Add("\t\t\t\t\t\t{op \"=\"}");
            FileArray.Add("\t\t\t\t\t\t{value -1}");
            FileArray.Add("\t\t\t\t\t}");

            FileArray.Add("\t\t\t\t\t{\"timer\"");
            FileArray.Add("\t\t\t\t\t\t{hide}");
            FileArray.Add("\t\t\t\t\t\t{title \"\"}");
            FileArray.Add("\t\t\t\t\t}");

            FileArray.Add("\t\t\t\t}");
            FileArray.Add("\t\t\t}");
        }

        /// <summary>
        /// Whole-map variant: radius -1 makes the worker pick an unrestricted random location for
        /// each occurrence.
        /// </summary>
        private string ReplacePositionOccurrences(string script, string oldValue)
        {
            return ReplacePositionOccurrences(script, oldValue, new PointF(), -1);
        }

        /// <summary>
        /// Replaces each occurrence of oldValue with its own "X Y" position: near referencePosition
        /// within radius when radius is 0 or more, anywhere on the map when it is negative. Returns
        /// the script unchanged in content apart from those replacements.
        /// </summary>
        private string ReplacePositionOccurrences(string script, string oldValue, PointF referencePosition, int radius)
        {
            string result = string.Empty;

            // Splitting on the placeholder gives one more piece than there are occurrences:
            // "a[P]b[P]c" becomes "a", "b", "c", rebuilt as "a x1 y1b x2 y2c" with two separate
            // positions.
            string[] tags = script.Split(new string[] { oldValue }, StringSplitOptions.None);
            for (int n = 0; n < tags.Length; n++)
            {
                string tag = tags[n];
                result = result + tag;
                PointF position = new PointF();
                if (radius < 0)
                {
                    // A position is drawn for every piece, including the last, but only the pieces
                    // before a gap use theirs.
                    position = _missiondata.getMap().getRandomLocation();
                }
                else
                {
                    position = _missiondata.getMap().getRandomLocationNear(referencePosition, radius);
                }

                // Positions go only between pieces, so a script with no occurrence comes back as
                // it was.
                if (n < tags.Length - 1)
                {
                    result = result + Local.FloatToString(position.X) + " " + Local.FloatToString(position.Y);
                }
            }
            return result;
        }

        /// <summary>
        /// Random shell multiplier for artillery: starts at 1 and adds 1 for each of nine rolls of
        /// 0 out of 0 to 2. The result is 1 to 10, about 4 on average.
        /// </summary>
        private static int getSalvoQuantity()
        {
            int shellsQuantity = 1;
            for (int n = 0; n < 9; n++)
            {
                int barrageTubesChance = Campaign.random.Next(3);
                if (barrageTubesChance == 0)
                {
                    shellsQuantity++;
                }
            }
            return shellsQuantity;
        }

        /// <summary>
        /// Writes numbered entity terms for each objective zone and each player number from
        /// startPlayer to endPlayer inclusive. Each player gets two terms: living humans, then
        /// operable vehicles. Numbering runs objective by objective, so with two players objective
        /// 0 uses terms 1 to 4 and objective 1 uses terms 5 to 8.
        /// </summary>
        private void insertObjectiveTasks(int startPlayer, int endPlayer)
        {
            int count = _missiondata.Objectives.Count;
            int term = 0;
            for (int n = 0; n < count; n++)
            {
                // The loop runs over the numeric range of player numbers, so the expressions built
                // around it depend on how many numbers lie between the two bounds.
                for (int playerNumber = startPlayer; playerNumber <= endPlayer; playerNumber++)
                {
                    term++;
                    FileArray.Add("\t\t\t\t\t\t{\"" + term + ".entities\"");
                    FileArray.Add("\t\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t\t{zone \"obj" + n + "\"}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{player \"" + playerNumber + "\"}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{type human}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{state \"not dead\"}");
                    FileArray.Add("\t\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t}");
                    term++;
                    FileArray.Add("\t\t\t\t\t\t{\"" + term + ".entities\"");
                    FileArray.Add("\t\t\t\t\t\t\t{selector");
                    FileArray.Add("\t\t\t\t\t\t\t\t{zone \"obj" + n + "\"}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{player \"" + playerNumber + "\"}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{type vehicle}");
                    FileArray.Add("\t\t\t\t\t\t\t\t{state operatable}");
                    FileArray.Add("\t\t\t\t\t\t\t}");
                    FileArray.Add("\t\t\t\t\t\t}");
                }
            }
        }

        /// <summary>
        /// Returns one mission waypoint named by its index, at the point's X and Y with height 0. A
        /// point that has a transition writes that link; otherwise the waypoint gets an
        /// actor_to_cover command.
        /// </summary>
        public string getWaypoint(int Index, List<Point3D> waypointarray)
        {
            Point3D vector = waypointarray[Index];
            string s = "\t\t\t{\"" + Index + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{position " + Local.FloatToString(vector.X) + " " + Local.FloatToString(vector.Y) + " 0}" + System.Environment.NewLine;

            // A Transition of -1 or less means none.
            if (vector.Transition > -1)
            {
                s = s + "\t\t\t\t{transition \"" + vector.Transition + "\"}" + System.Environment.NewLine;
            }
            else
            {
                s = s + "\t\t\t\t{commands" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t{\"actor_to_cover\"}" + System.Environment.NewLine;
                s = s + "\t\t\t\t}" + System.Environment.NewLine;
            }

            s = s + "\t\t\t}";

            return s;
        }

        /// <summary>
        /// Returns a support waypoint named by its absolute number. Position is written only when
        /// usePosition is true, and radius only when it is positive.
        /// </summary>
        public string getSupportWaypoint(int absoluteIndex, int radius, bool usePosition, PointF position)
        {
            string s = "\t\t\t{\"" + absoluteIndex + "\"" + System.Environment.NewLine;

            if(usePosition)
            {
                s = s + "\t\t\t\t{position " + Local.FloatToString(position.X) + " " + Local.FloatToString(position.Y) + " 0}" + System.Environment.NewLine;
            }

            if (radius > 0)
            {
                s = s + "\t\t\t\t{radius " + radius + "}" + System.Environment.NewLine;
            }

            s = s + "\t\t\t}";

            return s;
        }

        /// <summary>
        /// Orders for non-reserve units without a wave tag.
        /// </summary>
        private string getActions(Campaign campaign)
        {
            return getActions(false, campaign);
        }

        /// <summary>
        /// Orders for units with the given reserve flag and no wave tag.
        /// </summary>
        private string getActions(bool reserve, Campaign campaign)
        {
            return getActions(reserve, null, campaign);
        }

        /// <summary>
        /// Builds the order actions for squads, then single units, whose reserve flag and wave tag
        /// match. Along the way it gives every friendly AI plane with that reserve flag the next
        /// support waypoint number, whatever its tag.
        /// </summary>
        private string getActions(bool reserve, string waveTag, Campaign campaign)
        {
            string s = "";
            // Passed as the upper bound of each unit's random extra delay, so each gets 1 or 2
            // seconds.
            int delay = 2;
            for (int e = 0; e < _missiondata.getSquadManager().getCount(); e++)
            {
                Squad squad = _missiondata.getSquadManager().getSquad(e);
                // Crew squads are skipped. The string comparison is by value, and a null waveTag
                // matches only squads with no tag.
                if (!squad.Crew && squad.Reserve == reserve && waveTag == squad.Tag)
                {
                    if (squad.IsTankPlatoon)
                    {
                        // Tank platoons move as one squad by name; other squads get per-member MID
                        // orders plus a squad-level assault state.
                        s = s + getSquadAction(squad.Name, squad.player, delay, squad.Waypoint);
                    }
                    else
                    {
                        // getMIDs output is prefixed with a space so it can follow "{mids"
                        // directly.
                        string MIDs = " " + squad.getMIDs();
                        s = s + getAction(true, -1, MIDs, squad.player, delay, reserve, squad.Waypoint, squad.Name, campaign);
                    }
                }
            }

            for (int e = 0; e < _missiondata.getEntityManager().getCount(); e++)
            {
                Entity entity = _missiondata.getEntityManager().getEntity(e);
                EntityType entitytype = _missiondata.getEntityManager().getEntityType(e);
                // A friendly AI plane gets no movement order. It takes the next support waypoint,
                // and its _friendlyPlanes entry, added in the first entity pass, records the
                // number.
                if (entitytype != null && entitytype.category == Categories.Air && entity.player.Number == PlayerType.FriendlyAIPlayer && entity.Reserve == reserve)
                {
                    _friendlyPlaneWaypoints.Add(_maxSupportWaypoint);
                    _friendlyPlanes[entity.MID].waypoint = _maxSupportWaypoint;
                    _maxSupportWaypoint++;
                }
                else if (entity.Parent == null && entity.squad == null && entity.Reserve == reserve && waveTag == entity.Tag)
                {
                    // Single units only: no parent, not in a squad, and with a matching reserve
                    // flag and wave tag.
                    string MIDs = " " + entity.MID;
                    s = s + getAction(entity.Human, entity.MID, MIDs, entity.player, delay, reserve, entity.Waypoint, null, campaign);
                }
            }
            return s;
        }

        /// <summary>
        /// Returns an actor_to_waypoint order for a unit or squad with a waypoint, optionally an
        /// assault movement state, and optionally a short delay. Returns an empty string when the
        /// waypoint is -1 or the unit's player may not be ordered.
        /// </summary>
        private string getAction(bool Human, int MID, string MIDs, Player player, int randomdelay, bool reserve, int waypoint, string squadName, Campaign campaign)
        {
            string s = "";
            if (waypoint > -1)
            {
                // Index-0 players' units get orders only when the Playerorders setting is on;
                // higher-indexed players always do.
                if (_missiondata.Settings.Playerorders || player.Index > 0)
                {
                    s = s + "\t\t\t\t\t{\"actor_to_waypoint\"" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t{waypoint \"" + waypoint + "\"}" + System.Environment.NewLine;
                    // Squads pass MID -1 and are not recorded. A single unit's MID is recorded
                    // once, and a second order for the same MID would throw.
                    if (MID > -1)
                    {
                        _MIDwaypointMap.Add(MID, waypoint);
                    }
                    s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
                    // One roll of 0 to 2 chooses assault speed. Reserve units get it on 1 or 2
                    // (two chances in three); others get it only on 0 (one chance in three).
                    int n = Campaign.random.Next(3);
                    if ((reserve && n > 0) || (!reserve && n < 1))
                    {
                        // Assault is never set in Infiltration missions or during transit.
                        if(_missiondata.MissionType != MissionData.MissionTypeEnum.Infiltration && !campaign.CurrentOperationTemplate.Transit)
                        {
                            // Single units get an actor speed; squads get a squad-level movement
                            // mode by name.
                            if(squadName == null)
                            {
                                s = s + "\t\t\t\t\t{\"actor_state\"" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t{movement" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t\t{speed assault}" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
                            }
                            else
                            {
                                s = s + "\t\t\t\t\t{\"squad_state\"" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t{squad " + squadName + "}" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t{movement" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t\t{mode assault}" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                                s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
                            }
                        }
                    }
                    if (randomdelay > 0)
                    {
                        // Next(randomdelay) + 1 gives 1 to randomdelay seconds: with 2, either 1
                        // or 2.
                        int delay = Campaign.random.Next(randomdelay) + 1;
                        s = s + "\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;
                        s = s + "\t\t\t\t\t\t{time " + delay + "}" + System.Environment.NewLine;
                        s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Tank platoon version: a squad_to_waypoint order by name, recorded in
        /// _squadNameWaypointMap, with the same player rule and random delay as getAction.
        /// </summary>
        private string getSquadAction(string squadName, Player player, int randomdelay, int waypoint)
        {
            string s = "";
            if (waypoint > -1)
            {
                if (_missiondata.Settings.Playerorders || player.Index > 0)
                {
                    s = s + "\t\t\t\t\t{\"squad_to_waypoint\"" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t{squad " + squadName + "}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t{waypoint \"" + waypoint + "\"}" + System.Environment.NewLine;
                    // Dictionary.Add throws if a squad name is ordered twice in one WriteMission.
                    _squadNameWaypointMap.Add(squadName, waypoint);
                    s = s + "\t\t\t\t\t}" + System.Environment.NewLine;

                    if (randomdelay > 0)
                    {
                        int delay = Campaign.random.Next(randomdelay) + 1;
                        s = s + "\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;
                        s = s + "\t\t\t\t\t\t{time " + delay + "}" + System.Environment.NewLine;
                        s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
                    }
                }
            }
            return s;
        }
        
        /// <summary>
        /// Declares one contact variable for each unit that getContactActions will give contact
        /// triggers, so each trigger's variable exists.
        /// </summary>
        private string getContactVars()
        {
            string result = string.Empty;
            for (int n = 0; n < _missiondata.getEntityManager().getCount(); n++)
            {
                Entity entity = _missiondata.getEntityManager().getEntity(n);
                EntityType entitytype = _missiondata.getEntityManager().getEntityType(n);
                // Same filter as getContactActions: typed, top-level, not in a squad and not
                // aircraft.
                if (entitytype != null && entity.Parent == null && entity.squad == null && entitytype.category != Categories.Air)
                {
                    // The player rule here matches the one inside getContactAction, which writes
                    // nothing for units it rejects.
                    if (_missiondata.Settings.Playerorders || entity.player.Index > 0)
                    {
                        result = result + "\t\t\t{\"contactvar" + entity.MID.ToString() + "\"}" + System.Environment.NewLine;
                    }
                }
            }

            for(int n = 0; n < _missiondata.getSquadManager().getCount(); n++)
            {
                Squad squad = _missiondata.getSquadManager().getSquad(n);
                // Only non-crew tank platoons with at least one member get a squad contact
                // variable.
                if(!squad.Crew && squad.IsTankPlatoon && squad.Members.Count > 0)
                {
                    string squadName = squad.Name;
                    if(_missiondata.Settings.Playerorders || squad.player.Index > 0)
                    {
                        result = result + "\t\t\t{\"contactvar" + squadName + "\"}" + System.Environment.NewLine;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes contact and resume triggers for every unit and tank platoon that getContactVars
        /// declared, using the waypoints recorded while orders were built.
        /// </summary>
        private string getContactActions()
        {
            string result = string.Empty;
            for (int n = 0; n < _missiondata.getEntityManager().getCount(); n++)
            {
                Entity entity = _missiondata.getEntityManager().getEntity(n);
                EntityType entitytype = _missiondata.getEntityManager().getEntityType(n);
                if (entitytype != null && entity.Parent == null && entity.squad == null && entitytype.category != Categories.Air)
                {
                    int waypoint = -1;
                    // A unit that was never given a waypoint order keeps -1, so its triggers skip
                    // the drop-orders and resume-move steps.
                    if (_MIDwaypointMap.ContainsKey(entity.MID))
                    {
                        waypoint = _MIDwaypointMap[entity.MID];
                    }
                    result = result + getContactAction(entity.MID.ToString(), waypoint, entitytype.category, entity.player);
                }
            }

            for(int n = 0; n < _missiondata.getSquadManager().getCount(); n++)
            {
                Squad squad = _missiondata.getSquadManager().getSquad(n);
                if (!squad.Crew && squad.IsTankPlatoon && squad.Members.Count > 0)
                {
                    string squadName = squad.Name;
                    int waypoint = -1;
                    if (_squadNameWaypointMap.ContainsKey(squadName))
                    {
                        waypoint = _squadNameWaypointMap[squadName];
                    }

                    // The platoon's category comes from its first member's vehicle type, which
                    // must resolve.
                    string type = squad.Members[0].Type;
                    EntityType vt = _missiondata.getEntityManager().getVehicleEntityTypeFromType(type);
                    string MIDs = squad.getMIDs();
                    result = result + getSquadContactAction(MIDs, squadName, waypoint, vt.category, squad.player);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes two triggers for one unit. contactMID fires when the unit sees an enemy:
        /// indirect-fire units switch to firing, units on a waypoint drop their orders, and
        /// contactvarMID is set to 1. resumeMID fires when the unit no longer sees an enemy after a
        /// contact.
        /// </summary>
        private string getContactAction(string mid, int waypoint, int category, Player player)
        {
            string result = string.Empty;
            // Units the player rule rejects get no triggers at all, leaving an empty string.
            if (_missiondata.Settings.Playerorders || player.Index > 0)
            {
                // Space-prefixed so it can follow "{mids" directly.
                string MIDs = " " + mid;
                result = "\t\t\t{\"contact" + mid + "\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t{autoreset}" + System.Environment.NewLine;
                result = result + "\t\t\t\t{condition" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t{terms" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{\"1.see_enemy\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t{actions" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t{\"actor_state\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;

                // Indirect-fire units switch their cannon to firing; others drop orders only if
                // they had a waypoint order, otherwise the actor_state holds only the selector.
                switch(category)
                {
                    case Categories.IndirectFire:
                        result = result + "\t\t\t\t\t\t{cannon fire}" + System.Environment.NewLine;
                        break;
                    default:
                        if (waypoint > -1)
                        {
                            result = result + "\t\t\t\t\t\t{drop orders}" + System.Environment.NewLine;
                        }
                        break;
                }
                result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t{\"set_i\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{var \"contactvar" + mid + "$\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{op \"=\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{value 1}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t}" + System.Environment.NewLine;

                result = result + "\t\t\t{\"resume" + mid + "\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t{autoreset}" + System.Environment.NewLine;
                result = result + "\t\t\t\t{condition" + System.Environment.NewLine;
                // Resume needs no current sighting (!1) and a past contact (2).
                result = result + "\t\t\t\t\t{expression \"!1 & 2\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t{terms" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{\"1.see_enemy\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{\"2.cmp_i\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{var \"contactvar" + mid + "$\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{op \"==\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{value 1}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t{actions" + System.Environment.NewLine;
                // Indirect fire goes back to cannon move; other units on a waypoint are sent to
                // the next waypoint number.
                switch (category)
                {
                    case Categories.IndirectFire:
                        result = result + "\t\t\t\t\t{\"actor_state\"" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t\t{cannon move}" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                        break;
                    default:
                        if (waypoint > -1)
                        {
                            // Resumes toward the waypoint numbered one past the original: from
                            // waypoint 3 to waypoint 4.
                            int adjacentWaypoint = waypoint + 1;
                            result = result + "\t\t\t\t\t{\"actor_to_waypoint\"" + System.Environment.NewLine;
                            result = result + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                            result = result + "\t\t\t\t\t\t\t{mids " + MIDs + "}" + System.Environment.NewLine;
                            result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                            result = result + "\t\t\t\t\t\t{waypoint \"" + adjacentWaypoint + "\"}" + System.Environment.NewLine;
                            result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                        }
                        break;
                }

                result = result + "\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t}" + System.Environment.NewLine;
            }
            return result;
        }

        /// <summary>
        /// Tank platoon version of getContactAction: same two triggers selecting every member's
        /// MID, with resume using squad_to_waypoint by name.
        /// </summary>
        private string getSquadContactAction(string MIDs, string squadName, int waypoint, int category, Player player)
        {
            string result = string.Empty;
            if (_missiondata.Settings.Playerorders || player.Index > 0)
            {
                result = "\t\t\t{\"contact" + squadName + "\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t{autoreset}" + System.Environment.NewLine;
                result = result + "\t\t\t\t{condition" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t{terms" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{\"1.see_enemy\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t{actions" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t{\"actor_state\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;

                switch (category)
                {
                    case Categories.IndirectFire:
                        result = result + "\t\t\t\t\t\t{cannon fire}" + System.Environment.NewLine;
                        break;
                    default:
                        if (waypoint > -1)
                        {
                            result = result + "\t\t\t\t\t\t{drop orders}" + System.Environment.NewLine;
                        }
                        break;
                }
                result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t{\"set_i\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{var \"contactvar" + squadName + "$\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{op \"=\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{value 1}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t}" + System.Environment.NewLine;

                result = result + "\t\t\t{\"resume" + squadName + "\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t{autoreset}" + System.Environment.NewLine;
                result = result + "\t\t\t\t{condition" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t{expression \"!1 & 2\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t{terms" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{\"1.see_enemy\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t{\"2.cmp_i\"" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{var \"contactvar" + squadName + "$\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{op \"==\"}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t\t\t{value 1}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t\t{actions" + System.Environment.NewLine;
                switch (category)
                {
                    case Categories.IndirectFire:
                        result = result + "\t\t\t\t\t{\"actor_state\"" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t\t{cannon move}" + System.Environment.NewLine;
                        result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                        break;
                    default:
                        if (waypoint > -1)
                        {
                            // Resumes the platoon toward the next waypoint number, as for single
                            // units.
                            int adjacentWaypoint = waypoint + 1;
                            result = result + "\t\t\t\t\t{\"squad_to_waypoint\"" + System.Environment.NewLine;
                            result = result + "\t\t\t\t\t\t{squad " + squadName + "}" + System.Environment.NewLine;
                            result = result + "\t\t\t\t\t\t{waypoint \"" + adjacentWaypoint + "\"}" + System.Environment.NewLine;
                            result = result + "\t\t\t\t\t}" + System.Environment.NewLine;
                        }
                        break;
                }

                result = result + "\t\t\t\t}" + System.Environment.NewLine;
                result = result + "\t\t\t}" + System.Environment.NewLine;
            }
            return result;
        }

        /// <summary>
        /// Returns an air attack task for one tagged plane against targetplayer, after a random
        /// delay and with a random number of runs.
        /// </summary>
        private string getAirTask(string taskname, string tag, int targetplayer)
        {
            string s = "";
            // Next(9) + 1 gives 1 to 9, so the delay is 40 to 120 seconds in steps of 10: a roll
            // of 0 gives 40.
            int delay = (Campaign.random.Next(9) + 1) * 10 + 30;
            // Runs range from 1 to AirAttackRunsMax; a maximum of 0 still gives 1 run.
            int runs = Campaign.random.Next(_missiondata.Settings.AirAttackRunsMax) + 1;
            s = s + "\t\t\t{\"tasks/" + taskname + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{time " + delay + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"air_attack\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{tag " + tag + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{enemies" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{player \"" + targetplayer + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{count " + runs + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{attack_altitude 17}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}";
            return s;
        }

        /// <summary>
        /// Returns a trigger that fires on the plane's support event, attacks its support waypoint,
        /// resets the event and re-arms itself so the support can be called again.
        /// </summary>
        private string getFriendlyAirTask(string taskname, MissionEntity missionEntity, int targetplayer)
        {
            Campaign.random.Next(3);
            // Runs are drawn the same way as for enemy planes: 1 to AirAttackRunsMax.
            int runs = Campaign.random.Next(_missiondata.Settings.AirAttackRunsMax) + 1;

            string s = "";
            // The trigger name is built from the plane's tag, but its condition waits on the event
            // named by taskname.
            s = s + "\t\t\t{\"reinforcement/" + missionEntity.tag + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{condition" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{terms" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"1.event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{id \"" + taskname + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"air_attack\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{tag " + missionEntity.tag + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{count " + runs + "}" + System.Environment.NewLine;

            s = s + "\t\t\t\t\t\t{random_weapon 0}" + System.Environment.NewLine;
            // Targets the support waypoint number getActions assigned to this plane.
            s = s + "\t\t\t\t\t\t{waypoint_to_attack \"" + missionEntity.waypoint + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            // Resetting the event and naming this trigger again lets the same support entry be
            // used repeatedly.
            s = s + "\t\t\t\t\t{\"event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{event \"" + taskname + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{mode reset}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{delay 0}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"trigger\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name \"reinforcement/" + missionEntity.tag + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}";
            return s;
        }

        /// <summary>
        /// Returns the trigger for one player battery and takes the next support waypoint number
        /// for it. The trigger hides the entry, activates and places the battery pointer, waits the
        /// theatre delay, fires a loop of explosions and deactivates the pointer. With correction
        /// it shows the entry again 3 seconds later. It then resets the event and re-arms itself.
        /// </summary>
        private string getFriendlyArtilleryTask(int battery, Campaign campaign)
        {
            string s = "";
            string tagevent = "artillerysupport" + battery;
            string tagentity = "battery" + battery;
            string triggername = "reinforcement/" + tagevent;
            // The waypoint number is taken and recorded before building the text, so the
            // reinforcement entry and waypoint list can refer to it.
            int waypoint = _maxSupportWaypoint;
            _friendlyArtilleryWaypoints.Add(_maxSupportWaypoint);
            _maxSupportWaypoint++;

            s = s + "\t\t\t{\"" + triggername + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{condition" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{terms" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"1.event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{id \"" + tagevent + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            // Hides the support entry while the strike is in progress.
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation hide}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"entity_state\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{tag " + tagentity + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{inactive off}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            // Moves the battery pointer to the target waypoint.
            s = s + "\t\t\t\t\t{\"placement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{tag " + tagentity + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{target_waypoint \"" + waypoint + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{time " + campaign.PlayerTheatre.OffMapArtilleryDelay + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;

            // Without correction, one call fires tubes times the salvo quantity: 4 tubes and a
            // quantity of 3 give 12 shells. With correction, each call fires only the tube count.
            int shellsCount = campaign.PlayerTheatre.OffMapArtilleryTubes;
            int shellsQuantity = getSalvoQuantity();
            if(!campaign.PlayerTheatre.OffMapArtilleryCorrection)
            {
                shellsCount = shellsCount * shellsQuantity;
            }

            // Each loop pass spawns one explosion at the waypoint and then waits 0.3 seconds.
            s = s + "\t\t\t\t\t{\"loop\" " + shellsCount + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"spawn\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{entity \"" + _missiondata.Settings.ArtilleryExplosionType + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{waypoint \"" + waypoint + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;

            s = s + "\t\t\t\t\t\t\t{time 0.3}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;

            s = s + "\t\t\t\t\t{\"entity_state\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{tag " + tagentity + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{inactive on}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;

            // Only with correction does the entry come back after 3 seconds; the entry's count
            // then limits how many times it is used.
            if (campaign.PlayerTheatre.OffMapArtilleryCorrection)
            {
                s = s + "\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t\t{time 3}" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t\t{operation show}" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            }

            // Resets the event and re-arms the trigger so the next use can fire it again.
            s = s + "\t\t\t\t\t{\"event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{event \"" + tagevent + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{mode reset}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{delay 0}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"trigger\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name \"" + triggername + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}";
            return s;
        }

        /// <summary>
        /// Returns two triggers for one allied unit. The first fires on its movealliedtroops event,
        /// hides the entry, sends the unit to its waypoint and shows the entry again after 15
        /// seconds. The second hides the entry for good once the unit no longer counts.
        /// </summary>
        private string getAlliedMoveTask(Entity entity, Campaign campaign)
        {
            string s = "";
            string tagevent = "movealliedtroops" + entity.MID;
            string triggername = "reinforcement/" + tagevent;

            s = s + "\t\t\t{\"" + triggername + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{condition" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{terms" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"1.event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{id \"" + tagevent + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation hide}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            // Always sends the unit to its own stored waypoint number.
            s = s + "\t\t\t\t\t{\"actor_to_waypoint\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{mids " + entity.MID + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{waypoint \"" + entity.Waypoint + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{time 15}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation show}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{event \"" + tagevent + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{mode reset}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{delay 0}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"trigger\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name \"" + triggername + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}" + System.Environment.NewLine;

            // The hide trigger has its own name, but it hides the move entry by the move event's
            // name.
            string hidetagevent = "hidemovealliedtroops" + entity.MID;
            triggername = "reinforcement/" + hidetagevent;
            s = s + "\t\t\t{\"" + triggername + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{condition" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{terms" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"1.entities\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{mids " + entity.MID + "}" + System.Environment.NewLine;

            // A vehicle stops counting when it is no longer operable, a human when it is dead; the
            // count must reach 0.
            if(!entity.Human)
            {
                s = s + "\t\t\t\t\t\t\t\t{state operatable}" + System.Environment.NewLine;
            }
            else
            {
                s = s + "\t\t\t\t\t\t\t\t{state \"not dead\"}" + System.Environment.NewLine;
            }   
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{count" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{op \"==\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{value 0}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation hide}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}";
            return s;
        }

        /// <summary>
        /// Squad version of the allied move triggers. Tank platoons move by squad name; other
        /// squads move by member MIDs. The hide trigger fires when no member counts any more.
        /// </summary>
        private string getAlliedMoveTask(Squad squad, Campaign campaign)
        {
            string s = "";
            string tagevent = "movealliedtroops" + squad.Name;
            string triggername = "reinforcement/" + tagevent;

            s = s + "\t\t\t{\"" + triggername + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{condition" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{terms" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"1.event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{id \"" + tagevent + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation hide}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;

            // Member MIDs are needed for the selectors even for tank platoons, whose hide test
            // selects them.
            string MIDs = squad.getMIDs();
            if (squad.IsTankPlatoon)
            {
                s = s + "\t\t\t\t\t{\"squad_to_waypoint\"" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t\t{squad " + squad.Name + "}" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t\t{waypoint \"" + squad.Waypoint + "\"}" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            }
            else
            {
                s = s + "\t\t\t\t\t{\"actor_to_waypoint\"" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t\t{waypoint \"" + squad.Waypoint + "\"}" + System.Environment.NewLine;
                s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            }

            s = s + "\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{time 15}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation show}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{event \"" + tagevent + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{mode reset}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{delay 0}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"trigger\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name \"" + triggername + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}" + System.Environment.NewLine;

            // The hide trigger name carries an extra "squad" so it cannot collide with an entity's
            // name.
            string hidetagevent = "hidemovealliedtroopssquad" + squad.Name;
            triggername = "reinforcement/" + hidetagevent;
            s = s + "\t\t\t{\"" + triggername + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{condition" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{terms" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"1.entities\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
            if(squad.IsTankPlatoon)
            {
                s = s + "\t\t\t\t\t\t\t\t{state operatable}" + System.Environment.NewLine;
            }
            else
            {
                s = s + "\t\t\t\t\t\t\t\t{state \"not dead\"}" + System.Environment.NewLine;
            }
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{count" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{op \"==\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{value 0}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation hide}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}";
            return s;
        }

        /// <summary>
        /// Returns the halt trigger and its hide trigger. On the haltallies event it hides the
        /// entry, dismisses tank platoons, drops orders for every FriendlyAIPlayer unit, recreates
        /// the platoons, waits 15 seconds, shows the entry and re-arms itself.
        /// </summary>
        private string getAlliedHaltTask(List<Entity> alliedEntities, List<Squad> alliedSquads)
        {
            string s = "";
            string tagevent = "haltallies";
            string triggername = "reinforcement/" + tagevent;
            s = s + "\t\t\t{\"" + triggername + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{condition" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{terms" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"1.event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{id \"" + tagevent + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation hide}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;

            // Tank platoons are dismissed before the orders drop.
            foreach (Squad squad in alliedSquads)
            {
                if (squad.IsTankPlatoon)
                {
                    s = s + "\t\t\t\t\t{\"squad_dismiss\"" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t{squad " + squad.Name + "}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
                }
            }

            // Drops orders for every unit owned by FriendlyAIPlayer, not only those in the lists.
            s = s + "\t\t\t\t\t{\"action\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{player \"" + PlayerType.FriendlyAIPlayer + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{drop orders}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;

            // Each tank platoon is recreated under its old name from the same MIDs.
            foreach (Squad squad in alliedSquads)
            {
                if (squad.IsTankPlatoon)
                {
                    s = s + "\t\t\t\t\t{\"squad_create\"" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t{mids " + squad.getMIDs() + "}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t{name " + squad.Name + "}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
                }
            }

            // The entry returns 15 seconds after a halt, then the event resets.
            s = s + "\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{time 15}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation show}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"event\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{event \"" + tagevent + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{mode reset}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{delay 0}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"trigger\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name \"" + triggername + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}" + System.Environment.NewLine;

            string hidetagevent = "hidehaltallies";
            triggername = "reinforcement/" + hidetagevent;
            s = s + "\t\t\t{\"" + triggername + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{condition" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{terms" + System.Environment.NewLine;

            // Terms are numbered across both lists, entities first: two entities and one squad
            // give terms 1, 2 and 3.
            int counter = 0;
            if (alliedEntities.Count > 0)
            {
                foreach (Entity entity in alliedEntities)
                {
                    counter++;
                    s = s + "\t\t\t\t\t\t{\"" + counter + ".entities\"" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t\t{mids " + entity.MID + "}" + System.Environment.NewLine;

                    if(!entity.Human)
                    {
                        s = s + "\t\t\t\t\t\t\t\t{state operatable}" + System.Environment.NewLine;
                    }
                    else
                    {
                        s = s + "\t\t\t\t\t\t\t\t{state \"not dead\"}" + System.Environment.NewLine;
                    }
                    s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t{count" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t\t{op \"==\"}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t\t{value 0}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                }
            }

            // Squads continue the numbering, selecting all their members together.
            if (alliedSquads.Count > 0)
            {
                foreach (Squad squad in alliedSquads)
                {
                    counter++;
                    string MIDs = squad.getMIDs();
                    s = s + "\t\t\t\t\t\t{\"" + counter + ".entities\"" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t\t{mids" + MIDs + "}" + System.Environment.NewLine;
                    if (squad.IsTankPlatoon)
                    {
                        s = s + "\t\t\t\t\t\t\t\t{state operatable}" + System.Environment.NewLine;
                    }
                    else
                    {
                        s = s + "\t\t\t\t\t\t\t\t{state \"not dead\"}" + System.Environment.NewLine;
                    }

                    s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t{count" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t\t{op \"==\"}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t\t{value 0}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
                    s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
                }
            }

            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"reinforcement\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{operation hide}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{name " + tagevent + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}";
            return s;
        }

        /// <summary>
        /// Returns one computer battery's fire trigger and takes two support waypoint numbers,
        /// first for the target and then for the spotter. The trigger fires a spotting round,
        /// waits, then fires a loop of explosions at the target.
        /// </summary>
        private string getComputerArtilleryTask(int battery, Campaign campaign)
        {
            string s = "";
            string tagevent = "computerartillerysupport" + battery;
            string zonetag = "computerartilleryzone" + battery;

            // The target waypoint number is stored on the battery record so the waypoint list can
            // write its position.
            int waypoint = _maxSupportWaypoint;
            _computerArtilleryData[battery].computerArtilleryWaypoint = waypoint;
            _maxSupportWaypoint++;

            s = s + "\t\t\t{\"" + tagevent + "\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t{condition" + System.Environment.NewLine;
            // Fires when friendly-player or friendly AI units are in the battery's zone, no living
            // enemy humans or operable enemy vehicles are there, the mission is not won, the start
            // gate is open, and the spotter is alive and sees an enemy.
            s = s + "\t\t\t\t\t{expression \"(1 | 2) & 3 & 4 & 5 & 6 & 7 & 8\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{terms" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"1.entities\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{zone \"" + zonetag + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{player \"" + PlayerType.FriendlyPlayer + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"2.entities\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{zone \"" + zonetag + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{player \"" + PlayerType.FriendlyAIPlayer + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"3.entities\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{zone \"" + zonetag + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{player \"" + PlayerType.EnemyPlayers + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{type human}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{state \"not dead\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            // Terms 3 and 4 require a count of zero enemy humans and vehicles in the zone.
            s = s + "\t\t\t\t\t\t\t{count" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{op \"==\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{value 0}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"4.entities\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{zone \"" + zonetag + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{player \"" + PlayerType.EnemyPlayers + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{type vehicle}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{state operatable}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{count" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{op \"==\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{value 0}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"5.cmp_i\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{var \"victory$\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{op \"!=\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{value 1}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            // artyinitdelay reaches 1 only when artyinit's 45-second delay ends.
            s = s + "\t\t\t\t\t\t{\"6.cmp_i\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{var \"artyinitdelay$\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{op \"==\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{value 1}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"7.entities\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            // The spotter waypoint takes the number right after the target's, matching the order
            // the waypoint list writes them.
            int spotterMID = _computerArtilleryData[battery].spotterMID;
            int spotterWaypoint = _maxSupportWaypoint;
            _computerArtilleryData[battery].spotterWaypoint = spotterWaypoint;
            _maxSupportWaypoint++;
            s = s + "\t\t\t\t\t\t\t\t{mids " + spotterMID + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{state \"not dead\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"8.see_enemy\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{selector" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t\t{mids " + spotterMID + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t{actions" + System.Environment.NewLine;
            // A spotting round lands on the target waypoint first, ahead of the main fire.
            s = s + "\t\t\t\t\t{\"spawn\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{entity \"" + _missiondata.Settings.ArtillerySpottingRoundType + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{waypoint \"" + waypoint + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;

            // The computer theatre's delay is multiplied by the settings multiplier: a delay of 20
            // with a multiplier of 2 gives 40 seconds.
            int delayValue = campaign.ComputerTheatre.OffMapArtilleryDelay * _missiondata.Settings.ComputerArtilleryDelayMultiplier;
            s = s + "\t\t\t\t\t\t{time " + delayValue + "}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;

            // Shell count follows the player battery rule: without correction, tube count times
            // the salvo quantity; with it, just the tube count.
            int shellsCount = campaign.ComputerTheatre.OffMapArtilleryTubes;
            int shellsQuantity = getSalvoQuantity();
            if(!campaign.ComputerTheatre.OffMapArtilleryCorrection)
            {
                shellsCount = shellsCount * shellsQuantity;
            }

            s = s + "\t\t\t\t\t{\"loop\" " + shellsCount + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"spawn\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{entity \"" + _missiondata.Settings.ArtilleryExplosionType + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{waypoint \"" + waypoint + "\"}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t{\"delay\"" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t\t{time 0.3}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t\t}" + System.Environment.NewLine;
            s = s + "\t\t\t}";
            return s;
        }
    }
}
