/*
 * Holds one squad: its owning player, an ordered list of member entities and several flags, and
 * writes it as a brace-delimited text block. AddMember and RemoveMember keep each entity's squad
 * back-reference in step with the list. The commander is stored as an index into that list, and
 * getCommander turns it into the chosen member's MID for the Commander line of getDefinition.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CampaignGenerator
{
    public class Squad
    {
        private string _name;
        private int _id;
        /// <summary>
        /// Index into _members, not an MID; the default 0 picks the first member.
        /// </summary>
        private int _commander = 0;
        private Player _player;
        private List<Entity> _members = new List<Entity>();
        private bool _crew;
        private bool _reserve;
        private int _waypoint = -1;
        private string _tag;
        private bool _isTankPlatoon = false;

        public Squad(string Name, int Id, Player player)
        {
            _name = Name;
            _id = Id;
            _player = player;
        }

        public Squad(string Name, int Id, Player player, bool crew)
        {
            _name = Name;
            _id = Id;
            _player = player;
            _crew = crew;
        }

        /// <summary>
        /// Adds a member to the squad object.
        /// </summary>
        public Entity AddMember(Entity Member)
        {
            // No duplicate check: adding an entity twice lists it twice, and its MID then appears
            // twice in getMIDs.
            _members.Add(Member);
            Member.squad = this;
            return Member;
        }

        public void RemoveMember(Entity Member)
        {
            // List.Remove drops only the first occurrence and does nothing if the entity is
            // absent; the squad reference is cleared either way.
            _members.Remove(Member);
            Member.squad = null;
        }

        /// <summary>
        /// Moves every member and the squad itself to the given player.
        /// </summary>
        public void TransferAllMembers(EntityManager entitymanager, Player player)
        {
            for (int i = 0; i < _members.Count; i++)
            {
                Entity entity = _members[i];

                entity.player = player;
            }
            _player = player;
        }

        public void RemoveAllMembers(EntityManager entitymanager)
        {
            for (int i = 0; i < _members.Count; i++)
            {
                Entity entity = _members[i];
                // Each member is removed from the entity manager, but _members and each member's
                // squad reference are left as they were.
                entitymanager.RemoveEntityOnly(entity);
            }
        }

        public void RepositionAllMembers(Map map, PointF newposition)
        {
            for (int i = 0; i < _members.Count; i++)
            {
                Entity entity = _members[i];
                // A separate call per member, each given the new position and
                // EntityManager.SquadRadius.
                PointF memberpos = map.getRandomLocationNear(newposition, EntityManager.SquadRadius);

                entity.Position = memberpos;
            }
        }

        [Obsolete("should access squad members through List")]
        public Entity getMember(int index)
        {
            return _members[index];
        }

        public string getMIDs()
        {
            // Starting from null, the result is null for an empty squad; for MIDs 3 and 7 it is "
            // 3 7", with a leading space.
            string s = null;

            foreach (Entity entity in _members)
            {
                s += " " + entity.MID;
            }

            return s;
        }

        /// <summary>
        /// Example: name Alpha, id 2, MIDs 3 and 7, Commander 1 and useCommander true give
        /// tab-indented lines {Name "Alpha"}, {Id 2}, {Actors  3 7} and {Commander 7} inside {Squad
        /// ... }. Tank platoons get the Commander line even when useCommander is false.
        /// </summary>
        public string getDefinition(bool useCommander)
        {
            string s = "\t\t{Squad\n";
            s += "\t\t\t{Name \"" + _name + "\"}\n";
            s += "\t\t\t{Id " + _id + "}\n";
            s += "\t\t\t{Actors " + getMIDs() + "}\n";
            if (useCommander || _isTankPlatoon)
            {
                s += "\t\t\t{Commander " + getCommander().ToString() + "}\n";
            }
            s += "\t\t}";

            // Logged only for squads whose player Number equals Constants.IDPlayer.
            if (_player.Number == Constants.IDPlayer)
            {
                Logger.WriteToLog("Adding player squad to mission: name: " + _name + " id: " + _id + " actors: " + getMIDs() +" commander: "+getCommander().ToString());
            }
            return s;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public Player player
        {
            get
            {
                return _player;
            }
            set
            {
                _player = value;
            }
        }

        /// <summary>
        /// Exposes the raw member index; getCommander converts it to an MID.
        /// </summary>
        public int Commander
        {
            get
            {
                return _commander;
            }
            set
            {
                _commander = value;
            }
        }

        public int getCommander()
        {
            // Returns -1 for a null or empty member list.
            if (_members == null || _members.Count == 0)
            {
                return -1;
            }

            int comm = _commander;

            // An index past the end falls back to the first member: _commander 5 with 3 members
            // yields member 0's MID.
            if (comm >= _members.Count)
                comm = 0;

            Entity entity = _members[comm];
            return entity.MID;
        }

        public bool Crew
        {
            get
            {
                 return _crew;
            }
            set
            {
                _crew = value;
            }
        }

        public bool Reserve
        {
            get
            {
                return _reserve;
            }
            set
            {
                _reserve = value;
            }
        }

        public string Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Returns the live list, so edits through it skip AddMember's back-reference update; the
        /// internal setter replaces the list wholesale.
        /// </summary>
        public List<Entity> Members
        {
            get
            {
                return _members;
            }
            internal set 
            {
                _members = value; 
            }
        }

        public int Waypoint
        {
            get
            {
                return _waypoint;
            }
            set
            {
                _waypoint = value;
            }
        }

        public bool IsTankPlatoon
        {
            get
            {
                return _isTankPlatoon;
            }
            set
            {
                _isTankPlatoon = value;
            }
        }
    }
}
