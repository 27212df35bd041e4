/*
 * Holds the shared numbers used across the generator: player slot IDs, force categories, zone and
 * season codes, and folder names. The zone, season and region values come from Map and MapManager,
 * so these names stay equal to the values those classes use.
 */
namespace CampaignGenerator
{
    public static class Constants
    {
        public const int Defend = 0;
        /// <summary>
        /// Attack shares the value 3 with IDPlayerAlly, but the two belong to different scales.
        /// </summary>
        public const int Attack = 3;
        public const int IDPlayer = 1;
        public const int IDComputer = 2;
        public const int IDPlayerAlly = 3;
        public const int IDComputerAlly = 4;
        public const int IDCivilian = 7;

        public const int Civilian = 0;


        /// <summary>
        /// The leading and trailing backslashes mean these are appended straight onto a base folder
        /// path.
        /// </summary>
        public const string MissionFolder = "\\missions\\";
        public const string OverlayFolder = "\\overlays\\";


    }

    /// <summary>
    /// Counts the men and vehicles of one player, given by its player number.
    /// </summary>
    public struct Statistics
    {
        public int player;
        public int manEnemy;
        public int manLost;
        public int manShot;
        public int manBlast;
        public int vehicleEnemy;
        public int vehicleLost;
        public int vehicleShot;
        public int vehicleBlast;
    }

    /// <summary>
    /// Player numbers as the mission file writes them in {player "N"}.
    /// </summary>
    public static class PlayerType
    {
        public const int FriendlyPlayer = Constants.IDPlayer;
        public const int EnemyPlayers = Constants.IDComputer;
        public const int FriendlyAIPlayer = Constants.IDPlayerAlly;
        public const int EnemyAIPlayer = Constants.IDComputerAlly;
    }

    /// <summary>
    /// Entity type categories beside the 0-5 force scale.
    /// </summary>
    public static class Categories
    {
        public const int IndirectFire = 7;
        public const int Air = 8;
    }

    public static class ZoneType
    {
        public const int Invasion = Map.Invasion;
        public const int Entrenched = Map.Entrenchment;
    }

    public enum Season
    {
        /// <summary>
        /// The values are taken from MapManager so that a cast between the enum and its int codes
        /// keeps the same meaning.
        /// </summary>
        Winter = MapManager.Winter,
        Summer = MapManager.Summer
    }

    public enum Region
    {
        Africa = MapManager.NorthAfrica
    }
}
