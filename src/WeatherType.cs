/*
 * Plain data holder pairing a weather folder with the time of day, season and region it applies
 * to, with no logic of its own. Every value is set and read by other code through the properties.
 */
#region Using directives

using System.Drawing;

#endregion

namespace CampaignGenerator
{
    public class WeatherType
    {
        #region Member variables

        private string _folder;
        private int _timeOfDay;
        private int _season;
        private string _region;

        #endregion

        #region Public properties

        public string Folder
        {
            get { return _folder; }
            set { _folder = value; }
        }
        public int TimeOfDay
        {
            get { return _timeOfDay; }
            set { _timeOfDay = value; }
        }
        public int Season
        {
            get { return _season; }
            set { _season = value; }
        }
        public string Region
        {
            get { return _region; }
            set { _region = value; }
        }

        #endregion
    }
}
