/*
 * Texture entry: a file, comma-separated texture numbers, a season and a region.
 */
using System;

namespace CampaignGenerator
{
    public class TextureType
    {
        public string texfile;
        public string texnumber; // comma separated numbers in string
        public int season;
        public string region;

        public string[] getTexNumbers()
        {
            // No trimming: "1, 2" yields "1" and " 2"; null when texnumber is unset.
            if (texnumber != null)
            {
                return texnumber.Split(',');
            }
            return null;
        }

    }
}
