/*
 * Keeps a mission's squads and creates them with ids from one counter, so each new squad gets the
 * current id and its name ends in that id before the counter advances. Infantry squads get their
 * humans through the EntityManager, while platoons and teams take entities already built.
 * PositionSquads places every squad on the map, which must be assigned through the map property
 * first.
 */
using System;
using System.Collections.Generic;

namespace CampaignGenerator
{
    public class SquadManager
    {
        #region fields

        /// <summary>
        /// Bounds the heading jitter: each Next() % 15 lies in 0..14, so their difference puts the
        /// offset in -14..14.
        /// </summary>
        private const int _headingvariation = 15;
        private EntityManager _entitymanager;
        private List<Squad> _squads = new List<Squad>();
        private List<EntityType> _squadtypes = new List<EntityType>();
        private Map _map;
        private int _id;

        #endregion

        #region constructors

        public SquadManager(EntityManager entitymanager, List<EntityType> SquadTypes)
        {
            this._entitymanager = entitymanager;
            this._squadtypes = SquadTypes;
        }


        #endregion

        #region methods acting on squads

        /// <summary>
        /// Enemy squads (not the player or the ally) start near the map centre on infiltration
        /// missions and in the computer deployment area otherwise. Player and ally squads use the
        /// player deployment area on their edge.
        /// </summary>
        public void PositionSquads(bool isInfiltrationMission, MissionData missionData)
        {
            foreach (Squad squad in _squads)
            {
                int edge = squad.player.Edge;
                System.Drawing.PointF point;
                if (isInfiltrationMission && squad.player.Number != Constants.IDPlayer && squad.player.Number != Constants.IDPlayerAlly)
                {
                    point = _map.getRandomLocationNearCenter();
                }
                else if (squad.player.Number != Constants.IDPlayer && squad.player.Number != Constants.IDPlayerAlly)
                {
                    point = _map.getRandomLocationForComputerDeployment(edge, missionData);
                }
                else
                {
                    point = _map.getRandomLocationForPlayerDeployment(edge, missionData);
                }
                // Infantry members all share the one point. Vehicles are each placed near the
                // previous member's position, with a heading toward the far edge plus jitter.
                if (squad.IsTankPlatoon)
                {
                    foreach (Entity ent in squad.Members)
                    {
                        // The point is reassigned each pass, so every vehicle is offset from the
                        // one before it rather than from the deployment point.
                        point = _map.getRandomLocationNear(point, 400, 100);
                        ent.Position = point;
                        float heading = _map.getFarEdgeDirection(edge);
                        heading += Campaign.random.Next() % _headingvariation - Campaign.random.Next() % _headingvariation;
                        ent.Turn = heading;
                    }
                }
                else
                {
                    foreach (Entity ent in squad.Members)
                    {
                        ent.Position = point;
                    }
                }
            }
        }

        #endregion

        #region methods acting on squad lists

        public void AddSquad(Squad squad)
        {
            this._squads.Add(squad);
        }

        public void TransferSquad(int index, Player player)
        {
            // The index overloads rely on the List indexer, which throws
            // ArgumentOutOfRangeException for an index outside 0..Count-1.
            Squad squad = _squads[index];
            TransferSquad(squad, player);
        }

        public void TransferSquad(Squad squad, Player player)
        {
            squad.TransferAllMembers(_entitymanager, player);
            //If after transferring all the squad members, none are left in the squad, delete it.
            if (squad.Members.Count == 0)
            {
                _squads.Remove(squad);
            }
        }

        public void RemoveSquad(int index)
        {
            Squad squad = _squads[index];
            RemoveSquad(squad);
        }

        public void RemoveSquad(Squad squad)
        {
            // Members are removed from the entity manager first; removing a squad that is not in
            // the list leaves the list unchanged.
            squad.RemoveAllMembers(_entitymanager);
            _squads.Remove(squad);
        }

        public void Increment()
        {
            _id++;
        }

        public Squad AddSquad(Player player)
        {
            // Example: with _id 3 this creates "squad3" with id 3, and the counter becomes 4.
            Squad squad = new Squad("squad" + _id.ToString(), _id, player);
            Increment();
            _squads.Add(squad);
            return squad;
        }

        public Squad AddSquad(EntityType entitytype, Player player)
        {
            return AddSquad(entitytype, player, false, null);
        }

        public Squad AddSquad(EntityType entitytype, Player player, bool reserve, string tag)
        {
            Squad squad = new Squad("squad" + _id.ToString(), _id, player);
            Increment();
            squad.Reserve = reserve;
            squad.Tag = tag;
            _squads.Add(squad);
            // The commander is added first so it sits at member index 0, which Commander then
            // points to. The other members follow in the order of entitytype.members, each
            // carrying the same tag.
            squad.AddMember(_entitymanager.AddHuman(entitytype.commander, player, squad, tag));
            squad.Commander = 0;
            for (int index = 0; index < entitytype.members.Count; index++)
            {
                string membertype = entitytype.members[index];
                squad.AddMember(_entitymanager.AddHuman(membertype, player, squad, tag));
            }
            return squad;
        }

        /// <summary>
        /// Platoons and teams differ only in the name prefix, and both are flagged IsTankPlatoon,
        /// so PositionSquads staggers team members too. Entities are added as given, with no entity
        /// manager call.
        /// </summary>
        private Squad AddPlatoon(string prefix, List<Entity> entities, Player player, bool reserve, string tag)
        {
            Squad squad = new Squad(prefix + _id.ToString(), _id, player);
            Increment();
            squad.IsTankPlatoon = true;
            squad.Reserve = reserve;
            squad.Tag = tag;
            _squads.Add(squad);
            foreach (Entity entity in entities)
            {
                squad.AddMember(entity);
            }
            return squad;
        }

        public Squad AddPlatoon(List<Entity> entities, Player player, bool reserve, string tag)
        {
            return AddPlatoon("platoon", entities, player, reserve, tag);
        }

        public Squad AddTeam(List<Entity> entities, Player player, bool reserve, string tag)
        {
            return AddPlatoon("team", entities, player, reserve, tag);
        }

        public int getCount()
        {
            return _squads.Count;
        }

        public int getCountExcludingCrews()
        {
            int count = 0;
            for (int index = 0; index < _squads.Count; index++)
            {
                Squad squad = _squads[index];
                if (!squad.Crew)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Get a list entry of the list of squads.
        /// </summary>
        /// <param name="Index">The index of the squad to retrieve.</param>
        public Squad getSquad(int Index)
        {
            return _squads[Index];
        }

        /// <summary>
        /// Get the definition string for the requested squad.
        /// </summary>
        /// <param name="index">The index of the squad to retrieve.</param>
        /// <returns>Returns the definition string for the squad at this index.</returns>
        public string getDefinition(int index, Player firstPlayer)
        {
            Squad squad = _squads[index];
            bool localPlayer = false;
            if (squad.player.Equals(firstPlayer) || squad.Reserve)
            {
                localPlayer = true;
            }
            return squad.getDefinition(localPlayer);
        }

        public EntityType getEntityTypeFromName(string fullname)
        {
            // Name matching is exact and case-sensitive; the first match wins, and null comes back
            // when none matches.
            for (int index = 0; index < _squadtypes.Count; index++)
            {
                EntityType checkingEntity = _squadtypes[index];
                if (fullname.Equals(checkingEntity.name))
                {
                    return checkingEntity;
                }
            }
            return null;
        }

        #endregion

        #region accessor and mutators

        /// <summary>
        /// Setting ID picks the id for the next squad; a lower value makes later squads repeat ids
        /// already used.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public Map map
        {
            get { return _map; }
            set { _map = value; }
        }

        #endregion
    }
}
