/*
 * Plain data holder pairing an artillery waypoint with a spotter's waypoint, each kept as an
 * integer plus a PointF position.
 */
using System.Drawing;

namespace CampaignGenerator
{
    public class ComputerArtilleryData
    {
        public int computerArtilleryWaypoint;
        public PointF computerArtilleryWaypointPosition;
        public int spotterMID;
        public int spotterWaypoint;
        public PointF spotterWaypointPosition;
    }
}
