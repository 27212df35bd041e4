/*
 * Reads a finished mission's save file and carries its results into MissionData. The constructor
 * loads the file through FileHandler, retrying every 100 ms while ReadFile returns 0. readSave
 * then scans for surviving first-player entities, links, inventories and squads, in that order:
 * the later steps look up entities that ReadEntities added, by hex or MID. ReadTriggers sets
 * _victory and adjusts trend and currency. ReadInventories consults _victory, so its victory-only
 * rule applies only if ReadTriggers has run first. Cleanup renumbers the carried-over entities and
 * drops those left with no children.
 */
namespace CampaignGenerator
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Inherits _filearray (the file's lines), Brace handling and getBraceText, findSection and
    /// FindData from FileHandler.
    /// </summary>
    public class Save : FileHandler
    {
        /// <summary>
        /// readSave and Cleanup do nothing when this is null.
        /// </summary>
        private MissionData _missiondata;
        /// <summary>
        /// False until ReadTriggers sees an active success trigger; ReadInventories reads it.
        /// </summary>
        private bool _victory;

        public Save(string savefile, Campaign campaign, MissionData missiondata) : base(savefile)
        {
            _missiondata = missiondata;

            // The loop has no retry limit, so the constructor blocks until ReadFile returns a
            // nonzero value.
            int read = 0;
            while (read == 0)
            {
                read = ReadFile();

                if (read == 0)
                {
                    Logger.WriteToLog("File still in use. Trying again.");
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Order matters: links, inventories and squads all resolve entities that ReadEntities has
        /// just added to the entity manager.
        /// </summary>
        public void readSave()
        {
            if (_missiondata != null)
            {
                ReadEntities();
                ReadLinks();
                ReadInventories();
                ReadSquads();
            }
        }

        /// <summary>
        /// Renumbers every carried-over entity, then drops entities with no children.
        /// </summary>
        public void Cleanup()
        {
            // remove standalone entities at end of cleanup
            if (_missiondata != null)
            {
                // Renumbering runs before removal, so entities that are removed afterwards have
                // also consumed a hex and MID from the manager's counters.
                UpdateIds();
                // getCount is re-read on every pass because RemoveEntity shrinks the collection.
                for (int i = 0; i < _missiondata.getEntityManager().getCount(); i++)
                {
                    if (_missiondata.getEntityManager().getChildrenCount(i) == 0)
                    {
                        Entity entity = _missiondata.getEntityManager().getEntity(i);
                        Logger.WriteToLog("Removed abandoned entity: " + entity.Type + " hex: " + Entity.getHex(entity.Hex) + " MID: " + entity.MID);
                        _missiondata.getEntityManager().RemoveEntity(i);
                        // Step back so the entity that shifted into slot i is also checked;
                        // removing index 2 of 5 moves the old index 3 to index 2.
                        i--;
                    }
                }
            }
        }

        protected void ReadEntities()
        {
            // Hex strings of entities tagged "transit"; entities sitting on those are not carried
            // over.
            List<string> transitpadnames = ReadTags("transit");

            for (int i = 0; i < _filearray.Count; i++)
            {
                string line = _filearray[i];

                // A line with "{Entity " takes precedence; "{Human " is searched only when that is
                // absent, and then marks the entity as human.
                bool human = false;
                string matchString = "{Entity ";
                int startIndex = line.IndexOf(matchString);
                if (startIndex == -1)
                {
                    human = true;
                    matchString = "{Human ";
                    startIndex = line.IndexOf(matchString);
                }

                // found an entity
                if (startIndex > -1)
                {
                    // Marks the block's opening position so getBraceText can return that block's
                    // text.
                    Brace brace = new Brace(i, startIndex, true);

                    string entitytext = "\t" + getBraceText(brace);
                    // Only entities belonging to Player 1 are considered for carry-over.
                    if (entitytext.IndexOf("{Player 1}") > -1)
                    {
                        // A throwaway FileHandler holding just this block makes findSection and
                        // FindData search only this entity.
                        FileHandler filehandler = new FileHandler(null);
                        filehandler.FileArray.Add(entitytext);

                        bool broken = false;
                        string chassis = filehandler.findSection("Chassis");
                        // A broken chassis counts as lost, the same as a {Dead} marker.
                        if (chassis != null && chassis.IndexOf("{Broken}") != -1)
                        {
                            broken = true;
                        }

                        if (entitytext.IndexOf("{Dead}") == -1 && ! broken)
                        {
                            // Any parse failure inside this block is logged and skips only this
                            // entity; the scan goes on.
                            try
                            {
                                // If FindData yields null, Convert.ToInt32 returns 0 rather than
                                // throwing.
                                int mid = Convert.ToInt32(filehandler.FindData("MID"));
                                // The first "0x" token in the block is parsed as the entity's hex
                                // id.
                                int hex = this.getHex(entitytext);

                                // add it if it is not on the transit trigger
                                if (! transitpadnames.Contains(Entity.getHex(hex)))
                                {
                                    // The type name is the text between the first two double
                                    // quotes; for example, a block containing "abc" first gives
                                    // abc.
                                    int start = entitytext.IndexOf("\"");
                                    int end = entitytext.IndexOf("\"", start + 1);
                                    string entityname = entitytext.Substring( start + 1, end - (start + 1) );

                                    Entity entity = new Entity(human, entityname, hex, _missiondata.getFirstPlayer(), mid);

                                    string fuelbag = filehandler.findSection("FuelBag");
                                    if (fuelbag != null)
                                    {
                                        FileHandler fb = new FileHandler(null);
                                        fb.FileArray.Add(fuelbag);
                                        string remain = fb.FindData("Remain");
                                        if (remain != null)
                                        {
                                            // Remain is parsed with Local.StringToFloat.
                                            entity.FuelBag = Local.StringToFloat(remain);
                                        }
                                    }

                                    string nameid = filehandler.FindData("NameId");
                                    if (nameid != null)
                                    {
                                        entity.NameId = nameid;
                                    }

                                    string enumerator = filehandler.FindData("number");
                                    if (enumerator != null)
                                    {
                                        entity.Enumerator = Convert.ToInt32(enumerator);
                                    }

                                    string armor = filehandler.findSection("Armor");
                                    if (armor != null)
                                    {
                                        entity.Armor = armor;
                                    }

                                    // Shield is set to -2 for {on} and -1 for {off}; when neither
                                    // marker is present it keeps its default.
                                    string shieldsetting = filehandler.findSection("Extender \"shield");
                                    if (shieldsetting != null)
                                    {
                                        if (shieldsetting.IndexOf("{on}") != -1)
                                        {
                                            entity.Shield = -2;
                                        }
                                        else if (shieldsetting.IndexOf("{off}") != -1)
                                        {
                                            entity.Shield = -1;
                                        }
                                    }

                                    string texmod = filehandler.FindData("TexMod");
                                    if (texmod != null)
                                    {
                                        // Trimming strips only the outer quotes. A quote still
                                        // left inside means two quoted values, a directory then a
                                        // number. For example, "a" "b" trims to a" "b and yields
                                        // dir a and number b; otherwise only the number is taken.
                                        if (texmod.Trim(new char[] { '"' }).IndexOf("\"") > -1)
                                        {
                                            start = texmod.IndexOf("\"");
                                            end = texmod.IndexOf("\"", start + 1);
                                            string texmoddir = texmod.Substring(start + 1, end - (start + 1));
                                            start = texmod.IndexOf("\"", end + 1);
                                            end = texmod.IndexOf("\"", start + 1);
                                            string texmodnum = texmod.Substring(start + 1, end - (start + 1));
                                            entity.TexModDir = texmoddir;
                                            entity.TexModNum = texmodnum;
                                        }
                                        else
                                        {
                                            start = texmod.IndexOf("\"");
                                            end = texmod.IndexOf("\"", start + 1);
                                            string texmodnum = texmod.Substring(start + 1, end - (start + 1));
                                            entity.TexModNum = texmodnum;
                                        }
                                    }

                                    string skeleton = filehandler.FindData("Skeleton");
                                    if (skeleton != null)
                                    {
                                        FileHandler skel = new FileHandler(null);
                                        string[] delim = { Environment.NewLine };
                                        // Splitting on Environment.NewLine gives FindSectionSet
                                        // one array entry per line.
                                        string[] skellines = skeleton.Split(delim, StringSplitOptions.None);
                                        for (int sk = 0; sk < skellines.Length; sk++)
                                        {
                                            skel.FileArray.Add(skellines[sk]);
                                        }
                                        string skeleton_set = skel.FindSectionSet("BoneSave \"basis body detail", "\n\t\t\t");

                                        if (skeleton_set != null)
                                        {
                                            entity.Skeleton = skeleton_set;
                                        }
                                        else
                                        {
                                            // When a Skeleton value exists but has no matching
                                            // bone set, Skeleton becomes empty rather than staying
                                            // unset.
                                            entity.Skeleton = "";
                                        }
                                    }

                                    // Added under the first player; ReadLinks, ReadInventories and
                                    // ReadSquads find it again here by hex or MID.
                                    _missiondata.getEntityManager().AddEntity(entity, _missiondata.getFirstPlayer());
                                    Logger.WriteToLog("Found surviving entity: " + entity.Type + " hex: " + Entity.getHex(hex) + " MID: " + mid);
                                }
                            }
                            catch (Exception err)
                            {
                                Logger.WriteToLog("Error:" + err.Message);
                            }
                        }
                    }
                }
            }
        }

        protected void ReadLinks()
        {
            // The same transit list as ReadEntities, rebuilt by a fresh scan.
            List<string> transitpadnames = ReadTags("transit");

            for (int i = 0; i < _filearray.Count; i++)
            {
                string line = _filearray[i];
                string matchString = "{Link ";
                int index = line.IndexOf(matchString);

                if (index > -1)
                {
                    Brace brace = new Brace(i, index, true);

                    string linktext = getBraceText(brace);
                    // The first hex in the link block is treated as the child; the hex after the
                    // next "{0x" is treated as the parent.
                    string hex1 = getHex(linktext, 0);
                    matchString = "{0x";
                    index = linktext.IndexOf(matchString);

                    // Links without a second braced hex are ignored.
                    if (index > -1)
                    {
                        string hex2 = getHex(linktext, index);

                        // A link is dropped when either end sits on a transit pad.
                        if (! transitpadnames.Contains(hex1) && ! transitpadnames.Contains(hex2))
                        {
                            // The seat is the text between the first and last quote, with double
                            // quotes preferred and single quotes as the fallback.
                            int start = linktext.IndexOf("\"");
                            if (start == -1)
                            {
                                start = linktext.IndexOf("'");
                            }

                            int end = linktext.LastIndexOf("\"");
                            if (end == -1)
                            {
                                end = linktext.LastIndexOf("'");
                            }

                            string seat = linktext.Substring(start + 1, end - (start + 1));

                            Entity child = _missiondata.getEntityManager().findEntity(hex1);
                            Entity parent = _missiondata.getEntityManager().findEntity(hex2);

                            string message = "Found link: " + hex1 + " to " + hex2;

                            // If either end was not carried over (dead, broken, on transit or
                            // another player's), the link is ignored without a log line.
                            if (child != null && parent != null)
                            {
                                child.Parent = parent;
                                child.Seat = seat;
                                message += " (" + child.Type + " to " + parent.Type + ") seat: " + seat;
                                Logger.WriteToLog(message);
                            }
                        }
                    }
                }
            }
        }

        protected void ReadInventories()
        {
            for (int i = 0; i < _filearray.Count; i++)
            {
                string line = _filearray[i];
                string matchString = "{Inventory ";
                int startIndex = line.IndexOf(matchString);

                if (startIndex > -1)
                {
                    Brace brace = new Brace(i, startIndex, true);

                    string inventorytext = "\t" + getBraceText(brace);

                    // do not save inventories that have nothing in them unless we won
                    if (inventorytext.IndexOf("{item ") > -1 || ! _victory)
                    {
                        // The first hex in the inventory block identifies the owning entity.
                        string hex = this.getHex(inventorytext, 0);
                        Entity entity = _missiondata.getEntityManager().findEntity(hex);
                        if (entity != null)
                        {
                            entity.Inventory = inventorytext;
                            Logger.WriteToLog("Found inventory for: " + entity.Type + " hex: " + hex);
                        }
                    }

                }
            }
        }

        public void ReadSquads()
        {
            for (int i = 0; i < _filearray.Count; i++)
            {
                string line = _filearray[i];
                string matchString = "{Squad";
                int startIndex = line.IndexOf(matchString);

                // look for squad heading
                if (line.EndsWith(matchString))
                {
                    int members = 0;
                    int children = 0;

                    Brace brace = new Brace(i, startIndex, true);

                    string squadtext = getBraceText(brace);

                    FileHandler filehandler = new FileHandler(null);
                    filehandler.FileArray.Add(squadtext);

                    string squadname = String.Empty;
                    string name = filehandler.FindData("Name");
                    if (!string.IsNullOrEmpty(name))
                    {
                        // Drops the first and last characters, the quotes around the name.
                        squadname = name.Substring(1, name.Length - 2);
                    }

                    // Id is used only in the log message.
                    int id = Convert.ToInt32(filehandler.FindData("Id"));
                    string actors = filehandler.FindData("Actors");

                    string message = "Found squad: name: " + squadname + " id: " + id;

                    // A squad without an Actors entry is skipped.
                    if (actors != null)
                    {
                        int commander = Convert.ToInt32(filehandler.FindData("Commander"));

                        SquadManager squadmanager = _missiondata.getSquadManager();
                        // Each new squad is named "squad" plus the manager's ID counter, and the
                        // counter is consumed even if the squad ends up empty and is never added.
                        Squad squad = new Squad("squad" + squadmanager.ID, squadmanager.ID, _missiondata.getFirstPlayer());
                        squadmanager.Increment();

                        // Actors are member MIDs separated by single spaces.
                        string[] mids = actors.Split(' ');

                        // find units and crew
                        Entity parent = null;
                        for (int j = 0; j < mids.Length; j++)
                        {
                            int mid = Convert.ToInt32(mids[j]);

                            Entity member = _missiondata.getEntityManager().findEntity(mid);

                            // Only human entities that survived and carried over become members.
                            // The commander is the member's position in Members.
                            if (member != null && member.Human)
                            {
                                squad.AddMember(member);
                                message += "\r\n\tmember: " + member.Type + " MID: " + member.MID + " index: " + j;

                                if (member.MID == commander)
                                {
                                    // Commander stores the member's position in Members, not j;
                                    // skipped actors make the two differ.
                                    squad.Commander = squad.Members.Count - 1;
                                    message += " (commander)";
                                }
                                members++;

                                // parent ends up as the last seated member's parent.
                                if (member.Parent != null)
                                {
                                    children++;
                                    parent = member.Parent;
                                    message += " parent: " + member.Parent.Type;
                                }
                            }
                        }

                        if (squad.Members.Count > 0)
                        {
                            // When every member sits in a parent (for example, 3 members with 3
                            // seated), the squad becomes crew of the last-seen parent, unless that
                            // parent already has a crew. Because members is greater than 0 here,
                            // children == members guarantees parent is not null.
                            if (children == members && parent.Crew == null)
                            {
                                squad.Crew = true;
                                parent.Crew = squad;
                            }
                            // Only squads with at least one surviving human member are registered.
                            squadmanager.AddSquad(squad);
                            message += "\r\n\tchildren: " + children + " total: " + members;
                            Logger.WriteToLog(message);
                        }

                    }

                }


            }
        }

        private static string GetHexSubstring(string text, int i)
        {
            // Takes "0x" plus the following word characters; for example, "... 0x1F3}" gives
            // "0x1F3". \w also admits non-hex letters, digits and underscores.
            Match m = Regex.Match(text.Substring(i), "0x\\w+");
            if (m.Success)
            {
                return m.ToString();
            }
            return null;
        }

        /// <summary>
        /// Parses the first "0x" token in base 16; Convert.ToInt32 with base 16 accepts the 0x
        /// prefix, so "0x1F" gives 31.
        /// </summary>
        private int getHex(string text)
        {
            int start = text.IndexOf("0x");
            string hex = GetHexSubstring(text, start);
            return Convert.ToInt32(hex, 16);
        }

        /// <summary>
        /// Returns the first "0x" token at or after start as text, without parsing it.
        /// </summary>
        private string getHex(string text, int start)
        {
            int index = text.IndexOf("0x", start);
            return GetHexSubstring(text, index);
        }

        /// <summary>
        /// Each entity takes the manager's current Hex and MID, then Increment advances them, so
        /// entities are numbered consecutively in list order.
        /// </summary>
        private void UpdateIds()
        {
            EntityManager entitymanager = _missiondata.getEntityManager();

            for (int i = 0; i < entitymanager.getCount(); i++)
            {
                Entity entity = entitymanager.getEntity(i);
                Logger.WriteToLog("Updated ID: " + entity.Type + " old hex: " + Entity.getHex(entity.Hex) + " new hex: " + Entity.getHex(entitymanager.Hex) + " old MID: " + entity.MID + " new MID: " + entitymanager.MID);
                entity.Hex = entitymanager.Hex;
                entity.MID = entitymanager.MID;
                entity.UpdateId();
                entitymanager.Increment();
            }
        }

        /// <summary>
        /// Scans every task trigger block; only blocks containing {on} count, and a later matching
        /// block overrides an earlier one because each one overwrites _victory.
        /// </summary>
        public void ReadTriggers(Campaign campaign, bool transit)
        {
            // Determine victory or defeat

            for (int i = 0; i < _filearray.Count; i++)
            {
                string line = _filearray[i];
                string matchString = "{\"tasks/";
                int index = line.IndexOf(matchString);

                if (index > -1)
                {
                    Brace brace = new Brace(i, index, true);

                    string triggertext = getBraceText(brace);

                    if (triggertext.Contains("{on}"))
                    {
                        if (triggertext.Contains("tasks/success"))
                        {
                            _victory = true;
                        }
                        else if (triggertext.Contains("tasks/failure"))
                        {
                            _victory = false;
                        }
                    }
                }
            }

            // When MissionPointsBonus is set, objective gains and losses are multiplied by 1.5.
            bool specialoperation = campaign.PlayerTheatre.MissionPointsBonus;

            string finalmessage = string.Empty;

            if (_victory)
            {
                // Trend counts the current streak: a win after losses resets it to 1, otherwise it
                // adds 1. For example, -3 becomes 1 and 2 becomes 3.
                if (_missiondata.Trend < 0)
                {
                    _missiondata.Trend = 1;
                }
                else
                {
                    _missiondata.Trend += 1;
                }

                // Next(16) gives 0 to 15, so this yields 5 to 20 points.
                int objectivepoints = 5 + Campaign.random.Next(16);

                if (specialoperation)
                {
                    // Convert.ToInt32 rounds halves to even: 15 * 1.5 = 22.5 gives 22, and 5 * 1.5
                    // = 7.5 gives 8.
                    objectivepoints = Convert.ToInt32(objectivepoints * 1.5);
                }

                _missiondata.Currency += objectivepoints;

                // The ceiling caps only the objective points; points for enemy vehicles are added
                // afterwards without the cap.
                if (_missiondata.Currency > _missiondata.Settings.PointCeiling)
                {
                    _missiondata.Currency = _missiondata.Settings.PointCeiling;
                }

                finalmessage += Environment.NewLine + "Points earned for completed objectives: " + objectivepoints + ". ";
            }
            else
            {
                // reduce currency
                if (transit)
                {
                    // A loss after wins resets Trend to -1; otherwise it subtracts 1.
                    if (_missiondata.Trend > 0)
                    {
                        _missiondata.Trend = -1;
                    }
                    else
                    {
                        _missiondata.Trend -= 1;
                    }

                    finalmessage += Environment.NewLine + "Due to defeat en route to the new theatre, half of all points have been lost.";

                    // Integer halving, for example 25 becomes 12, which then falls below the floor
                    // and resets to 10.
                    _missiondata.Currency = _missiondata.Currency / 2;
                    if (_missiondata.Currency < 10)
                    {
                        _missiondata.Currency = 10;
                        finalmessage += Environment.NewLine + "Less than 10 points available. Points reset to 10.";
                    }
                }
                else
                {
                    if (_missiondata.Trend > 0)
                    {
                        _missiondata.Trend = -1;
                    }
                    else
                    {
                        _missiondata.Trend -= 1;
                    }

                    // Next(21) gives 0 to 20 points lost, up to 30 with the bonus.
                    int objectivepoints = Campaign.random.Next(21);

                    if (specialoperation)
                    {
                        objectivepoints = Convert.ToInt32(objectivepoints * 1.5);
                    }

                    _missiondata.Currency -= objectivepoints;

                    finalmessage += Environment.NewLine + "Points lost due to failed objectives: " + objectivepoints + ". ";

                    // This floor covers only objective losses; the friendly-vehicle deductions
                    // below can still take Currency under 10.
                    if (_missiondata.Currency < 10)
                    {
                        _missiondata.Currency = 10;
                        finalmessage += Environment.NewLine + "Less than 10 points available. Points reset to 10.";
                    }
                }
            }

            /* add points for destroyed enemy vehicles */
            List<string> enemyunits = ReadDestroyedEntities(Constants.IDComputer);
            List<string> enemyentnames = new List<string>();

            if (enemyunits.Count > 0)
            {
                foreach (string enemyunit in enemyunits)
                {
                    EntityType enemytype = _missiondata.getEntityManager().getVehicleEntityTypeFromType(enemyunit);
                    // Names that do not resolve to a vehicle entity type give no points and are
                    // not listed.
                    if (enemytype != null)
                    {
                        // Integer division, so a type worth 255 gives 25 points and one worth
                        // under 10 gives 0.
                        int points = enemytype.value / 10;
                        _missiondata.Currency += points;
                        finalmessage += Environment.NewLine + "Enemy vehicle knocked out in last battle: " + enemytype.name + " (" + points + " points). " ;
                        enemyentnames.Add(enemytype.name);
                    }
                }
            }

            // Each run replaces the previous list rather than appending to it.
            _missiondata.DestroyedEnemyEntityNames = enemyentnames;

            /* deduct points for destoyed friendly vehicles */
            List<string> friendlyunits = ReadDestroyedEntities(Constants.IDPlayerAlly);
            List<string> friendlyentnames = new List<string>();

            if (friendlyunits.Count > 0)
            {
                foreach (string friendlyunit in friendlyunits)
                {
                    EntityType friendlytype = _missiondata.getEntityManager().getVehicleEntityTypeFromType(friendlyunit);
                    if (friendlytype != null)
                    {
                        int points = friendlytype.value / 10;
                        _missiondata.Currency -= points;
                        finalmessage += Environment.NewLine + "Friendly vehicle knocked out in last battle: " + friendlytype.name + " (-" + points + " points). ";

                        friendlyentnames.Add(friendlytype.name);
                    }
                }


            }

            // Each run replaces the previous list of friendly losses.
            _missiondata.DestroyedFriendlyEntityNames = friendlyentnames;

            _missiondata.SaveResultMessage = finalmessage;
        }

        /// <summary>
        /// Only "{Entity " blocks are searched, never "{Human ". Only a broken chassis counts; a
        /// {Dead} marker does not. One name is added per destroyed entity, so duplicates are kept.
        /// </summary>
        protected List<string> ReadDestroyedEntities(int player)
        {
            List<string> entities = new List<string>();

            for (int i = 0; i < _filearray.Count; i++)
            {
                string line = _filearray[i];

                string matchString = "{Entity ";

                int startIndex = line.IndexOf(matchString);

                // found an entity
                if (startIndex > -1)
                {
                    Brace brace = new Brace(i, startIndex, true);

                    string entitytext = "\t" + getBraceText(brace);

                    // The player number goes into the search text, for example "{Player 1}" for
                    // player 1.
                    if (entitytext.IndexOf("{Player " + player.ToString() + "}") > -1)
                    {
                        FileHandler filehandler = new FileHandler(null);
                        filehandler.FileArray.Add(entitytext);

                        string chassis = filehandler.findSection("Chassis");
                        if (chassis != null && chassis.IndexOf("{Broken}") != -1)
                        {
                            // The MID and hex are used only for the log line.
                            int mid = Convert.ToInt32(filehandler.FindData("MID"));

                            int hex = this.getHex(entitytext);

                            int start = entitytext.IndexOf("\"");
                            int end = entitytext.IndexOf("\"", start + 1);
                            string entityname = entitytext.Substring(start + 1, end - (start + 1));

                            entities.Add(entityname);

                            Logger.WriteToLog("Found destroyed Player " + player.ToString() + " entity: " + entityname + " hex: " + Entity.getHex(hex) + " MID: " + mid);

                        }


                    }

                }
            }

            return entities;

        }


        /// <summary>
        /// Collects the first hex of every "{Tags " block that contains the quoted tag. Each hex is
        /// formatted through Entity.getHex(int), the same formatting ReadEntities compares against.
        /// </summary>
        protected List<string> ReadTags(string tag)
        {
            List<string> transitpadnames = new List<string>();

            for (int i = 0; i < this._filearray.Count; i++)
            {
                string line = _filearray[i];

                string matchString = "{Tags ";

                int startIndex = line.IndexOf(matchString);

                if (startIndex > -1)
                {
                    Brace brace = new Brace(i, startIndex, true);

                    string tagstext = "\t" + getBraceText(brace);

                    if (tagstext.IndexOf("\"" + tag + "\"") > -1)
                    {
                        int hex = this.getHex(tagstext);
                        transitpadnames.Add(Entity.getHex(hex));
                        // The log says "transit" whatever tag was requested.
                        Logger.WriteToLog("Found transit entity: hex: " + Entity.getHex(hex));
                    }
                }
            }

            return transitpadnames;
        }

    }
}
