/*
 * Plain record tying a tag, MID and waypoint to an entity type.
 */
namespace CampaignGenerator
{
    public class MissionEntity
    {
        public string tag;
        public int MID;
        public int waypoint;
        public EntityType entityType;
    }

}
