/*
 * Represents a game unit placed on a grid of maps by two points, where it is now and where it
 * moved from, plus its owner, nation, category and display data. Move records a transition between
 * the points, while the CurrentMap setter places the unit and makes both points equal so that
 * IsHalted reads true. An Operation turns either point into a map thumbnail. Custom serialization
 * keeps position, ownership and descriptive fields, but not selection, images, supply zone index
 * or deployment state.
 */
using System;

namespace CampaignGenerator
{
	[Serializable]
	public class Unit : System.Runtime.Serialization.ISerializable
	{
		private System.Drawing.Point _currentmap;
		private System.Drawing.Point _mapoforigin;
		private bool _player;
		private int _owner;
		private bool _selected;
		private System.Drawing.Image _unitimage;
		private System.Drawing.Image _arrowimage;
		private string _name;
		private int _supplyZoneIndex;
		private bool _notDeployed;
		private int _category;
		private string _overlay;
		private int _nation;
		private int _attackProbability;

		/// <summary>
		/// Reads back exactly the keys that GetObjectData writes; the fields without a key keep
		/// their defaults of false, null or 0.
		/// </summary>
		public Unit(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			_currentmap = (System.Drawing.Point)info.GetValue("currentmap", typeof(System.Drawing.Point));
			_mapoforigin = (System.Drawing.Point)info.GetValue("mapoforigin", typeof(System.Drawing.Point));
			_owner = info.GetInt32("owner");
			_player = info.GetBoolean("player");
			_name = info.GetString("name");
			_category = info.GetInt32("category");
			_overlay = info.GetString("overlay");
			_nation = info.GetInt32("nation");
			_attackProbability = info.GetInt32("attackprobability");
		}
		/// <summary>
		/// Any key renamed or added here must be matched in the deserialization constructor, which
		/// reads each one by name.
		/// </summary>
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("currentmap", _currentmap);
			info.AddValue("mapoforigin", _mapoforigin);
			info.AddValue("owner", _owner);
			info.AddValue("player", _player);
			info.AddValue("name", _name);
			info.AddValue("category", _category);
			info.AddValue("overlay", _overlay);
			info.AddValue("nation", _nation);
			info.AddValue("attackprobability", _attackProbability);
		}



		/// <summary>
		/// Both points start at (0,0), so a new unit reads as halted until it is moved or placed.
		/// </summary>
		public Unit(int owner, string name)
		{
			this._owner = owner;
			this.Name = name;
		}
		public MapThumbnail getCurrentMap(Operation operation)
		{
			return operation.getMapThumbByPosition(_currentmap);
		}
		public MapThumbnail getMapOfOrigin(Operation operation)
		{
			return operation.getMapThumbByPosition(_mapoforigin);
		}
		/// <summary>
		/// Example: moving from (2,3) to (2,4) leaves IsHalted false until CurrentMap is set again,
		/// while Move(p, p) halts the unit.
		/// </summary>
		public void Move(System.Drawing.Point origin,System.Drawing.Point destination)
		{
			this._mapoforigin = origin;
			this._currentmap = destination;
		}
		public bool IsHalted
		{
			get
			{
				// Points compare by value, so any unit whose origin and current map coincide is
				// halted.
				return (_currentmap.Equals(_mapoforigin));
			}
		}

		public System.Drawing.Point CurrentMap
		{
			get
			{
				return _currentmap;
			}
			set
			{
				// Placing a unit also resets its origin, which clears a move recorded by Move.
				_currentmap = value;
				this._mapoforigin = _currentmap;
			}
		}

		public System.Drawing.Point Mapoforigin
		{
			get
			{
				return _mapoforigin;
			}
			set
			{
				// Setting only the origin can make IsHalted false without changing the current
				// map.
				_mapoforigin = value;
			}
		}

		public bool Player
		{
			get
			{
				return this._player;
			}
			set
			{
				this._player = value;
			}
		}
		public int Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				this._owner = value;
			}
		}
		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				this._selected = value;
			}
		}
		public System.Drawing.Image Unitimage
		{
			get
			{
				return _unitimage;
			}
			set
			{
				_unitimage = value;
			}
		}
		public System.Drawing.Image Arrowimage
		{
			get
			{
				return _arrowimage;
			}
			set
			{
				_arrowimage = value;
			}
		}
		public string Name
		{
			get
			{
				return (_name);
			}
			set
			{
				_name = value;
			}
		}
		public int SupplyZoneIndex
		{
			get
			{
				return _supplyZoneIndex;
			}
			set
			{
				_supplyZoneIndex = value;
			}

		}
		public bool NotDeployed
		{
			get
			{
				return _notDeployed;
			}
			set
			{
				_notDeployed = value;
			}

		}
		public int Category
		{
			get
			{
				return _category;
			}
			set
			{
				_category = value;
			}
		}
		public string Overlay
		{
			get
			{
				return _overlay;
			}
			set
			{
				_overlay = value;
			}
		}
		public int Nation
		{
			get
			{
				return _nation;
			}
			set
			{
				_nation = value;
			}
		}
		public int AttackProbability
		{
			get
			{
				return _attackProbability;
			}
			set
			{
				_attackProbability = value;
			}
		}


	}
}
