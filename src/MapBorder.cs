/*
 * MapBorder pairs two map thumbnails that touch. getOwnerSide and getOppositeSide pick one side by
 * comparing its Owner with a given owner. FindMapBorder finds a border in a list whose two maps
 * have the same Positions, in either order.
 */
using System;
using System.Collections.Generic;

//Stores maps that share a border (doesn't know about more distant neighbors)
namespace CampaignGenerator
{
    public class MapBorder
    {
        private MapThumbnail _firstMap;
        private MapThumbnail _secondMap;

        /// <summary>
        /// Holds the border being searched for, set by FindMapBorder just before List.Find calls
        /// the one-argument predicate.
        /// </summary>
        private static MapBorder _predicateBorder;

        public MapBorder(MapThumbnail firstmap, MapThumbnail secondmap)
        {
            _firstMap = firstmap;
            _secondMap = secondmap;
        }

        public MapThumbnail FirstMap
        {
            get { return _firstMap; }
            set { _firstMap = value; }
        }

        public MapThumbnail SecondMap
        {
            get { return _secondMap; }
            set { _secondMap = value; }
        }

        /// <summary>
        /// The first map is checked first, so it wins when both sides have the owner; null when
        /// neither does.
        /// </summary>
        public MapThumbnail getOwnerSide(int owner)
        {
            if (_firstMap.Owner == owner) return _firstMap;
            if (_secondMap.Owner == owner) return _secondMap;
            return null;
        }

        /// <summary>
        /// Returns the first side not held by the owner, which is the first map when neither side
        /// is; null when both are.
        /// </summary>
        public MapThumbnail getOppositeSide(int owner)
        {
            if (_firstMap.Owner != owner) return _firstMap;
            if (_secondMap.Owner != owner) return _secondMap;
            return null;
        }

        public static MapBorder FindMapBorder(List<MapBorder> borders, MapBorder border)
        {
            _predicateBorder = border;
            return borders.Find(BorderPredicate);
        }

        private static bool BorderPredicate(MapBorder border)
        {
            // Maps are matched by Position, not by reference, so a border built as (A,B) finds a
            // stored (B,A) through the second test.
            if (border.FirstMap.Position.Equals(_predicateBorder.FirstMap.Position) && border.SecondMap.Position.Equals(_predicateBorder.SecondMap.Position))
            {
                return true;
            }
            else if (border.FirstMap.Position.Equals(_predicateBorder.SecondMap.Position) && border.SecondMap.Position.Equals(_predicateBorder.FirstMap.Position)) //find reverse match, sometimes needed
            {
                return true;
            }
            else
                return false;
        }
    }
}
