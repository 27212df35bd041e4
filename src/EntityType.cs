/*
 * Holds one unit definition and answers questions about it for a given date or map. The string
 * role fields act as seat flags: any non-null value marks a seat, and the value "random" marks it
 * as not yet filled. Texture choice first picks a TextureType that matches the map's region and
 * season, then draws one texture number from it at random. Rarity is stored as a numeric code
 * through a write-only property, may be replaced by dated overrides, and is turned into a label by
 * getRarityString.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CampaignGenerator
{
    public class EntityType
    {
        /// <summary>
        /// Creates both lists here, so getMemberSize and getTexNumbers can read them without null
        /// checks. Both dates start as DateTime's default, year 1. rarityOverrides stays null until
        /// assigned, and getAdjustedRarity allows for that.
        /// </summary>
        public EntityType()
        {
            startdate = new DateTime();
            enddate = new DateTime();
            members = new List<String>();
            textures = new List<TextureType>();
        }

        public int category;
        /// <summary>
        /// Starts at 3 unless the loaded data sets another value.
        /// </summary>
        public int platoonSize = 3;
        public string type;
        public bool transport;
        public bool noncombat;
        public int nation;
        public string name;
        public int value;
        /// <summary>
        /// Written only through the Rarity setter. It is read only by getAdjustedRarity, which may
        /// replace it with an override.
        /// </summary>
        private string _rarity;
        public DateTime startdate;
        public DateTime enddate;
        public string icon;
        public string picture;
        public string description;
        public string driver;
        public string driver2;
        public string charger;
        public string charger1;
        public string charger2;
        public string charger3;
        public string charger4;
        public string commander;
        public string gunner;
        public string gunner1;
        public string gunner2;
        public string gunner3;
        public string gunner4;
        public string gunner5;
        public string passenger;
        public string gun1;
        public string place1;
        public string place2;
        public string place3;
        public string place4;
        public string place5;
        public string seat1;
        public string seat2;
        public string seat3;
        public string seat4;
        public string seat5;
        public string seat6;
        public string seat7;
        public string seat8;
        public string seat9;
        public string seat10;
        public string seat01;
        public string seat02;
        public string ro;
        public string link;
        public string unlinks;
        /// <summary>
        /// getMemberSize counts these entries, plus the commander.
        /// </summary>
        public List<String> members;
        public List<TextureType> textures;
        public int shield;
        public string inventory;
        public string chassis;
        public int season;
        public string region;
        public int fuelTank;
        /// <summary>
        /// Checked in list order by getAdjustedRarity, so a later matching entry beats an earlier
        /// one.
        /// </summary>
        public List<RarityOverride> rarityOverrides;
        public string counter;

        /// <summary>
        /// Returns the names of the role fields, not their values, for every role field that is
        /// non-null, in the fixed order below. An empty string still counts as a seat. With no role
        /// fields set, the list is empty.
        /// </summary>
        public List<String> getSeats()
        {
            List<String> roles = new List<String>();
            if (driver != null) roles.Add("driver");
            if (driver2 != null) roles.Add("driver2");
            if (charger != null) roles.Add("charger");
            if (charger1 != null) roles.Add("charger1");
            if (charger2 != null) roles.Add("charger2");
            if (charger3 != null) roles.Add("charger3");
            if (charger4 != null) roles.Add("charger4");
            if (commander != null) roles.Add("commander");
            if (gunner != null) roles.Add("gunner");
            if (gunner1 != null) roles.Add("gunner1");
            if (gunner2 != null) roles.Add("gunner2");
            if (gunner3 != null) roles.Add("gunner3");
            if (gunner4 != null) roles.Add("gunner4");
            if (gunner5 != null) roles.Add("gunner5");
            if (passenger != null) roles.Add("passenger");
            if (gun1 != null) roles.Add("gun1");
            if (place1 != null) roles.Add("place1");
            if (place2 != null) roles.Add("place2");
            if (place3 != null) roles.Add("place3");
            if (place4 != null) roles.Add("place4");
            if (place5 != null) roles.Add("place5");
            if (seat1 != null) roles.Add("seat1");
            if (seat2 != null) roles.Add("seat2");
            if (seat3 != null) roles.Add("seat3");
            if (seat4 != null) roles.Add("seat4");
            if (seat5 != null) roles.Add("seat5");
            if (seat6 != null) roles.Add("seat6");
            if (seat7 != null) roles.Add("seat7");
            if (seat8 != null) roles.Add("seat8");
            if (seat9 != null) roles.Add("seat9");
            if (seat10 != null) roles.Add("seat10");
            if (seat01 != null) roles.Add("seat01");
            if (seat02 != null) roles.Add("seat02");
            if (ro != null) roles.Add("ro");
            return roles;
        }

        /// <summary>
        /// Same order as getSeats, but it also drops roles whose value is exactly "random". The
        /// comparison is case-sensitive. For example, driver = "random" and gunner = "x" give
        /// ["gunner"].
        /// </summary>
        public List<String> getOccupiedSeats()
        {
            List<String> roles = new List<String>();
            if (driver != null && !driver.Equals("random")) roles.Add("driver");
            if (driver2 != null && !driver2.Equals("random")) roles.Add("driver2");
            if (charger != null && !charger.Equals("random")) roles.Add("charger");
            if (charger1 != null && !charger1.Equals("random")) roles.Add("charger1");
            if (charger2 != null && !charger2.Equals("random")) roles.Add("charger2");
            if (charger3 != null && !charger3.Equals("random")) roles.Add("charger3");
            if (charger4 != null && !charger4.Equals("random")) roles.Add("charger4");
            if (commander != null && !commander.Equals("random")) roles.Add("commander");
            if (gunner != null && !gunner.Equals("random")) roles.Add("gunner");
            if (gunner1 != null && !gunner1.Equals("random")) roles.Add("gunner1");
            if (gunner2 != null && !gunner2.Equals("random")) roles.Add("gunner2");
            if (gunner3 != null && !gunner3.Equals("random")) roles.Add("gunner3");
            if (gunner4 != null && !gunner4.Equals("random")) roles.Add("gunner4");
            if (gunner5 != null && !gunner5.Equals("random")) roles.Add("gunner5");
            if (passenger != null && !passenger.Equals("random")) roles.Add("passenger");
            if (gun1 != null && !gun1.Equals("random")) roles.Add("gun1");
            if (place1 != null && !place1.Equals("random")) roles.Add("place1");
            if (place2 != null && !place2.Equals("random")) roles.Add("place2");
            if (place3 != null && !place3.Equals("random")) roles.Add("place3");
            if (place4 != null && !place4.Equals("random")) roles.Add("place4");
            if (place5 != null && !place5.Equals("random")) roles.Add("place5");
            if (seat1 != null && !seat1.Equals("random")) roles.Add("seat1");
            if (seat2 != null && !seat2.Equals("random")) roles.Add("seat2");
            if (seat3 != null && !seat3.Equals("random")) roles.Add("seat3");
            if (seat4 != null && !seat4.Equals("random")) roles.Add("seat4");
            if (seat5 != null && !seat5.Equals("random")) roles.Add("seat5");
            if (seat6 != null && !seat6.Equals("random")) roles.Add("seat6");
            if (seat7 != null && !seat7.Equals("random")) roles.Add("seat7");
            if (seat8 != null && !seat8.Equals("random")) roles.Add("seat8");
            if (seat9 != null && !seat9.Equals("random")) roles.Add("seat9");
            if (seat10 != null && !seat10.Equals("random")) roles.Add("seat10");
            if (seat01 != null && !seat01.Equals("random")) roles.Add("seat01");
            if (seat02 != null && !seat02.Equals("random")) roles.Add("seat02");
            if (ro != null && !ro.Equals("random")) roles.Add("ro");
            return roles;
        }

        /// <summary>
        /// Adds one for a commander only when the field is neither null nor empty, unlike getSeats,
        /// which counts an empty commander. For example, three members plus commander "c" give 4.
        /// </summary>
        public int getMemberSize()
        {
            int size = members.Count;
            if (commander != null && !commander.Equals(String.Empty)) size++;
            return size;
        }

        /// <summary>
        /// Returns a new TextureType that carries only texfile and one texnumber picked at random
        /// from the matched entry. It returns null when no texture matches, when the numbers array
        /// is null, or when it is empty.
        /// </summary>
        public TextureType getRandomTexNumber(MapManager mapmanager)
        {
            TextureType tex = getTexNumbers(mapmanager);
            if (tex != null)
            {
                string[] texnumbers = tex.getTexNumbers();
                if (texnumbers != null)
                {
                    if (texnumbers.Length > 0)
                    {
                        // Next(n) returns a value from 0 to n-1, so the check below always passes
                        // once the array is non-empty.
                        int off = Campaign.random.Next(texnumbers.Length);
                        if (off < texnumbers.Length)
                        {
                            TextureType newtex = new TextureType();
                            newtex.texfile = tex.texfile;
                            newtex.texnumber = texnumbers[off];
                            return newtex;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A season of 0 means any season, and a null region means any region. The first entry that
        /// matches on region, on season, or on both is returned at once. If none matches, the
        /// result is the last entry with neither region nor season.
        /// </summary>
        public TextureType getTexNumbers(MapManager mapmanager)
        {
            TextureType result = null;
            foreach (TextureType textype in textures)
            {
                // There are three accepted cases: matching region with any season, matching season
                // with no region, or both matching. For example, with textures [generic A, generic
                // B, season 2] and a map season of 2, the third entry is returned. With a map
                // season of 1, B is returned.
                if ((textype.region != null && mapmanager.inRegion(textype.region) && textype.season == 0) || (textype.season > 0 && textype.season == mapmanager.Season && textype.region == null) ||
                    (textype.region != null && mapmanager.inRegion(textype.region) && textype.season > 0 && textype.season == mapmanager.Season))
                    return textype;
                // The fallback is overwritten on each generic entry, so the last generic entry in
                // the list wins.
                if (textype.region == null && textype.season == 0)
                {
                    result = textype;
                }
            }
            return result;
        }

        /// <summary>
        /// Starts from the stored code and checks every override, with both bounds inclusive. A
        /// bound whose year is 1, the DateTime default, counts as open. For example, overrides [1.2
        /// from 1942] and [1.5 until 1943] give "1.5" for mid-1942, because the later entry wins,
        /// and "1.2" for 1944.
        /// </summary>
        public string getAdjustedRarity(DateTime date)
        {
            string myrarity = _rarity;
            if (rarityOverrides != null)
            {
                foreach (RarityOverride rarityOverride in rarityOverrides)
                {
                    // An override with no start date applies from any date up to its end date.
                    if (rarityOverride.startdate.Year == 1 || rarityOverride.startdate <= date)
                    {
                        // An override with no end date stays in force after its start date.
                        if (rarityOverride.enddate.Year == 1 || rarityOverride.enddate >= date)
                        {
                            myrarity = rarityOverride.rarity;
                        }
                    }
                }
            }
            return myrarity;
        }

        /// <summary>
        /// Compares the resolved code as an exact string, so "1.50" or "1" fall to the default. A
        /// null code also falls to the default and gives "Unlimited".
        /// </summary>
        public string getRarityString(DateTime date)
        {
            switch (getAdjustedRarity(date))
            {
                case "1.6":
                    return "Extremely rare";
                case "1.5":
                    return "Very rare";
                case "1.4":
                    return "Rare";
                case "1.3":
                    return "Somewhat rare";
                case "1.2":
                    return "Somewhat common";
                case "1.1":
                    return "Common";
                case "1.0":
                    return "Very common";
                case "0.9":
                    return "Ubiquitous";
                default:
                    return "Unlimited";
            }
        }
        /// <summary>
        /// Write-only, so the stored code can be read only through getAdjustedRarity.
        /// </summary>
        public string Rarity {
            set {
                // Overrides are not applied here. They are applied each time a rarity is requested
                // for a date.
                _rarity = value;
            }
        }
    }
}
