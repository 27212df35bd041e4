using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.Serialization;


namespace CampaignGenerator
{
	[Serializable]
	public class Campaign: ISerializable
	{
		private Settings _settings;
		private MapManager _mapmanager;
		private List<Nation> _nations = new List<Nation>();
		private List<EntityType> _vehicletypes = new List<EntityType>();
		private List<EntityType> _squadtypes = new List<EntityType>();
		private List<EntityType> _humantypes = new List<EntityType>();
		private List<WeatherType> _weathertypes = new List<WeatherType>();
		private DateTime _date;
		private int _playernation;
		private int _computernation;
		private int _currency;
		private int _maxplayerunits;
		private Operation _currentoperation;
		private string _message = "";
		private string _missionfolder;
		private string _savefolder;
		private MissionData _missiondata;
		private bool _newcampaign; //true for a new campaign, false for an existing campaign
		private bool _newoperation; //true for a new operation (forward new map for each new operation, forward old maps for squad replacement)
		private int _currentRegion;
		private Theatre _playerTheatre;
		private Theatre _computerTheatre;
		private OperationTemplate _currentOperationTemplate;
		private bool _operationIsComplete = false;
		private string _briefingAddendum = String.Empty;
		private CampaignRecord _campaignRecord;


		#region Constructors

		/// <summary>
		/// Only the fields named in GetObjectData come back from a save. Settings, the map manager,
		/// nations, type lists, mission data and the flags stay at their defaults, so Setup must be
		/// called before the object is used.
		/// </summary>
		public Campaign(SerializationInfo info, StreamingContext context)
		{
			_date = info.GetDateTime("date");
			_playernation = info.GetInt32("playernation");
			_computernation = info.GetInt32("computernation");
			_currency = info.GetInt32("currency");
			_maxplayerunits = info.GetInt32("maxplayerunits");
			_currentoperation = (Operation)info.GetValue("currentoperation", typeof(Operation));
			_currentRegion = info.GetInt32("currentregion");
			_playerTheatre = (Theatre)info.GetValue("playertheatre", typeof(Theatre));
			_computerTheatre = (Theatre)info.GetValue("computertheatre", typeof(Theatre));
			_currentOperationTemplate = (OperationTemplate)info.GetValue("currentOperationTemplate", typeof(OperationTemplate));
			_briefingAddendum = info.GetString("briefingaddendum");
			_campaignRecord = (CampaignRecord)info.GetValue("campaignRecord",typeof(CampaignRecord));
		}

		/// <summary>
		/// Every key written here must match the key read back in the deserializing constructor;
		/// renaming one side only breaks loading of saved campaigns.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("date", _date);
			info.AddValue("playernation", _playernation);
			info.AddValue("computernation", _computernation);
			info.AddValue("currency", _currency);
			info.AddValue("maxplayerunits", _maxplayerunits);
			info.AddValue("currentoperation", _currentoperation);
			info.AddValue("currentregion", _currentRegion);
			info.AddValue("playertheatre", _playerTheatre);
			info.AddValue("computertheatre", _computerTheatre);
			info.AddValue("currentOperationTemplate", _currentOperationTemplate);
			info.AddValue("briefingaddendum",_briefingAddendum);
			info.AddValue("campaignRecord",_campaignRecord);
		}

		//a random number generator
		public static Random random = new Random();

		//an object that represents a campaign of sequential operations

		//regular constructor for starting a new campaign
		public Campaign(Settings settings,
			      MapManager mapmanager,
				  List<Nation> nations,
			      List<EntityType> VehicleTypes, 
			      List<EntityType> SquadTypes, 
			      List<EntityType> HumanTypes,
			      List<WeatherType> WeatherTypes,
				  int oldmaxplayerunits,
				  int oldtrend)
		{
			Setup(settings,mapmanager,nations,VehicleTypes,SquadTypes,HumanTypes,WeatherTypes);
			//define what's required to start a new campaign
			_newcampaign = true;
			//maxplayerunits begins with UnitsBaseMin at the start of a new campaign
			_maxplayerunits = _settings.UnitsBaseMin;
			//we need to ensure minimum value of maxplayerunits is 1
			if(_maxplayerunits < 1){_maxplayerunits = 1;}
			//Since player is starting a new campaign, he has a victory behind him, which should grant him a bonus
			//to the maximum number of units he is allowed to control.  It should also be offset by a penalty accrued
			//in the previous campaign.
			if(oldmaxplayerunits>_maxplayerunits)
			{
				Logger.WriteToLog("new campaign started: oldmaxplayerunits > _maxplayerunits");
				//bonusmaxplayerunits is the maximum number of units the player is currently licensed to command, minus
				//the total starting allowed units plus the credit from a campaign prior to crossover
				int bonusmaxplayerunits = oldmaxplayerunits-_maxplayerunits;
				Logger.WriteToLog("bonusmaxplayerunits: " + bonusmaxplayerunits);
				//focus on only the last operation points
				int penalty = oldtrend-_settings.UnitsBaseMin;
				Logger.WriteToLog("penalty: " + penalty);
				if(penalty<0)
				{
					bonusmaxplayerunits = bonusmaxplayerunits + penalty;
					Logger.WriteToLog("bonusmaxplayerunits: " + bonusmaxplayerunits);
				}
				// The bonus is applied only if it is still positive after the penalty, so the
				// limit never drops below the base minimum here.
				if(bonusmaxplayerunits>0)
				{
					_maxplayerunits = _maxplayerunits+bonusmaxplayerunits;
					Logger.WriteToLog("_maxplayerunits: " + _maxplayerunits);
					_message = _message+"Due to past operations won and recent battles won, you will receive a bonus of "+bonusmaxplayerunits+" to the number of units you are authorized to command from the beginning in this new campaign.";
				}
			}
			_currentoperation = new Operation();
			_campaignRecord = new CampaignRecord();
		}

		public void Setup(Settings settings,
						  MapManager mapmanager,
						  List<Nation> nations,
						  List<EntityType> VehicleTypes, 
						  List<EntityType> SquadTypes, 
						  List<EntityType> HumanTypes,
						  List<WeatherType> WeatherTypes)
		{
			//order important
			_settings = settings;
			_mapmanager = mapmanager;
			_nations = nations;
			_vehicletypes = VehicleTypes;
			_squadtypes = SquadTypes;
			_humantypes = HumanTypes;
			_weathertypes = WeatherTypes;
		}
		#endregion

		//function to add the secondary information players to the MissionData
		//to be used when saving the mission.  This information is required for 
		//the inf/mech companies that can arrive as reinforcements, and the support troops.
		private void addAdditionalPlayersToMissionData()
		{
			//add the player MissionData with nation2
			Player player2 = _missiondata.AddPlayer(Constants.IDComputer,_computernation);
			player2.InitializeAndAddTypes(this);

			//add the player MissionData with nation 1
			Player player3 = _missiondata.AddPlayer(Constants.IDPlayerAlly,_playernation);
			player3.InitializeAndAddTypes(this);
			
			Player player4 = _missiondata.AddPlayer(Constants.IDComputerAlly,_computernation);
			player4.InitializeAndAddTypes(this);
			
			Player player7 = _missiondata.AddPlayer(Constants.IDCivilian,Constants.Civilian);
			player7.InitializeAndAddTypes(this);
		}

		public OperationTemplate getOperationTemplate(string fileName)
		{
			// Returns null when the file does not exist.
			if(File.Exists(fileName))
			{
				FileHandlerXML file_handler_template = new FileHandlerXML(fileName);
				file_handler_template.ReadXML();
				return file_handler_template.ReadOperations(_mapmanager, _playernation, _computernation, _date);
			}
			return null;
		}
		
		public List<OperationTemplate> getOperationTemplates()
		{
			List<OperationTemplate> templates = new List<OperationTemplate>();
			// Every XML file in the folder is loaded in directory order, with no filtering; a file
			// that fails to read stops the whole load.
			DirectoryInfo d = new DirectoryInfo(frmMain.startupPath + @"\operations\");
			FileInfo [] files = d.GetFiles("*.xml");
			foreach(FileInfo f in files)
			{
				FileHandlerXML file_handler_template = new FileHandlerXML(f.FullName);
				file_handler_template.ReadXML();
				OperationTemplate operationTemplate = file_handler_template.ReadOperations(_mapmanager, _playernation, _computernation, _date);
				templates.Add(operationTemplate);
			}
			return templates;
		}
		
		public List<OperationTemplate> getAvailableTemplates(List<OperationTemplate> allTemplates, DateTime date, bool transit, int previousRegion, int newRegion)
		{
			List<OperationTemplate> availableTemplates = new List<OperationTemplate>();
			foreach(OperationTemplate template in allTemplates)
			{
				// A value below 1, or a missing list entry, acts as a wildcard. In order, the
				// entries are the player nation, then the computer nation.
				if(template.PlayerNations.Count == 0 || template.PlayerNations[0] < 1 || template.PlayerNations[0] == _playernation )
				{
					if(template.PlayerNations.Count < 2 || template.PlayerNations[1] < 1 || template.PlayerNations[1] == _computernation)
					{
						if(template.Season < 1 || template.Season == GetSeasonFromDate(date))
						{
							if(template.Region < 1 || template.Region == newRegion) 
							{
								// A Year of 1 marks an unset DateTime, so the date bound is
								// skipped.
								if(template.StartDate.Year == 1 || template.StartDate <= date)
								{
									if(template.EndDate.Year == 1 || template.EndDate >= date)
									{
										if(template.Transit==transit)
										{
											// Transit templates without RegionLinks are accepted
											// for any move between regions.
											if(transit && !String.IsNullOrEmpty(template.RegionLinks)) //validate transit operation against previously rolled regions
											{
												if(IsValidTransitType(template, previousRegion, newRegion))
												{
													availableTemplates.Add(template);
												}
											}
											else 
											{
												availableTemplates.Add(template);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return availableTemplates;
		}

		private static bool IsValidTransitType(OperationTemplate template, int previousRegion, int newRegion)
		{
			// RegionLinks has the form "a-b,c-d". A non-numeric part makes int.Parse throw. A link
			// matches when both the previous and the new region appear in the same dash group.
			String[] links = template.RegionLinks.Split(',');
			foreach(string link in links)
			{
				string[] linkRegionStrings = link.Split('-');
				int[] linkRegionInts = Array.ConvertAll<string, int>(linkRegionStrings, int.Parse);
				List<int> linkRegions = new List<int>(linkRegionInts);
				if(linkRegions.Contains(previousRegion) && linkRegions.Contains(newRegion))
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns a historical operation if it hasn't already been played and one is available. Otherwise
		/// Returns a random operation in the list.
		/// </summary>
		/// <param name="templates">The templates from which to pick.</param>
		/// <returns>The chosen operation template.</returns>
		public OperationTemplate getRandomOperationTemplate(List<OperationTemplate> templates)
		{
			// The first unplayed historical template in list order always wins, and a random pick
			// happens only when none is left. An empty list makes Next(0) return 0, and the
			// indexing then throws.
			foreach(OperationTemplate template in templates)
			{
				if(template.Historical && !recordContainsOperation(template.Name))
				{
					return template;
				}
			}
			return templates[random.Next(templates.Count)];
			
		}
		
		private bool recordContainsOperation(string operationName)
		{
			foreach(OperationRecord record in _campaignRecord.OperationRecords)
			{
				if(record.OperationName.Equals(operationName))
				{
					return true;
				}
			}
			return false;
		}

		#region Public Methods
		//method to generate a new mission (_mc_random.xml, _mc_random.scn, mission.xml, mission.scn, mission.mi)
		//if is a new campaign then generate a new operation
		//if not a new campaign then query the campaign for the outcome of the recently completed operation
		//to update the number of reinforcements, player status, reinforcements, terrain status in _mc_random.xml
		//then generate a new operation
		//the files are saved to the output location of the program
		public void GenerateNewMissionAndCalculateVictory(Image resultImage)
		{
			//first move all the files from the output location to the appropriate mission folder
			_currentoperation.MissionFolder = this._settings.Missionfolder;
			_currentoperation.SaveFolder = this._settings.Savefolder;
			string playerStats = string.Empty;
			string lossText = string.Empty;
			int enemyManLostLastMission = 0; //updates operation record and awards points based on enemy kills
			int friendlyManLostLastMission = 0; //updates operation record and deducts points based on friendly losses from other units (inf/armor)
			List<Statistics> stats = _currentoperation.StorePreviousMap();
			if(stats!=null)
			{
				foreach(Statistics stat in stats)
				{
					//create a string to check against the log file for player input desync
					//bugversion for version 3.1
					playerStats += Environment.NewLine+"Mission statistics for Player "+stat.player+":";
					playerStats += Environment.NewLine+"\tMan Enemy "+stat.manEnemy;
					playerStats += Environment.NewLine+"\tMan Lost "+stat.manLost;
					playerStats += Environment.NewLine+"\tMan Shot "+stat.manShot;
					playerStats += Environment.NewLine+"\tMan Blast "+stat.manBlast;
					playerStats += Environment.NewLine+"\tVehicle Enemy "+stat.vehicleEnemy;
					playerStats += Environment.NewLine+"\tVehicle Lost "+stat.vehicleLost;
					playerStats += Environment.NewLine+"\tVehicle Shot "+stat.vehicleShot;
					playerStats += Environment.NewLine+"\tVehicle Blast "+stat.vehicleBlast;
					lossText += Environment.NewLine+"Player "+stat.player+" lost "+stat.manLost+" men and "+stat.vehicleLost+" vehicles or heavy weapons";
					if(stat.player==Constants.IDPlayer) //player 1
					{
						_campaignRecord.PlayerTotalHumanLosses += stat.manLost;
						_campaignRecord.PlayerTotalVehicleLosses += stat.vehicleLost;
					}
					else if(stat.player==Constants.IDPlayerAlly) //player 3 which is allied with player 1
					{
						_campaignRecord.PlayerAllyTotalHumanLosses += stat.manLost;
						// This is an assignment, not a sum, so only the last statistics entry for
						// player 3 counts toward the friendly-loss deduction.
						friendlyManLostLastMission = stat.manLost;
						_campaignRecord.PlayerAllyTotalVehicleLosses += stat.vehicleLost;
					}
					else if(stat.player==Constants.IDComputer || stat.player==Constants.IDComputerAlly) //player 2 and 4, both allied with player 2
					{
						if(stat.player==Constants.IDComputer) //npcs not friendly to the player aren't relevant
						{
							// Only player 2's losses are paid out as points, while losses for
							// players 2 and 4 both go into the campaign totals.
							enemyManLostLastMission = stat.manLost;
						}
						_campaignRecord.ComputerTotalHumanLosses += stat.manLost;
						_campaignRecord.ComputerTotalVehicleLosses += stat.vehicleLost;
					}
				}
				//write player status to log file to check against player input desync
				//bugversion for version 3.1
				Logger.WriteToLog(playerStats);
			}
			//generate a map
			_mapmanager.Region = _currentRegion;
			updateMapManagerSeason();
			this._missiondata = new MissionData(this._settings, _mapmanager, _nations, _vehicletypes, _squadtypes, _humantypes, this);
			//carry the trend from last time to this time
			this._missiondata.Trend = this.CurrentOperation.Trend;
			this._missiondata.Currency = this.Currency;
			this._missiondata.MaxPlayerUnits = this.MaxPlayerUnits;
			//add the player missiondata with the same nation as the campaign
			Player player1 = _missiondata.AddPlayer(Constants.IDPlayer,this.Playernation);
			//only readsave if this isnt a new campaign
			Save save = null;
			string savefile1 = this._settings.Savefolder + @"\" + frmMain.mission_scn;
			if (!_newcampaign)
			{
				//reads save and updates triggers object
				save = new Save(savefile1, this, this._missiondata);
				save.ReadTriggers(this, _currentOperationTemplate.Transit);
				List<String> destroyedEnemyEntityNames = _missiondata.DestroyedEnemyEntityNames;
				if(destroyedEnemyEntityNames.Count>0)
				{
					//keep track of inventory of enemy vehicles destroyed
					foreach(string destroyedEntityName in destroyedEnemyEntityNames)
					{
						if(_campaignRecord.ComputerVehiclesLostByType.ContainsKey(destroyedEntityName))
						{
							_campaignRecord.ComputerVehiclesLostByType[destroyedEntityName]+=1;
						}
						else
						{
							_campaignRecord.ComputerVehiclesLostByType.Add(destroyedEntityName,1);
						}
					}
					
				}	
			}
			// Trend is copied back after ReadTriggers, which may have changed it on the mission
			// data.
			this.CurrentOperation.Trend = this._missiondata.Trend;
			this._newoperation = false;
			bool isNewOperation = false;
			bool playerRelieved = false;
			// A new campaign has no save to score; it just rolls the first operation and skips all
			// result handling.
			if(_newcampaign)
			{
				_newcampaign = false;
				GenerateNewOperation(null);
				_newoperation = true;
				_message += "A new campaign has begun. ";
				if (_currentOperationTemplate != null)
				{
					_message = _message + "Operation " + _currentOperationTemplate.Name + ". ";
					Logger.WriteToLog("New campaign started with operation file: " + _currentOperationTemplate.XmlFilename);
				}
			}
			else
			{
				Graphics resultGraphics = null;
				//playerWon is used to flag the end of the operation's set of random numbers
				bool playerWon = false;
				if(resultImage!=null)
				{
					resultGraphics = Graphics.FromImage(resultImage);
				}
				if (_currentOperationTemplate != null)
				{
					_message = _message + "Operation " + _currentOperationTemplate.Name + ". ";
					Logger.WriteToLog("Current operation file: " + _currentOperationTemplate.XmlFilename);
				}
				this._currentoperation.Players = _missiondata.Players;
				// This assignment replaces the operation name that was just appended above, so the
				// briefing starts from here.
				_message = "Situation briefing follows: ";
				MapThumbnail playerThumb = _currentoperation.getMapThumbnail(_currentoperation.CurrentMapIndex);
				bool waterAccess = false;
				_campaignRecord.NumberOfBattles++;
				//the player won the mission
				if(_currentoperation.Trend>0)
				{
					_campaignRecord.NumberOfBattlesWon++;
					playerThumb.Owner = 0;
					_message += "You accomplished your previous mission goals. ";
					playerWon = true;
					if(_currentoperation.IsInfiltrationMission)
					{
						if(_currentoperation.SpecialVictoryEffect==MissionTemplate.VictoryEffectEnum.ComputerImmobilized)
						{
							waterAccess = true;
						}
						else if(_currentoperation.SpecialVictoryEffect==MissionTemplate.VictoryEffectEnum.ComputerAirSupportDisabled)
						{
							_currentoperation.ComputerAirSupportDisabled = true;
						}
						else if(_currentoperation.SpecialVictoryEffect==MissionTemplate.VictoryEffectEnum.BonusPoints)
						{
							// The bonus goes into mission data currency, and the briefing text
							// further down repeats the same figure.
							_missiondata.Currency+=MissionTemplate.BonusPoints;
						}
					}
					if(_currentoperation.MissionType == MissionData.MissionTypeEnum.WaveDefense)
					{
						_missiondata.Currency+=25;
						_message += "25 procurement points have been added because you held off multiple attack waves. ";
					}
					this.PlayerWins(playerThumb);
				}
				else if(_currentoperation.Trend<0)
				{
					//hand the map to the computer if it wasn't a water tile sq.
					if(!playerThumb.Sea){playerThumb.Owner = 1;}
					_message += "You failed to accomplish your previous mission goals. ";
					playerWon = false;
					this.PlayerLoses(playerThumb);
				}
				_message += _briefingAddendum;
				//draw graphic on the new map from the results of the previous mission from this mission's perspective
				if(resultGraphics!=null && _currentoperation.getPlayerUnit()!=null)
				{
					// The icon means the attack succeeded when a halted player unit lost (it was
					// defending) or an advancing player unit won. In every other case it means the
					// attack was repulsed.
					if((_currentoperation.getPlayerUnit().IsHalted && !playerWon) || (!_currentoperation.getPlayerUnit().IsHalted && playerWon))
					{
						DrawBattleIconCentered(resultGraphics,playerThumb,true);
					}
					else
					{
						DrawBattleIconCentered(resultGraphics,playerThumb,false);
					}
				}
				if(resultGraphics!=null)
				{
					resultGraphics.Dispose();
				}
				//handle battles in sqs adjacent to the players (after the player has won or lost the previous battle) - attempts to draw to img
				_message += _currentoperation.ResolveBattles(_nations, _playernation, _computernation, resultImage);
				//move the all the AI units halted in the last battle - attempts to draw to img
				_message += _currentoperation.DeployUnits(resultImage, waterAccess);
				//update records
				OperationRecord operationRecord = new OperationRecord();
				// The last operation record is edited and written back further down. When there
				// are no records, the fresh record built here is discarded.
				if(_campaignRecord.OperationRecords.Count > 0)
				{
					operationRecord = _campaignRecord.OperationRecords[_campaignRecord.OperationRecords.Count-1];
				}
				//evaluate victory/defeat/stalemate conditions
				//if you are transit, bank on every transit operation being victory for now
				//campaigns hinge on passing through the correct set of transit operations to complete them
				//check if transit campaign is complete
				if(this._currentOperationTemplate.Transit)
				{
					isNewOperation = true;
					_message = "You have arrived in the new theatre. "+_message;
					operationRecord.EndDate = _date;
					if(_currentoperation.Trend>0)
					{
						operationRecord.Result = OperationRecord.OperationResult.victory;
					}
					else if (_currentoperation.Trend<0)
					{
						operationRecord.Result = OperationRecord.OperationResult.defeat;
					}
				}
				else if(_currentoperation.CheckVictory(0) || _currentoperation.CheckAllEnemyUnitsEliminated()) //player won
				{
					isNewOperation = true;
					int victorypoints = _currentoperation.CalculateVictoryPoints(0);
					_missiondata.Currency+=victorypoints;
					_message = "You achieved victory in the previous operation and held "+victorypoints.ToString()+" victory points. "+_message;
					if(this.MaxPlayerUnits<_settings.UnitsBaseMax)//forces the change to happen gradually increasing over the first few victories
					{
						this.MaxPlayerUnits += 1;
						_message = "Due to your success in the previous operation, you have received authorization to command an additional unit (a maximum of "+MaxPlayerUnits+" units authorized). "+_message;
					}
					operationRecord.EndDate = _date;
					operationRecord.Result = OperationRecord.OperationResult.victory;
				}
				//this code block may be bypassed if the player's unit was removed from the battle map and campaign while the player was still present (surrendered)
				else if(_currentoperation.CheckVictory(1)) //player lost
				{
					isNewOperation = true;
					_message = "You were defeated in the previous operation.  You have been relieved of your command. "+_message;
					playerRelieved = true;
					operationRecord.EndDate = _date;
					operationRecord.Result = OperationRecord.OperationResult.defeat;
				}
				else if(_currentoperation.getPlayerUnit()==null)
				{
					isNewOperation = true;
					_message = "Your unit was defeated and had no route of retreat in the previous operation.  You have been relieved of your command. "+_message;
					playerRelieved = true;
					operationRecord.EndDate = _date;
					operationRecord.Result = OperationRecord.OperationResult.defeat;
				}
				else //neither won nor lost, end of operation by date
				{
					// A Year of 1 means the template has no end date (DateTime default), so such
					// operations never end in stalemate by date.
					if(this._currentOperationTemplate.EndDate.Year != 1 && _date.CompareTo(this._currentOperationTemplate.EndDate) >= 0)
					{
						isNewOperation = true;
						int victorypoints = _currentoperation.CalculateVictoryPoints(0);
						_missiondata.Currency += victorypoints;
						_message="The previous operation ended in stalemate. You held "+victorypoints.ToString()+" victory points. "+_message;
						operationRecord.EndDate = _date;
						operationRecord.Result = OperationRecord.OperationResult.inconclusive;
					}
					else
					{
						//prepare to add in momentum from last battle and prepare mission data to be saved
						player1.InitializeAndAddTypes(this);
						addAdditionalPlayersToMissionData();
						if(playerWon && _currentoperation.IsInfiltrationMission)
						{							
							if(_currentoperation.SpecialVictoryEffect==MissionTemplate.VictoryEffectEnum.ComputerImmobilized)
							{
								_message = "Your actions in the previous mission have disrupted enemy operations in the area, effectively immobilizing their forces and preventing attacks at the operational level. "+_message;
							}
							else if(_currentoperation.SpecialVictoryEffect==MissionTemplate.VictoryEffectEnum.ComputerAirSupportDisabled)
							{
								_message = "Your actions in the previous mission have disrupted enemy air operations in the area, effectively ending their capacity to launch air strikes for the remainder of the current operation. "+_message;
							}
							else if(_currentoperation.SpecialVictoryEffect==MissionTemplate.VictoryEffectEnum.BonusPoints)
							{
								_message = "Your success in the previous mission has earned you recognition, increasing your current procurement point total by "+MissionTemplate.BonusPoints+". "+_message;
							}
						}
					}
				}
				if(_campaignRecord.OperationRecords.Count>0)
				{
					_campaignRecord.OperationRecords[_campaignRecord.OperationRecords.Count-1] = operationRecord;
				}
				//report who else won/lost
				_message += _missiondata.SaveResultMessage;
				if(enemyManLostLastMission>0)
				{
					// Integer division means each full 8 enemy soldiers lost is worth one point.
					// For example, 23 losses give 2 points, and fewer than 8 give nothing.
					int enemyManPoints = enemyManLostLastMission/8;
					_missiondata.Currency+=enemyManPoints;
					_message+=Environment.NewLine+"Enemy soldiers lost in last battle: "+enemyManLostLastMission+" ("+enemyManPoints+" points). ";
				}
				if(friendlyManLostLastMission>0)
				{
					// The deduction uses the same integer division as the award, so 15 friendly
					// losses cost 1 point and 7 cost none.
					int friendlyManPoints = friendlyManLostLastMission/8;
					_missiondata.Currency-=friendlyManPoints;
					_message+=Environment.NewLine+"Friendly soldiers not under your command lost in last battle: "+friendlyManLostLastMission+" ("+"-"+friendlyManPoints+" points). ";
				}
				_message += lossText;
				_message += _campaignRecord.GenerateRecord();
			}
			// Save files are reread and cleaned up only when the player keeps the command. After a
			// defeat this step is skipped, and a new campaign never makes a Save.
			if (save != null && !playerRelieved)
			{
				save.readSave();
				//read new player's squads (only players units were changed)
				Save newsave = null;
				string gamelocation = this._settings.Savefolder + @"\" + frmMain.game_scn;
				if (File.Exists(gamelocation))
				{
					// The new game file is optional; when it is absent, only the old save's squads
					// are used.
					Logger.WriteToLog("Reading new squads from "+gamelocation);
					newsave = new Save(gamelocation, this, this._missiondata);
					newsave.ReadSquads();
				}
				//squads were updated and the save was completed, we can now delete the SaveFilasses
				save.Cleanup();
			}
			if(isNewOperation)
			{
				_newoperation = true;
				_operationIsComplete = true;
				int numberOfDaysToAdd = 0;
				if(_settings.BaseMaxDaysBetweenOperations > 1)
				{
					// Random.Next(n) returns a value from 0 to n-1, so a setting of 5 adds 0 to 4
					// days. Values of 1 or less add nothing.
					numberOfDaysToAdd += random.Next(_settings.BaseMaxDaysBetweenOperations);
				}
				if(_currentOperationTemplate.Transit && _settings.ExtraMaxDaysInTransitBetweenRegions > 1)
				{
					numberOfDaysToAdd += random.Next(_settings.ExtraMaxDaysInTransitBetweenRegions);
				}
				// If the new date would still fall before the theatre start, the date jumps to the
				// start and the rolled days are dropped. Otherwise the rolled days are added.
				if(_date.AddDays(numberOfDaysToAdd) < _playerTheatre.Startdate)
				{
					_message = _message+Environment.NewLine+"The previous operation ended on "+_date.ToShortDateString()+". It is now "+_playerTheatre.Startdate.ToShortDateString();
					_date = _playerTheatre.Startdate;
					Logger.WriteToLog("Date set to theatre Startdate. Date: "+_date.ToLongDateString());
					_missiondata.Date = _date;
				}
				else
				{
					if(numberOfDaysToAdd > 0)
					{
						_message = _message+Environment.NewLine+"The previous operation ended on "+_date.ToShortDateString()+". "+numberOfDaysToAdd+" days have passed and it is now "+_date.AddDays(numberOfDaysToAdd).ToShortDateString();
						_date = _date.AddDays(numberOfDaysToAdd);
						Logger.WriteToLog(numberOfDaysToAdd+" day(s) added. Date: "+_date.ToLongDateString());
						_missiondata.Date = _date;
					}
				}
			}
			else
			{
				_operationIsComplete = false;
			}
		}

		private void PlayerWins(MapThumbnail playerThumb)
		{
			// PlayerWins and PlayerLoses mirror each other. Whether the defenders win depends on
			// whether the player is the occupant of the square, meaning the player was defending.
			Dictionary<MapThumbnail,List<Unit>> battlefields = _currentoperation.getBattlefields();
			if(battlefields.ContainsKey(playerThumb))
			{
				List<Unit> attackers = battlefields[playerThumb];
				Unit occupyingUnit = _currentoperation.CurrentOccupant(playerThumb);
				if(occupyingUnit!=null && occupyingUnit.Equals(_currentoperation.getPlayerUnit()))
				{
					this.CurrentOperation.DefenderWins(playerThumb,attackers);
				}
				else
				{
					this.CurrentOperation.DefenderLoses(playerThumb,attackers);
				}
			}
		}

		private void PlayerLoses(MapThumbnail playerThumb)
		{
			Dictionary<MapThumbnail,List<Unit>> battlefields = _currentoperation.getBattlefields();
			if(battlefields.ContainsKey(playerThumb))
			{
				List<Unit> attackers = battlefields[playerThumb];
				Unit occupyingUnit = _currentoperation.CurrentOccupant(playerThumb);
				if(occupyingUnit!=null && occupyingUnit.Equals(_currentoperation.getPlayerUnit()))
				{
					this.CurrentOperation.DefenderLoses(playerThumb,attackers);
				}
				else
				{
					this.CurrentOperation.DefenderWins(playerThumb,attackers);
				}
			}
		}
		
		public static void DrawBattleIconCentered(Graphics graphics, MapThumbnail thumb, bool attackerWin)
		{
			Image battleImg = null;
			string imgText = string.Empty;
			if(attackerWin)
			{
				battleImg = Image.FromFile(frmMain.startupPath+"/map/_attacksucceeded.png");
				imgText = "Attack Succeeded";
			}
			else
			{
				battleImg = Image.FromFile(frmMain.startupPath+"/map/_attackrepulsed.png");
				imgText = "Attack Repulsed";
			}
			// The icon is centred on the square and lifted by one grid spacing, and its caption
			// sits half a spacing above centre, so both stay above the text drawn by
			// DrawTextCentered.
			int centerX = thumb.Gridtopleft.X+(thumb.Gridsize.Width/2);
			int centerY = thumb.Gridtopleft.Y+(thumb.Gridsize.Height/2);
			if(battleImg!=null)
			{
				graphics.DrawImageUnscaled(battleImg,centerX-(battleImg.Width/2),centerY-(battleImg.Height/2)-thumb.Gridspacing);
				battleImg.Dispose();
			}
			Font font = new Font("Arial",8.0f);
          	SizeF sizeF = graphics.MeasureString(imgText,font);
          	int x = centerX-(Convert.ToInt32(sizeF.Width))/2;
          	int y = centerY-(Convert.ToInt32(sizeF.Height))/2-(thumb.Gridspacing/2);
          	Drawing.DrawStringOutlined(imgText,graphics,font,x,y);
          	font.Dispose();
		}
		
		public static void DrawTextCentered(Graphics graphics, MapThumbnail thumb, string text)
		{
			if(thumb!=null)
			{
				int centerX = thumb.Gridtopleft.X+(thumb.Gridsize.Width/2);
				int centerY = thumb.Gridtopleft.Y+(thumb.Gridsize.Height/2);
				Font font = new Font("Arial",8.0f);
	          	SizeF sizeF = graphics.MeasureString(text,font);
	          	int x = centerX-(Convert.ToInt32(sizeF.Width))/2;
	          	// The text is placed one grid spacing below centre so it does not overlap the
	          	// battle icon.
	          	int y = centerY-(Convert.ToInt32(sizeF.Height))/2+thumb.Gridspacing;
	          	Drawing.DrawStringOutlined(text,graphics,font,x,y);
	          	font.Dispose();
			}
			else
			{
				Logger.WriteToLog(text+" had a null thumbnail when text was to be drawn.");
			}
		}

		public string getMissionBriefing()
		{
			string referenceText = string.Empty;
			try
			{
				if(this._currentOperationTemplate.Transit)
				{
					referenceText += "Situation: Your heavy equipment is being transported to the new theatre. Personnel will be transported separately." + Environment.NewLine + "Mission Orders: Move to the opposite edge of the map safely. Avoid interdiction attacks.";
				}
				else if(this._missiondata.MissionType==MissionData.MissionTypeEnum.Infiltration)
				{
					referenceText += "Situation: Your heavy equipment has been left behind so your soldiers can infiltrate enemy lines. You have arrived safely at your destination and are awaiting your orders." + Environment.NewLine + "Mission Orders: Your objectives will be revealed later. Check the list of objectives for your orders when the mission begins.";
				}
				else if(this._missiondata.MissionType==MissionData.MissionTypeEnum.ApproachAndClearTimed)
				{
					referenceText += "Situation: Your unit has been ordered to advance at high speed to facilitate a breakthrough. You must reach and clear your objective according to the timetable or the plan will be in jeopardy." + Environment.NewLine + "Mission Orders: Move to the objective indicated with a red circle and clear all opposing forces from the vicinity within " + this._missiondata.Time.ToString() + " seconds.";
				}
				else if(this._missiondata.MissionType==MissionData.MissionTypeEnum.WaveDefense)
				{
					referenceText += "Situation: The enemy appears to be preparing a massive assault in your sector. They are throwing everything they have at us." + Environment.NewLine + "Mission Orders: For " + this._missiondata.Time.ToString() + " seconds, prevent opposing forces from occupying the objective indicated with a red circle.";
				}
				else //attackanddefend and defenddribble
				{
					referenceText += "Situation: Your unit has been ordered to move to the indicated objective(s) and hold them simultaneously against possible enemy attack." + Environment.NewLine + "Mission Orders: Occupy the objective(s) indicated with a red circle simultaneously and retain uninterrupted control for " + this._missiondata.Time.ToString() + " seconds.";
				}
				//include enemy and friendly unit information
				Dictionary<MapThumbnail,List<Unit>> battlefields = _currentoperation.getBattlefields();
				MapThumbnail playerThumb = _currentoperation.getMapThumbnail(_currentoperation.CurrentMapIndex);
				if(playerThumb!=null)
				{
					string friendlyForces = string.Empty;
					if(battlefields.ContainsKey(playerThumb))
					{
						List<Unit> attackers = battlefields[playerThumb];
						if(attackers.Count>0)
						{
							string separator = " and ";
							foreach(Unit unit in attackers)
							{
								if(!unit.Equals(_currentoperation.getPlayerUnit()))
								{
									friendlyForces += "the "+unit.Name;
									friendlyForces += separator;
								}
							}
							if(!friendlyForces.Equals(String.Empty))
							{
								// The trailing " and " is removed. The player's own unit is left
								// out of the list.
								friendlyForces = friendlyForces.Substring(0,friendlyForces.Length-separator.Length);
							}
						}
					}
					Unit occupyingUnit = _currentoperation.CurrentOccupant(playerThumb);
					// When the player occupies the square, the others on it are attackers and are
					// listed as the enemy. Otherwise they are listed as support.
					if(occupyingUnit!=null && occupyingUnit.Equals(_currentoperation.getPlayerUnit()))
					{
						if(!friendlyForces.Equals(String.Empty))
						{
							referenceText += Environment.NewLine+"Enemy Forces: You are facing elements of "+friendlyForces+".";
						}
						else
						{
							referenceText += Environment.NewLine+"Enemy Forces: You are facing elements of unidentified units.";
						}
					}
					else
					{
						if(occupyingUnit!=null)
						{
							referenceText += Environment.NewLine+"Enemy Forces: You are advancing against elements of the "+occupyingUnit.Name+" unit.";
						}
						else
						{
							referenceText += Environment.NewLine+"Enemy Forces: You are advancing against elements of unidentified units.";
						}
						if(!friendlyForces.Equals(String.Empty))
						{
							referenceText += "  Friendly Forces: You are supported by elements of "+friendlyForces+".";
						}
					}
				}
				referenceText = referenceText + Environment.NewLine + _briefingAddendum;
			}
			catch(Exception e)
			{
				Logger.WriteToLog("Error while generating mission briefing:"+e.Message);
			}
			return referenceText;
		}

		/*this should be the first method called after starting the program, before a mission has been generated*/

		public void GenerateNewOperation(Image resultImage)
		{
			//add the player missiondata with the same nation as the campaign
			//add the player missiondata with the same nation as the campaign, initialize it with the type lists
			//add the ai player missiondata with the opposing nation
			_missiondata.getFirstPlayer().InitializeAndAddTypes(this);
			addAdditionalPlayersToMissionData();
			this._currentoperation.newOperation(_mapmanager, _missiondata.Players, _currentOperationTemplate, _playerTheatre, _computerTheatre);
			//each time the campaign calls NewOperation, it must also call DeployUnits
			_message += this.CurrentOperation.DeployUnits(resultImage);
			//update records
			OperationRecord operationRecord = new OperationRecord(_date,_currentOperationTemplate.Name,_playerTheatre.Name,_playerTheatre.Region);
			_campaignRecord.OperationRecords.Add(operationRecord);
		}

		public string AddMap()
		{
			Map map = CurrentOperation.loadMap(_mapmanager);
			if(map==null)
			{
				// A non-null return is an error message for the user; null means the map was
				// added.
				return "No valid battle map selected. Unable to continue. Please select a valid battle map. Note that a water square is not a valid battle map.";
			}
			CurrentOperation.getCurrentMapPlayerInfo(_missiondata.Players, map, this);
			_missiondata.AddMap(map);
			return null;
		}

		//writes the mission file to the mission folder
		public void WriteMission(bool isInfiltrationMission)
		{
			string filelocation = _settings.Missionfolder + @"\0.mi";
			Mission mission = new Mission(filelocation, _missiondata);
			// Logistic squads are consolidated only while the player is in supply.
			bool consolidateLogisticSquads = CurrentOperation.IsPlayerInSupply();
			mission.WriteMission(consolidateLogisticSquads,this._newoperation,_mapmanager,this);
		}
		#endregion
		
		private void updateMapManagerSeason()
		{
			this._mapmanager.Season = this.GetSeasonFromDate(_date);
		}
		
		private int GetSeasonFromDate(DateTime date)
		{
			// Months 11 through 2 count as season 1 and all other months as season 3; templates
			// and the map manager use these same values.
			if(date.Month < 3 || date.Month > 10)
			{
				return MapManager.Winter;
			}
			else
			{
				return MapManager.Summer;
			}
		}
		
		#region Getters/Setters
		public MapManager MapManager{get{return this._mapmanager;}set{this._mapmanager = value;}}
		public List<Nation> Nations{get{return this._nations;} set{this._nations = value;}}
		public List<EntityType> Vehicletypes{get{return this._vehicletypes;} set{this._vehicletypes = value;}}
		public List<EntityType> Squadtypes{get{return this._squadtypes;} set{this._squadtypes = value;}}
		public List<EntityType> Humantypes{get{return this._humantypes;} set{this._humantypes = value;}}
		public List<WeatherType> Weathertypes{get{return this._weathertypes;} set{this._weathertypes = value;}}
		/// <summary>
		/// Setting the date also refreshes the map season, so set the date through this property
		/// rather than the field.
		/// </summary>
		public DateTime Date{get{return this._date;} set{this._date = value; updateMapManagerSeason();}}
		/// <summary>
		/// The map manager region is kept in step with the campaign region.
		/// </summary>
		public int CurrentRegion{get{return this._currentRegion;} set{this._currentRegion = value; this._mapmanager.Region = this._currentRegion;}}
		public int Playernation{get{return this._playernation;} set{this._playernation = value;}}
		public int Computernation{get{return this._computernation;} set{this._computernation = value;}}
		public int Currency{get{return this._currency;} set{this._currency = value;}}
		public int MaxPlayerUnits{get{return this._maxplayerunits;} set{this._maxplayerunits = value;}}
		public Operation CurrentOperation{get{return this._currentoperation;}}
		public string MissionFolder{get{return this._missionfolder;} set{this._missionfolder = value;}}
		public string SaveFolder{get{return this._savefolder;} set{this._savefolder = value;}}
		public MissionData MissionData{get{return this._missiondata;} set{this._missiondata = value;}}
		public string Message{get{return this._message;} set{this._message = value;}}
		public Theatre PlayerTheatre{get{return this._playerTheatre;}set{this._playerTheatre = value;}}
		public Theatre ComputerTheatre{get{return this._computerTheatre;}set{this._computerTheatre = value;}}
		public OperationTemplate CurrentOperationTemplate{get{return this._currentOperationTemplate;}set{this._currentOperationTemplate = value;}}
		public bool OperationIsComplete{get{return this._operationIsComplete;}}
		public string BriefingAddendum{get{return this._briefingAddendum;}set{this._briefingAddendum = value;}}
		public CampaignRecord CampaignRecord{get{return this._campaignRecord;}set{this._campaignRecord = value;}}
		public Settings Settings { get { return _settings; } set { _settings = value; } }
		#endregion
	}
}
