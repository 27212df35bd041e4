/*
 * Reads a game description file through the FileHandler base and uses it to promote the player's
 * soldiers. ReadHumanTypes scans every "human" block and stores the names of its leaf entries as
 * lowercased, slash-joined paths of the blocks enclosing them. levelUpSoldiers then visits the
 * player's vehicle crews, their passengers, free soldiers and non-crew squads. For each soldier
 * whose type ends in "-l" plus a digit, it may switch the type to the next level when that name is
 * among the stored entries. ReadHumanTypes must run first; otherwise levelUpSoldiers returns an
 * empty string and changes nothing.
 */
namespace CampaignGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    public class DescFileHandler : FileHandler
    {
        /// <summary>
        /// Stays null until ReadHumanTypes runs, and levelUpSoldiers uses that null as its signal
        /// to do nothing.
        /// </summary>
        private List<string> _humanTypeStrings;

        public DescFileHandler(string gamefile)
            : base(gamefile)
        {
            // Retries ReadFile every 100 ms for as long as it returns 0, with no limit, so the
            // constructor blocks until the read succeeds.
            int result = 0;
            while (result == 0)
            {
#pragma warning disable S2952
                result = this.ReadFile();
#pragma warning restore S2952
                if (result == 0)
                {
                    Logger.WriteToLog("File still in use. Trying again.");
                    Thread.Sleep(100);
                }
            }
        }

        public void ReadHumanTypes()
        {
            this._humanTypeStrings = new List<string>();

            // Stack of the names of the blocks currently open. It is declared outside the line
            // loop, so it carries over from one human block to the next.
            List<string> nodes = new List<string>();
            for (int i = 0; i < this._filearray.Count; i++)
            {
                string aline = this._filearray[i];

                const string HumanTag = "{\"human\"";
                int pos = aline.IndexOf(HumanTag);

                if (pos > -1)
                {
                    Brace b = new Brace(i, pos, true);
                    string btext = this.getBraceText(b);
                    // The brace text is processed line by line, so each nested entry is expected
                    // to start on its own CRLF-terminated line.
                    string[] bs = btext.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    foreach (string bstring in bs)
                    {
                        string quotedtext = this.getFirstQuotedText(bstring);
                        // A line that both opens and closes a brace is a leaf. Its name is joined
                        // to the open block names, so with nodes ["a","b"] and a line {"Rifle-l1"
                        // ...} the entry "a/b/rifle-l1" is stored.
                        if (bstring.Contains("{") && bstring.Contains("}"))
                        {
                            string fullnode = string.Empty;
                            foreach (string node in nodes)
                            {
                                fullnode = fullnode + node + "/";
                            }

                            fullnode += quotedtext;
                            this._humanTypeStrings.Add(fullnode.ToLower());
                        }
                        else if (bstring.Contains("{") && !bstring.Contains(HumanTag))
                        {
                            nodes.Add(quotedtext);
                        }
                        else if (bstring.Contains("}"))
                        {
                            int last = nodes.Count - 1;
                            // The guard keeps a closing brace with nothing open, such as the human
                            // block's own closing brace, from removing at index -1.
                            if (nodes.Count > 0)
                            {
                                nodes.RemoveAt(last);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text between the first two double quotes. If only one quote exists it
        /// returns the rest of the line, and with none it returns an empty string; for example,
        /// {"abc" 1} gives abc.
        /// </summary>
        private string getFirstQuotedText(string input)
        {
            string output = string.Empty;

            int firstquote = input.IndexOf('"');
            if (firstquote > -1)
            {
                output = input.Substring(firstquote + 1);
                int secondquote = output.IndexOf('"');
                if (secondquote > -1)
                {
                    output = output.Substring(0, secondquote);
                }
            }

            return output;
        }

        /// <summary>
        /// Builds one message line per promotion and returns them concatenated; the soldiers' Type
        /// values are changed in place.
        /// </summary>
        public string levelUpSoldiers(MissionData missionData)
        {
            string output = string.Empty;

            if (this._humanTypeStrings == null)
            {
                return output;
            }

            if (missionData.getEntityManager() == null)
            {
                return output;
            }

            for (int i = 0; i < missionData.getEntityManager().getCount(); i++)
            {
                Entity entity = missionData.getEntityManager().getEntity(i);

                // A null entity ends the method at once, so later entities and the whole squad
                // pass are skipped.
                if (entity == null)
                {
                    return output;
                }

                if (entity.Human == false)
                {
                    if (entity.player.Number == Constants.IDPlayer)
                    {
                        output = output + this.levelUpSquad(entity.Crew, entity, missionData);
                    }
                }

                if (entity.Human == true)
                {
                    if (entity.player.Number == Constants.IDPlayer)
                    {
                        // Only free soldiers are handled here, with no squad and no parent; squad
                        // members and passengers are reached through levelUpSquad.
                        if (entity.squad == null && entity.Parent == null)
                        {
                            output = output + this.levelUpSoldier(entity);
                        }
                    }
                }
            }

            if (missionData.getSquadManager() == null)
            {
                return output;
            }

            // Second pass over non-crew squads; crew squads were already handled through their
            // vehicles in the first loop.
            for (int i = 0; i < missionData.getSquadManager().getCount(); i++)
            {
                Squad squad = missionData.getSquadManager().getSquad(i);

                if (squad == null)
                {
                    return output;
                }

                if (squad.Crew == false)
                {
                    if (squad.player.Number == Constants.IDPlayer)
                    {
                        output = output + this.levelUpSquad(squad, null, missionData);
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Levels up every member of the given squad. When a vehicle is passed as parent, it also
        /// levels up the player's squadless soldiers whose Parent is that vehicle, which are its
        /// passengers.
        /// </summary>
        private string levelUpSquad(Squad squad, Entity parent, MissionData missionData)
        {
            string output = string.Empty;

            if (squad != null)
            {
                foreach (Entity entity in squad.Members)
                {
                    output = output + this.levelUpSoldier(entity);
                }
            }

            if (parent != null)
            {
                for (int i = 0; i < missionData.getEntityManager().getCount(); i++)
                {
                    Entity entity = missionData.getEntityManager().getEntity(i);

                    if (entity != null && entity.Human == true)
                    {
                        if (entity.player.Number == Constants.IDPlayer)
                        {
                            if (entity.squad == null && entity.Parent != null)
                            {
                                if (entity.Parent.Equals(parent))
                                {
                                    output = output + this.levelUpSoldier(entity);
                                }
                            }
                        }
                    }
                }
            }

            return output;
        }

        private string levelUpSoldier(Entity entity)
        {
            string output = string.Empty;

            string currenthumantype = entity.Type;

            // The type must end with "-l" and a single digit from 1 to 9. For example,
            // "rifleman-l2" gives level 2 and tag "-l", while "x-l10" ends in '0' and is never
            // promoted.
            if (currenthumantype.Length > 3)
            {
                int level = -1;

                bool parserDidWork = int.TryParse(currenthumantype.Substring(currenthumantype.Length - 1), out level);

                string leveltag = currenthumantype.Substring(currenthumantype.Length - 3, 2);

                if (parserDidWork && level > 0 && leveltag.Equals("-l"))
                {
                    // Integer division gives a falling chance: level 1 gives 50%, level 2 gives
                    // 25%, level 3 gives 16%, and level 4 gives 12%.
                    int chance = 50 / level;

                    level++;

                    // Replaces only the last digit, so "rifleman-l2" becomes "rifleman-l3".
                    string newhumantype = currenthumantype.Remove(currenthumantype.Length - 1) + level.ToString();

                    if (this._humanTypeStrings.Contains(newhumantype.ToLower()))
                    {
                        int r = Campaign.random.Next(100);
                        // Next(100) yields 0 to 99, so with chance 25 the values 0 to 24 promote,
                        // which is exactly 25 outcomes.
                        if (r < chance)
                        {
                            // The message is built before Type is reassigned, so it reports the
                            // old type and then the new one.
                            output = output + System.Environment.NewLine + "A soldier of type " + entity.Type + " has gained experience and reached type " + newhumantype + ". (" + chance.ToString() + "% probability)";
                            entity.Type = newhumantype;
                        }
                    }
                }
            }

            return output;
        }

        private string getHumanTypeForNextLevel(string humanTypeString)
        {
            string output = string.Empty;

            return output;
        }
    }
}
