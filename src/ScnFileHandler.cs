/*
 * Loads a game file through FileHandler, retrying until the read succeeds, and pulls two kinds of
 * data from its lines. Each line holding an entity or statistics opening marker has the brace text
 * from that position copied into a throwaway FileHandler built with null. That handler's section
 * and key lookups then pick fields out of just that fragment, and nested fragments get their own
 * handlers the same way. ReadDebrisEntities returns the matching entity blocks as one string, and
 * ReadStatistics returns per-processor counters.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace CampaignGenerator
{
    public class ScnFileHandler : FileHandler
    {
        /// <summary>
        /// Blocks the calling thread, retrying every 100 ms for as long as ReadFile returns 0, with
        /// no limit on attempts.
        /// </summary>
        public ScnFileHandler(string gamefile)
            : base(gamefile)
        {
            int success = 0;

            while (success == 0)
            {
                success = ReadFile();

                if (success == 0)
                {
                    Logger.WriteToLog("File still in use. Trying again.");
                    Thread.Sleep(100);
                }
            }
        }

        public void insertAtEnd(string insert)
        {
            // Inserts before the current last line, so that line stays last; on an empty array the
            // index is -1 and List.Insert throws ArgumentOutOfRangeException.
            _filearray.Insert(_filearray.Count - 1, insert);
        }

        public string ReadDebrisEntities()
        {
            string debris = string.Empty;

            for (int ctr = 0; ctr < _filearray.Count; ctr++)
            {
                string line = _filearray[ctr];
                string find = "{Entity ";
                int linepos = line.IndexOf(find);

                if (linepos > -1)
                {
                    // Marks the match position as an opening brace for getBraceText.
                    Brace brace = new Brace(ctr, linepos, true);

                    string entity = "\t" + getBraceText(brace);

                    int pos;

                    // Only the first "0x" is cut, together with the four characters after it;
                    // Remove throws if fewer than six characters remain from that position.
                    if (entity.Contains("0x"))
                    {
                        pos = entity.IndexOf("0x");
                        entity = entity.Remove(pos, 6);
                    }

                    // The handler built with null serves only as a container, so findSection and
                    // FindData search this one entity's text.
                    FileHandler ehandler = new FileHandler(null);

                    ehandler.FileArray.Add(entity);

                    string chassis = ehandler.findSection("Chassis");
                    string mid = ehandler.FindData("MID");

                    // An entity is kept when it has no MID value or its Chassis section contains
                    // {Broken}, and then only if it has no "pointer" text and no Boarder section;
                    // kept entities are joined with CRLF line endings.
                    if (mid == null || ((chassis != null) && (chassis.IndexOf("{Broken}") != -1)))
                    {
                        if (!entity.Contains("pointer"))
                        {
                            string boarder = ehandler.findSection("Boarder");

                            if (!string.IsNullOrEmpty(boarder))
                            {
                                Logger.WriteToLog("Debris entity not preserved due to boarder: " + boarder);
                            }
                            else
                            {
                                debris += entity + "\r\n";
                            }
                        }
                    }
                }
            }

            return debris;
        }

        public List<Statistics> ReadStatistics()
        {
            List<Statistics> AllStats = new List<Statistics>();

            for (int ctr = 0; ctr < _filearray.Count; ctr++)
            {
                string line = _filearray[ctr];
                string find = "{Statistics";
                int linepos = line.IndexOf(find);

                if (linepos > -1)
                {
                    Brace brace = new Brace(ctr, linepos, true);

                    string stat = getBraceText(brace);

                    FileHandler shandler = new FileHandler(null);

                    shandler.FileArray.Add(stat);

                    const int PROC_SKIP = 0;
                    const int PROC_TYPES = 8;
                    // Checks the sections processor_0 through processor_7 within each statistics
                    // block.
                    for (int p = PROC_SKIP; p < PROC_TYPES; p++)
                    {
                        string processor = shandler.findSection("processor_" + p);

                        if (!string.IsNullOrEmpty(processor))
                        {
                            Statistics Stat = new Statistics();

                            FileHandler phandler = new FileHandler(null);

                            phandler.FileArray.Add(processor);

                            string player = phandler.FindData("player");

                            if (!string.IsNullOrEmpty(player))
                            {
                                // Surrounding double quotes are stripped before parsing, so a
                                // quoted 2 becomes 2; Convert.ToInt32 throws FormatException on
                                // any other non-numeric text.
                                player = player.Trim(new[] {'"'});
                                Stat.player = Convert.ToInt32(player);
                            }

                            string man = phandler.findSection("man");

                            if (!string.IsNullOrEmpty(man))
                            {
                                FileHandler mhandler = new FileHandler(null);

                                mhandler.FileArray.Add(man);

                                // The man and vehicle sections are read the same way: each of
                                // enemy, lost, shot and blast is parsed only when present, so an
                                // absent key leaves that Statistics field unassigned here.
                                string menemy = mhandler.FindData("enemy");

                                if (!string.IsNullOrEmpty(menemy))
                                {
                                    Stat.manEnemy = Convert.ToInt32(menemy);
                                }

                                string mlost = mhandler.FindData("lost");

                                if (!string.IsNullOrEmpty(mlost))
                                {
                                    Stat.manLost = Convert.ToInt32(mlost);
                                }

                                string mshot = mhandler.FindData("shot");

                                if (!string.IsNullOrEmpty(mshot))
                                {
                                    Stat.manShot = Convert.ToInt32(mshot);
                                }

                                string mblast = mhandler.FindData("blast");

                                if (!string.IsNullOrEmpty(mblast))
                                {
                                    Stat.manBlast = Convert.ToInt32(mblast);
                                }
                            }

                            string veh = phandler.findSection("vehicle");

                            if (!string.IsNullOrEmpty(veh))
                            {
                                FileHandler vhandler = new FileHandler(null);

                                vhandler.FileArray.Add(veh);

                                string venemy = vhandler.FindData("enemy");

                                if (!string.IsNullOrEmpty(venemy))
                                {
                                    Stat.vehicleEnemy = Convert.ToInt32(venemy);
                                }

                                string vlost = vhandler.FindData("lost");

                                if (!string.IsNullOrEmpty(vlost))
                                {
                                    Stat.vehicleLost = Convert.ToInt32(vlost);
                                }

                                string vshot = vhandler.FindData("shot");

                                if (!string.IsNullOrEmpty(vshot))
                                {
                                    Stat.vehicleShot = Convert.ToInt32(vshot);
                                }

                                string vblast = vhandler.FindData("blast");

                                if (!string.IsNullOrEmpty(vblast))
                                {
                                    Stat.vehicleBlast = Convert.ToInt32(vblast);
                                }
                            }

                            // A processor with neither a man nor a vehicle section is dropped,
                            // even when its player value was read.
                            if (!string.IsNullOrEmpty(man) || !string.IsNullOrEmpty(veh))
                                AllStats.Add(Stat);
                        }
                    }
                }
            }

            return AllStats;
        }
    }
}
