/*
 * Holds one game map: its camera bounds and pathing edges read from the map file, campaign
 * metadata such as region, season and date range, and optional deployment zones per side. LoadMap
 * reads the file through FileHandler and then fills _bounds and _edges. Most random-position
 * methods then work inside _bounds, or inside zone corners when zones are set, using
 * Campaign.random. Sides are indices 0 to 3 going left, top, right, bottom. Rollover wraps edge+1,
 * edge-1 and edge+2 to reach the two flanks and the opposite side. The getRandomLocation overloads
 * all end in the six-argument version, which picks between zone-based and line-based placement.
 * CopyMap copies the map's files into the folder that holds the map file given to the constructor.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace CampaignGenerator
{
    public class Map : FileHandler
    {

        #region member variables

        /// <summary>
        /// Side indices into _bounds, _edges and _zones. The flank and opposite arithmetic in
        /// Rollover depends on this order going around the map.
        /// </summary>
        public const int Left = 0;
        public const int Top = 1;
        public const int Right = 2;
        public const int Bottom = 3;
        public const int Invasion = 1;
        public const int Entrenchment = 2;

        private string _mapfilename;
        private List<string> _pakfiles;
        private String _outputfolder;
        private float[] _bounds = new float[4];	// 0 = camera left, 1 = camera top, 2 = camera right, 3 = camera bottom
        private float[] _edges = new float[4];	// 0 = left edge, 1 = top edge, 2 = right edge, 3 = bottom edge
        /// <summary>
        /// Deployment zones indexed by side. Any entry may be null, meaning there is no zone on
        /// that side.
        /// </summary>
        private Zone[] _zones = new Zone[4];
        private List<Point3D> _objectives = new List<Point3D>();
        private int _category;
        private int _season;
        private string _region;
        private string _xmlFilename;
        private int _playerNationRestriction;
        private int _computerNationRestriction;
        private DateTime _startDate;
        private DateTime _endDate;
        #endregion

        public Map(String mapfile, List<string> pakfiles)
            : base(mapfile)
        {
            // The output folder is the directory part of mapfile, up to the last backslash (or
            // slash, in a path that a file dialog gave under Mono).
            // Substring throws if the path contains neither.
            _outputfolder = mapfile.Substring(0, Math.Max(mapfile.LastIndexOf("\\"), mapfile.LastIndexOf("/")));
            // Each map keeps its own copy, so a map's sourcefilename entries replace only its own.
            if (pakfiles != null) _pakfiles = new List<string>(pakfiles);
        }

        /// <summary>
        /// Looks for _mapfilename under frmMain.startupPath first and then as given. It copies the
        /// map with its .net, .ply and optional .grs companions under fixed names, plus the minimap
        /// named from _mapfilename minus its last three characters. Any exception is logged and
        /// reported in a message box, and files already copied stay in place.
        /// </summary>
        public void CopyMap()
        {
            try
            {

                string groundFile = _outputfolder + "\\map.grs";
                if (File.Exists(groundFile))
                {
                    // Any previous map.grs is deleted first, so the File.Exists check at the end
                    // sees only a ground file copied on this run.
                    File.Delete(groundFile);
                }

                string defaultGroundFile = frmMain.startupPath + "/map/map.grs";

                if (File.Exists(frmMain.startupPath + "/" + _mapfilename))
                {
                    File.Copy(frmMain.startupPath + "/" + _mapfilename, _outputfolder+"\\map", true);
                    File.Copy(frmMain.startupPath + "/" + _mapfilename + ".net", _outputfolder + "\\map.net", true);
                    File.Copy(frmMain.startupPath + "/" + _mapfilename + ".ply", _outputfolder + "\\map.ply", true);
                    if (File.Exists(frmMain.startupPath + "/" + _mapfilename + ".grs"))
                    {
                        File.Copy(frmMain.startupPath + "/" + _mapfilename + ".grs", groundFile, true);
                    }
                    File.Copy(frmMain.startupPath + "/" + _mapfilename.Remove( _mapfilename.Length -3) + "minimap.dds", _outputfolder + "\\minimap.dds", true);    
                }
                else if (File.Exists(_mapfilename))
                {
                    File.Copy(_mapfilename, _outputfolder+"\\map", true);
                    File.Copy(_mapfilename + ".net", _outputfolder + "\\map.net", true);
                    File.Copy(_mapfilename + ".ply", _outputfolder + "\\map.ply", true);
                    if (File.Exists(_mapfilename + ".grs"))
                    {
                        File.Copy(_mapfilename + ".grs", groundFile, true);
                    }
                    File.Copy(_mapfilename.Remove(_mapfilename.Length - 3) + "minimap.dds", _outputfolder + "\\minimap.dds", true);

                }
                else
                {
                    MessageBox.Show("File not found: " + frmMain.startupPath + "/" + _mapfilename + "\nMaps must be extracted in Settings first.", "File Not Found");
                }

                //copy in genericMap
                if (File.Exists(defaultGroundFile) && !File.Exists(groundFile))
                {
                    // The default ground file fills in only when the map brought no .grs of its
                    // own.
                    File.Copy(defaultGroundFile, groundFile, true);
                }
            }
            catch (Exception e)
            {
                Logger.WriteToLog("Error:" + e.Message);
                MessageBox.Show("Error while copying map files.", "File Copy Error");
            }
        }

        public void LoadMap()
        {
            // ReadFile must fill the line list before ReadMapData searches it. ReadFile's result
            // code is not checked.
            ReadFile();
            ReadMapData();
        }

        private void ReadMapData()
        {
            // Requires a "camera" or "CameraBound" section and a "pather" section, each with at
            // least four space-separated numbers in left, top, right, bottom order. A missing
            // section leaves data null, so Split throws. Example: "{camera -100 -200 300 400}"
            // sets left -100, top -200, right 300, bottom 400.
            string data = FindData("camera");
            if (data == null)
            {
                data = FindData("CameraBound"); //as encountered in fow 1
            }
            string[] parts = data.Split(' ');
            _bounds[Left] = Local.StringToFloat(parts[0].Trim());//left
            _bounds[Top] = Local.StringToFloat(parts[1].Trim());//top
            _bounds[Right] = Local.StringToFloat(parts[2].Trim());//right
            _bounds[Bottom] = Local.StringToFloat(parts[3].Trim());//bottom
            data = FindData("pather");
            parts = data.Split(' ');
            _edges[Left] = Local.StringToFloat(parts[0].Trim());
            _edges[Top] = Local.StringToFloat(parts[1].Trim());
            _edges[Right] = Local.StringToFloat(parts[2].Trim());
            _edges[Bottom] = Local.StringToFloat(parts[3].Trim());
        }

        /// <summary>
        /// Side must be 0 to 3, or the array index throws. setBound and setEdge instead ignore
        /// out-of-range sides.
        /// </summary>
        public float getBound(int Side)
        {
            return (_bounds[Side]);
        }

        public float getEdge(int Side)
        {
            return (_edges[Side]);
        }

        public Zone getZone(int Side)
        {
            // The Zones property can be set to null, and then every side reports no zone.
            if (Zones != null)
            {
                return Zones[Side];
            }
            return null;
        }

        public void setBound(int Side, float Bound)
        {
            if (Side > -1 && Side < 4)
            {
                _bounds[Side] = Bound;
            }
        }

        public void setEdge(int Side, float Edge)
        {
            if (Side > -1 && Side < 4)
            {
                _edges[Side] = Edge;
            }
        }

        /// <summary>
        /// Maps a side offset back into 0 to 3. Traces: 5 gives 1, 4 gives 0, -1 gives 3, -3 gives
        /// 1, -5 gives 1. The flank and opposite lookups here pass values from -1 to 5.
        /// </summary>
        public static int Rollover(int edge)
        {
            if (edge >= 0 && edge <= 3)
            {
                return edge;
            }
            else if (edge > 3)
            {
                return edge % 4;
            }
            else if (edge < -3)
            {
                return (-edge) % 4;
            }
            else//edge from -1 to -3
            {
                return (4 + edge);
            }
        }

        public double getDistance(PointF one, PointF two)
        {
            return Math.Sqrt(Math.Pow((two.X - one.X), 2) + Math.Pow((two.Y - one.Y), 2));
        }

        /// <summary>
        /// Left gives 0, Top 90, Right 180 and Bottom 270 degrees. Any other value gives 0.
        /// </summary>
        public float getFarEdgeDirection(int edge)
        {
            float direction = 0;
            if (edge == Left)
            {
                direction = 0;
            }
            else if (edge == Top)
            {
                direction = 90;
            }
            else if (edge == Right)
            {
                direction = 180;
            }
            else if (edge == Bottom)
            {
                direction = 270;
            }
            return direction;
        }

        public PointF getRandomLocation()
        {
            // Convert.ToInt32 rounds the span to the nearest whole number. Random.Next(width)
            // gives 0 to width-1, and a negative span throws. Example: left -100 and right 300
            // give width 400 and x from -100 to 299.
            int width = Convert.ToInt32(_bounds[Right] - _bounds[Left]);
            int height = Convert.ToInt32(_bounds[Bottom] - _bounds[Top]);

            float startX = Campaign.random.Next(width);
            float startY = Campaign.random.Next(height);

            startX = startX + _bounds[Left];
            startY = startY + _bounds[Top];

            return new PointF(startX, startY);
        }

        public PointF getRandomLocationNearCenter()
        {
            int width = Convert.ToInt32(_bounds[Right] - _bounds[Left]);
            int height = Convert.ToInt32(_bounds[Bottom] - _bounds[Top]);

            // Picks from the middle half of each axis. Example: width 400 gives Next(200) + left +
            // 100, so x runs from left+100 to left+299.
            float startX = Campaign.random.Next(width/2);
            float startY = Campaign.random.Next(height/2);

            startX = startX + _bounds[Left] + (width/4);
            startY = startY + _bounds[Top] + (height/4);

            return new PointF(startX, startY);
        }

        public PointF getOffMapLocation(int edge)
        {
            // A near buffer of -0.5 moves the near line outward past the bound. Example: edge Left
            // with left 0 and right 1000 puts the line at x = -500, with a further random shift of
            // up to 249 either way.
            return getRandomLineLocation(edge, 0.1, 0.1, -0.5);
        }

        public PointF getRandomLocationForComputerDeployment(int edge, MissionData missionData)
        {
            // For a counterattack against an invasion, zones are ignored and a point with 10%
            // buffers near the given edge is used. Otherwise zones on that edge are honoured.
            if (missionData.ComputerIsCounterAttackingInvasion())
            {
                return getRandomLocation(edge, 0.1, 0.1, 0.1, false, false);
            }
            return getRandomLocation(edge, 0.1);
        }

        public PointF getRandomLocationForPlayerDeployment(int edge, MissionData missionData)
        {
            if (missionData.PlayerIsCounterAttackingInvasion())
            {
                return getRandomLocation(edge, 0.1, 0.1, 0.1, false, false);
            }
            return getRandomLocation(edge, 0.1);
        }

        public PointF getRandomLocation(int edge)
        {
            return getRandomLocation(edge, 0.1);
        }

        public PointF getRandomLocation(int edge, double buffer)
        {
            return getRandomLocation(edge, buffer, buffer, buffer,true);
        }

        public PointF getRandomLocation(int edge, double leftbuffer, double rightbuffer, double nearbuffer, bool limitToZonesIfPresent)
        {
            // Zones are allowed whenever this overload is used.
            return getRandomLocation(edge, leftbuffer, rightbuffer, nearbuffer, limitToZonesIfPresent, true);
        
        }
        /// <summary>
        /// Generates a random location on the given edge of a map with given buffers. Formerly GetRandomDeploymentArea
        /// </summary>
        /// <param name="edge">edge: 0 = left, 1 = top, 2 = right, 3 = bottom</param>
        /// <param name="leftbuffer">percentage of distance from fartherright flank towards nearer right flank to place deployment</param>
        /// <param name="rightbuffer">percentage of distance from fartherleft flank towards nearer left flank to place deployment</param>
        /// <param name="nearbuffer">percentage of distance from farther edge towards nearer edge to place deployment</param>
        /// <param name="limitToZonesIfPresent">if true and zones are present for the given edge, use off-edge zone locations as bounds unless disabled in the argument list</param>
        /// <param name="allowZones">if false or no zones are present, use generated bounds. Overrides limitToZonesIfPresent. If limitToZonesIfPresent is false and zones are present, will use all map edges</param>
        /// <returns>PointF position on map</returns>
        public PointF getRandomLocation(int edge, double leftbuffer, double rightbuffer, double nearbuffer, bool limitToZonesIfPresent, bool allowZones)
        {
            PointF point = new PointF();
            if (getZone(edge) != null && allowZones)
            {
                if (limitToZonesIfPresent)
                {
                    // A near buffer over half places the point closer to the far edge, so the
                    // opposite side's zone is sampled instead.
                    if (nearbuffer > 0.5)
                    {
                        int opposite = Rollover(edge + 2);
                        point = getRandomZoneLocation(opposite);
                    }
                    else
                    {
                        point = getRandomZoneLocation(edge);
                    }
                }
                else //use both zones as bounds.
                {
                    // The bounding box of one random point from each of the two zones becomes the
                    // bounds for line placement. Example: points (100,50) and (400,300) give left
                    // 100, top 50, right 400, bottom 300.
                    int opposite = Rollover(edge + 2);
                    PointF first = getRandomZoneLocation(edge);
                    PointF second = getRandomZoneLocation(opposite);
                    float[] bounds = new float[4];
                    bounds[Map.Left] = Math.Min(first.X, second.X);
                    bounds[Map.Top] = Math.Min(first.Y, second.Y);
                    bounds[Map.Right] = Math.Max(first.X, second.X);
                    bounds[Map.Bottom] = Math.Max(first.Y, second.Y);
                    point = getRandomLineLocation(edge, leftbuffer, rightbuffer, nearbuffer, bounds);
                }

            }
            else
            {
                point = getRandomLineLocation(edge, leftbuffer, rightbuffer, nearbuffer);
            }
            return point;
        }

        public PointF getRandomLineLocation(int edge, double leftbuffer, double rightbuffer, double nearbuffer)
        {
            return getRandomLineLocation(edge, leftbuffer, rightbuffer, nearbuffer, _bounds);
        }

        public PointF getRandomLineLocation(int edge, double leftbuffer, double rightbuffer, double nearbuffer, float[] bounds)
        {
            // Edge+1 and edge-1 give the two flank sides and edge+2 the far side. For edge Left,
            // the flanks are top and bottom and the far edge is right. For edge Right, the left
            // flank is bottom and the right flank is top, so the else branch below handles the
            // flanks given in descending order.
            int leftFlank = (int)bounds[Rollover(edge + 1)];
            int rightFlank = (int)bounds[Rollover(edge - 1)];
            int nearEdge = (int)bounds[edge];
            int farEdge = (int)bounds[Rollover(edge + 2)];

            Logger.WriteToLog("Left flank:" + leftFlank + " Right flank:" + rightFlank + " Near edge:" + nearEdge + " Far edge:" + farEdge);

            //get a random left/right position
            int leftrightpos;
            if (leftFlank < rightFlank)//moving from smaller to larger
            {
                // The right flank is pulled in first, and the left buffer is then a fraction of
                // the already narrowed span. Example: flanks 0 and 800 with 0.1 buffers give 720
                // then 72, and a position from 72 to 719.
                rightFlank -= (int)((rightFlank - leftFlank) * rightbuffer);
                leftFlank += (int)((rightFlank - leftFlank) * leftbuffer);
                leftrightpos = leftFlank + Campaign.random.Next(rightFlank - leftFlank);
            }
            else
            {
                leftFlank -= (int)((leftFlank - rightFlank) * leftbuffer);
                rightFlank += (int)((leftFlank - rightFlank) * rightbuffer);
                leftrightpos = rightFlank + Campaign.random.Next(leftFlank - rightFlank);
            }
            Logger.WriteToLog("With left-right buffer: Left flank:" + leftFlank + " Right flank:" + rightFlank + " Random left-right position:" + leftrightpos);


            //adjust for the near edge buffer
            if (nearEdge < farEdge)//nearEdge is the smaller number
            {
                // The near line moves toward the far edge by nearbuffer of the depth. Example:
                // near 0 and far 1000 with 0.1 give 100.
                nearEdge += (int)((farEdge - nearEdge) * nearbuffer);
            }
            else//nearEdge is the larger number
            {
                nearEdge -= (int)((nearEdge-farEdge) * nearbuffer);
            }

            // The difference of two Next(250) calls adds a jitter from -249 to 249 that clusters
            // around zero.
            int nearfarpos = nearEdge + (Campaign.random.Next(250) - Campaign.random.Next(250));
            Logger.WriteToLog("With near buffer: Near edge:" + nearEdge + " Random near-far position:" + nearfarpos);

            float xpos, ypos;

            if (edge == Left || edge == Right)
            {
                //if left or right, near far = xpos, left right = ypos
                xpos = nearfarpos;
                ypos = leftrightpos;
            }
            else
            {
                //if top or bottom, near far = ypos, left right = xpos
                xpos = leftrightpos;
                ypos = nearfarpos;
            }

            PointF pos = new PointF(xpos, ypos);
            Logger.WriteToLog("Convert to x,y coordinates: x:" + xpos + " y:" + ypos);

            return pos;
        }

        public PointF getRandomZoneLocation(int edge)
        {
            // Returns the default (0,0) point when that side has no zone.
            if (Zones[edge] != null)
            {
                return getRandomZoneLocation(Zones[edge]);
            }
            else
            {
                return new PointF();
            }
        }

        public PointF getRandomZoneLocation(Zone zone)
        {
            float xpos;

            // Each axis is sampled from the smaller corner up to just below the larger. The
            // difference is cut to an int, and a zero-width axis always gives the smaller corner.
            if (zone.X1 > zone.X2)
            {
                int diff = (int)(zone.X1 - zone.X2);
                xpos = zone.X2 + Campaign.random.Next(diff);
            }
            else
            {
                int diff = (int)(zone.X2 - zone.X1);
                xpos = zone.X1 + Campaign.random.Next(diff);
            }

            float ypos;

            if (zone.Y1 > zone.Y2)
            {
                int diff = (int)(zone.Y1 - zone.Y2);
                ypos = zone.Y2 + Campaign.random.Next(diff);
            }
            else
            {
                int diff = (int)(zone.Y2 - zone.Y1);
                ypos = zone.Y1 + Campaign.random.Next(diff);
            }

            return new PointF(xpos, ypos);
        }

        private bool inBounds(PointF Location)
        {
            // The inequalities are strict, so a point exactly on a camera bound counts as outside.
            if (_bounds[Left] < Location.X && Location.X < _bounds[Right] && _bounds[Top] < Location.Y && Location.Y < _bounds[Bottom])
            {
                return true;
            }
            return false;
        }

        public PointF getRandomLocationNear(PointF Location, int Radius)
        {
            return getRandomLocationNear(Location, Radius, 0);
        }

        public PointF getRandomLocationNear(PointF Location, int Radius, double minimum)
        {
            PointF position = new PointF(Location.X, Location.Y);
            int i;
            // Each try offsets each axis by the difference of two remainders modulo Radius, from
            // -(Radius-1) to Radius-1, which covers a square rather than a circle. Radius must be
            // positive, because % 0 throws. The first in-bounds point farther than minimum is
            // kept; minimum 0 turns off the distance test.
            for (i = 0; i < 999999; i++)
            {
                float randomX = Location.X + ((Campaign.random.Next() % Radius) - (Campaign.random.Next() % Radius));
                float randomY = Location.Y + ((Campaign.random.Next() % Radius) - (Campaign.random.Next() % Radius));
                position = new PointF(randomX, randomY);
                if (inBounds(position))
                {
                    if (minimum == 0 || getDistance(Location, position) > minimum)
                    {
                        break;
                    }
                }
            }
            // If every try fails, the last candidate is returned, even when it lies out of bounds.
            return position;
        }

        public PointF getCenter(int edge, int offset)
        {
            int leftFlank = (int)_bounds[Rollover(edge + 1)];
            int rightFlank = (int)_bounds[Rollover(edge - 1)];
            int nearEdge = (int)_bounds[edge];
            int farEdge = (int)_bounds[Rollover(edge + 2)];

            int leftrightpos;
            if (leftFlank < rightFlank)
            {
                // The point lies midway between the two flanks. The near line moves toward the far
                // edge by offset units. Example: edge Bottom with bounds 0,0,1000,800 and offset
                // 50 gives (500,750).
                leftrightpos = leftFlank + ((rightFlank - leftFlank) / 2);
            }
            else
            {
                leftrightpos = rightFlank + ((leftFlank - rightFlank) / 2);
            }
            if (nearEdge < farEdge)
            {
                nearEdge += offset;
            }
            else
            {
                nearEdge -= offset;
            }
            int nearfarpos = nearEdge;

            float xpos, ypos;

            if (edge == Left || edge == Right)
            {
                //if left or right, near far = xpos, left right = ypos
                xpos = nearfarpos;
                ypos = leftrightpos;
            }
            else
            {
                //if top or bottom, near far = ypos, left right = xpos
                xpos = leftrightpos;
                ypos = nearfarpos;
            }

            return new PointF(xpos, ypos);
        }

        public List<string> PakFiles
        {
            get { return _pakfiles; }
            set { _pakfiles = value; }
        }

        public string MapFilename
        {
            get { return _mapfilename; }
            set { _mapfilename = value; }
        }

        public int Category
        {
            get { return _category; }
            set { _category = value; }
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

        public List<Point3D> Objectives
        {
            get { return _objectives; }
            set { _objectives = value; }
        }

        public Zone[] Zones
        {
            get { return _zones; }
            set { _zones = value; }
        }

        public string XmlFilename
        {
            get { return _xmlFilename; }
            set { _xmlFilename = value; }
        }

        public int PlayerNationRestriction
        {
            get { return _playerNationRestriction; }
            set { _playerNationRestriction = value; }
        }
        public int ComputerNationRestriction
        {
            get { return _computerNationRestriction; }
            set { _computerNationRestriction = value; }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        public int Width
        {
            // Width and Height round the camera span to the nearest integer, using the same
            // calculation as the random-location methods.
            get { return Convert.ToInt32(_bounds[Right] - _bounds[Left]); }
        }

        public int Height
        {
            get { return Convert.ToInt32(_bounds[Bottom] - _bounds[Top]); }
        }

        public bool inRegion(int region)
        {
            return inRegion(_region, region);
        }

        /// <summary>
        /// compoundRegion is a comma-separated list of region numbers, and each part must equal the
        /// number's text exactly, with no trimming. Example: "1,3" matches 3, but "1, 3" does not,
        /// because its part is " 3". A null list matches nothing.
        /// </summary>
        public static bool inRegion(string compoundRegion, int region)
        {
            if (compoundRegion != null)
            {
                string[] parts = compoundRegion.Split(',');
                foreach (string part in parts)
                {
                    if (part.Equals(region.ToString()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
