/*
 * Owns the mission's list of entities (vehicles, humans and crew members) and gives each new
 * entity the next hex id and mission id from two shared counters. AddVehicle also builds a crew
 * squad from the type's seat definitions and registers it with the SquadManager. Removing or
 * transferring a vehicle carries its crew squad along. PositionEntities places everything on the
 * map after the squads have been placed. setSquadManager and map must be set before vehicles are
 * added or entities positioned, since those calls use them without null checks. The class also
 * answers type lookups and free-seat queries, and writes minefield text that uses ids from the
 * same counter.
 */
namespace CampaignGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public class EntityManager
    {
        /// <summary>
        /// Heading jitter is the difference of two values from 0 to 14, so a heading moves by
        /// between -14 and +14 degrees.
        /// </summary>
        private const int _headingvariation = 15;

        public const int SquadRadius = 100;

        private Map _map;

        private SquadManager _squadmanager;

        private MapManager _mapManager;

        /// <summary>
        /// Hex id for the next entity. It starts at 0x8000 and grows by _increment per entity, so
        /// after three entities it is 0x8006.
        /// </summary>
        private int _hex = 0x8000;

        private int _increment = 2;

        /// <summary>
        /// Mission id for the next entity. It starts at 1 and grows by one per entity, in step with
        /// _hex.
        /// </summary>
        private int _mid = 1;

        private List<Entity> _entities = new List<Entity>();
        private List<EntityType> _vehicletypes = new List<EntityType>();
        private List<EntityType> _humantypes = new List<EntityType>();

        /// <summary>
        /// Stores the caller's list references rather than copies, so later changes the caller
        /// makes to those lists are visible here.
        /// </summary>
        public EntityManager(List<EntityType> VehicleTypes, List<EntityType> HumanTypes, MapManager mapManager)
        {
            this._vehicletypes = VehicleTypes;
            this._humantypes = HumanTypes;
            this._mapManager = mapManager;
        }

        public void PositionEntities(bool isInfiltrationMission, bool isTransitMission, MissionData missionData)
        {
            // Runs before the loop, because the squad-member branch below scatters each member
            // around the Position it already holds.
            this._squadmanager.PositionSquads(isInfiltrationMission, missionData);

            foreach (Entity entity in this._entities)
            {
                // Members of tank-platoon squads are left exactly where they are.
                if (entity.squad == null || entity.squad.IsTankPlatoon == false)
                {
                    int edge = entity.player.Edge;
                    PointF location = default(PointF);
                    float newheading;

                    if (entity.Human == true)
                    {
                        if (entity.squad == null)
                        {
                            if (entity.player.Number == Constants.IDPlayer)
                            {
                                location = this._map.getRandomLocationForPlayerDeployment(edge, missionData);
                                newheading = this._map.getFarEdgeDirection(edge);
                                newheading += (Campaign.random.Next() % _headingvariation) - (Campaign.random.Next() % _headingvariation);
                            }
                            else
                            {
                                // Non-player humans outside a squad can land anywhere on the map,
                                // facing any of 360 degrees.
                                location = this._map.getRandomLocation();
                                newheading = Campaign.random.Next(360);
                            }
                        }
                        else
                        {
                            PointF squadlocation = entity.Position;

                            location = this._map.getRandomLocationNear(squadlocation, SquadRadius);

                            newheading = this._map.getFarEdgeDirection(edge);
                            newheading += (Campaign.random.Next() % _headingvariation) - (Campaign.random.Next() % _headingvariation);
                        }
                    }
                    else
                    {
                        // The order of branches matters. Enemy vehicles in an infiltration mission
                        // go near the centre even when they are marked off-map. Then off-map
                        // vehicles go to their edge, other enemy vehicles to the computer
                        // deployment area, and the player's and ally vehicles to the player
                        // deployment area.
                        if (isInfiltrationMission == true && entity.player.Number != Constants.IDPlayer && entity.player.Number != Constants.IDPlayerAlly)
                        {
                            location = this._map.getRandomLocationNearCenter();
                        }
                        else if (entity.Offmapstart == true)
                        {
                            location = this._map.getOffMapLocation(edge);
                        }
                        else if (entity.player.Number != Constants.IDPlayer && entity.player.Number != Constants.IDPlayerAlly)
                        {
                            location = this._map.getRandomLocationForComputerDeployment(edge, missionData);
                        }
                        else if (isTransitMission == true)
                        {
                            // Ensure that tanks are at least 250m apart
                            const int MinimumDistanceBetweenTanks = 250;
                            // Up to 9999 draws. If none is far enough from the player's vehicles,
                            // the last location drawn is kept.
                            for (int i = 0; i < 9999; i++)
                            {
                                // Make sure we store a location which isn't too close to other tanks
                                location = this._map.getRandomLocationForPlayerDeployment(edge, missionData);

                                // Other vehicles are compared at whatever Position they hold right
                                // now, including ones this loop has not yet reached.
                                if (this.isMinimumDistanceFromOtherPlayerVehicles(entity, location, MinimumDistanceBetweenTanks))
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            location = this._map.getRandomLocationForPlayerDeployment(edge, missionData);
                        }

                        newheading = this._map.getFarEdgeDirection(edge);
                        newheading += (Campaign.random.Next() % _headingvariation) - (Campaign.random.Next() % _headingvariation);
                    }

                    entity.Position = location;
                    entity.Turn = newheading;
                }
            }
        }

        /// <summary>
        /// Returns false at the first other non-human entity of the player that lies closer than
        /// the minimum distance. Ally vehicles are not checked.
        /// </summary>
        private bool isMinimumDistanceFromOtherPlayerVehicles(Entity pEntity, PointF pLocation, int pMinimumDistance)
        {
            foreach (Entity entity in this._entities)
            {
                if (entity.player.Number == Constants.IDPlayer && !entity.Equals(pEntity) && !entity.Human)
                {
                    var distance = this._map.getDistance(entity.Position, pLocation);
                    if (distance < pMinimumDistance)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Appends the entity as it is; unlike the Add methods below, it does not advance the hex
        /// and mission id counters.
        /// </summary>
        public void AddEntity(Entity entity, Player player)
        {
            this._entities.Add(entity);
        }

        /// <summary>
        /// True only when the entity has a crew squad with at least one member.
        /// </summary>
        public bool IsEntityCrewed(int index)
        {
            Entity entity = this._entities[index];

            Squad crew = entity.Crew;

            if (crew != null)
            {
                if (crew.Members.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hands the crew squad to the new owner as well; passengers parented to the vehicle keep
        /// their old player.
        /// </summary>
        public void TransferEntity(int index, Player player)
        {
            Entity entity = this._entities[index];
            entity.player = player;

            Squad crew = entity.Crew;

            if (crew != null)
            {
                this._squadmanager.TransferSquad(crew, player);
            }
        }

        /// <summary>
        /// Removes the crew squad from the SquadManager, then every entity parented to this one,
        /// then the entity itself.
        /// </summary>
        public void RemoveEntity(int index)
        {
            Entity entity = this._entities[index];
            Squad crew = entity.Crew;

            if (crew != null)
            {
                this._squadmanager.RemoveSquad(crew);
            }

            this.RemoveEntityChildren(entity);
            this.RemoveEntityOnly(entity);
        }

        public void RemoveEntityChildren(Entity entity)
        {
            // Children are collected first because removing from _entities inside the foreach over
            // it would throw.
            List<Entity> children = new List<Entity>();

            foreach (Entity ent in this._entities)
            {
                if (ent.Parent != null)
                {
                    if (ent.Parent.Equals(entity))
                    {
                        children.Add(ent);
                    }
                }
            }

            foreach (Entity ent in children)
            {
                this.RemoveEntityOnly(ent);
            }
        }

        /// <summary>
        /// Removes only the first matching occurrence and does nothing when the entity is not in
        /// the list.
        /// </summary>
        public void RemoveEntityOnly(Entity entity)
        {
            this._entities.Remove(entity);
        }

        /// <summary>
        /// Called once for each created entity and each written mine, so every one of them gets a
        /// distinct hex id and mission id.
        /// </summary>
        public void Increment()
        {
            this._hex += this._increment;
            this._mid++;
        }

        [Obsolete("should not generate location during add")]
        public Entity AddHuman(string Type, Player player, Squad squad, PointF SquadLocation)
        {
            // get far edge heading and add a variation
            int edge = player.Edge;
            PointF position = this._map.getRandomLocationNear(SquadLocation, SquadRadius);
            float heading = this._map.getFarEdgeDirection(edge);
            heading += (Campaign.random.Next() % _headingvariation) - (Campaign.random.Next() % _headingvariation);
            Entity human = new Entity(true, Type, this._hex, position, heading, player, this._mid, squad);
            this._entities.Add(human);
            this.Increment();
            return human;
        }

        /// <summary>
        /// The position and heading are not set here; PositionEntities assigns them later.
        /// </summary>
        public Entity AddHuman(string Type, Player player, Squad squad, string tag)
        {
            Entity human = new Entity(true, Type, this._hex, player, this._mid, squad);
            human.Tag = tag;
            this._entities.Add(human);
            this.Increment();
            return human;
        }

        public Entity AddHuman(string Type, Player player)
        {
            Entity human = new Entity(true, Type, this._hex, player, this._mid);
            this._entities.Add(human);
            this.Increment();
            return human;
        }

        public Entity AddVehicle(EntityType entitytype, Player player)
        {
            return this.AddVehicle(entitytype, player, false, false, null);
        }

        public Entity AddVehicle(EntityType entitytype, Player player, bool reserve, string tag)
        {
            return this.AddVehicle(entitytype, player, reserve, false, tag);
        }

        public Entity AddVehicle(EntityType entitytype, Player player, bool reserve, bool offmap)
        {
            return this.AddVehicle(entitytype, player, reserve, offmap, null);
        }

        /// <summary>
        /// The vehicle takes the current ids, then each crew seat takes the following ones. For
        /// example, the vehicle gets 0x8000 with mid 1, its driver 0x8002 with mid 2, and its
        /// commander 0x8004 with mid 3.
        /// </summary>
        public Entity AddVehicle(EntityType entitytype, Player player, bool reserve, bool offmap, string tag)
        {
            Entity vehicle = new Entity(false, entitytype.type, this._hex, player, this._mid);
            vehicle.Reserve = reserve;
            vehicle.Tag = tag;
            vehicle.Offmapstart = offmap;
            this._entities.Add(vehicle);
            this.Increment();
            // The squad is named and numbered from the SquadManager's current ID, which is
            // advanced only after AddSquad, so the next vehicle gets a new number.
            Squad squad = new Squad("crew" + this._squadmanager.ID.ToString(), this._squadmanager.ID, player, true);

            this.AddCrewType(entitytype.driver, player, vehicle, squad, "driver", tag);
            this.AddCrewType(entitytype.driver2, player, vehicle, squad, "driver2", tag);
            this.AddCrewType(entitytype.charger, player, vehicle, squad, "charger", tag);
            this.AddCrewType(entitytype.charger1, player, vehicle, squad, "charger1", tag);
            this.AddCrewType(entitytype.charger2, player, vehicle, squad, "charger2", tag);
            this.AddCrewType(entitytype.charger3, player, vehicle, squad, "charger3", tag);
            this.AddCrewType(entitytype.charger4, player, vehicle, squad, "charger4", tag);

            this.AddCrewType(entitytype.commander, player, vehicle, squad, "commander", tag);
            this.AddCrewType(entitytype.gunner, player, vehicle, squad, "gunner", tag);
            this.AddCrewType(entitytype.gunner1, player, vehicle, squad, "gunner1", tag);
            this.AddCrewType(entitytype.gunner2, player, vehicle, squad, "gunner2", tag);
            this.AddCrewType(entitytype.gunner3, player, vehicle, squad, "gunner3", tag);
            this.AddCrewType(entitytype.gunner4, player, vehicle, squad, "gunner4", tag);
            this.AddCrewType(entitytype.gunner5, player, vehicle, squad, "gunner5", tag);
            this.AddCrewType(entitytype.passenger, player, vehicle, squad, "passenger", tag);
            this.AddCrewType(entitytype.gun1, player, vehicle, squad, "gun1", tag);

            this.AddCrewType(entitytype.place1, player, vehicle, squad, "place1", tag);
            this.AddCrewType(entitytype.place2, player, vehicle, squad, "place2", tag);
            this.AddCrewType(entitytype.place3, player, vehicle, squad, "place3", tag);
            this.AddCrewType(entitytype.place4, player, vehicle, squad, "place4", tag);
            this.AddCrewType(entitytype.place5, player, vehicle, squad, "place5", tag);
            this.AddCrewType(entitytype.seat1, player, vehicle, squad, "seat1", tag);
            this.AddCrewType(entitytype.seat2, player, vehicle, squad, "seat2", tag);
            this.AddCrewType(entitytype.seat3, player, vehicle, squad, "seat3", tag);
            this.AddCrewType(entitytype.seat4, player, vehicle, squad, "seat4", tag);
            this.AddCrewType(entitytype.seat5, player, vehicle, squad, "seat5", tag);
            this.AddCrewType(entitytype.seat6, player, vehicle, squad, "seat6", tag);
            this.AddCrewType(entitytype.seat7, player, vehicle, squad, "seat7", tag);
            this.AddCrewType(entitytype.seat8, player, vehicle, squad, "seat8", tag);
            this.AddCrewType(entitytype.seat9, player, vehicle, squad, "seat9", tag);
            this.AddCrewType(entitytype.seat10, player, vehicle, squad, "seat10", tag);
            this.AddCrewType(entitytype.seat01, player, vehicle, squad, "seat01", tag);
            this.AddCrewType(entitytype.seat02, player, vehicle, squad, "seat02", tag);
            this.AddCrewType(entitytype.ro, player, vehicle, squad, "ro", tag);

            this._squadmanager.AddSquad(squad);
            this._squadmanager.Increment();
            vehicle.Crew = squad;
            // A null texture leaves the vehicle's texture settings untouched.
            TextureType tt = entitytype.getRandomTexNumber(this._mapManager);
            if (tt != null)
            {
                vehicle.TexModDir = tt.texfile;
                vehicle.TexModNum = tt.texnumber;
            }

            // The inventory and chassis are copied only when the type defines them.
            if (entitytype.inventory != null)
            {
                vehicle.Inventory = entitytype.inventory;
            }

            if (entitytype.chassis != null)
            {
                vehicle.Chassis = entitytype.chassis;
            }

            return vehicle;
        }

        /// <summary>
        /// A null seat definition adds nothing. "random" or an empty value is replaced by a random
        /// combat type only when the player has human types and an Index above 0. Otherwise the
        /// value stays "random" or empty and the seat is left unfilled; for example, a player with
        /// Index 0 and a "random" driver gets no driver.
        /// </summary>
        private void AddCrewType(string humantype, Player player, Entity vehicle, Squad squad, string seat, string tag)
        {
            if (humantype != null)
            {
                if (player.HumanTypes.Count > 0)
                {
                    if (humantype.Equals("random") || humantype.Equals(string.Empty))
                    {
                        if (player.Index > 0)
                        {
                            humantype = this.getRandomHumanType(player);
                        }
                    }
                }

                if (!humantype.Equals("random") && !humantype.Equals(string.Empty))
                {
                    squad.AddMember(this.AddCrew(humantype, player, vehicle, seat, tag));
                }
            }
        }

        /// <summary>
        /// Returns null when the player has no human types. Otherwise it checks up to 99 draws for
        /// a combat type, and the final draw is returned unchecked. A list of only non-combat types
        /// therefore still yields a non-combat type.
        /// </summary>
        public string getRandomHumanType(Player player)
        {
            if (player.HumanTypes.Count == 0)
            {
                return null;
            }

            int index = Campaign.random.Next(player.HumanTypes.Count);
            EntityType humantype = player.HumanTypes[index];
            for (int i = 0; i < 99; i++)
            {
                if (humantype.noncombat == false)
                {
                    return humantype.type;
                }

                index = Campaign.random.Next(player.HumanTypes.Count);
                humantype = player.HumanTypes[index];
            }

            return humantype.type;
        }

        /// <summary>
        /// Crew members are stored in the same list as every other entity and take the next ids
        /// like any other entity.
        /// </summary>
        public Entity AddCrew(string Type, Player player, Entity Parent, string Seat, string tag)
        {
            Entity human = new Entity(Type, this._hex, player, this._mid, Parent, Seat);
            human.Tag = tag;
            this._entities.Add(human);
            this.Increment();
            return human;
        }

        public int getCount()
        {
            return this._entities.Count;
        }

        /// <summary>
        /// Counts every non-human entry by a full scan of the list.
        /// </summary>
        public int getVehicleCount()
        {
            int count = 0;

            for (int i = 0; i < this._entities.Count; i++)
            {
                Entity entity = this._entities[i];

                if (entity.Human == false)
                {
                    count++;
                }
            }

            return count;
        }

        public Entity getEntity(int Index)
        {
            return this._entities[Index];
        }

        /// <summary>
        /// First looks for a case-insensitive type match for the owner's nation. It then falls back
        /// to the first type match from any nation, and returns null if there is none. A type
        /// listed for nations 2 and 3 but owned by nation 5 resolves to whichever entry is listed
        /// first.
        /// </summary>
        public EntityType getEntityType(int Index)
        {
            Entity entity = this._entities[Index];
            int nation = entity.player.Nation.Id;

            for (int i = 0; i < this._vehicletypes.Count; i++)
            {
                EntityType et = this._vehicletypes[i];

                if (entity.Type.ToUpper().Equals(et.type.ToUpper()) && nation == et.nation)
                {
                    return et;
                }
            }

            // in case nation vehicle is not found, we try to get the EntityType from another nation
            for (int i = 0; i < this._vehicletypes.Count; i++)
            {
                EntityType et = this._vehicletypes[i];

                if (entity.Type.ToUpper().Equals(et.type.ToUpper()))
                {
                    return et;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on the display name field instead of the type code, and only for the given
        /// nation.
        /// </summary>
        public EntityType getEntityTypeFromName(string fullname, int nation)
        {
            for (int i = 0; i < this._vehicletypes.Count; i++)
            {
                EntityType et = this._vehicletypes[i];

                if (fullname.ToUpper().Equals(et.name.ToUpper()) && nation == et.nation)
                {
                    return et;
                }
            }

            return null;
        }

        public EntityType getVehicleEntityTypeFromType(string type)
        {
            for (int i = 0; i < this._vehicletypes.Count; i++)
            {
                EntityType et = this._vehicletypes[i];

                if (type.ToUpper().Equals(et.type.ToUpper()))
                {
                    return et;
                }
            }

            return null;
        }

        public EntityType getVehicleEntityTypeFromType(string type, int nation)
        {
            for (int i = 0; i < this._vehicletypes.Count; i++)
            {
                EntityType et = this._vehicletypes[i];

                if (type.ToUpper().Equals(et.type.ToUpper()) && nation == et.nation)
                {
                    return et;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the human type list, not the vehicle types.
        /// </summary>
        public EntityType getEntityTypeFromType(string fulltype)
        {
            for (int i = 0; i < this._humantypes.Count; i++)
            {
                EntityType et = this._humantypes[i];

                if (fulltype.ToUpper().Equals(et.type.ToUpper()))
                {
                    return et;
                }
            }

            return null;
        }

        /// <summary>
        /// The id is formatted as "0x" plus at least four lowercase hex digits and compared
        /// case-sensitively. 0x8a00 matches "0x8a00" but not "0x8A00", and 0x10 is written
        /// "0x0010".
        /// </summary>
        public Entity findEntity(string hex)
        {
            for (int i = 0; i < this._entities.Count; i++) // looking in loaded entities
            {
                Entity entity = this._entities[i];
                string entityhex = "0x" + String.Format("{0:x4}", entity.Hex);

                if (entityhex.Equals(hex))
                {
                    return entity;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first entity with that mission id, or null when none has it.
        /// </summary>
        public Entity findEntity(int mid)
        {
            for (int i = 0; i < this._entities.Count; i++) // looking in loaded entities
            {
                Entity entity = this._entities[i];

                if (entity.MID == mid)
                {
                    return entity;
                }
            }

            return null;
        }

        public string getDefinition(int index, EntityType transport)
        {
            Entity entity = this._entities[index];

            return entity.getDefinition(transport);
        }

        public string getAircraftDefinition(int index, string tag, int altitude)
        {
            Entity entity = this._entities[index];

            return entity.getAircraftDefinition(tag, altitude);
        }

        public string getLink(int index, EntityType transport)
        {
            Entity entity = this._entities[index];

            return entity.getLink(transport);
        }

        public string getInventory(int index)
        {
            Entity entity = this._entities[index];

            return entity.getInventory();
        }

        public string getClearInventory(int index)
        {
            Entity entity = this._entities[index];

            return entity.getClearInventory();
        }

        public void setSquadManager(SquadManager squadmanager)
        {
            this._squadmanager = squadmanager;
        }

        /// <summary>
        /// Returns -1 for a human as a marker; for a vehicle it counts every entity whose Parent
        /// equals it.
        /// </summary>
        public int getChildrenCount(int index)
        {
            int count = 0;
            Entity parent = this._entities[index];

            if (parent.Human)
            {
                return -1;
            }

            // count children
            for (int j = 0; j < this._entities.Count; j++)
            {
                Entity child = this._entities[j];
                if (parent.Equals(child.Parent))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Writes minefield entity text and returns null when number is 0. Each field is centred on
        /// one point and starts with 1 to density tablets. It then gets 1 to density*10 mines, all
        /// of one kind chosen by coin flip. With density 0, Next(0) returns 0, so a field gets
        /// exactly one tablet and one mine. Every tablet and mine uses up a hex id.
        /// </summary>
        public string getMinefields(int edge, int number, int density, int size)
        {
            string output = null;

            float mindistance = 0;
            // Next(6) gives 0 to 5, so mindense is 2 to 7 and the value passed on is 0.2 to 0.7.
            float mindense = Campaign.random.Next(6) + 2;
            mindistance = mindense / 10;
            Logger.WriteToLog("Mine placement 'distance': " + mindense);

            for (int i = 0; i < number; i++)
            {
                bool isAT = false;
                if (Campaign.random.Next(2) == 1)
                {
                    isAT = true;
                }

                PointF Pivot = this._map.getRandomLineLocation(edge, 0.1, 0.1, mindistance);
                Logger.WriteToLog("Mine placement 'center': " + Pivot.X + ", " + Pivot.Y);
                float heading = this._map.getFarEdgeDirection(edge);

                int count = Campaign.random.Next(density) + 1;

                for (int j = 0; j < count; j++)
                {
                    PointF position = this._map.getRandomLocationNear(Pivot, size);
                    heading = this._map.getFarEdgeDirection(edge);
                    heading += (Campaign.random.Next() % _headingvariation) - (Campaign.random.Next() % _headingvariation);

                    // The hex id is written before Increment, so each entry gets the current value
                    // and the next entry the following one.
                    output = output + "	{Entity \"mine_tablet\" " + Entity.getHex(this._hex) + "\n";
                    this.Increment();
                    output = output + "		{Position " + Local.FloatToString(position.X) + " " + Local.FloatToString(position.Y) + "}\n";
                    output = output + "		{xform zl " + Local.FloatToString(heading) + "}\n";
                    output += "	}\n";
                }

                // For example, density 3 allows 1 to 30 mines per field.
                int maxmines = density * 10;

                count = Campaign.random.Next(maxmines) + 1;
                for (int j = 0; j < count; j++)
                {
                    PointF position = this._map.getRandomLocationNear(Pivot, size);

                    // The mines reuse the heading of the last tablet written for this field.
                    if (isAT == true)
                    {
                        output = output + "	{Entity \"mine_antitank\" " + Entity.getHex(this._hex) + "\n";
                        Logger.WriteToLog("AT mine placed at position: " + Local.FloatToString(position.X) + ", " + Local.FloatToString(position.Y) + " hex: " + Entity.getHex(this._hex));
                    }
                    else
                    {
                        output = output + "	{Entity \"mine_antipersonnel\" " + Entity.getHex(this._hex) + "\n";
                        Logger.WriteToLog("AP mine placed at position: " + Local.FloatToString(position.X) + ", " + Local.FloatToString(position.Y) + " hex: " + Entity.getHex(this._hex));
                    }

                    this.Increment();
                    output = output + "		{Position " + Local.FloatToString(position.X) + " " + Local.FloatToString(position.Y) + "}\n";
                    output = output + "		{xform zl " + Local.FloatToString(heading) + "}\n";
                    output += "		{Extender \"mine\"\n";
                    output += "			{Mined}\n";
                    output += "			{Miner 0}\n";
                    output += "		}\n";
                    output += "	}";

                    // A newline follows every mine except the last mine of the last field, so the
                    // text ends without one.
                    if (i < number - 1 || j < count - 1)
                    {
                        output += "\n";
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Setting this changes the ids given to entities and mines created afterwards.
        /// </summary>
        public int Hex
        {
            get { return this._hex; }
            set { this._hex = value; }
        }

        public int MID
        {
            get { return this._mid; }
            set { this._mid = value; }
        }

        /// <summary>
        /// Used by positioning, the obsolete AddHuman and getMinefields, so it must be set before
        /// any of them runs.
        /// </summary>
        public Map map
        {
            get { return this._map; }
            set { this._map = value; }
        }

        /// <summary>
        /// Lists the seats of the vehicle's type not yet taken by its crew or by other entities
        /// parented to it. The list is empty when the type cannot be found.
        /// </summary>
        public List<string> getAvailableSeats(int index)
        {
            List<string> output = new List<string>();

            EntityType et = this.getEntityType(index);
            if (et != null)
            {
                List<string> seats = et.getSeats();
                Entity entity = this.getEntity(index);
                Squad squad = entity.Crew;
                List<string> existingseats = new List<string>();
                if (squad != null)
                {
                    foreach (Entity crewmember in squad.Members)
                    {
                        if (crewmember.Seat != null)
                        {
                            existingseats.Add(crewmember.Seat);
                        }
                    }
                }

                foreach (Entity passenger in this._entities)
                {
                    if (passenger.Parent != null)
                    {
                        if (passenger.Parent.Equals(entity))
                        { // check existing passengers against seats
                            if (passenger.Seat != null)
                            {
                                existingseats.Add(passenger.Seat);
                            }
                        }
                    }
                }

                foreach (string seat in seats)
                {
                    if (!existingseats.Contains(seat))
                    {
                        output.Add(seat);
                    }
                }
            }

            return output;
        }
    }
}
