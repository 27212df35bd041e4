/*
 * Loads the campaign generator's settings from an XML file into private fields, lets the user edit
 * some of them in a modal dialog, and writes the fields back under the same XML paths. The
 * constructor assigns every field from the file. settingsDialog fills an empty game folder from
 * the Windows uninstall registry before showing the form, and copies the edited values back only
 * when the dialog returns OK. Save writes the scalar fields back, and properties expose them to
 * the rest of the program.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CampaignGenerator
{
	public class Settings
	{
		private string _gameProcessName;
		/// <summary>
		/// The constructor assigns every field, so these initial values are replaced whenever a
		/// settings file is read. An absent element gives 0 or false, not these defaults, whenever
		/// GetInnerText returns null for it.
		/// </summary>
		private int _saveWaitInterval = 100;
		private string _gameRegistryKey;
		private string _gameFolder;
		private string _modfolder;
		private string _missionfolder;
		private string _savefolder;
		private string _weatherLocation;
		private string _weatherFile;
		/// <summary>
		/// The two pak lists are replaced by the constructor. Save does not write them, so only the
		/// file's own entries persist them.
		/// </summary>
		private List<string> _mappakfiles = new List<string>();
		private List<string> _iconpakfiles = new List<string>();
		private bool _ammofuel;
		private bool _playerorders;
		private bool _playerHold;
		private bool _easy;
		private bool _useUnitsRandomComputerBonus;
		private bool _nonightbattles;
		private bool _disableAlternateMissionTypes;
		private int _unitsBaseMin = 3;
		private int _unitsBaseMax = 7;
		private int _unitsMaxComputerTrendBonus = 10;
		private int _playerAllyUnits = 3;
		private int _airAttackRunsMax = 20;
		private int _artilleryBatteriesMax = 15;
		private int _computerArtilleryDelayMultiplier = 3;
		private string _artillerySpottingRoundType = "smoke_barrel";
		private string _artilleryExplosionType = "artillery_explosion";
		private int _pointCeiling = 200;
		private int _fuelCostDivisorBase = 10;
		private int _baseMaxDaysBetweenOperations = 7;
		private int _extraMaxDaysInTransitBetweenRegions = 7;
		private bool _mapsExtracted;


		public Settings(string settingsfilename)
		{
			// ReadXML runs once, before any lookup. Every later value comes from that single read.
			FileHandlerXML xmlSettings = new FileHandlerXML(settingsfilename);
			xmlSettings.ReadXML();
			_gameProcessName = xmlSettings.GetInnerText("settings/gameprocessname");
			// Convert.ToInt32 turns a null string into 0 but throws FormatException on empty or
			// non-numeric text. Likewise, Convert.ToBoolean turns null into false and accepts only
			// "True" or "False", in any case, with surrounding spaces trimmed.
			_saveWaitInterval = Convert.ToInt32(xmlSettings.GetInnerText("settings/savewaitinterval"));
			_gameRegistryKey = xmlSettings.GetInnerText("settings/gameregistrykey");
			_gameFolder = xmlSettings.GetInnerText("settings/gamefolder");
			// A missing mod folder reads as an empty one, as the dialog and Missionfolder need text.
			_modfolder = xmlSettings.GetInnerText("settings/modfolder") ?? string.Empty;
			_missionfolder = xmlSettings.GetInnerText("settings/missionfolder");
			_savefolder = xmlSettings.GetInnerText("settings/savefolder");
			// An absent or blank save folder becomes the user's documents folder. Save then writes
			// that path back, so the default persists after the first save.
			if (_savefolder == null || _savefolder.Equals(""))
			{
				_savefolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			_weatherLocation = xmlSettings.GetInnerText("settings/weatherlocation");
			_weatherFile = xmlSettings.GetInnerText("settings/weatherfile");

			// Each call returns the text of every matching child node, replacing the empty lists
			// created with the fields.
			_mappakfiles = xmlSettings.GetChildNodesText("settings/mappakfiles/mappakfile");
			_iconpakfiles = xmlSettings.GetChildNodesText("settings/iconpakfiles/iconpakfile");

			_ammofuel = Convert.ToBoolean(xmlSettings.GetInnerText("settings/ammofuel"));
			_playerorders = Convert.ToBoolean(xmlSettings.GetInnerText("settings/playerorders"));
			_playerHold = Convert.ToBoolean(xmlSettings.GetInnerText("settings/playerhold"));
			_easy = Convert.ToBoolean(xmlSettings.GetInnerText("settings/easy"));
			_useUnitsRandomComputerBonus = Convert.ToBoolean(xmlSettings.GetInnerText("settings/useunitsrandomcomputerbonus"));
			_nonightbattles = Convert.ToBoolean(xmlSettings.GetInnerText("settings/nonightbattles"));
			_disableAlternateMissionTypes = Convert.ToBoolean(xmlSettings.GetInnerText("settings/disablealternatemissiontypes"));
			_unitsBaseMin = Convert.ToInt32(xmlSettings.GetInnerText("settings/unitsbasemin"));
			_unitsBaseMax = Convert.ToInt32(xmlSettings.GetInnerText("settings/unitsbasemax"));
			_unitsMaxComputerTrendBonus = Convert.ToInt32(xmlSettings.GetInnerText("settings/unitsmaxcomputertrendbonus"));
			_playerAllyUnits = Convert.ToInt32(xmlSettings.GetInnerText("settings/playerallyunits"));
			_airAttackRunsMax = Convert.ToInt32(xmlSettings.GetInnerText("settings/airattackrunsmax"));
			_artilleryBatteriesMax = Convert.ToInt32(xmlSettings.GetInnerText("settings/artillerybatteriesmax"));
			_computerArtilleryDelayMultiplier = Convert.ToInt32(xmlSettings.GetInnerText("settings/computerartillerydelaymultiplier"));
			_artillerySpottingRoundType = xmlSettings.GetInnerText("settings/artilleryspottingroundtype");
			_artilleryExplosionType = xmlSettings.GetInnerText("settings/artilleryexplosiontype");
			_pointCeiling = Convert.ToInt32(xmlSettings.GetInnerText("settings/pointceiling"));
			_fuelCostDivisorBase = Convert.ToInt32(xmlSettings.GetInnerText("settings/fuelcostdivisorbase"));
			_baseMaxDaysBetweenOperations = Convert.ToInt32(xmlSettings.GetInnerText("settings/basemaxdaysbetweenoperations"));
			_extraMaxDaysInTransitBetweenRegions = Convert.ToInt32(xmlSettings.GetInnerText("settings/extramaxdaysintransitbetweenregions"));
			_mapsExtracted = Convert.ToBoolean(xmlSettings.GetInnerText("settings/mapsextracted"));
		}

		/// <summary>
		/// Shows the settings dialog modally and, when it is closed with Done, copies every edited
		/// control back into the fields. Closing it any other way keeps the stored values; only
		/// the maps-extracted flag is read back whatever way it was closed.
		/// </summary>
		public void settingsDialog(IWin32Window form, string version)
		{
			frmSettings frmSettings = new frmSettings(version, _mapsExtracted);

			// The form receives the same list objects the settings hold, not new lists built here.
			frmSettings.Mappakfiles = _mappakfiles;
			frmSettings.Iconpakfiles = _iconpakfiles;
			// This registry lookup writes straight into the field before the dialog opens, so a
			// cancelled dialog still keeps the found path. On failure it keeps a message string
			// instead, for example "X not found".
			if (_gameFolder == null || _gameFolder.Equals(string.Empty))
			{
				_gameFolder = FindInstallLocation(_gameRegistryKey);
			}
			frmSettings.txtFolderGame.Text = _gameFolder;
			// A mod folder that is not an existing directory is taken as relative to the game
			// folder. Leading backslashes are trimmed because Path.Combine returns its second
			// argument unchanged when that argument is rooted. Example: game folder C:\Games\G
			// with mod folder \mods gives C:\Games\G\mods. Without the trim, the result would be
			// just \mods.
			if (Directory.Exists(_modfolder))
			{
				frmSettings.txtFolderMod.Text = _modfolder;
			}
			else
			{
				frmSettings.txtFolderMod.Text = Path.Combine(_gameFolder, _modfolder.TrimStart(new char[] { '\\' }));
			}
			frmSettings.txtFolderSave.Text = _savefolder;
			frmSettings.chkConsumption.Checked = _ammofuel;
			frmSettings.chkPlayerOrders.Checked = _playerorders;
			frmSettings.chkPlayerHold.Checked = _playerHold;
			frmSettings.chkEasy.Checked = _easy;
			frmSettings.chkUseUnitsRandomComputerBonus.Checked = _useUnitsRandomComputerBonus;
			frmSettings.chkNoNightBattles.Checked = _nonightbattles;


			// Blocks until the dialog closes; the read-back below relies on that. Only Done keeps
			// the edits, but maps once extracted stay extracted.
			if (frmSettings.ShowDialog(form) == DialogResult.OK)
			{
				_gameFolder = frmSettings.txtFolderGame.Text;
				_modfolder = frmSettings.txtFolderMod.Text;
				_savefolder = frmSettings.txtFolderSave.Text;
				_ammofuel = frmSettings.chkConsumption.Checked;
				_playerorders = frmSettings.chkPlayerOrders.Checked;
				_playerHold = frmSettings.chkPlayerHold.Checked;
				_easy = frmSettings.chkEasy.Checked;
				_useUnitsRandomComputerBonus = frmSettings.chkUseUnitsRandomComputerBonus.Checked;
				_nonightbattles = frmSettings.chkNoNightBattles.Checked;
			}
			_mapsExtracted = frmSettings.MapsExtracted;
		}

		public void Save(string settingsfilename)
		{
			// Every value is written under the same path the constructor reads, so a saved file
			// loads back into the same fields. The pak file lists are the exception, as this
			// method writes neither of them.
			FileHandlerXML xmlSettings = new FileHandlerXML(settingsfilename);

			xmlSettings.WriteXML("settings/gameprocessname", _gameProcessName);
			xmlSettings.WriteXML("settings/savewaitinterval", _saveWaitInterval.ToString());
			xmlSettings.WriteXML("settings/gameregistrykey", _gameRegistryKey);
			xmlSettings.WriteXML("settings/gamefolder", _gameFolder);
			xmlSettings.WriteXML("settings/modfolder", _modfolder);
			xmlSettings.WriteXML("settings/missionfolder", _missionfolder);
			xmlSettings.WriteXML("settings/savefolder", _savefolder);
			xmlSettings.WriteXML("settings/weatherlocation", _weatherLocation);
			xmlSettings.WriteXML("settings/weatherfile", _weatherFile);

			// Booleans are written with bool.ToString, which gives "True" or "False".
			// Convert.ToBoolean parses both back.
			xmlSettings.WriteXML("settings/ammofuel", _ammofuel.ToString());
			xmlSettings.WriteXML("settings/playerorders", _playerorders.ToString());
			xmlSettings.WriteXML("settings/playerhold", _playerHold.ToString());
			xmlSettings.WriteXML("settings/easy", _easy.ToString());
			xmlSettings.WriteXML("settings/useunitsrandomcomputerbonus", _useUnitsRandomComputerBonus.ToString());
			xmlSettings.WriteXML("settings/nonightbattles", _nonightbattles.ToString());
			xmlSettings.WriteXML("settings/disablealternatemissiontypes", _disableAlternateMissionTypes.ToString());
			xmlSettings.WriteXML("settings/unitsbasemin", _unitsBaseMin.ToString());
			xmlSettings.WriteXML("settings/unitsbasemax", _unitsBaseMax.ToString());
			xmlSettings.WriteXML("settings/unitsmaxcomputertrendbonus", _unitsMaxComputerTrendBonus.ToString());
			xmlSettings.WriteXML("settings/playerallyunits", _playerAllyUnits.ToString());
			xmlSettings.WriteXML("settings/airattackrunsmax", _airAttackRunsMax.ToString());
			xmlSettings.WriteXML("settings/artillerybatteriesmax", _artilleryBatteriesMax.ToString());
			xmlSettings.WriteXML("settings/computerartillerydelaymultiplier", _computerArtilleryDelayMultiplier.ToString());
			xmlSettings.WriteXML("settings/artilleryspottingroundtype", _artillerySpottingRoundType.ToString());
			xmlSettings.WriteXML("settings/artilleryexplosiontype", _artilleryExplosionType.ToString());
			xmlSettings.WriteXML("settings/pointceiling", _pointCeiling.ToString());
			xmlSettings.WriteXML("settings/fuelcostdivisorbase", _fuelCostDivisorBase.ToString());
			xmlSettings.WriteXML("settings/basemaxdaysbetweenoperations", _baseMaxDaysBetweenOperations.ToString());
			xmlSettings.WriteXML("settings/extramaxdaysintransitbetweenregions", _extraMaxDaysInTransitBetweenRegions.ToString());
			xmlSettings.WriteXML("settings/mapsextracted", _mapsExtracted.ToString());
		}

		private string FindInstallLocation(string name)
		{
			string displayName;

			// Each subkey under this uninstall key describes one installed program. Its
			// DisplayName is compared, case-sensitively, with the registry key name stored in the
			// settings.
			string subkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
			using (Microsoft.Win32.RegistryKey parent = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkey))
			{
				foreach (string sub in parent.GetSubKeyNames())
				{
					using (Microsoft.Win32.RegistryKey entry = parent.OpenSubKey(sub))
					{
						// An entry without a DisplayName makes ToString throw
						// NullReferenceException. The empty catch skips that entry and moves on to
						// the next subkey.
						try
						{
							displayName = entry.GetValue("DisplayName").ToString();
							if (displayName != null && displayName.Equals(name))
							{
								// A matching entry without an InstallLocation value stops the
								// search at once, returning a message rather than trying the
								// remaining entries.
								if (entry.GetValue("InstallLocation") == null)
								{
									return name + " install location unknown";
								}
								return entry.GetValue("InstallLocation").ToString();
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
			// Reached when no entry matches. The caller puts this text into the game folder box as
			// if it were a path.
			return name + " not found";
		}

		/// <summary>
		/// Apart from Missionfolder, each property below reads and writes its field directly, with
		/// no checks. A setter's value is stored only in memory until Save is called.
		/// </summary>
		public string GameProcessName
		{
			get { return _gameProcessName; }
			set { _gameProcessName = value; }
		}

		public int SaveWaitInterval
		{
			get { return _saveWaitInterval; }
			set { _saveWaitInterval = value; }
		}

		public string GameRegistryKey
		{
			get { return _gameRegistryKey; }
			set { _gameRegistryKey = value; }
		}

		public string GameFolder
		{
			get { return _gameFolder; }
			set { _gameFolder = value; }
		}

		/// <summary>
		/// The getter may return an empty string. The constructor replaces a missing value with
		/// string.Empty, which the dialog relies on for Directory.Exists and Path.Combine.
		/// </summary>
		public string Modfolder
		{
			get { return _modfolder; }
			set { _modfolder = value; }
		}

		public string Missionfolder
		{
			// The getter combines the mod folder with the stored mission folder, minus its leading
			// backslashes, while the setter stores its value untouched. Reading back after a set
			// therefore gives a different string. Example: mod folder C:\G\mods with \missions
			// gives C:\G\mods\missions. Save writes the raw stored value, not this combined one.
			get { return Path.Combine(_modfolder, _missionfolder.TrimStart(new char[] { '\\' })); }
			set { _missionfolder = value; }
		}

		public string Savefolder
		{
			get { return _savefolder; }
			set { _savefolder = value; }
		}

		public string WeatherLocation
		{
			get { return _weatherLocation; }
			set { _weatherLocation = value; }
		}

		public string WeatherFile
		{
			get { return _weatherFile; }
			set { _weatherFile = value; }
		}

		/// <summary>
		/// The getter returns the field's own list, so a caller that adds to it changes the
		/// settings' list. Such changes are still not written by Save.
		/// </summary>
		public List<string> Mappakfiles
		{
			get { return _mappakfiles; }
			set { _mappakfiles = value; }
		}

		public List<string> Iconpakfiles
		{
			get { return _iconpakfiles; }
			set { _iconpakfiles = value; }
		}

		public bool Ammofuel
		{
			get { return _ammofuel; }
			set { _ammofuel = value; }
		}

		public bool Playerorders
		{
			get { return _playerorders; }
			set { _playerorders = value; }
		}

		public bool PlayerHold
		{
			get { return _playerHold; }
			set { _playerHold = value; }
		}

		public bool Easy
		{
			get { return _easy; }
			set { _easy = value; }
		}

		public bool UseUnitsRandomComputerBonus
		{
			get { return _useUnitsRandomComputerBonus; }
			set { _useUnitsRandomComputerBonus = value; }
		}

		public bool Nonightbattles
		{
			get { return _nonightbattles; }
			set { _nonightbattles = value; }
		}

		public bool DisableAlternateMissionTypes
		{
			get { return _disableAlternateMissionTypes; }
			set { _disableAlternateMissionTypes = value; }
		}

		/// <summary>
		/// Neither the constructor nor these setters compare UnitsBaseMin with UnitsBaseMax. Any
		/// pair read from the file is kept as given, even when the minimum exceeds the maximum.
		/// </summary>
		public int UnitsBaseMin
		{
			get { return _unitsBaseMin; }
			set { _unitsBaseMin = value; }
		}

		public int UnitsBaseMax
		{
			get { return _unitsBaseMax; }
			set { _unitsBaseMax = value; }
		}

		public int UnitsMaxComputerTrendBonus
		{
			get { return _unitsMaxComputerTrendBonus; }
			set { _unitsMaxComputerTrendBonus = value; }
		}

		public int PlayerAllyUnits
		{
			get { return _playerAllyUnits; }
			set { _playerAllyUnits = value; }
		}

		public int AirAttackRunsMax
		{
			get { return _airAttackRunsMax; }
			set { _airAttackRunsMax = value; }
		}

		public int ArtilleryBatteriesMax
		{
			get { return _artilleryBatteriesMax; }
			set { _artilleryBatteriesMax = value; }
		}

		public int ComputerArtilleryDelayMultiplier
		{
			get { return _computerArtilleryDelayMultiplier; }
			set { _computerArtilleryDelayMultiplier = value; }
		}

		/// <summary>
		/// Both artillery type strings are stored as free text. The constructor's read replaces
		/// their initial values, and a missing element leaves null here whenever GetInnerText
		/// returns null for it.
		/// </summary>
		public string ArtillerySpottingRoundType
		{
			get { return _artillerySpottingRoundType; }
			set { _artillerySpottingRoundType = value; }
		}


		public string ArtilleryExplosionType
		{
			get { return _artilleryExplosionType; }
			set { _artilleryExplosionType = value; }
		}

		public int PointCeiling
		{
			get { return _pointCeiling; }
			set { _pointCeiling = value; }
		}


		public int FuelCostDivisorBase
		{
			get { return _fuelCostDivisorBase; }
			set { _fuelCostDivisorBase = value; }
		}

		/// <summary>
		/// Both day counts come straight from the file as whole numbers. No range is applied, so
		/// zero or a negative value is kept as read.
		/// </summary>
		public int BaseMaxDaysBetweenOperations
		{
			get { return _baseMaxDaysBetweenOperations; }
			set { _baseMaxDaysBetweenOperations = value; }
		}

		public int ExtraMaxDaysInTransitBetweenRegions
		{
			get { return _extraMaxDaysInTransitBetweenRegions; }
			set { _extraMaxDaysInTransitBetweenRegions = value; }
		}
	}
}
