/*
 * Each test builds a small input by hand, such as mission data, entities or a short save file, and
 * calls the one class that applies the rule, with no forms involved. NewMissionData gives a
 * campaign and mission data with empty nation, entity-type and weather lists and one player.
 * WriteSave puts given lines into the ruletest folder for Save, DescFileHandler or FileHandlerPak
 * to read. Some rules are reached through private methods by reflection, and the culture test
 * restores the thread culture afterwards.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using CampaignGenerator;
using Xunit;

namespace CampaignGenerator.Tests
{
    /// <summary>
    /// The rules that carrying a finished battle's save into the next mission rests on.
    /// </summary>
    public class RuleTests
    {
        private static MissionData NewMissionData(out Campaign campaign)
        {
            Settings settings = new Settings(frmMain.xmlPath + "\\Settings.xml");
            List<EntityType> none = new List<EntityType>();
            campaign = new Campaign(settings, null, new List<Nation>(), none, none, none, new List<WeatherType>(), 0, 0);
            // The campaign gets an empty theatre and operation template before the mission data is
            // built on it.
            campaign.PlayerTheatre = new Theatre();
            campaign.CurrentOperationTemplate = new OperationTemplate();
            MissionData data = new MissionData(settings, null, new List<Nation>(), none, none, none, campaign);
            // Adds the single player that getFirstPlayer later returns.
            data.AddPlayer(1, 1);
            return data;
        }

        /// <summary>
        /// Writes the lines (braces after the first line never in column 0) as a save file.
        /// </summary>
        private static string WriteSave(string name, params string[] lines)
        {
            string folder = Path.Combine(frmMain.startupPath, "ruletest");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, name);
            // The file is overwritten on each call, and every line, including the last, ends with
            // a newline.
            File.WriteAllLines(file, lines);
            return file;
        }

        [Fact]
        public void SquadCommanderIsItsPositionInMembersWhenAnEarlierActorDidNotSurvive()
        {
            Campaign campaign;
            MissionData data = NewMissionData(out campaign);
            // Three humans carry MIDs 2, 4 and 3, and the one with MID 4 is marked Dead. The squad
            // lists actors 2 4 3 and names actor 3 as its commander.
            string file = WriteSave("squad.sav",
                "{Save",
                "\t{Human \"rifleman\" 0x8002",
                "\t\t{Player 1}",
                "\t\t{MID 2}",
                "\t}",
                "\t{Human \"rifleman\" 0x8004",
                "\t\t{Player 1}",
                "\t\t{MID 4}",
                "\t\t{Dead}",
                "\t}",
                "\t{Human \"officer\" 0x8006",
                "\t\t{Player 1}",
                "\t\t{MID 3}",
                "\t}",
                "\t{Squad",
                "\t\t{Name \"squad0\"}",
                "\t\t{Id 0}",
                "\t\t{Actors 2 4 3}",
                "\t\t{Commander 3}",
                "\t}",
                "}");

            new Save(file, campaign, data).readSave();

            // The dead actor 4 is left out, so the officer is member 1 although actor 2 in the list.
            Squad squad = data.getSquadManager().getSquad(0);
            Assert.Equal(2, squad.Members.Count);
            Assert.Equal(1, squad.Commander);
            Assert.Equal("officer", squad.Members[squad.Commander].Type);
            // getCommander gives back the commander's actor id 3, while Commander holds its
            // position in Members.
            Assert.Equal(3, squad.getCommander());
        }

        [Fact]
        public void CleanupRemovesEveryEntityWithoutChildrenEvenTwoInARow()
        {
            Campaign campaign;
            MissionData data = NewMissionData(out campaign);
            Player player = data.getFirstPlayer();
            EntityManager entities = data.getEntityManager();
            Entity tank = new Entity(false, "tank", 0x9004, player, 13);
            entities.AddEntity(new Entity(false, "truck", 0x9000, player, 11), player);
            entities.AddEntity(new Entity(false, "jeep", 0x9002, player, 12), player);
            entities.AddEntity(tank, player);
            // The driver is built with the tank as its parent, so the tank has a child while
            // truck, jeep and halftrack have none.
            entities.AddEntity(new Entity("driver", 0x9006, player, 14, tank, "driver"), player);
            entities.AddEntity(new Entity(false, "halftrack", 0x9008, player, 15), player);

            // The save is empty, so Cleanup works only on the entities already there. It must drop
            // truck, jeep and halftrack, including the adjacent truck and jeep.
            new Save(WriteSave("empty.sav", "{Save", "}"), campaign, data).Cleanup();

            List<string> left = new List<string>();
            for (int i = 0; i < entities.getCount(); i++)
                left.Add(entities.getEntity(i).Type);
            Assert.Equal(new[] { "tank", "driver" }, left);
        }

        [Fact]
        public void AllyEntitiesLeftLooseBeforeAnInfiltrationAreAllRemovedEvenTwoInARow()
        {
            Campaign campaign;
            MissionData data = NewMissionData(out campaign);
            // A second player is added to own the loose units.
            Player ally = data.AddPlayer(3, 1);
            EntityManager entities = data.getEntityManager();
            entities.AddEntity(new Entity(false, "truck", 0x9000, ally, 11), ally);
            entities.AddEntity(new Entity(false, "jeep", 0x9002, ally, 12), ally);

            // removePlayerAllyUnits is private, so it is called by reflection.
            typeof(MissionData).GetMethod("removePlayerAllyUnits", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(data, null);

            Assert.Equal(0, entities.getCount());
        }

        [Fact]
        public void LevellingUpSkipsAnEmptySlotInTheEntityList()
        {
            Campaign campaign;
            MissionData data = NewMissionData(out campaign);
            Player player = data.getFirstPlayer();
            data.getEntityManager().AddEntity(new Entity(false, "tank", 0x9000, player, 11), player);
            // A null entry sits in the entity list after the tank.
            data.getEntityManager().AddEntity(null, player);
            // A description file with an empty human section.
            DescFileHandler desc = new DescFileHandler(WriteSave("desc.set", "{\"human\"", "}"));
            desc.ReadHumanTypes();

            // Levelling up must pass over the null entry and return an empty report.
            Assert.Equal(string.Empty, desc.levelUpSoldiers(data));
        }

        /// <summary>
        /// A brace in a later line's first column opens or closes a section like any other.
        /// </summary>
        [Fact]
        public void SectionsCloseOnABraceInTheFirstColumn()
        {
            // The closing brace in column 0 of the last line must end the section, so all four
            // lines come back joined by newlines.
            string[] lines = { "{map", "\t{camera -100 -100 100 100}", "\t{pather -100 -100 100 100}", "}" };
            FileHandler file = new FileHandler();
            file.FileArray.AddRange(lines);

            Assert.Equal(string.Join(System.Environment.NewLine, lines), file.findSection("map"));
        }

        [Fact]
        public void AnInventoryWithoutAnIdKeepsItsTextWhenTheEntityIsRenumbered()
        {
            Entity entity = new Entity(true, "rifleman", 0x9000, null, 11);
            entity.Inventory = "{item \"ammo\" 10}";
            entity.Hex = 0x9002;

            // The new Hex must not disturb an inventory that holds no id.
            entity.UpdateId();

            Assert.Equal("{item \"ammo\" 10}", entity.Inventory);
        }

        [Fact]
        public void SupportWaypointPositionsUseADecimalPointInAnyCulture()
        {
            Campaign campaign;
            Mission mission = new Mission(null, NewMissionData(out campaign));
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German formatting writes 1.5 as 1,5, so a culture-dependent format would show up
            // here.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Contains("{position 1.5 -2.5 0}", mission.getSupportWaypoint(7, 0, true, new PointF(1.5f, -2.5f)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// The shipped program data has no default ground file, so only the map's own one is there
        /// to copy.
        /// </summary>
        [Fact]
        public void AMapsOwnGroundFileIsCopiedIntoTheMissionFolder()
        {
            TestGame.Prepare();
            // Extracts the maps first, so the map's own ground file exists to be copied.
            FileHandlerPak.ExtractAllMaps(TestGame.GameFolder + "/resource/maps.pak", frmMain.startupPath + "/");
            MapManager maps = new MapManager(TestGame.MissionFolder + "\\map", TestGame.GameFolder, null);
            maps.LoadMaps(frmMain.xmlPath + "\\Maps.xml");

            maps.getMap("map/sample/m2/map").CopyMap();

            // CopyMap must put map.grs into the mission folder.
            Assert.True(File.Exists(TestGame.MissionFolder + "/map.grs"));
        }

        [Fact]
        public void PickingARandomMapFromAPakWithoutMapsPicksNone()
        {
            // interface.pak has no maps, so ExtractFolder must return null.
            Assert.Null(FileHandlerPak.ExtractFolder(null, TestGame.GameFolder + "/resource/interface.pak", frmMain.startupPath + "/ruletest"));
        }

        /// <summary>
        /// The trigger that is {on} decides the battle: a win restarts a losing streak at 1 and a
        /// loss restarts a winning streak at -1.
        /// </summary>
        [Theory]
        [InlineData("on", "off", -2, 1)]
        [InlineData("off", "on", 2, -1)]
        public void TheTaskTriggerThatIsOnDecidesTheTrend(string success, string failure, int trend, int expected)
        {
            Campaign campaign;
            MissionData data = NewMissionData(out campaign);
            // With trend -2 a win must give 1, and with trend 2 a loss must give -1.
            data.Trend = trend;
            data.Currency = 50;
            string file = WriteSave("triggers.sav",
                "{Triggers",
                "\t{\"tasks/success\" {" + success + "}}",
                "\t{\"tasks/failure\" {" + failure + "}}",
                "}");

            new Save(file, campaign, data).ReadTriggers(campaign, false);

            Assert.Equal(expected, data.Trend);
            // A win must raise the currency above 50, and a loss must leave it at 50 or below. The
            // save's result message is shown if this fails.
            Assert.True(expected > 0 ? data.Currency > 50 : data.Currency <= 50, data.SaveResultMessage);
        }
    }
}
