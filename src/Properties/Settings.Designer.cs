namespace CampaignGenerator.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Computer:")]
        public string PanelCampaign_Computer {
            get {
                return ((string)(this["PanelCampaign_Computer"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Operation:")]
        public string PanelCampaign_Operation {
            get {
                return ((string)(this["PanelCampaign_Operation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Player Nation:")]
        public string PanelCampaign_PlayerNation {
            get {
                return ((string)(this["PanelCampaign_PlayerNation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Theatre:")]
        public string PanelCampaign_Theatre {
            get {
                return ((string)(this["PanelCampaign_Theatre"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Done")]
        public string PanelOperation_Done {
            get {
                return ((string)(this["PanelOperation_Done"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Add Empty Squad")]
        public string PanelPurchase_AddEmptySquad {
            get {
                return ((string)(this["PanelPurchase_AddEmptySquad"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Disband")]
        public string PanelPurchase_Disband {
            get {
                return ((string)(this["PanelPurchase_Disband"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Done")]
        public string PanelPurchase_Done {
            get {
                return ((string)(this["PanelPurchase_Done"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Drag and drop units between the force pool and squads")]
        public string PanelPurchase_DragDropInstructions {
            get {
                return ((string)(this["PanelPurchase_DragDropInstructions"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Force Pool")]
        public string PanelPurchase_ForcePool {
            get {
                return ((string)(this["PanelPurchase_ForcePool"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Backup Campaign")]
        public string PanelStart_BackupCampaign {
            get {
                return ((string)(this["PanelStart_BackupCampaign"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Map Data Editor")]
        public string PanelStart_MapDataEditor {
            get {
                return ((string)(this["PanelStart_MapDataEditor"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Operation Editor")]
        public string PanelStart_OperationEditor {
            get {
                return ((string)(this["PanelStart_OperationEditor"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Quit")]
        public string PanelStart_Quit {
            get {
                return ((string)(this["PanelStart_Quit"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Restore Campaign")]
        public string PanelStart_RestoreCampaign {
            get {
                return ((string)(this["PanelStart_RestoreCampaign"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Settings")]
        public string PanelStart_Settings {
            get {
                return ((string)(this["PanelStart_Settings"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Start a New Campaign")]
        public string PanelStart_StartaNewCampaign {
            get {
                return ((string)(this["PanelStart_StartaNewCampaign"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Done")]
        public string frmDetails_Done {
            get {
                return ((string)(this["frmDetails_Done"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Fuel:")]
        public string frmDetails_Fuel {
            get {
                return ((string)(this["frmDetails_Fuel"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Inventory:")]
        public string frmDetails_Inventory {
            get {
                return ((string)(this["frmDetails_Inventory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("More Fuel:")]
        public string frmDetails_MoreFuel {
            get {
                return ((string)(this["frmDetails_MoreFuel"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Name:")]
        public string frmDetails_Name {
            get {
                return ((string)(this["frmDetails_Name"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Paint Scheme:")]
        public string frmDetails_PaintScheme {
            get {
                return ((string)(this["frmDetails_PaintScheme"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Reset to Default Loadout")]
        public string frmDetails_ResettoDefaultLoadout {
            get {
                return ((string)(this["frmDetails_ResettoDefaultLoadout"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Type:")]
        public string frmDetails_Type {
            get {
                return ((string)(this["frmDetails_Type"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Done")]
        public string frmMapEditor_Done {
            get {
                return ((string)(this["frmMapEditor_Done"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Edge")]
        public string frmMapEditor_Edge {
            get {
                return ((string)(this["frmMapEditor_Edge"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Entrenchment")]
        public string frmMapEditor_Entrenchment {
            get {
                return ((string)(this["frmMapEditor_Entrenchment"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Invasion Beach")]
        public string frmMapEditor_InvasionBeach {
            get {
                return ((string)(this["frmMapEditor_InvasionBeach"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Map Data Editor")]
        public string frmMapEditor_MapDataEditor {
            get {
                return ((string)(this["frmMapEditor_MapDataEditor"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Save Map Properties")]
        public string frmMapEditor_SaveMapProperties {
            get {
                return ((string)(this["frmMapEditor_SaveMapProperties"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Select Category:")]
        public string frmMapEditor_SelectCategory {
            get {
                return ((string)(this["frmMapEditor_SelectCategory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Select Edge to Edit:")]
        public string frmMapEditor_SelectEdgetoEdit {
            get {
                return ((string)(this["frmMapEditor_SelectEdgetoEdit"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Select Map to Edit:")]
        public string frmMapEditor_SelectMaptoEdit {
            get {
                return ((string)(this["frmMapEditor_SelectMaptoEdit"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Select Region(s):")]
        public string frmMapEditor_SelectRegions {
            get {
                return ((string)(this["frmMapEditor_SelectRegions"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Select Season:")]
        public string frmMapEditor_SelectSeason {
            get {
                return ((string)(this["frmMapEditor_SelectSeason"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Any")]
        public string frmOperationEditor_Any {
            get {
                return ((string)(this["frmOperationEditor_Any"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Change Selection")]
        public string frmOperationEditor_ChangeSelection {
            get {
                return ((string)(this["frmOperationEditor_ChangeSelection"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Computer Nation:")]
        public string frmOperationEditor_ComputerNation {
            get {
                return ((string)(this["frmOperationEditor_ComputerNation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Computer Units:")]
        public string frmOperationEditor_ComputerUnits {
            get {
                return ((string)(this["frmOperationEditor_ComputerUnits"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Done")]
        public string frmOperationEditor_Done {
            get {
                return ((string)(this["frmOperationEditor_Done"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Down")]
        public string frmOperationEditor_Down {
            get {
                return ((string)(this["frmOperationEditor_Down"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Left")]
        public string frmOperationEditor_Left {
            get {
                return ((string)(this["frmOperationEditor_Left"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Map Label:")]
        public string frmOperationEditor_MapLabel {
            get {
                return ((string)(this["frmOperationEditor_MapLabel"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Map Rotation")]
        public string frmOperationEditor_MapRotation {
            get {
                return ((string)(this["frmOperationEditor_MapRotation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Name of Operation:")]
        public string frmOperationEditor_NameOfOperation {
            get {
                return ((string)(this["frmOperationEditor_NameOfOperation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Operation Editor")]
        public string frmOperationEditor_OperationEditor {
            get {
                return ((string)(this["frmOperationEditor_OperationEditor"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("or")]
        public string frmOperationEditor_Or {
            get {
                return ((string)(this["frmOperationEditor_Or"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Owner:")]
        public string frmOperationEditor_Owner {
            get {
                return ((string)(this["frmOperationEditor_Owner"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Player Nation:")]
        public string frmOperationEditor_PlayerNation {
            get {
                return ((string)(this["frmOperationEditor_PlayerNation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Player Units:")]
        public string frmOperationEditor_PlayerUnits {
            get {
                return ((string)(this["frmOperationEditor_PlayerUnits"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Region:")]
        public string frmOperationEditor_Region {
            get {
                return ((string)(this["frmOperationEditor_Region"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Right")]
        public string frmOperationEditor_Right {
            get {
                return ((string)(this["frmOperationEditor_Right"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Save")]
        public string frmOperationEditor_Save {
            get {
                return ((string)(this["frmOperationEditor_Save"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sea")]
        public string frmOperationEditor_Sea {
            get {
                return ((string)(this["frmOperationEditor_Sea"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Select a Map:")]
        public string frmOperationEditor_SelectAMap {
            get {
                return ((string)(this["frmOperationEditor_SelectAMap"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Select Operation:")]
        public string frmOperationEditor_SelectOperation {
            get {
                return ((string)(this["frmOperationEditor_SelectOperation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Start New Operation")]
        public string frmOperationEditor_StartNewOperation {
            get {
                return ((string)(this["frmOperationEditor_StartNewOperation"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Supply Source")]
        public string frmOperationEditor_SupplySource {
            get {
                return ((string)(this["frmOperationEditor_SupplySource"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Up")]
        public string frmOperationEditor_Up {
            get {
                return ((string)(this["frmOperationEditor_Up"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Use End Date")]
        public string frmOperationEditor_UseEndDate {
            get {
                return ((string)(this["frmOperationEditor_UseEndDate"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Use Start Date")]
        public string frmOperationEditor_UseStartDate {
            get {
                return ((string)(this["frmOperationEditor_UseStartDate"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Victory Points:")]
        public string frmOperationEditor_VictoryPoints {
            get {
                return ((string)(this["frmOperationEditor_VictoryPoints"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Add New Map")]
        public string frmSettings_AddNewMap {
            get {
                return ((string)(this["frmSettings_AddNewMap"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Done")]
        public string frmSettings_Done {
            get {
                return ((string)(this["frmSettings_Done"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Do this only once after install")]
        public string frmSettings_Dothisonlyonceafterinstall {
            get {
                return ((string)(this["frmSettings_Dothisonlyonceafterinstall"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Easy")]
        public string frmSettings_Easy {
            get {
                return ((string)(this["frmSettings_Easy"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Extract All Maps")]
        public string frmSettings_ExtractAllMaps {
            get {
                return ((string)(this["frmSettings_ExtractAllMaps"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Fuel/Ammo Consumption Enabled")]
        public string frmSettings_FuelAmmoComsumptionEnabled {
            get {
                return ((string)(this["frmSettings_FuelAmmoComsumptionEnabled"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Game Folder:")]
        public string frmSettings_MenofWarFolder {
            get {
                return ((string)(this["frmSettings_MenofWarFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Mod Folder:")]
        public string frmSettings_ModFolder {
            get {
                return ((string)(this["frmSettings_ModFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No Night Battles")]
        public string frmSettings_NoNightBattles {
            get {
                return ((string)(this["frmSettings_NoNightBattles"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Player Units Begin Set to Hold Position")]
        public string frmSettings_PlayerUnitsBeginSettoHoldPosition {
            get {
                return ((string)(this["frmSettings_PlayerUnitsBeginSettoHoldPosition"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Player Units Begin with Orders")]
        public string frmSettings_PlayerUnitsBeginwithOrders {
            get {
                return ((string)(this["frmSettings_PlayerUnitsBeginwithOrders"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Save Folder:")]
        public string frmSettings_SaveFolder {
            get {
                return ((string)(this["frmSettings_SaveFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Units Random Computer Bonus")]
        public string frmSettings_UnitsRandomComputerBonus {
            get {
                return ((string)(this["frmSettings_UnitsRandomComputerBonus"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Use this to load the data of a new map:")]
        public string frmSettings_Usethistoloadthedata {
            get {
                return ((string)(this["frmSettings_Usethistoloadthedata"]));
            }
        }
    }
}
