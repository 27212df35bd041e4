/*
 * Runs the main window. The constructor reads the settings file, builds the map manager, loads
 * nations, unit and weather types from XML, fills a keyed icon list and then shows the start
 * panel. ShowPanel keeps a single panel in the window, and the click handlers pass control from
 * panel to panel. The fields _campaign and _operationImage carry state between those handlers, so
 * each step relies on the one before it having set them. At the end, the campaign is serialized to
 * CampaignFile and the reused start panel comes back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CampaignGenerator
{
    /// <summary>
    /// The main window. It loads the settings and the program data, shows one panel at a time and
    /// joins the panels into the campaign loop: PanelStart, PanelCampaign, PanelOperation,
    /// PanelPurchase, and back to PanelStart once the mission is written.
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// The folder of the running assembly. The XML data, the icons and the Save folder are all
        /// found relative to it.
        /// </summary>
        public static string startupPath = Path.GetDirectoryName(typeof(frmMain).Assembly.Location);
        public static string xmlPath = startupPath + "\\xml";
        public static string mission_scn = "mission.scn";
        public static string game_scn = "game.scn";
        public static string map_scn = "map.scn";

        private Settings _settings;
        private MapManager _mapManager;
        private List<Nation> _nations = new List<Nation>();
        private List<EntityType> _vehicleTypes;
        private List<EntityType> _squadTypes;
        private List<EntityType> _humanTypes;
        private List<WeatherType> _weatherTypes;
        /// <summary>
        /// Icons keyed by vehicle or human type, squad name or support key. The list is handed to
        /// PanelPurchase for its unit nodes.
        /// </summary>
        private ImageList _imageList = new ImageList();
        private Campaign _campaign;
        /// <summary>
        /// The saved picture of the last operation map. It is reloaded when a campaign is continued
        /// and passed into mission and operation generation.
        /// </summary>
        private Image _operationImage;

        public PanelStart panelStart;

        public frmMain()
        {
            this.Text = "Campaign Generator";
            this.ClientSize = new Size(700, 560);
            this.StartPosition = FormStartPosition.CenterScreen;

            // The log is cleared before any loading, so it only holds messages from this run.
            Logger.ClearLog();
            _settings = new Settings(xmlPath + "\\Settings.xml");
            // LoadMapManager reads folders from _settings, so it must come after the settings are
            // constructed.
            LoadMapManager();
            LoadData();

            panelStart = new PanelStart();
            // These handlers are attached once. The same panelStart instance is shown again after
            // every mission, so they stay in place.
            panelStart.btnStartCampaign.Click += new EventHandler(btnStartCampaign_Click);
            panelStart.btnSettings.Click += new EventHandler(btnSettings_Click);
            panelStart.btnMapEditor.Click += new EventHandler(btnMapEditor_Click);
            panelStart.btnOperationEditor.Click += new EventHandler(btnOperationEditor_Click);
            panelStart.btnBackup.Click += new EventHandler(btnBackup_Click);
            panelStart.btnRestore.Click += new EventHandler(btnRestore_Click);
            panelStart.btnQuit.Click += new EventHandler(btnQuit_Click);
            ShowPanel(panelStart);
        }

        public static string CampaignFile
        {
            get { return startupPath + "\\Save\\Campaign.dat"; }
        }

        private static string OperationImageFile
        {
            get { return startupPath + "/Save/operation.png"; }
        }

        private void LoadMapManager()
        {
            // The manager is rebuilt from the current settings. It is called again after the
            // settings dialog, so a changed game or mission folder takes effect.
            _mapManager = new MapManager(_settings.Missionfolder + "\\map", _settings.GameFolder, _settings.Mappakfiles);
            _mapManager.LoadMaps(xmlPath + "\\Maps.xml");
        }

        private void LoadData()
        {
            FileHandlerXML nations = new FileHandlerXML(xmlPath + "\\Nations.xml");
            nations.ReadXML();
            nations.GetNations(_nations);
            _vehicleTypes = ReadXml("Vehicles.xml").GetEntityTypes("/vehicles/vehicle");
            _squadTypes = ReadXml("Squads.xml").GetEntityTypes("/squads/squad");
            _humanTypes = ReadXml("Humans.xml").GetEntityTypes("/humans/human");
            _weatherTypes = ReadXml("Weather.xml").GetWeatherTypes("/weathers/weather");

            // Image 0 is the default for every node without an icon of its own.
            _imageList.Images.Add(new Bitmap(16, 16));
            // Vehicles and humans are keyed by type, squads by name. AddIcon ignores keys it
            // already holds, so if a vehicle and a human share a type, the vehicle's icon wins.
            foreach (EntityType type in _vehicleTypes)
                AddIcon(type.type, type.icon);
            foreach (EntityType type in _humanTypes)
                AddIcon(type.type, type.icon);
            foreach (EntityType type in _squadTypes)
                AddIcon(type.name, type.icon);
            AddIcon("airsupport", "icon\\AirSupport.jpg");
            // Every theatre's off-map artillery key gets the same picture. Theatres that repeat a
            // key add nothing more.
            foreach (Nation nation in _nations)
                foreach (Theatre theatre in nation.Theatres)
                    AddIcon(theatre.OffMapArtilleryIcon, "icon\\ArtillerySupport.jpg");
        }

        private static FileHandlerXML ReadXml(string name)
        {
            FileHandlerXML handler = new FileHandlerXML(xmlPath + "\\" + name);
            handler.ReadXML();
            return handler;
        }

        /// <summary>
        /// The type's own icon, else the icon extracted from the game (icon\type_01.dds).
        /// </summary>
        private void AddIcon(string key, string icon)
        {
            // An empty key is never added. An existing key is kept, so the first registration of a
            // key decides its icon.
            if (string.IsNullOrEmpty(key) || _imageList.Images.ContainsKey(key))
                return;
            string filename = startupPath + "\\" + icon;
            // Fallback path built from the key. For example, key "tank" with no usable icon gives
            // startupPath\icon\tank_01.dds.
            if (string.IsNullOrEmpty(icon) || !File.Exists(filename))
                filename = startupPath + "\\icon\\" + key + "_01.dds";
            Image image = ImageHandler.LoadImage(filename);
            // When the image cannot be loaded, the key stays out of the list.
            if (image != null)
                _imageList.Images.Add(key, image);
        }

        private void ShowPanel(Control panel)
        {
            // Suspending layout lets the old panel be removed and the new one docked in one layout
            // pass. Controls.Clear does not dispose the removed panel, which lets panelStart be
            // shown again.
            this.SuspendLayout();
            this.Controls.Clear();
            panel.Dock = DockStyle.Fill;
            this.Controls.Add(panel);
            this.ResumeLayout();
        }

        /// <summary>
        /// Every message of the main window goes through here.
        /// </summary>
        protected virtual DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(this, text, caption, buttons);
        }

        /// <summary>
        /// Asks for a folder; returns null when the user cancels.
        /// </summary>
        protected virtual string AskFolder(string description)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = description;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    return dialog.SelectedPath;
            }
            return null;
        }

        private void btnStartCampaign_Click(object sender, EventArgs e)
        {
            // Both values stay 0 when there is no saved campaign.
            int oldMaxUnits = 0;
            int oldTrend = 0;
            if (File.Exists(CampaignFile))
            {
                // If the save cannot be read into a campaign, the handler stops without starting a
                // new one.
                Campaign saved = (Campaign)Serialization.Deserialize(CampaignFile);
                if (saved == null)
                    return;
                if (ShowMessage("Continue the current campaign?", "Campaign", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    ContinueCampaign(saved);
                    return;
                }
                // When the user declines to continue, the old campaign's MaxPlayerUnits and
                // current operation Trend carry into the new campaign.
                oldMaxUnits = saved.MaxPlayerUnits;
                oldTrend = saved.CurrentOperation.Trend;
            }
            _campaign = new Campaign(_settings, _mapManager, _nations, _vehicleTypes, _squadTypes, _humanTypes, _weatherTypes, oldMaxUnits, oldTrend);
            // The calendar never goes below the campaign date, so the campaign starts at the
            // earliest theatre.
            DateTime start = DateTime.MaxValue;
            // The search starts at DateTime.MaxValue, so if no nation has any theatre, the date
            // stays at MaxValue.
            foreach (Nation nation in _nations)
                foreach (Theatre theatre in nation.Theatres)
                    if (theatre.Startdate < start)
                        start = theatre.Startdate;
            _campaign.Date = start;
            // Drops the map picture of any earlier campaign so it is not passed on.
            _operationImage = null;
            PanelCampaign panel = new PanelCampaign(_settings, _nations, _campaign, true);
            panel.btnStartCampaign.Click += new EventHandler(panelCampaignNew_Click);
            ShowPanel(panel);
        }

        private void panelCampaignNew_Click(object sender, EventArgs e)
        {
            // A new campaign has no earlier operation map, so null is passed for the image.
            _campaign.GenerateNewMissionAndCalculateVictory(null);
            ShowMessage(_campaign.Message, "Campaign", MessageBoxButtons.OK);
            ShowOperation();
        }

        private void ContinueCampaign(Campaign campaign)
        {
            _campaign = campaign;
            _campaign.Setup(_settings, _mapManager, _nations, _vehicleTypes, _squadTypes, _humanTypes, _weatherTypes);
            _operationImage = null;
            // Reading the bytes into a memory stream keeps the Bitmap from holding the file open,
            // so SaveOperationImage can overwrite it later.
            if (File.Exists(OperationImageFile))
                _operationImage = new Bitmap(new MemoryStream(File.ReadAllBytes(OperationImageFile)));
            _campaign.GenerateNewMissionAndCalculateVictory(_operationImage);
            ShowMessage(_campaign.Message, "Campaign", MessageBoxButtons.OK);
            // A finished operation goes through PanelCampaign to start the next one. Otherwise the
            // current operation is shown again.
            if (_campaign.OperationIsComplete)
            {
                PanelCampaign panel = new PanelCampaign(_settings, _nations, _campaign, false);
                panel.btnStartCampaign.Click += new EventHandler(panelCampaignContinue_Click);
                ShowPanel(panel);
            }
            else
            {
                ShowOperation();
            }
        }

        private void panelCampaignContinue_Click(object sender, EventArgs e)
        {
            _campaign.GenerateNewOperation(_operationImage);
            ShowOperation();
        }

        private void ShowOperation()
        {
            string daysRemaining = string.Empty;
            OperationTemplate template = _campaign.CurrentOperationTemplate;
            // A year of 1 is the default DateTime, meaning no end date, so no remaining-days text
            // is shown. For example, date 1 June and end 10 June give 9 days.
            if (template != null && template.EndDate.Year != 1)
                daysRemaining = "Date: " + _campaign.Date.ToShortDateString() + "  Days remaining in the operation: " + template.EndDate.Subtract(_campaign.Date).Days;
            PanelOperation panel = new PanelOperation(_campaign.MapManager, _campaign.CurrentOperation, daysRemaining, _nations, _campaign);
            panel.btnDone.Click += new EventHandler(panelOperationDone_Click);
            ShowPanel(panel);
        }

        private void panelOperationDone_Click(object sender, EventArgs e)
        {
            // Relies on btnDone sitting directly inside the PanelOperation, since its Parent is
            // cast to that type.
            PanelOperation panel = (PanelOperation)((Control)sender).Parent;
            // The Save folder must exist before the image is written. CreateDirectory does nothing
            // if it is already there.
            Directory.CreateDirectory(startupPath + "\\Save");
            panel.SaveOperationImage(OperationImageFile);
            // Double attacks are settled before the reaction check, and both happen before AddMap
            // builds the mission map.
            _campaign.CurrentOperation.ResolveDoubleAttacks();
            string reaction = _campaign.CurrentOperation.CheckForReactionMove(_campaign);
            if (reaction != string.Empty)
                ShowMessage(reaction, "Operation", MessageBoxButtons.OK);
            string error = _campaign.AddMap();
            // On an error, the operation panel stays up, so Done can be pressed again.
            if (error != null)
            {
                ShowMessage(error, "Operation", MessageBoxButtons.OK);
                return;
            }
            // The player's supply state is passed to the purchase panel.
            PanelPurchase purchase = new PanelPurchase(_campaign, _campaign.MissionData, _imageList, _campaign.CurrentOperation.IsPlayerInSupply());
            purchase.btnDone.Click += new EventHandler(panelPurchaseDone_Click);
            ShowPanel(purchase);
        }

        private void panelPurchaseDone_Click(object sender, EventArgs e)
        {
            // Units are added and positioned before the mission is written. Currency is copied
            // back before serializing, so the save holds the balance after purchases.
            string result = _campaign.MissionData.AddNewUnits(_campaign);
            if (result != string.Empty)
                ShowMessage(result, "Mission", MessageBoxButtons.OK);
            _campaign.MissionData.PositionEntities();
            _campaign.WriteMission(_campaign.CurrentOperation.IsInfiltrationMission);
            _campaign.Currency = _campaign.MissionData.Currency;
            Serialization.Serialize(CampaignFile, _campaign);
            ShowMessage(_campaign.getMissionBriefing(), "Mission Briefing", MessageBoxButtons.OK);
            ShowPanel(panelStart);
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            // The settings are written back to the same file the constructor read. The map manager
            // is then rebuilt from them.
            _settings.settingsDialog(this, Application.ProductVersion);
            _settings.Save(xmlPath + "\\Settings.xml");
            LoadMapManager();
        }

        private void btnMapEditor_Click(object sender, EventArgs e)
        {
            using (frmMapEditor editor = new frmMapEditor(_mapManager, _settings.GameFolder))
                editor.ShowDialog(this);
        }

        private void btnOperationEditor_Click(object sender, EventArgs e)
        {
            using (frmOperationEditor editor = new frmOperationEditor(_mapManager, _nations))
                editor.ShowDialog(this);
        }

        private void btnBackup_Click(object sender, EventArgs e)
        {
            // Backup checks the program folder before asking for a target. Restore asks first,
            // then checks the chosen folder. The copy runs in opposite directions.
            if (!Backup.BackupFilesExist(startupPath))
            {
                ShowMessage("There is no campaign to back up.", "Backup Campaign", MessageBoxButtons.OK);
                return;
            }
            string folder = AskFolder("Select the folder to back the campaign up to");
            // A null folder means the user cancelled, and nothing is copied.
            if (folder == null)
                return;
            Backup.CopyBackupFiles(startupPath, folder);
            ShowMessage("The campaign was backed up to " + folder, "Backup Campaign", MessageBoxButtons.OK);
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            string folder = AskFolder("Select the folder to restore the campaign from");
            if (folder == null)
                return;
            if (!Backup.BackupFilesExist(folder))
            {
                ShowMessage("No campaign backup was found in " + folder, "Restore Campaign", MessageBoxButtons.OK);
                return;
            }
            Backup.CopyBackupFiles(folder, startupPath);
            ShowMessage("The campaign was restored from " + folder, "Restore Campaign", MessageBoxButtons.OK);
        }

        private void btnQuit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
