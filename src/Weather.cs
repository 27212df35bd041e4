/*
 * Returns the name of an environment setup for a map, either by picking a prepared one or by
 * generating and writing a new one. When WeatherTypes is not empty, it filters the types by time
 * of day, season and region, collects the .set files from each match's folder, and returns one at
 * random without writing anything. When nothing matches or no files exist, it picks a random sun
 * angle and a night, morning, day or evening palette. It then adds random wind, haze, sky and
 * weather, writes the result to weatherFileName and returns weatherLocation. Every random choice
 * draws from Campaign.random in a fixed order, so reordering the draws changes what a given seed
 * produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace CampaignGenerator
{
	public static class Weather
	{
		/// <summary>
		/// Picks one entry uniformly at random; each list passed in here has at least one entry, so
		/// the index is always valid.
		/// </summary>
		private static string getSky(List<string> skies)
		{
			return skies[Campaign.random.Next(skies.Count)];
		}
		/// <summary>
		/// Returns either a "folder/name" set path, in which case no file is written, or
		/// weatherLocation after the generated environment has been written to weatherFileName.
		/// </summary>
		public static string writeWeather(bool night, Map map, string weatherLocation, string weatherFileName, MapManager mapManager, List<WeatherType> WeatherTypes)
		{	
			if (WeatherTypes.Count > 0)
			{
				List<WeatherType> typeList = new List<WeatherType>();
				foreach(WeatherType weatherType in WeatherTypes)
				{
					// A TimeOfDay below 1 matches both night and day; otherwise it must equal
					// MapManager.Night on a night map or MapManager.Day on a day map.
					if (weatherType.TimeOfDay < 1 || (weatherType.TimeOfDay == MapManager.Night && night) || (weatherType.TimeOfDay == MapManager.Day && !night)) 
					{
						// A Season below 1 matches every season.
						if (weatherType.Season < 1 || weatherType.Season == map.Season)
						{
							// An empty or null Region matches everywhere; otherwise Map.inRegion
							// compares it with the manager's region.
							if (String.IsNullOrEmpty(weatherType.Region) || Map.inRegion(weatherType.Region, mapManager.Region))
							{
								typeList.Add(weatherType);
							}
						}
					}
				}
				if(typeList.Count > 0)
				{
					string directory = frmMain.startupPath + "\\resource\\set\\environment\\";
					List<string> typedSets = new List<string>();

					foreach(WeatherType type in typeList)
					{
						// Directory.GetFiles throws if the folder does not exist, so every
						// matching type's Folder must exist under resource\set\environment.
						string[] files = Directory.GetFiles(directory + type.Folder, "*.set");
						List<string> fileList = new List<string>();

						foreach(string setFile in files)
						{
							// Entries keep the type's folder and drop the extension, so folder
							// "rain" with file "storm.set" gives "rain/storm".
							string typedFilename = type.Folder + "/" + Path.GetFileNameWithoutExtension(setFile);
							fileList.Add(typedFilename);
						}
						typedSets.AddRange(fileList);
					}

					// With no files at all, control falls through to the generated environment
					// below.
					if(typedSets.Count > 0)
					{
						int fileNum = Campaign.random.Next(typedSets.Count);
						return typedSets[fileNum];
					}


				}
			}

			// time is a sun angle in degrees from 12 to 167, since Next(156) yields 0 to 155.
			int time = Campaign.random.Next(12*13) + 12;
			// Converted to radians for the sun direction, so 90 degrees becomes pi/2.
			double timeOfDay = time * (Math.PI / 180.0);
			string weatherSet = string.Empty;
			string skySet = string.Empty;
			float lightsIntesity;
			float nightVision;
			float starsAlpha;
			Color ambientColour;
			Color diffuseColour;
			Color lightingColour;
			Color hazeColour;
			Color defaultUserAmbientColour;
			Color defaultUserDiffuseColour;
			Color defaultEnemyAmbientColour;
			Color defaultEnemyDiffuseColour;
			Color defaultAllyAmbientColour;
			Color defaultAllyDiffuseColour;
			Color userAmbientColour;
			Color userDiffuseColour;
			Color enemyAmbientColour;
			Color enemyDiffuseColour;
			Color allyAmbientColour;
			Color allyDiffuseColour;

			List<string> morningSkies = new List<string>();
			morningSkies.Add("morning_01");
			morningSkies.Add("morning_02");
			morningSkies.Add("morning_03");

			List<string> daySkies = new List<string>();
			daySkies.Add("day_01");
			daySkies.Add("day_02");
			daySkies.Add("day_03");
			daySkies.Add("day_crete");
			daySkies.Add("day_dubovka");
			daySkies.Add("day_escape");
			daySkies.Add("day_moskow");
			daySkies.Add("day_sevastopol");
			daySkies.Add("day_shtrafbat");

			List<string> eveningSkies = new List<string>();
			eveningSkies.Add("evening_01");
			eveningSkies.Add("evening_02");
			eveningSkies.Add("evening_03");
			eveningSkies.Add("evn_factory");

			List<string> nightSkies = new List<string>();
			nightSkies.Add("night_01");
			nightSkies.Add("night_02");
			nightSkies.Add("night_03");
			nightSkies.Add("night_04");
			nightSkies.Add("night_05");
			nightSkies.Add("night_o1");
			nightSkies.Add("night_torch");

			// At night the palette ignores time; time then only sets the light direction.
			if (night)
			{
				skySet = getSky(nightSkies);
				lightsIntesity = 0.2f;
				nightVision = 0.7f;
				starsAlpha = 1.0f;
				ambientColour = Color.FromArgb(16, 20, 25);
				diffuseColour = Color.FromArgb(24, 24, 32);
				lightingColour = Color.Black;
				hazeColour = Color.FromArgb(18, 19, 30);
				defaultUserAmbientColour = Color.FromArgb(19, 19, 19);
				defaultUserDiffuseColour = Color.FromArgb(105, 105, 105);
				defaultEnemyAmbientColour = Color.FromArgb(7, 7, 7);
				defaultEnemyDiffuseColour = Color.FromArgb(35, 35, 35);

				// Outside winter and Africa a night map gets an ambient sound six times in ten,
				// rand 0 to 5 giving "world/night/00" to "/05". The desert branch later clears it,
				// and rain replaces it.
				if (map.Season != (int)Season.Winter && !map.inRegion((int)Region.Africa))
				{
					int rand = Campaign.random.Next(10);
					if (rand < 6)
					{
						weatherSet = "world/night/0" + rand;
					}
				}

			}
			else
			{
				// Angles 12 to 44 are morning, 136 to 167 evening and 45 to 135 day. Morning and
				// evening share the same lighting values and differ only in their sky lists.
				if (time < 45)
				{
					skySet = getSky(morningSkies);
					lightsIntesity = 0.12f;
					nightVision = 0.13f;
					starsAlpha = 1.0f;
					ambientColour = Color.FromArgb(75, 67, 72);
					diffuseColour = Color.FromArgb(129, 123, 103);
					lightingColour = Color.FromArgb(0, 5, 30);
					hazeColour = Color.FromArgb(190, 184, 187);
					defaultUserAmbientColour = Color.FromArgb(53, 53, 53);
					defaultUserDiffuseColour = Color.FromArgb(149, 149, 149);
					defaultEnemyAmbientColour = Color.FromArgb(76, 76, 76);
					defaultEnemyDiffuseColour = Color.FromArgb(191, 191, 191);
				}
				else if (time > 135)
				{
					skySet = getSky(eveningSkies);
					lightsIntesity = 0.12f;
					nightVision = 0.13f;
					starsAlpha = 1.0f;
					ambientColour = Color.FromArgb(75, 67, 72);
					diffuseColour = Color.FromArgb(129, 123, 103);
					lightingColour = Color.FromArgb(0, 5, 30);
					hazeColour = Color.FromArgb(190, 184, 187);
					defaultUserAmbientColour = Color.FromArgb(53, 53, 53);
					defaultUserDiffuseColour = Color.FromArgb(149, 149, 149);
					defaultEnemyAmbientColour = Color.FromArgb(76, 76, 76);
					defaultEnemyDiffuseColour = Color.FromArgb(191, 191, 191);
				}
				else
				{
					skySet = getSky(daySkies);
					lightsIntesity = 0.1f;
					nightVision = 0.13f;
					// Outside night, starsAlpha is written out as the color_saturation value.
					starsAlpha = 0.9f;
					ambientColour = Color.FromArgb(61, 63, 68);
					diffuseColour = Color.FromArgb(152, 152, 145);
					lightingColour = Color.FromArgb(0, 24, 56);
					hazeColour = Color.FromArgb(210, 235, 247);
					defaultUserAmbientColour = Color.FromArgb(43, 43, 43);
					defaultUserDiffuseColour = Color.FromArgb(216, 216, 216);
					defaultEnemyAmbientColour = Color.FromArgb(79, 79, 79);
					defaultEnemyDiffuseColour = Color.FromArgb(235, 235, 235);
				}
			}
				
			// On foot, enemies and allies all get the user's default colours. Ally vehicle colours
			// copy the enemy defaults.
			userAmbientColour = defaultUserAmbientColour;
			userDiffuseColour = defaultUserDiffuseColour;
			defaultAllyAmbientColour = defaultEnemyAmbientColour;
			defaultAllyDiffuseColour = defaultEnemyDiffuseColour;
			enemyAmbientColour = defaultUserAmbientColour;
			enemyDiffuseColour = defaultUserDiffuseColour;
			allyAmbientColour = defaultUserAmbientColour;
			allyDiffuseColour = defaultUserDiffuseColour;

			// Lines are collected in FileArray and only written out by WriteFile at the end, so
			// the order of the Add calls is the order in the file.
			FileHandler file = new FileHandler(weatherFileName);
			file.FileArray.Add("{environment");
			file.FileArray.Add("\t{light");
			// The direction is (-cos, 0, -sin) of the angle; at 12 degrees this gives about -0.978
			// 0.000 -0.208.
			file.FileArray.Add("\t\t{direction " + Local.DoubleToString(-Math.Cos(timeOfDay), "F3") + " " + Local.DoubleToString(0, "F3") + " " + Local.DoubleToString(-Math.Sin(timeOfDay), "F3") + "}");
			// ToArgb includes alpha, and FromArgb(r, g, b) sets it to 255, so (16, 20, 25) is
			// written as 0xff101419.
			file.FileArray.Add("\t\t{ambient 0x" + ambientColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t{diffuse 0x" + diffuseColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t{specular 0x" + Color.White.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t{lightsIntensity " + Local.FloatToString(lightsIntesity, "F2") + "}");
			if (night)
			{
				file.FileArray.Add("\t\t{night}");
				file.FileArray.Add("\t\t{night_vision " + Local.FloatToString(nightVision, "F2") + "}");
			}
			else
			{
				file.FileArray.Add("\t\t{color_saturation " + Local.FloatToString(starsAlpha, "F2") + "}");
			}
			file.FileArray.Add("\t\t{humans_light");
			file.FileArray.Add("\t\t\t{user_ambient 0x" + userAmbientColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{user_diffuse 0x" + userDiffuseColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{ally_ambient 0x" + allyAmbientColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{ally_diffuse 0x" + allyDiffuseColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{enemy_ambient 0x" + enemyAmbientColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{enemy_diffuse 0x" + enemyDiffuseColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t}");
			file.FileArray.Add("\t\t{vehicles_light");
			// Vehicles use the enemy defaults for the user and enemy sides as well, not the user
			// palette used for people.
			file.FileArray.Add("\t\t\t{user_ambient 0x" + defaultEnemyAmbientColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{user_diffuse 0x" + defaultEnemyDiffuseColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{ally_ambient 0x" + defaultAllyAmbientColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{ally_diffuse 0x" + defaultAllyDiffuseColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{enemy_ambient 0x" + defaultEnemyAmbientColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t\t{enemy_diffuse 0x" + defaultEnemyDiffuseColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t\t}");
			file.FileArray.Add("\t}");
			file.FileArray.Add("\t{shadow");
			file.FileArray.Add("\t\t{alpha 0.75}");
			file.FileArray.Add("\t\t{color 0x" + lightingColour.ToArgb().ToString("X8").ToLower() + "}");
			file.FileArray.Add("\t}");
			file.FileArray.Add("\t{wind");
			// X and Y speeds run from -2 to 2 and Z from -1 to 1. Amplitude is the larger of |X|
			// and |Y| plus 2, giving 2 to 4; X = -2 and Y = 1 gives 4.
			int windX = Campaign.random.Next(5) - 2;
			int windY = Campaign.random.Next(5) - 2;
			int windZ = Campaign.random.Next(3) - 1;
			int windStrength = Math.Max(Math.Abs(windX), Math.Abs(windY)) + 2;
			file.FileArray.Add("\t\t{speed " + windX + " " + windY + " " + windZ + "}");
			file.FileArray.Add("\t\t{amplitude " + windStrength + "}");
			file.FileArray.Add("\t}");
			file.FileArray.Add("\t{haze");
			file.FileArray.Add("\t\t{enable}");
			file.FileArray.Add("\t\t{color 0x" + hazeColour.ToArgb().ToString("X8").ToLower() + "}");
			// Haze end distance. The second draw moves hazeEnd toward 4000, so long views are
			// likelier than short ones. 4000 - hazeEnd is always at least 1, so Next never gets a
			// zero bound here.
			int hazeEnd = Campaign.random.Next(4000);
			hazeEnd += Campaign.random.Next(4000 - hazeEnd);
			// Haze start falls between 501 and hazeEnd + 500, and the end becomes hazeEnd + 1001.
			// Start therefore always sits at least 501 below end. If hazeEnd is 0, Next(0) returns
			// 0, giving start 501 and end 1001. For hazeEnd = 2500, start is 501 to 3000 and end
			// is 3501.
			int hazeStart = Campaign.random.Next(hazeEnd) + 501;
			hazeEnd += 1001;
			file.FileArray.Add("\t\t{start " + hazeStart.ToString() + "}");
			file.FileArray.Add("\t\t{end " + hazeEnd.ToString() + "}");
			file.FileArray.Add("\t}");
			file.FileArray.Add("\t{sky");
			file.FileArray.Add("\t\t{enable}");
			file.FileArray.Add("\t\t{texture \"/texture/common/environment/sky_v4\"}");
			file.FileArray.Add("\t\t{size 1 1}");
			// skySet was always filled by one of the sky branches above, so a texture name always
			// follows the common path.
			file.FileArray.Add("\t\t{globalEnvironment \"/texture/common/environment/" + skySet + "\"}");
			file.FileArray.Add("\t}");
			file.FileArray.Add("\t{cloudsonwater");
			file.FileArray.Add("\t\t{enable}");
			file.FileArray.Add("\t}");

			List<string> snowWeather = new List<string>();
			snowWeather.Add("blizzard");
			snowWeather.Add("snow");
			snowWeather.Add("snow_flakes");
			string weatherFx = string.Empty;
			bool thunder = false;
			string videoOverlay = string.Empty;
			int chance = Campaign.random.Next(6);
			int weatherAmount = 0;

			// Winter outside Africa snows three times in ten. weatherRand 0, 1 or 2 indexes
			// blizzard, snow or snow_flakes directly. Six times in ten a winter sound follows, and
			// density is 1 to 100.
			if (map.Season == (int)Season.Winter && !map.inRegion((int)Region.Africa))
			{
				int weatherRand = Campaign.random.Next(10);
				if (weatherRand < 3)
				{
					weatherFx = snowWeather[weatherRand];
					int weatherchance = Campaign.random.Next(10);
					if (weatherchance < 6)
					{
						weatherSet = "world/winter/0" + weatherchance;
					}
					weatherAmount = Campaign.random.Next(100) + 1;
				}
			}
			else if (map.inRegion((int)Region.Africa))
			{
				// Africa never sets fx or density. Two times in ten it adds a video overlay and
				// one of these nine sounds.
				List<string> weatherThemeSound = new List<string>();
				weatherThemeSound.Add("desert_sandy_wind01");
				weatherThemeSound.Add("desert_sandy_wind02");
				weatherThemeSound.Add("desert_wind01");
				weatherThemeSound.Add("desert_wind02");
				weatherThemeSound.Add("desert_wind03");
				weatherThemeSound.Add("desert_wind04");
				weatherThemeSound.Add("desert_wind05");
				weatherThemeSound.Add("desert_wind06");
				weatherThemeSound.Add("gutsy_desert_wind01");
				// Clears any night sound, so a desert map stays silent unless the overlay branch
				// picks a sound.
				weatherSet = string.Empty;

				int weatherRand = Campaign.random.Next(10);
				if (weatherRand < 2)
				{
					videoOverlay = "/video/environment/dust.avi";
					// weatherRand 1 keeps dust; 0 switches to sand.
					if (weatherRand == 0)
					{
						videoOverlay = "/video/environment/sand.avi";
					}
					int weatherchance = Campaign.random.Next(9);
					weatherSet = "world/desert/" + weatherThemeSound[weatherchance];
				}
			}
			else
			{
				// Elsewhere rain falls two times in ten, with a night or day effect and a sound
				// from "world/rain/00" to "/04". Thunder is added four times in ten, and density
				// is 1 to 100.
				int weatherRand = Campaign.random.Next(10);
				if (weatherRand < 2)
				{
					if (night)
					{
						weatherFx = "rain_night";
					}
					else
					{
						weatherFx = "rain";
					}
					int weatherchance = Campaign.random.Next(5);
					weatherSet = "world/rain/0" + weatherchance;
					int weatherchance2 = Campaign.random.Next(10);
					if (weatherchance2 < 4)
					{
						thunder = true;
					}
					weatherAmount = Campaign.random.Next(100) + 1;
				}
			}


			// The weather block is written only if something was chosen. Its density, fx and sound
			// lines each appear only when set.
			if (weatherAmount > 0 || weatherFx != string.Empty || weatherSet != string.Empty)
			{
				file.FileArray.Add("\t{weather");
				file.FileArray.Add("\t\t{enable}");
				if (weatherAmount > 0)
				{
					file.FileArray.Add("\t\t{density " + weatherAmount + "}");
				}
				if (weatherFx != string.Empty)
				{
					file.FileArray.Add("\t\t{fx \"" + weatherFx + "\"}");
				}
				if (weatherSet != string.Empty)
				{
					file.FileArray.Add("\t\t{sound \"" + weatherSet + "\"}");
				}
				file.FileArray.Add("\t}");
			}
			if (thunder)
			{
				// Thunder can only come from the rain branch; its sound runs from
				// "world/thunder/00" to "/05".
				int thunderRand = Campaign.random.Next(6);
				string weatherThunderSound = "world/thunder/0" + thunderRand;
				file.FileArray.Add("\t{thunder");
				file.FileArray.Add("\t\t{enable}");
				file.FileArray.Add("\t\t{interval 25 15}");
				file.FileArray.Add("\t\t{color 0xff686c73}");
				file.FileArray.Add("\t\t{sound \"" + weatherThunderSound + "\"}");
				file.FileArray.Add("\t}");
			}
			// Only the desert branch sets an overlay.
			if (videoOverlay != string.Empty)
			{
				file.FileArray.Add("\t{video_overlay");
				file.FileArray.Add("\t\t{on}");
				file.FileArray.Add("\t\t{file \"" + videoOverlay + "\"}");
				file.FileArray.Add("\t\t{color 0xff2f2923}");
				file.FileArray.Add("\t}");
			}
			// Closes the environment block opened at the top before the collected lines are
			// written.
			file.FileArray.Add("}");
			file.WriteFile();
			// The generated file's contents do not affect the return value; callers get back the
			// weatherLocation they passed in.
			return weatherLocation;
		}
	}
}
