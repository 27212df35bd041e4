// GameStandIn: a plain stand-in for the war game that CampaignGenerator builds campaigns for.
//
// The game is a host program that can't be had here, so this small console program does only
// what the campaign generator relies on the game for. It is not a game and has no game logic.
//
//   GameStandIn.exe install [folder]
//       Registers the sample game folder (default: folder/ beside GameStandIn.csproj) the way an
//       installer would: an entry under HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall
//       with DisplayName "Sample War Game" (Settings.xml's gameregistrykey) and InstallLocation =
//       the folder, so that Settings.FindInstallLocation finds it. Under Mono this is Mono's own
//       file-backed registry (run it as root to write LocalMachine).
//
//   GameStandIn.exe play <missionfolder> <savefolder> win|lose
//       Stands in for playing the mission the program wrote: reads <missionfolder>\0.mi and
//       <missionfolder>\map, and leaves in <savefolder> what a played mission leaves behind:
//         mission.scn  player 1's Entity/Human blocks (with their Tags), Links, Inventories and
//                      Squads from 0.mi, plus the trigger {"tasks/success" {on}} or
//                      {"tasks/failure" {on}};
//         game.scn     {Statistics {processor_N {player "n"} {man ...} {vehicle ...}} ...};
//         map.scn      a copy of the mission's map (its last line the closing brace).
//       Every unit of player 1 comes through alive. The statistics are simple numbers taken from
//       the outcome and the unit counts in 0.mi: a win counts all enemy (player 2 and 4) men and
//       vehicles as lost (at least one man), a loss counts no losses on either side.
//
// Blocks are written indented, and hex ids lowercase with at least four digits (0x00a1), the form
// EntityManager.findEntity compares against.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace GameStandIn
{
    internal static class Program
    {
        internal const string DisplayName = "Sample War Game";
        internal const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        internal const string EntryId = "SampleWarGame";

        private const string NL = "\r\n";
        private static readonly UTF8Encoding Utf8NoBom = new UTF8Encoding(false);

        private static int Main(string[] args)
        {
            try
            {
                string command = args.Length > 0 ? args[0].ToLowerInvariant() : "";
                switch (command)
                {
                    case "install":
                        return Install(args.Length > 1 ? args[1] : null);
                    case "play":
                        if (args.Length != 4)
                        {
                            return Usage("play needs <missionfolder> <savefolder> win|lose");
                        }
                        bool? win = ParseOutcome(args[3]);
                        if (win == null)
                        {
                            return Usage("the outcome must be win or lose, not '" + args[3] + "'");
                        }
                        return Play(args[1], args[2], win.Value);
                    case "help":
                    case "-h":
                    case "--help":
                    case "/?":
                        Usage(null);
                        return 0;
                    default:
                        return Usage(command.Length == 0 ? null : "unknown command '" + args[0] + "'");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }
        }

        private static int Usage(string problem)
        {
            if (problem != null)
            {
                Console.Error.WriteLine("error: " + problem);
            }
            Console.Error.WriteLine("A plain stand-in for the game CampaignGenerator writes missions for.");
            Console.Error.WriteLine("usage:");
            Console.Error.WriteLine("  GameStandIn.exe install [folder]");
            Console.Error.WriteLine("  GameStandIn.exe play <missionfolder> <savefolder> win|lose");
            return problem == null ? 0 : 2;
        }

        private static bool? ParseOutcome(string text)
        {
            switch (text.ToLowerInvariant())
            {
                case "win": case "won": case "success": return true;
                case "lose": case "lost": case "loss": case "failure": return false;
                default: return null;
            }
        }

        // ------------------------------------------------------------------ install

        private static int Install(string folderArgument)
        {
            string folder = folderArgument ?? DefaultGameFolder();
            folder = Path.GetFullPath(LocalPath(folder));
            folder = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (folder.Length == 0)
            {
                folder = Path.DirectorySeparatorChar.ToString();
            }

            if (!Directory.Exists(folder))
            {
                Console.Error.WriteLine("error: no such folder: " + folder);
                return 1;
            }
            foreach (string pak in new[] { "maps.pak", "interface.pak" })
            {
                if (!File.Exists(Path.Combine(Path.Combine(folder, "resource"), pak)))
                {
                    Console.Error.WriteLine("warning: " + folder + " has no resource/" + pak);
                }
            }
            string saveFolder = Path.Combine(folder, "save");
            if (!Directory.Exists(saveFolder))
            {
                Directory.CreateDirectory(saveFolder);
            }

            string keyPath = UninstallKey + "\\" + EntryId;

            // Mono saves the key when the process ends (and again from a finalizer); a store it
            // may not write then brings the process down, so look before writing.
            string store = MonoRegistryFile(keyPath);
            if (store != null && !CanWrite(store))
            {
                Console.Error.WriteLine("error: cannot write " + store);
                Console.Error.WriteLine("Writing HKEY_LOCAL_MACHINE under Mono needs root, or MONO_REGISTRY_PATH set to a writable folder (for both this and the program).");
                return 1;
            }

            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
                {
                    if (key == null)
                    {
                        Console.Error.WriteLine("error: could not create HKEY_LOCAL_MACHINE\\" + keyPath);
                        return 1;
                    }
                    key.SetValue("DisplayName", DisplayName);
                    key.SetValue("InstallLocation", folder);
                    key.Flush();
                }
            }
            catch (Exception e)
            {
                if (e is UnauthorizedAccessException || e is System.Security.SecurityException || e is IOException)
                {
                    Console.Error.WriteLine("error: cannot write HKEY_LOCAL_MACHINE\\" + keyPath + ": " + e.Message);
                    Console.Error.WriteLine("Writing the machine registry needs root (under Mono it lives in /etc/mono/registry, or in $MONO_REGISTRY_PATH).");
                    return 1;
                }
                throw;
            }

            Console.WriteLine("Registered HKEY_LOCAL_MACHINE\\" + keyPath);
            Console.WriteLine("  DisplayName     = " + DisplayName);
            Console.WriteLine("  InstallLocation = " + folder);

            // Look it up again the way Settings.FindInstallLocation does: the first Uninstall
            // entry whose DisplayName equals the name, case included, gives InstallLocation.
            string found = FindInstallLocation(DisplayName);
            if (found == null)
            {
                Console.Error.WriteLine("error: the entry was written but a lookup by DisplayName does not find it");
                return 1;
            }
            if (!string.Equals(found, folder, StringComparison.Ordinal))
            {
                Console.Error.WriteLine("error: another Uninstall entry named '" + DisplayName + "' comes first and points to " + found);
                return 1;
            }
            Console.WriteLine("Lookup by DisplayName finds: " + found);

            if (store != null)
            {
                Console.WriteLine("Mono keeps it in " + store + (File.Exists(store) ? "" : " (written when this process exits)"));
            }
            return 0;
        }

        /// <summary>The folder/ beside GameStandIn.csproj, found by walking up from the exe.</summary>
        private static string DefaultGameFolder()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "folder");
                if (File.Exists(Path.Combine(dir.FullName, "GameStandIn.csproj")) && Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "folder");
        }

        private static string FindInstallLocation(string name)
        {
            using (RegistryKey parent = Registry.LocalMachine.OpenSubKey(UninstallKey))
            {
                if (parent == null)
                {
                    return null;
                }
                foreach (string sub in parent.GetSubKeyNames())
                {
                    using (RegistryKey entry = parent.OpenSubKey(sub))
                    {
                        object displayName = entry == null ? null : entry.GetValue("DisplayName");
                        if (displayName != null && displayName.ToString().Equals(name))
                        {
                            object location = entry.GetValue("InstallLocation");
                            return location == null ? null : location.ToString();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Under Mono, the values.xml that holds the key: Mono keeps LocalMachine in
        /// $MONO_REGISTRY_PATH, else in the "registry" folder beside the machine.config folder
        /// (/etc/mono/registry), one folder per key with lowercased names. Null elsewhere.
        /// </summary>
        private static string MonoRegistryFile(string keyPath)
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                return null;
            }
            string root = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            if (string.IsNullOrEmpty(root))
            {
                string machineConfig = System.Runtime.InteropServices.RuntimeEnvironment.SystemConfigurationFile;
                root = Path.GetFullPath(Path.Combine(Path.Combine(Path.GetDirectoryName(machineConfig), ".."), "registry"));
            }
            string relative = "LocalMachine/" + keyPath.Replace('\\', '/').ToLowerInvariant();
            return Path.Combine(Path.Combine(root, relative), "values.xml");
        }

        /// <summary>
        /// Whether the file can be written: the file itself if it exists, else a new file in the
        /// nearest folder on its path that exists.
        /// </summary>
        private static bool CanWrite(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    using (new FileStream(file, FileMode.Open, FileAccess.Write))
                    {
                    }
                    return true;
                }
                DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(file));
                while (dir != null && !dir.Exists)
                {
                    dir = dir.Parent;
                }
                if (dir == null)
                {
                    return false;
                }
                string probe = Path.Combine(dir.FullName, ".write-probe-" + Guid.NewGuid().ToString("N"));
                using (new FileStream(probe, FileMode.CreateNew, FileAccess.Write))
                {
                }
                File.Delete(probe);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // ------------------------------------------------------------------ play

        private static int Play(string missionArgument, string saveArgument, bool win)
        {
            // The mission folder may be given as the folder or as the 0.mi inside it.
            string missionPath = LocalPath(missionArgument);
            string missionFile;
            string missionFolder;
            if (File.Exists(missionPath))
            {
                missionFile = missionPath;
                missionFolder = Path.GetDirectoryName(Path.GetFullPath(missionPath));
            }
            else
            {
                missionFolder = missionPath;
                missionFile = Path.Combine(missionFolder, "0.mi");
            }
            if (!File.Exists(missionFile))
            {
                Console.Error.WriteLine("error: no mission file: " + missionFile);
                return 1;
            }

            string saveFolder = LocalPath(saveArgument);
            Directory.CreateDirectory(saveFolder);

            string text = File.ReadAllText(missionFile);
            MissionFile mission = MissionFile.Parse(text);
            foreach (string warning in mission.Warnings)
            {
                Console.Error.WriteLine("warning: " + warning);
            }

            string missionScn = Path.Combine(saveFolder, "mission.scn");
            string gameScn = Path.Combine(saveFolder, "game.scn");
            string mapScn = Path.Combine(saveFolder, "map.scn");

            MissionScnResult written = WriteMissionScn(mission, win);
            File.WriteAllText(missionScn, written.Text, Utf8NoBom);
            File.WriteAllText(gameScn, WriteGameScn(mission, win), Utf8NoBom);

            string mapFile = Path.Combine(missionFolder, "map");
            bool mapWritten = false;
            if (File.Exists(mapFile))
            {
                // A copy, with trailing blank lines dropped so that its last line is the closing
                // brace (the program inserts debris before the last line).
                string map = File.ReadAllText(mapFile).TrimEnd();
                if (!map.EndsWith("}"))
                {
                    Console.Error.WriteLine("warning: " + mapFile + " does not end with a closing brace");
                }
                File.WriteAllText(mapScn, map + NL, Utf8NoBom);
                mapWritten = true;
            }
            else
            {
                Console.Error.WriteLine("warning: no map in the mission folder (" + mapFile + "): map.scn not written");
                if (File.Exists(mapScn))
                {
                    File.Delete(mapScn);
                }
            }

            Console.WriteLine("Played " + missionFile + ": " + (win ? "won" : "lost"));
            Console.WriteLine("  " + missionScn + ": " + written.Units + " units, " + written.Links + " links, "
                + written.Inventories + " inventories, " + written.Squads + " squads of player 1");
            Console.WriteLine("  " + gameScn);
            if (mapWritten)
            {
                Console.WriteLine("  " + mapScn);
            }
            return 0;
        }

        /// <summary>
        /// Paths may arrive in the program's Windows form (built with backslashes); off Windows a
        /// backslash is taken as a separator.
        /// </summary>
        private static string LocalPath(string path)
        {
            if (Path.DirectorySeparatorChar != '\\' && path.IndexOf('\\') >= 0 && !File.Exists(path) && !Directory.Exists(path))
            {
                return path.Replace('\\', Path.DirectorySeparatorChar);
            }
            return path;
        }

        private sealed class MissionScnResult
        {
            public string Text;
            public int Units;
            public int Links;
            public int Inventories;
            public int Squads;
        }

        private static MissionScnResult WriteMissionScn(MissionFile mission, bool win)
        {
            var result = new MissionScnResult();
            var sb = new StringBuilder();
            sb.Append("{mission").Append(NL);

            List<Unit> ours = mission.Units.Where(u => u.Player == 1).ToList();
            var ourHexes = new HashSet<int>(ours.Select(u => u.Hex));
            var ourMids = new HashSet<int>(ours.Where(u => u.Mid.HasValue).Select(u => u.Mid.Value));

            foreach (Unit unit in ours)
            {
                AppendBlock(sb, unit.Text, true);
                result.Units++;
            }
            foreach (TagsLine tags in mission.Tags.Where(t => ourHexes.Contains(t.Hex)))
            {
                AppendBlock(sb, tags.Text, true);
            }
            foreach (Link link in mission.Links.Where(l => ourHexes.Contains(l.Child)))
            {
                sb.Append("\t{Link ").Append(Hex(link.Child)).Append(" {").Append(Hex(link.Parent))
                  .Append(" \"").Append(link.Seat).Append("\"}}").Append(NL);
                result.Links++;
            }
            foreach (Inventory inventory in mission.Inventories.Where(i => ourHexes.Contains(i.Hex)))
            {
                AppendBlock(sb, inventory.Text, true);
                result.Inventories++;
            }

            sb.Append("\t{Helpers").Append(NL);
            sb.Append("\t\t{triggers").Append(NL);
            sb.Append("\t\t\t{\"").Append(win ? "tasks/success" : "tasks/failure").Append("\" {on}}").Append(NL);
            sb.Append("\t\t}").Append(NL);
            sb.Append("\t}").Append(NL);

            // Squads are the player's when their actors are player 1's units. Actors are written
            // with single spaces: the program splits the list on ' ' and reads every part as a
            // number. The heading line ends with "{Squad", which is what Save.ReadSquads looks for.
            sb.Append("\t{Squads").Append(NL);
            foreach (SquadInfo squad in mission.Squads)
            {
                if (squad.Actors.Count == 0 || !squad.Actors.Any(ourMids.Contains))
                {
                    continue;
                }
                sb.Append("\t\t{Squad").Append(NL);
                if (squad.Name != null)
                {
                    sb.Append("\t\t\t{Name \"").Append(squad.Name).Append("\"}").Append(NL);
                }
                if (squad.Id != null)
                {
                    sb.Append("\t\t\t{Id ").Append(squad.Id.Value.ToString(CultureInfo.InvariantCulture)).Append("}").Append(NL);
                }
                sb.Append("\t\t\t{Actors ").Append(string.Join(" ", squad.Actors.Select(a => a.ToString(CultureInfo.InvariantCulture)))).Append("}").Append(NL);
                if (squad.Commander != null)
                {
                    sb.Append("\t\t\t{Commander ").Append(squad.Commander.Value.ToString(CultureInfo.InvariantCulture)).Append("}").Append(NL);
                }
                sb.Append("\t\t}").Append(NL);
                result.Squads++;
            }
            sb.Append("\t}").Append(NL);

            sb.Append("}").Append(NL);
            result.Text = sb.ToString();
            return result;
        }

        private static string WriteGameScn(MissionFile mission, bool win)
        {
            // Men and vehicles per player, as placed in 0.mi.
            Func<int, bool, int> count = (player, human) => mission.Units.Count(u => u.Player == player && u.Human == human);

            var players = new List<int> { 1, 2 };
            foreach (int extra in new[] { 3, 4 })
            {
                if (mission.Units.Any(u => u.Player == extra))
                {
                    players.Add(extra);
                }
            }

            // Losses: a win loses the enemy (players 2 and 4) everything it had, at least one man;
            // a loss loses nobody anything. Player 1 and its ally never lose units here, matching
            // mission.scn, where all of player 1's units come through.
            var menLost = new Dictionary<int, int>();
            var vehiclesLost = new Dictionary<int, int>();
            foreach (int p in players)
            {
                bool enemy = p == 2 || p == 4;
                menLost[p] = win && enemy ? count(p, true) : 0;
                vehiclesLost[p] = win && enemy ? count(p, false) : 0;
            }
            if (win && menLost[2] == 0)
            {
                menLost[2] = 1;
            }

            int enemyMenLost = menLost[2] + (menLost.ContainsKey(4) ? menLost[4] : 0);
            int enemyVehiclesLost = vehiclesLost[2] + (vehiclesLost.ContainsKey(4) ? vehiclesLost[4] : 0);

            var sb = new StringBuilder();
            sb.Append("{game").Append(NL);
            sb.Append("\t{Statistics").Append(NL);
            for (int i = 0; i < players.Count; i++)
            {
                int p = players[i];
                // Player 1 is credited with every enemy loss; nobody else destroys anything.
                int menKilled = p == 1 ? enemyMenLost : 0;
                int vehiclesKilled = p == 1 ? enemyVehiclesLost : 0;
                sb.Append("\t\t{processor_").Append(i).Append(" {player \"").Append(p).Append("\"}")
                  .Append(" {man {enemy ").Append(menKilled).Append("} {lost ").Append(menLost[p])
                  .Append("} {shot ").Append(menKilled).Append("} {blast 0}}")
                  .Append(" {vehicle {enemy ").Append(vehiclesKilled).Append("} {lost ").Append(vehiclesLost[p])
                  .Append("} {shot ").Append(vehiclesKilled).Append("} {blast 0}}}").Append(NL);
            }
            sb.Append("\t}").Append(NL);
            sb.Append("}").Append(NL);
            return sb.ToString();
        }

        /// <summary>
        /// Appends a block copied from 0.mi at one tab of indent. The first line gets the indent;
        /// later lines keep theirs, except that a line starting with a brace gets a tab so that
        /// the block stays indented. Hex ids on the first line are normalised.
        /// </summary>
        private static void AppendBlock(StringBuilder sb, string blockText, bool normaliseFirstLine)
        {
            string[] lines = SplitLines(blockText);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (i == 0)
                {
                    line = "\t" + (normaliseFirstLine ? NormaliseHex(line.TrimStart()) : line.TrimStart());
                }
                else if (line.StartsWith("{") || line.StartsWith("}"))
                {
                    line = "\t" + line;
                }
                sb.Append(line.TrimEnd()).Append(NL);
            }
        }

        internal static string[] SplitLines(string text)
        {
            return text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        }

        internal static string Hex(int value)
        {
            return "0x" + value.ToString("x4", CultureInfo.InvariantCulture);
        }

        private static string NormaliseHex(string line)
        {
            return Regex.Replace(line, @"\b0[xX]([0-9a-fA-F]+)\b", m => Hex(Convert.ToInt32(m.Groups[1].Value, 16)));
        }
    }
}
