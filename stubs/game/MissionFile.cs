// GameStandIn: reads the mission file (0.mi) that CampaignGenerator's Mission.WriteMission writes.
//
// 0.mi is one brace block, {mission ...}, whose direct children are, in the order written:
//   {Entity "type" 0x0001 ... {Player n} {MID m} ...}  and  {Human "type" 0x0002 ...}
//       (Entity.getDefinition / getAircraftDefinition; minefield and "pointer" entities have no
//       {Player}; in transit battles a definition also holds the transport at hex+1, its driver at
//       hex+1001, their {Link}s and {Tags "transit" ...});
//   {Tags "tag" ... 0x0001};
//   {Link 0x0002 {0x0001 "seat"}} (Entity.getLink), or in transit battles a
//       {Helpers {triggers {"link0x0002" ... {text "{Link 0x0002 {0x0001 'seat'}}"}}}} block;
//   {Inventory 0x0001 {box ...}};  {Brain 0x0001 ...};  {Environment "..."};
//   {Helpers ... {triggers ...}} (the mission's own triggers, not read here);
//   {Players ...};  {Squads {Squad {Name "squad0"} {Id 0} {Actors  12 15} {Commander 12}} ...}
//       (Squad.getDefinition: Actors has a double space after the tag, Commander is a MID);
//   and, when a mission template was used, its script text.
// Lines end in CR LF or LF, and some blocks are written as one string holding '\n's. This reader
// matches braces over the whole text (skipping braces inside double quotes on a line), so it does
// not depend on the line layout.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameStandIn
{
    internal sealed class Block
    {
        public string Keyword;
        public int Start;   // index of '{'
        public int End;     // index of the matching '}'
        public string Text; // Start..End inclusive
    }

    internal sealed class Unit
    {
        public bool Human;
        public string Type;
        public int Hex;
        public int? Player;
        public int? Mid;
        public string Text;
    }

    internal sealed class Link
    {
        public int Child;
        public int Parent;
        public string Seat;
    }

    internal sealed class Inventory
    {
        public int Hex;
        public string Text;
    }

    internal sealed class TagsLine
    {
        public int Hex;
        public string Text;
    }

    internal sealed class SquadInfo
    {
        public string Name;
        public int? Id;
        public List<int> Actors = new List<int>();
        public int? Commander;
    }

    internal sealed class MissionFile
    {
        public readonly List<Unit> Units = new List<Unit>();
        public readonly List<Link> Links = new List<Link>();
        public readonly List<Inventory> Inventories = new List<Inventory>();
        public readonly List<TagsLine> Tags = new List<TagsLine>();
        public readonly List<SquadInfo> Squads = new List<SquadInfo>();
        public readonly List<string> Warnings = new List<string>();

        private const string HexPattern = @"0[xX]([0-9a-fA-F]+)";
        private static readonly Regex UnitHeader = new Regex(@"^\{\s*(Entity|Human)\s+""([^""]*)""\s+" + HexPattern);
        private static readonly Regex AnyHex = new Regex(HexPattern);
        private static readonly Regex PlayerRx = new Regex(@"\{\s*Player\s+(\d+)\s*\}");
        private static readonly Regex MidRx = new Regex(@"\{\s*MID\s+(-?\d+)\s*\}");
        private static readonly Regex LinkRx = new Regex(@"\{\s*Link\s+" + HexPattern + @"\s*\{\s*" + HexPattern + @"\s+[""']([^""']*)[""']\s*\}\s*\}");
        private static readonly Regex NameRx = new Regex(@"\{\s*Name\s+""([^""]*)""\s*\}");
        private static readonly Regex IdRx = new Regex(@"\{\s*Id\s+(-?\d+)\s*\}");
        private static readonly Regex ActorsRx = new Regex(@"\{\s*Actors\b([^{}]*)\}");
        private static readonly Regex CommanderRx = new Regex(@"\{\s*Commander\s+(-?\d+)\s*\}");

        public static MissionFile Parse(string text)
        {
            var mission = new MissionFile();
            List<Block> top = ScanBlocks(text, 0, text.Length, mission.Warnings);

            // Normally one {mission ...} block; anything else is read as a list of blocks.
            List<Block> children;
            if (top.Count == 1 && top[0].Keyword.Equals("mission", StringComparison.OrdinalIgnoreCase))
            {
                children = ScanBlocks(text, top[0].Start + 1, top[0].End, mission.Warnings);
            }
            else
            {
                if (top.Count == 0)
                {
                    mission.Warnings.Add("the mission file holds no brace block");
                }
                children = top;
            }

            foreach (Block block in children)
            {
                mission.Read(block, text);
            }

            if (mission.Units.Count == 0)
            {
                mission.Warnings.Add("the mission file holds no Entity or Human block");
            }
            else if (!mission.Units.Any(u => u.Player == 1))
            {
                mission.Warnings.Add("the mission file holds no unit of player 1");
            }
            return mission;
        }

        private void Read(Block block, string text)
        {
            switch (block.Keyword)
            {
                case "Entity":
                case "Human":
                    ReadUnit(block);
                    break;
                case "Link":
                    ReadLinks(block.Text);
                    break;
                case "Helpers":
                    // Transit battles send links as trigger messages, which the game carries out
                    // at the start; the stand-in treats them as made. The mission's own triggers
                    // hold no {Link.
                    ReadLinks(block.Text);
                    break;
                case "Inventory":
                    {
                        Match m = AnyHex.Match(FirstLine(block.Text));
                        if (m.Success)
                        {
                            Inventories.Add(new Inventory { Hex = ParseHex(m.Groups[1].Value), Text = block.Text });
                        }
                        else
                        {
                            Warnings.Add("an Inventory block has no hex id: " + FirstLine(block.Text));
                        }
                    }
                    break;
                case "Tags":
                    {
                        // The tagged entity's id is the first hex, as Save.ReadTags reads it.
                        Match m = AnyHex.Match(block.Text);
                        if (m.Success)
                        {
                            Tags.Add(new TagsLine { Hex = ParseHex(m.Groups[1].Value), Text = block.Text });
                        }
                    }
                    break;
                case "Squads":
                    foreach (Block squad in ScanBlocks(text, block.Start + 1, block.End, Warnings))
                    {
                        if (squad.Keyword == "Squad")
                        {
                            ReadSquad(squad);
                        }
                    }
                    break;
                case "Squad":
                    ReadSquad(block);
                    break;
            }
        }

        private void ReadUnit(Block block)
        {
            var unit = new Unit { Human = block.Keyword == "Human", Text = block.Text };
            Match header = UnitHeader.Match(block.Text);
            if (header.Success)
            {
                unit.Type = header.Groups[2].Value;
                unit.Hex = ParseHex(header.Groups[3].Value);
            }
            else
            {
                // Tolerate a header laid out differently: the first hex is the id (as Save.cs
                // reads it).
                Match hex = AnyHex.Match(block.Text);
                if (!hex.Success)
                {
                    Warnings.Add("an " + block.Keyword + " block has no hex id: " + FirstLine(block.Text));
                    return;
                }
                unit.Hex = ParseHex(hex.Groups[1].Value);
            }
            Match player = PlayerRx.Match(block.Text);
            if (player.Success)
            {
                unit.Player = int.Parse(player.Groups[1].Value, CultureInfo.InvariantCulture);
            }
            Match mid = MidRx.Match(block.Text);
            if (mid.Success)
            {
                unit.Mid = int.Parse(mid.Groups[1].Value, CultureInfo.InvariantCulture);
            }
            Units.Add(unit);
        }

        private void ReadLinks(string text)
        {
            foreach (Match m in LinkRx.Matches(text))
            {
                int child = ParseHex(m.Groups[1].Value);
                if (Links.Any(l => l.Child == child))
                {
                    continue;
                }
                Links.Add(new Link { Child = child, Parent = ParseHex(m.Groups[2].Value), Seat = m.Groups[3].Value });
            }
        }

        private void ReadSquad(Block block)
        {
            var squad = new SquadInfo();
            Match name = NameRx.Match(block.Text);
            if (name.Success)
            {
                squad.Name = name.Groups[1].Value;
            }
            Match id = IdRx.Match(block.Text);
            if (id.Success)
            {
                squad.Id = int.Parse(id.Groups[1].Value, CultureInfo.InvariantCulture);
            }
            Match actors = ActorsRx.Match(block.Text);
            if (actors.Success)
            {
                foreach (string part in actors.Groups[1].Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                {
                    int mid;
                    if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out mid))
                    {
                        squad.Actors.Add(mid);
                    }
                    else
                    {
                        Warnings.Add("squad " + squad.Name + ": actor '" + part + "' is not a number");
                    }
                }
            }
            Match commander = CommanderRx.Match(block.Text);
            if (commander.Success)
            {
                squad.Commander = int.Parse(commander.Groups[1].Value, CultureInfo.InvariantCulture);
            }
            Squads.Add(squad);
        }

        /// <summary>
        /// The brace blocks standing directly in text[from, to). Braces inside double quotes are
        /// skipped; a quote left open at the end of a line is closed there.
        /// </summary>
        internal static List<Block> ScanBlocks(string text, int from, int to, List<string> warnings)
        {
            var blocks = new List<Block>();
            int depth = 0;
            int start = -1;
            bool quoted = false;
            for (int i = from; i < to; i++)
            {
                char c = text[i];
                if (c == '\n' || c == '\r')
                {
                    quoted = false;
                    continue;
                }
                if (c == '"')
                {
                    quoted = !quoted;
                    continue;
                }
                if (quoted)
                {
                    continue;
                }
                if (c == '{')
                {
                    if (depth == 0)
                    {
                        start = i;
                    }
                    depth++;
                }
                else if (c == '}')
                {
                    if (depth == 0)
                    {
                        warnings.Add("a stray '}' at offset " + i + " is ignored");
                        continue;
                    }
                    depth--;
                    if (depth == 0)
                    {
                        string blockText = text.Substring(start, i - start + 1);
                        blocks.Add(new Block { Start = start, End = i, Text = blockText, Keyword = KeywordOf(blockText) });
                    }
                }
            }
            if (depth > 0)
            {
                warnings.Add("a block opened at offset " + start + " is never closed: " + FirstLine(text.Substring(start, Math.Min(80, to - start))));
            }
            return blocks;
        }

        private static string KeywordOf(string blockText)
        {
            int i = 1;
            while (i < blockText.Length && char.IsWhiteSpace(blockText[i]))
            {
                i++;
            }
            int begin = i;
            while (i < blockText.Length && !char.IsWhiteSpace(blockText[i]) && blockText[i] != '{' && blockText[i] != '}')
            {
                i++;
            }
            return blockText.Substring(begin, i - begin);
        }

        private static string FirstLine(string text)
        {
            return Program.SplitLines(text)[0];
        }

        private static int ParseHex(string digits)
        {
            return Convert.ToInt32(digits, 16);
        }
    }
}
