/*
 * Represents one cell of a campaign's grid of maps: the map file it shows, its grid position, its
 * owner and where it is drawn on screen, saved and restored through ISerializable. Every neighbour
 * lookup works the same way. A throwaway thumbnail carrying only a position one step up, down,
 * left or right goes to FindMapThumbnail, which matches on Position alone. Borders uses those
 * neighbours to find edges between different owners. GetSupplyZone flood-fills same-owner
 * neighbours and writes a shared zone index into each one it reaches, and IsAt hit-tests a screen
 * point against the drawn grid area.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Drawing;

namespace CampaignGenerator
{
    [Serializable]
    public class MapThumbnail : ISerializable
    {
        private string _mapfilename;
        /// <summary>
        /// Grid coordinates rather than pixels: neighbours are found exactly one unit away on X or
        /// Y, so if two thumbnails share a position, lookups return whichever comes first in the
        /// list.
        /// </summary>
        private Point _position;
        private int _rotate;
        private int _owner;
        /// <summary>
        /// -1 means not yet assigned to a supply zone; GetSupplyZone only claims thumbnails whose
        /// index is negative, so callers reset this to a negative value before a new fill.
        /// </summary>
        private int _supplyZoneIndex = -1;

        private Point _topleft;
        private Size _size;
        private Point _gridtopleft;
        private Size _gridsize;
        private int _gridspacing;

        private bool _supply;
        private int _victorypoints;
        private bool _sea;
        private string _label;

        #region Serialization Constructor
        /// <summary>
        /// Reads back the keys written by GetObjectData, and each key name and type must match
        /// there or deserialization throws. The supply zone index is not among the stored values,
        /// so it comes back as the field initializer's -1, which runs as part of this constructor.
        /// </summary>
        public MapThumbnail(SerializationInfo info, StreamingContext context)
        {
            _mapfilename = info.GetString("mapfilename");
            _position = (Point)info.GetValue("position", typeof(Point));
            _rotate = info.GetInt32("rotate");
            _owner = info.GetInt32("owner");

            _topleft = (Point)info.GetValue("topleft", typeof(Point));
            _size = (Size)info.GetValue("size", typeof(Size));
            _gridtopleft = (Point)info.GetValue("gridtopleft", typeof(Point));
            _gridsize = (Size)info.GetValue("gridsize", typeof(Size));
            _gridspacing = info.GetInt32("gridspacing");

            _supply = info.GetBoolean("supply");
            _victorypoints = info.GetInt32("victorypoints");
            _sea = info.GetBoolean("sea");
            _label = info.GetString("label");
        }
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("mapfilename", _mapfilename);
            info.AddValue("position", _position);
            info.AddValue("rotate", _rotate);
            info.AddValue("owner", _owner);

            info.AddValue("topleft", _topleft);
            info.AddValue("size", _size);
            info.AddValue("gridtopleft", _gridtopleft);
            info.AddValue("gridsize", _gridsize);
            info.AddValue("gridspacing", _gridspacing);

            info.AddValue("supply", _supply);
            info.AddValue("victorypoints", _victorypoints);
            info.AddValue("sea", _sea);
            info.AddValue("label", _label);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Builds a probe carrying only a position, used by the neighbour lookups; every other
        /// field keeps its default, such as a null map file name.
        /// </summary>
        public MapThumbnail(Point position)
        {
            _position = position;
        }
        public MapThumbnail(string mapFilename, Point position, int rotate, int owner)
        {
            _mapfilename = mapFilename;
            _position = position;
            _rotate = rotate;
            _owner = owner;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Returns 0 to 4 borders, one for each orthogonal neighbour that exists and has a
        /// different owner, in top, bottom, left, right order. Example: a thumbnail at (2,3) owned
        /// by 1, with a neighbour at (2,2) owned by 2 and same-owner neighbours elsewhere, yields
        /// one border, to (2,2). Missing neighbours at the grid edge produce nothing.
        /// </summary>
        public List<MapBorder> Borders(List<MapThumbnail> maps)
        {
            List<MapBorder> borders = new List<MapBorder>();
            MapThumbnail top = FindMapThumbnail(maps, new MapThumbnail(new Point(this.Position.X, this.Position.Y - 1)));
            MapThumbnail bottom = FindMapThumbnail(maps, new MapThumbnail(new Point(this.Position.X, this.Position.Y + 1)));
            MapThumbnail left = FindMapThumbnail(maps, new MapThumbnail(new Point(this.Position.X - 1, this.Position.Y)));
            MapThumbnail right = FindMapThumbnail(maps, new MapThumbnail(new Point(this.Position.X + 1, this.Position.Y)));
            if (top != null)
                if (this.Owner != top.Owner)
                    borders.Add(new MapBorder(this, top));
            if (bottom != null)
                if (this.Owner != bottom.Owner)
                    borders.Add(new MapBorder(this, bottom));
            if (left != null)
                if (this.Owner != left.Owner)
                    borders.Add(new MapBorder(this, left));
            if (right != null)
                if (this.Owner != right.Owner)
                    borders.Add(new MapBorder(this, right));
            return borders;
        }
        /// <summary>
        /// Depth-first flood fill: each same-owner neighbour with a negative index is stamped with
        /// supplyZoneIndex and appended to supplyZone before recursing. Stamping first stops the
        /// recursion from revisiting cells and keeps each one in the list once. The starting
        /// thumbnail is not stamped here; if its own index is still negative, the first neighbour's
        /// recursive call reaches back, stamps it and adds it. Recursion depth can grow to the size
        /// of the zone.
        /// </summary>
        public void GetSupplyZone(List<MapThumbnail> thumbnails, int supplyZoneIndex, List<MapThumbnail> supplyZone)
        {
            MapThumbnail top = FindMapThumbnail(thumbnails, new MapThumbnail(new Point(this.Position.X, this.Position.Y - 1)));
            MapThumbnail bottom = FindMapThumbnail(thumbnails, new MapThumbnail(new Point(this.Position.X, this.Position.Y + 1)));
            MapThumbnail left = FindMapThumbnail(thumbnails, new MapThumbnail(new Point(this.Position.X - 1, this.Position.Y)));
            MapThumbnail right = FindMapThumbnail(thumbnails, new MapThumbnail(new Point(this.Position.X + 1, this.Position.Y)));
            #region Check Top
            if (top != null)
            {
                if ((this.Owner == top.Owner) && (top.SupplyZoneIndex < 0))
                {
                    // Add to supply zone
                    top.SupplyZoneIndex = supplyZoneIndex;
                    supplyZone.Add(top);
                    // Get surrounding thumbnails
                    top.GetSupplyZone(thumbnails, supplyZoneIndex, supplyZone);
                }
            }
            #endregion
            #region Check Bottom
            if (bottom != null)
            {
                if ((this.Owner == bottom.Owner) && (bottom.SupplyZoneIndex < 0))
                {
                    // Add to supply zone
                    bottom.SupplyZoneIndex = supplyZoneIndex;
                    supplyZone.Add(bottom);
                    // Get surrounding thumbnails
                    bottom.GetSupplyZone(thumbnails, supplyZoneIndex, supplyZone);
                }
            }
            #endregion
            #region Check Left
            if (left != null)
            {
                if ((this.Owner == left.Owner) && (left.SupplyZoneIndex < 0))
                {
                    // Add to supply zone
                    left.SupplyZoneIndex = supplyZoneIndex;
                    supplyZone.Add(left);
                    // Get surrounding thumbnails
                    left.GetSupplyZone(thumbnails, supplyZoneIndex, supplyZone);
                }
            }
            #endregion
            #region Check Right
            if (right != null)
            {
                if ((this.Owner == right.Owner) && (right.SupplyZoneIndex < 0))
                {
                    // Add to supply zone
                    right.SupplyZoneIndex = supplyZoneIndex;
                    supplyZone.Add(right);
                    // Get surrounding thumbnails
                    right.GetSupplyZone(thumbnails, supplyZoneIndex, supplyZone);
                }
            }
            #endregion
        }
        private void CheckSupplyZone(List<MapThumbnail> thumbnails, int supplyZoneIndex, List<MapThumbnail> supplyZone, MapThumbnail thumb)
        {
            if (thumb != null)
            {
                if ((this.Owner == thumb.Owner) && (thumb.SupplyZoneIndex < 0))
                {
                    // Add to supply zone
                    thumb.SupplyZoneIndex = supplyZoneIndex;
                    supplyZone.Add(thumb);
                    // Get surrounding thumbnails
                    thumb.GetSupplyZone(thumbnails, supplyZoneIndex, supplyZone);
                }
            }
        }
        /// <summary>
        /// Returns the existing orthogonal neighbours regardless of owner, in top, bottom, left,
        /// right order, so the list holds 0 to 4 entries.
        /// </summary>
        public List<MapThumbnail> GetAdjacentMapThumbnails(List<MapThumbnail> thumbnails)
        {
            List<MapThumbnail> adjacent = new List<MapThumbnail>();
            MapThumbnail top = FindMapThumbnail(thumbnails, new MapThumbnail(new Point(this.Position.X, this.Position.Y - 1)));
            MapThumbnail bottom = FindMapThumbnail(thumbnails, new MapThumbnail(new Point(this.Position.X, this.Position.Y + 1)));
            MapThumbnail left = FindMapThumbnail(thumbnails, new MapThumbnail(new Point(this.Position.X - 1, this.Position.Y)));
            MapThumbnail right = FindMapThumbnail(thumbnails, new MapThumbnail(new Point(this.Position.X + 1, this.Position.Y)));
            if (top != null)
                adjacent.Add(top);
            if (bottom != null)
                adjacent.Add(bottom);
            if (left != null)
                adjacent.Add(left);
            if (right != null)
                adjacent.Add(right);
            return adjacent;
        }

        /// <summary>
        /// Holds the target for ThumbnailPredicate, since the predicate handed to List.Find
        /// receives only the candidate; it is shared by all instances and overwritten on each
        /// FindMapThumbnail call.
        /// </summary>
        private static MapThumbnail _predicateThumbnail;
        /// <summary>
        /// Returns the first thumbnail in the list whose Position equals the probe's Position, or
        /// null when none matches; all other fields of the probe are ignored.
        /// </summary>
        public static MapThumbnail FindMapThumbnail(List<MapThumbnail> thumbnails, MapThumbnail thumbnail)
        {
            _predicateThumbnail = thumbnail;
            return thumbnails.Find(new Predicate<MapThumbnail>(ThumbnailPredicate));
        }
        private static bool ThumbnailPredicate(MapThumbnail thumbnail)
        {
            return (thumbnail.Position.Equals(_predicateThumbnail.Position));
        }

        /// <summary>
        /// Looks the map up through the manager by the stored file name; a thumbnail built with the
        /// position-only constructor passes a null name.
        /// </summary>
        public Map getMap(MapManager mapmanager)
        {
            return mapmanager.getMap(_mapfilename);
        }
        public int getOperationMapIndex(Operation operation)
        {
            return operation.getMapIndexByPosition(this.Position);
        }

        /// <summary>
        /// Hit test against the drawn grid, widened by half a grid spacing on every side, with
        /// strict bounds. Example: grid top-left (100,50), size 200x100 and spacing 20 give a
        /// margin of 10, so X must lie in 91..309 and Y in 41..159. Integer division rounds odd
        /// spacings down, so spacing 15 gives a margin of 7.
        /// </summary>
        public bool IsAt(Point point)
        {
            if (point.X > (_gridtopleft.X - _gridspacing / 2))
                if (point.Y > (_gridtopleft.Y - _gridspacing / 2))
                    if (point.X < (_gridtopleft.X + _gridsize.Width + _gridspacing / 2))
                        if (point.Y < (_gridtopleft.Y + _gridsize.Height + _gridspacing / 2))
                            return true;
            return false;
        }
        #endregion

        #region Properties
        public string MapFilename
        {
            get { return _mapfilename; }
            set { _mapfilename = value; }
        }
        public Point Position
        {
            get { return _position; }
            set { _position = value; }
        }
        public int Rotate
        {
            get { return _rotate; }
            set { _rotate = value; }
        }
        public int Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        public Point Topleft
        {
            get { return _topleft; }
            set { _topleft = value; }
        }
        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }
        public Point Gridtopleft
        {
            get { return _gridtopleft; }
            set { _gridtopleft = value; }
        }
        public Size Gridsize
        {
            get { return _gridsize; }
            set { _gridsize = value; }
        }
        public int Gridspacing
        {
            get { return _gridspacing; }
            set { _gridspacing = value; }
        }
        public bool Supply
        {
            get { return _supply; }
            set { _supply = value; }
        }
        public int Victorypoints
        {
            get { return _victorypoints; }
            set { _victorypoints = value; }
        }
        public bool Sea
        {
            get { return _sea; }
            set { _sea = value; }
        }
        public int SupplyZoneIndex
        {
            get { return _supplyZoneIndex; }
            set { _supplyZoneIndex = value; }
        }
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }
        #endregion
    }
}
