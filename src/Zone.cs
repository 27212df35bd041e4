/*
 * An axis-aligned rectangle given by two corners, with its centre worked out once in the
 * constructor. It can be parsed from, or written back as, four space-separated numbers; for
 * example, "10 20 30 40" gives the centre (20, 30).
 */
namespace CampaignGenerator
{
    using System;

    public class Zone
    {
        public float X1;

        public float Y1;

        public float X2;

        public float Y2;

        /// <summary>
        /// The centre is computed only in the constructors, so changing a corner later leaves it
        /// stale.
        /// </summary>
        public float CenterX;

        public float CenterY;

        /// <summary>
        /// Neither constructor sets this, so it stays 0 until assigned.
        /// </summary>
        public int Type;

        public Zone(float x1, float y1, float x2, float y2)
        {
            this.X1 = x1;
            this.Y1 = y1;
            this.X2 = x2;
            this.Y2 = y2;
            this.CenterX = (this.X1 + this.X2) / 2;
            this.CenterY = (this.Y1 + this.Y2) / 2;
        }

        public Zone(string coordinates)
        {
            // Needs at least four tokens. Splitting on single spaces turns a double space into an
            // empty token, and Convert.ToSingle throws on it.
            string[] zone = coordinates.Split(' ');
            this.X1 = Convert.ToSingle(zone[0]);
            this.Y1 = Convert.ToSingle(zone[1]);
            this.X2 = Convert.ToSingle(zone[2]);
            this.Y2 = Convert.ToSingle(zone[3]);
            this.CenterX = (this.X1 + this.X2) / 2;
            this.CenterY = (this.Y1 + this.Y2) / 2;
        }

        public override string ToString()
        {
            // "F0" rounds each corner to a whole number, so a zone read back from this text loses
            // any fractional part.
            return this.X1.ToString("F0") + " " + this.Y1.ToString("F0") + " " + this.X2.ToString("F0") + " " + this.Y2.ToString("F0");
        }
    }
}
