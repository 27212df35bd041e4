/*
 * Provides a form for editing the map records held by a MapManager: the user picks a map and one
 * of its four edges, views its minimap, and edits that edge's zone type, the map's category,
 * regions and season, or drags a new deployment zone. Choosing a map or an edge calls UpdateForm,
 * which copies the map's values into the controls and redraws through displayCurrentMap and
 * drawOnBitmap. _bmp keeps an undrawn copy of the minimap, so each redraw starts clean. The
 * conversion helpers map world coordinates onto bitmap pixels and back, using the map edges
 * widened by FogMargin. Saving writes the current map to its XML file, and adding a map appends it
 * to Maps.xml.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace CampaignGenerator
{
	public class frmMapEditor : BaseForm
	{
		/// <summary>
		/// World units added outside each map edge before mapping to pixels. With edges 0 and 1000,
		/// the bitmap spans -500 to 1500, which is 2000 units.
		/// </summary>
		public const int FogMargin = 500;
		private System.ComponentModel.IContainer components;
		private ScrollPictureBox picMission;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.ComboBox cboSelectMap;
		private System.Windows.Forms.Label lblSelectMap;
		private System.Windows.Forms.Label lblEdge;
		private System.Windows.Forms.ListBox lstEdge;
		private System.Windows.Forms.GroupBox grpZoneType;
		private System.Windows.Forms.CheckBox chkEntrenchment;
		private System.Windows.Forms.CheckBox chkInvasion;
		private System.Windows.Forms.Label lblCategory;
		private System.Windows.Forms.ComboBox cboCategory;
		private System.Windows.Forms.CheckedListBox lstRegion;
		private System.Windows.Forms.Label lblSeason;
		private System.Windows.Forms.ComboBox cboSeason;
		private System.Windows.Forms.Label lblRegion;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Label lblMapInfo;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Label lblNewMap;
		private System.Windows.Forms.Button btnAddNewMap;
		private MapManager _mapmanager;
		private Map _map;

		/// <summary>
		/// The minimap without overlays, kept so every redraw starts clean. Null makes
		/// displayCurrentMap load the file from disk again.
		/// </summary>
		private Bitmap _bmp;
		/// <summary>
		/// The selected index of lstEdge. It is used as the index into the map's four zones.
		/// </summary>
		private int _edge;
		/// <summary>
		/// Where the left button went down on picMission. The drag rectangle runs from here to the
		/// current mouse point.
		/// </summary>
		private Point _startPoint;
		
		/// <summary>
		/// Default zones computed by drawSetupArea while the map has no Zones array. They are
		/// copied into the map when a dragged zone is kept.
		/// </summary>
		private Zone[] _edgeZones = new Zone[4];

		private string _gameFolder;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btnDone = new System.Windows.Forms.Button();
			this.cboSelectMap = new System.Windows.Forms.ComboBox();
			this.lblSelectMap = new System.Windows.Forms.Label();
			this.lblEdge = new System.Windows.Forms.Label();
			this.lstEdge = new System.Windows.Forms.ListBox();
			this.grpZoneType = new System.Windows.Forms.GroupBox();
			this.chkEntrenchment = new System.Windows.Forms.CheckBox();
			this.chkInvasion = new System.Windows.Forms.CheckBox();
			this.lblCategory = new System.Windows.Forms.Label();
			this.cboCategory = new System.Windows.Forms.ComboBox();
			this.lstRegion = new System.Windows.Forms.CheckedListBox();
			this.lblSeason = new System.Windows.Forms.Label();
			this.cboSeason = new System.Windows.Forms.ComboBox();
			this.lblRegion = new System.Windows.Forms.Label();
			this.btnSave = new System.Windows.Forms.Button();
			this.lblMapInfo = new System.Windows.Forms.Label();
			this.picMission = new ScrollPictureBox();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.lblNewMap = new System.Windows.Forms.Label();
			this.btnAddNewMap = new System.Windows.Forms.Button();
			this.grpZoneType.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnDone
			// 
			this.btnDone.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnDone.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_Done", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.btnDone.Image = Properties.Resources.icon_done;
			this.btnDone.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDone.Location = new System.Drawing.Point(516, 411);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(104, 23);
			this.btnDone.TabIndex = 7;
			this.btnDone.Text = Properties.Settings.Default.frmMapEditor_Done;
			this.btnDone.UseVisualStyleBackColor = true;
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// cboSelectMap
			// 
			this.cboSelectMap.DropDownWidth = 300;
			this.cboSelectMap.FormattingEnabled = true;
			this.cboSelectMap.Location = new System.Drawing.Point(112, 9);
			this.cboSelectMap.Name = "cboSelectMap";
			this.cboSelectMap.Size = new System.Drawing.Size(165, 21);
			this.cboSelectMap.TabIndex = 0;
			this.cboSelectMap.SelectedIndexChanged += new System.EventHandler(this.cboSelectMap_SelectedIndexChanged);
			// 
			// lblSelectMap
			// 
			this.lblSelectMap.AutoSize = true;
			this.lblSelectMap.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_SelectMaptoEdit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.lblSelectMap.Location = new System.Drawing.Point(12, 12);
			this.lblSelectMap.Name = "lblSelectMap";
			this.lblSelectMap.Size = new System.Drawing.Size(94, 13);
			this.lblSelectMap.TabIndex = 32;
			this.lblSelectMap.Text = Properties.Settings.Default.frmMapEditor_SelectMaptoEdit;
			// 
			// lblEdge
			// 
			this.lblEdge.AutoSize = true;
			this.lblEdge.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_SelectEdgetoEdit", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.lblEdge.Location = new System.Drawing.Point(12, 36);
			this.lblEdge.Name = "lblEdge";
			this.lblEdge.Size = new System.Drawing.Size(98, 13);
			this.lblEdge.TabIndex = 33;
			this.lblEdge.Text = Properties.Settings.Default.frmMapEditor_SelectEdgetoEdit;
			// 
			// lstEdge
			// 
			this.lstEdge.FormattingEnabled = true;
			this.lstEdge.Items.AddRange(new object[] {
				"Left Edge",
				"Top Edge",
				"Right Edge",
				"Bottom Edge"});
			this.lstEdge.Location = new System.Drawing.Point(112, 36);
			this.lstEdge.Name = "lstEdge";
			this.lstEdge.Size = new System.Drawing.Size(165, 56);
			this.lstEdge.TabIndex = 1;
			this.lstEdge.SelectedIndexChanged += new System.EventHandler(this.lstEdge_SelectedIndexChanged);
			// 
			// grpZoneType
			// 
			this.grpZoneType.Controls.Add(this.chkEntrenchment);
			this.grpZoneType.Controls.Add(this.chkInvasion);
			this.grpZoneType.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_Edge", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.grpZoneType.Enabled = false;
			this.grpZoneType.Location = new System.Drawing.Point(112, 98);
			this.grpZoneType.Name = "grpZoneType";
			this.grpZoneType.Size = new System.Drawing.Size(165, 66);
			this.grpZoneType.TabIndex = 2;
			this.grpZoneType.TabStop = false;
			this.grpZoneType.Text = Properties.Settings.Default.frmMapEditor_Edge;
			// 
			// chkEntrenchment
			// 
			this.chkEntrenchment.AutoSize = true;
			this.chkEntrenchment.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_Entrenchment", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.chkEntrenchment.Location = new System.Drawing.Point(6, 42);
			this.chkEntrenchment.Name = "chkEntrenchment";
			this.chkEntrenchment.Size = new System.Drawing.Size(92, 17);
			this.chkEntrenchment.TabIndex = 1;
			this.chkEntrenchment.Text = Properties.Settings.Default.frmMapEditor_Entrenchment;
			this.chkEntrenchment.UseVisualStyleBackColor = true;
			this.chkEntrenchment.CheckedChanged += new System.EventHandler(this.chkEntrenchment_CheckedChanged);
			// 
			// chkInvasion
			// 
			this.chkInvasion.AutoSize = true;
			this.chkInvasion.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_InvasionBeach", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.chkInvasion.Location = new System.Drawing.Point(6, 19);
			this.chkInvasion.Name = "chkInvasion";
			this.chkInvasion.Size = new System.Drawing.Size(100, 17);
			this.chkInvasion.TabIndex = 0;
			this.chkInvasion.Text = Properties.Settings.Default.frmMapEditor_InvasionBeach;
			this.chkInvasion.UseVisualStyleBackColor = true;
			this.chkInvasion.CheckedChanged += new System.EventHandler(this.chkInvasion_CheckedChanged);
			// 
			// lblCategory
			// 
			this.lblCategory.AutoSize = true;
			this.lblCategory.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_SelectCategory", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.lblCategory.Location = new System.Drawing.Point(12, 173);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(82, 13);
			this.lblCategory.TabIndex = 35;
			this.lblCategory.Text = Properties.Settings.Default.frmMapEditor_SelectCategory;
			// 
			// cboCategory
			// 
			this.cboCategory.FormattingEnabled = true;
			this.cboCategory.Location = new System.Drawing.Point(112, 170);
			this.cboCategory.Name = "cboCategory";
			this.cboCategory.Size = new System.Drawing.Size(165, 21);
			this.cboCategory.TabIndex = 3;
			this.cboCategory.SelectedIndexChanged += new System.EventHandler(this.cboCategory_SelectedIndexChanged);
			// 
			// lstRegion
			// 
			this.lstRegion.FormattingEnabled = true;
			this.lstRegion.Location = new System.Drawing.Point(112, 197);
			this.lstRegion.Name = "lstRegion";
			this.lstRegion.Size = new System.Drawing.Size(165, 109);
			this.lstRegion.TabIndex = 4;
			this.lstRegion.SelectedIndexChanged += new System.EventHandler(this.lstRegion_SelectedIndexChanged);
			// 
			// lblSeason
			// 
			this.lblSeason.AutoSize = true;
			this.lblSeason.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_SelectSeason", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.lblSeason.Location = new System.Drawing.Point(12, 315);
			this.lblSeason.Name = "lblSeason";
			this.lblSeason.Size = new System.Drawing.Size(76, 13);
			this.lblSeason.TabIndex = 38;
			this.lblSeason.Text = Properties.Settings.Default.frmMapEditor_SelectSeason;
			// 
			// cboSeason
			// 
			this.cboSeason.FormattingEnabled = true;
			this.cboSeason.Location = new System.Drawing.Point(112, 312);
			this.cboSeason.Name = "cboSeason";
			this.cboSeason.Size = new System.Drawing.Size(165, 21);
			this.cboSeason.TabIndex = 5;
			this.cboSeason.SelectedIndexChanged += new System.EventHandler(this.cboSeason_SelectedIndexChanged);
			// 
			// lblRegion
			// 
			this.lblRegion.AutoSize = true;
			this.lblRegion.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_SelectRegions", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.lblRegion.Location = new System.Drawing.Point(12, 197);
			this.lblRegion.Name = "lblRegion";
			this.lblRegion.Size = new System.Drawing.Size(85, 13);
			this.lblRegion.TabIndex = 39;
			this.lblRegion.Text = Properties.Settings.Default.frmMapEditor_SelectRegions;
			// 
			// btnSave
			// 
			this.btnSave.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_SaveMapProperties", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.btnSave.Location = new System.Drawing.Point(112, 339);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(165, 23);
			this.btnSave.TabIndex = 40;
			this.btnSave.Text = Properties.Settings.Default.frmMapEditor_SaveMapProperties;
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// lblMapInfo
			// 
			this.lblMapInfo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblMapInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblMapInfo.Location = new System.Drawing.Point(280, 411);
			this.lblMapInfo.Name = "lblMapInfo";
			this.lblMapInfo.Size = new System.Drawing.Size(230, 23);
			this.lblMapInfo.TabIndex = 41;
			// 
			// picMission
			// 
			this.picMission.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.picMission.AutoScroll = true;
			this.picMission.Enabled = false;
			this.picMission.Image = null;
			this.picMission.Location = new System.Drawing.Point(283, 12);
			this.picMission.Name = "picMission";
			this.picMission.Size = new System.Drawing.Size(337, 379);
			this.picMission.TabIndex = 6;
			this.picMission.TabStop = false;
			this.picMission.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picMission_MouseDown);
			this.picMission.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picMission_MouseMove);
			this.picMission.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picMission_MouseUp);
			// 
			// lblNewMap
			// 
			this.lblNewMap.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmSettings_Usethistoloadthedata", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.lblNewMap.Location = new System.Drawing.Point(12, 373);
			this.lblNewMap.Name = "lblNewMap";
			this.lblNewMap.Size = new System.Drawing.Size(265, 18);
			this.lblNewMap.TabIndex = 43;
			this.lblNewMap.Text = Properties.Settings.Default.frmSettings_Usethistoloadthedata;
			// 
			// btnAddNewMap
			// 
			this.btnAddNewMap.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmSettings_AddNewMap", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.btnAddNewMap.Location = new System.Drawing.Point(112, 394);
			this.btnAddNewMap.Name = "btnAddNewMap";
			this.btnAddNewMap.Size = new System.Drawing.Size(165, 23);
			this.btnAddNewMap.TabIndex = 42;
			this.btnAddNewMap.Text = Properties.Settings.Default.frmSettings_AddNewMap;
			this.btnAddNewMap.UseVisualStyleBackColor = true;
			this.btnAddNewMap.Click += new System.EventHandler(this.btnAddNewMap_Click);
			// 
			// frmMapEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(632, 446);
			this.Controls.Add(this.lblNewMap);
			this.Controls.Add(this.btnAddNewMap);
			this.Controls.Add(this.lblMapInfo);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.lblRegion);
			this.Controls.Add(this.lblSeason);
			this.Controls.Add(this.cboSeason);
			this.Controls.Add(this.lstRegion);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.cboCategory);
			this.Controls.Add(this.grpZoneType);
			this.Controls.Add(this.lstEdge);
			this.Controls.Add(this.lblEdge);
			this.Controls.Add(this.lblSelectMap);
			this.Controls.Add(this.cboSelectMap);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.picMission);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Text", Properties.Settings.Default, "frmMapEditor_MapDataEditor", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.DoubleBuffered = true;
			this.MinimumSize = new System.Drawing.Size(420, 380);
			this.Name = "frmMapEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Properties.Settings.Default.frmMapEditor_MapDataEditor;
			this.Load += new System.EventHandler(this.frmMapEditor_Load);
			this.grpZoneType.ResumeLayout(false);
			this.grpZoneType.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Empty category, region and season entries are skipped, so list positions can differ from
		/// array indices. The handlers below use findIndex and IndexOf to translate between them.
		/// Selecting edge 0 runs UpdateForm while _map is still null, so at that point only the
		/// group caption changes.
		/// </summary>
		public frmMapEditor(MapManager mapmanager, string gameFolder)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this._mapmanager = mapmanager;
			this._gameFolder = gameFolder;

			foreach (Map map in this._mapmanager.Maps)
			{
				this.cboSelectMap.Items.Add(map.MapFilename);
			}

			this.lstEdge.SelectedIndex = 0;

			// initialize category
			for (int i=0; i<_mapmanager.Categories.Length; i++)
			{
				string category = _mapmanager.Categories[i];
				if (category != String.Empty)
				{
					this.cboCategory.Items.Add(category);
				}
			}

			// initialize region
			for (int i=0; i<_mapmanager.Regions.Length; i++)
			{
				string region = _mapmanager.Regions[i];
				if (region != String.Empty)
				{
					this.lstRegion.Items.Add(region);
				}
			}

			// initialize season
			for (int i=0; i<_mapmanager.Seasons.Length; i++)
			{
				string season = _mapmanager.Seasons[i];
				if (season != String.Empty)
				{
					this.cboSeason.Items.Add(season);
				}
			}

		}

		private void btnAddNewMap_Click(object sender, EventArgs e)
		{
			this.openFileDialog.Filter = "Map files (map)|map";
			this.openFileDialog.InitialDirectory = this._gameFolder;

			DialogResult result = this.openFileDialog.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				string mapFilename = this.openFileDialog.FileName;
				List<string> missionFilenameList = new List<string>();

				// The new map starts with an empty mission list, and LoadMap reads its data from
				// the chosen file.
				Map map = new Map(mapFilename, missionFilenameList);
				map.MapFilename = mapFilename;
                map.LoadMap();

				// The map is appended to the existing Maps.xml. If that file does not exist, it is
				// created with a "maps" root. The MapManager is not updated here.
				if (System.IO.File.Exists(frmMain.xmlPath + @"\Maps.xml"))
				{
					FileHandlerXML xmlMap = new FileHandlerXML(frmMain.xmlPath + @"\Maps.xml");
					xmlMap.ReadXML();

					xmlMap.WriteMap(map);
					xmlMap.WriteXML();
				}
				else
				{
					FileHandlerXML xmlMap = new FileHandlerXML(frmMain.xmlPath + @"\Maps.xml");
					xmlMap.WriteRoot("maps");
					xmlMap.WriteMap(map);
					xmlMap.WriteXML();
				}

				MessageBox.Show("Map added to " + frmMain.xmlPath + @"\Maps.xml" + Environment.NewLine + "Restart DCG to activate new map.", "Operation Complete");
			}
		}

		private void btnDone_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void cboSelectMap_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Looks up the map by its filename, which is the text shown in the combo.
			this._map = this._mapmanager.getMap(this.cboSelectMap.SelectedItem.ToString());

			// reset drawings
			this._bmp = null;
			this._startPoint = new Point();
			this._edgeZones = new Zone[4];
			this.picMission.ScrollTo(0, 0);
			this.UpdateForm();
		}

		private void lstEdge_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateForm();
		}

		/// <summary>
		/// The two checkboxes exclude each other. Unchecking a box leaves the zone type unchanged.
		/// UpdateForm also fires this handler when it sets Checked, which writes back the same
		/// type.
		/// </summary>
		private void chkInvasion_CheckedChanged(object sender, EventArgs e)
		{
			if (chkInvasion.Checked)
			{
				chkEntrenchment.Checked = false;
				_map.Zones[_edge].Type = Map.Invasion;
			}
		}

		private void chkEntrenchment_CheckedChanged(object sender, EventArgs e)
		{
			if (chkEntrenchment.Checked)
			{
				chkInvasion.Checked = false;
				_map.Zones[_edge].Type = Map.Entrenchment;
			}                    
		}

		private void cboCategory_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cboCategory.SelectedIndex > -1 && _map != null)
			{
				// Stores the index in the full Categories array, not the list position.
				_map.Category = findIndex(cboCategory, _mapmanager.Categories);
			}
		}

		/// <summary>
		/// Stores the checked regions as indices into the Regions array, joined by commas. Checked
		/// items at indices 2 and 5 give "2,5". If nothing is checked, regionMap stays null and
		/// Region is left as it was.
		/// </summary>
		private void lstRegion_SelectedIndexChanged(object sender, EventArgs e)
		{
			string regionMap = null;
			for (int i=0; i<this._mapmanager.Regions.Length; i++)
			{
				if (lstRegion.CheckedItems.Count > 0 && lstRegion.CheckedItems.Contains(_mapmanager.Regions[i]))
				{
					regionMap += i.ToString() + ",";
				}
			}
			if (regionMap != null && _map != null)
			{
				regionMap = regionMap.TrimEnd(new char[]{','});
				_map.Region = regionMap;
			}
		}
		
		
		private void cboSeason_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cboSeason.SelectedIndex > -1 && _map != null)
			{
				_map.Season = findIndex(cboSeason, _mapmanager.Seasons);
			}
		}

		/// <summary>
		/// Searches the full array for the selected item's text. The first match wins, and -1 means
		/// no match. Callers must ensure an item is selected.
		/// </summary>
		private int findIndex(ComboBox combo, string[] stringArray)
		{
			for (int i=0; i<stringArray.Length; i++)
			{
				if (stringArray[i].Equals(combo.SelectedItem.ToString()))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Reads the edge first, because displayCurrentMap and the zone checks below depend on
		/// _edge. An index of 0 for category or season clears the selection, and region index 0 is
		/// never checked.
		/// </summary>
		private void UpdateForm()
		{
			_edge = lstEdge.SelectedIndex;
			this.grpZoneType.Text = this.lstEdge.SelectedItem.ToString();

			if (_map != null)
			{
				displayCurrentMap();
     
				if (this._map.Zones == null)
				{
					this.grpZoneType.Enabled = false;
				}
				else
				{
					this.grpZoneType.Enabled = true;
				}

				if (this._map.Zones != null && this._map.Zones[_edge].Type == Map.Invasion)
				{
					chkInvasion.Checked = true;
				}
				else if (this._map.Zones != null && this._map.Zones[_edge].Type == Map.Entrenchment)
				{
					chkEntrenchment.Checked = true;
				}
				else
				{
					chkInvasion.Checked = false;
					chkEntrenchment.Checked = false;
				}

				if (_map.Category > 0)
				{
					int index = cboCategory.Items.IndexOf(this._mapmanager.Categories[_map.Category]);
					cboCategory.SelectedIndex = index;
				}
				else
				{
					cboCategory.SelectedIndex = -1;
				}
        
                if (_map.Region != null && _map.Region != string.Empty)
				{
					// Iterates over a snapshot, because unchecking items changes CheckedIndices
					// during the loop.
					foreach (int i in new System.Collections.ArrayList(lstRegion.CheckedIndices))
					{
						lstRegion.SetItemCheckState(i, CheckState.Unchecked);
					}
					string[] regions = _map.Region.Split(new char[]{','});
					foreach (string reg in regions)
					{
						// Each comma-separated part must parse as an integer.
						Int32 regi = Convert.ToInt32(reg);
						if (regi > 0)
						{
							int index = lstRegion.Items.IndexOf(_mapmanager.Regions[regi]);
							lstRegion.SetItemCheckState(index, CheckState.Checked);
						} 
					}
				}
				else
				{
					foreach (int i in new System.Collections.ArrayList(lstRegion.CheckedIndices))
					{
						lstRegion.SetItemCheckState(i, CheckState.Unchecked);
					}
				}
				if (_map.Season > 0)
				{
					int index = cboSeason.Items.IndexOf(_mapmanager.Seasons[_map.Season]);
					cboSeason.SelectedIndex = index;
				}
				else
				{
					cboSeason.SelectedIndex = -1;
				}

                // Display map boundary
				lblMapInfo.Text = "Map bounds - width: " + _map.Width + " height: " + _map.Height;
			}//map not null

		}//end function

		/// <summary>
		/// Draws the map's bounds in purple, placed within the edge-based space used by
		/// convertRectangle.
		/// </summary>
		private void displayBounds(Bitmap bmp)
		{
			//get map bounds
			float x = this._map.getBound(Map.Left);
			float y = this._map.getBound(Map.Top);
			float x2 = this._map.getBound(Map.Right);
			float y2 = this._map.getBound(Map.Bottom);

			//draw dashed rectangle on bitmap
			Rectangle screenMapBounds = convertRectangle(bmp, x, y, x2, y2);
			Drawing.drawRectangle(bmp, screenMapBounds, Color.Purple);
		}

		/// <summary>
		/// The minimap name is the map filename with its last three characters replaced. For
		/// example, "desert.map" becomes "desert.minimap.dds". The file is looked for under
		/// startupPath first and then at the path as given. The previously shown image is disposed
		/// only after the new one is set.
		/// </summary>
		private void displayCurrentMap()
		{
			Image shown = picMission.Image;
			Bitmap bmpMiniMap = null;
			//select the first map
			if (_bmp == null)
			{
                string workMiniMap = frmMain.startupPath + "/" + this._map.MapFilename.Remove(this._map.MapFilename.Length - 3) + @"minimap.dds";
                if (!File.Exists(workMiniMap))
                {
                    workMiniMap = this._map.MapFilename.Remove(this._map.MapFilename.Length - 3) + @"minimap.dds";
                }
				bmpMiniMap = ImageHandler.LoadBitmap(workMiniMap);
			}
			else
			{
				// Reuses the clean copy. That object becomes the displayed image and receives
				// overlays, while a fresh clone takes its place in _bmp.
				bmpMiniMap = _bmp;
			}
			if (bmpMiniMap != null)
			{
				_bmp = (Bitmap)bmpMiniMap.Clone();
				drawOnBitmap(bmpMiniMap);
				picMission.Image = bmpMiniMap;
			}
			else
			{
				// If the minimap cannot be loaded, a placeholder is shown without overlays, and
				// _bmp stays null.
				bmpMiniMap = ImageHandler.LoadBitmap(frmMain.startupPath + @"\map\_nominimap.dds");
				picMission.Image = bmpMiniMap;
			}
			if (shown != null)
			{
				shown.Dispose();
			}
			// Zones are dragged only on a loaded minimap, never on the placeholder.
			picMission.Enabled = _bmp != null;
		}
		private void drawOnBitmap(Bitmap bmp)
		{
			displayBounds(bmp);
			drawSetupArea(bmp, _edge, 0.1f);
			displayMarkers(bmp);
		}
		/// <summary>
		/// Maps a world rectangle to pixels relative to the widened edges. For edges 0 to 1000 and
		/// a 512-pixel-wide bitmap, X1=0 gives (0+500)/2000*512 = 128. A width of 1000 gives 256
		/// pixels.
		/// </summary>
		private Rectangle convertRectangle(Bitmap bmp, float X1, float Y1, float X2, float Y2)
		{
			//retrieve edges
			float edgeleft    = _map.getEdge(Map.Left) - FogMargin;
			float edgetop     = _map.getEdge(Map.Top) - FogMargin;
			float edgeright	  = _map.getEdge(Map.Right) + FogMargin;
			float edgebottom  = _map.getEdge(Map.Bottom) + FogMargin;
			float edgewidth  = edgeright - edgeleft;
			float edgeheight  = edgebottom - edgetop;

			//convert to bitmap space
			float newx     = (X1 - edgeleft) / edgewidth;
			float newy     = (Y1 - edgetop) / edgeheight;

			int pixelx = Convert.ToInt32(newx * bmp.Width);
			int pixely = Convert.ToInt32(newy * bmp.Height);

			float newwidth = (X2 - X1) / edgewidth;
			float newheight= (Y2 - Y1) / edgeheight;

			int pixelwidth  = Convert.ToInt32(newwidth * bmp.Width);
			int pixelheight = Convert.ToInt32(newheight * bmp.Height);
				
			return new Rectangle(pixelx, pixely, pixelwidth, pixelheight);
		}

		/// <summary>
		/// Draws the stored zone for the edge if there is one. Otherwise it insets the bounds by
		/// buffer and centres a 500-unit band on that line. With bounds 0 to 1000, a buffer of 0.1
		/// and the left edge, X1=100 gives a band from -150 to 350. The computed zone is stored in
		/// _edgeZones or in the map's Zones.
		/// </summary>
		private void drawSetupArea(Bitmap bmp, int edge, float buffer)
		{
			//get zone
			float X1,Y1,X2,Y2;
			if (_map.getZone(edge) != null)
			{
				Zone z = _map.getZone(edge);
				X1 = z.X1;
				X2 = z.X2;
				Y1 = z.Y1;
				Y2 = z.Y2;
			}
			else //compute zone
			{
				//get map bounds
				float mapx = _map.getBound(Map.Left);
				float mapy = _map.getBound(Map.Top);
				float mapx2 = _map.getBound(Map.Right);
				float mapy2 = _map.getBound(Map.Bottom);
				float mapwidth = mapx2 - mapx;
				float mapheight = mapy2 - mapy;

				//calculate zone bounds
				X1 = mapx + (mapwidth * buffer);
				Y1 = mapy + (mapheight * buffer);
				X2 = mapx2 - (mapwidth * buffer);
				Y2 = mapy2 - (mapheight * buffer);

				switch (edge)
				{
					case Map.Left:
						X2 = X1 + 250;
						X1 = X1 - 250;
						break;

					case Map.Top:
						Y2 = Y1 + 250;
						Y1 = Y1 - 250;
						break;

					case Map.Right:
						X1 = X2 - 250;
						X2 = X2 + 250;
						break;

					case Map.Bottom:
						Y1 = Y2 - 250;
						Y2 = Y2 + 250;
						break;

				}

				//assign to this map
				if (_map.Zones == null)
				{
					_edgeZones[edge] = new Zone(X1,Y1,X2,Y2);
				}
				else
				{
					_map.Zones[edge] = new Zone(X1,Y1,X2,Y2);
				}
			}

			Rectangle newrect = convertRectangle(bmp, X1, Y1, X2, Y2);
			Drawing.drawRectangle(bmp, newrect, Color.CadetBlue);
		}

		/// <summary>
		/// The Z coordinate is dropped.
		/// </summary>
		private Point convertPosition(Bitmap bmp, Point3D point3D)
		{
			return convertPosition(bmp, new PointF(point3D.X, point3D.Y));
		}
        /// <summary>
        /// The same mapping as convertRectangle, applied to a single point.
        /// </summary>
        private Point convertPosition(Bitmap bmp, PointF pointF)
        {
            //retrieve edges
            float edgeleft      = this._map.getEdge(Map.Left) - FogMargin;
            float edgetop       = this._map.getEdge(Map.Top) - FogMargin;
            float edgeright	    = this._map.getEdge(Map.Right) + FogMargin;
            float edgebottom    = this._map.getEdge(Map.Bottom) + FogMargin;
            float edgewidth     = edgeright - edgeleft;
            float edgeheight    = edgebottom - edgetop;

            //convert world space position to bitmap space
            float newx     = (pointF.X - edgeleft) / edgewidth;
            float newy     = (pointF.Y - edgetop) / edgeheight;

            int pixelx = Convert.ToInt32(newx * bmp.Width);
            int pixely = Convert.ToInt32(newy * bmp.Height);
            return new Point(pixelx, pixely);
        }

		/// <summary>
		/// Reverses convertPosition and rounds to whole world units. On a 512-pixel bitmap with
		/// edges 0 to 1000, pixel 128 gives 0.25*2000-500 = 0.
		/// </summary>
		private PointF convertFromScreenPixel(Bitmap bmp, int pixelX, int pixelY)
		{
			//retrieve edges
			float edgeleft      = this._map.getEdge(Map.Left) - FogMargin;
			float edgetop       = this._map.getEdge(Map.Top) - FogMargin;
			float edgeright	    = this._map.getEdge(Map.Right) + FogMargin;
			float edgebottom    = this._map.getEdge(Map.Bottom) + FogMargin;
			float edgewidth     = edgeright - edgeleft;
			float edgeheight    = edgebottom - edgetop;
            
			//convert bitmap space to world space position
			float screenX     = (float)pixelX / bmp.Width;
			float screenY     = (float)pixelY / bmp.Height;

			int worldX = Convert.ToInt32((screenX * edgewidth) + edgeleft);
			int worldY = Convert.ToInt32((screenY * edgeheight) + edgetop);

			return new PointF(worldX, worldY);

		}
		/// <summary>
		/// Marks each objective with a red circle at its bitmap position. Nothing is drawn when the
		/// list is empty.
		/// </summary>
		private void displayMarkers(Bitmap bmp)
		{
			if (_map.Objectives.Count > 0)
			{
				string objectiveType = _map.Objectives[0].GetType().ToString();
				for (int i = 0; i < _map.Objectives.Count; i++)
				{
					if (objectiveType.Equals("System.Drawing.PointF"))
					{
						Drawing.drawCircle(bmp, convertPosition(bmp, _map.Objectives[i]), Color.Red, 10, 3);
					}
					else
					{
						Drawing.drawCircle(bmp, convertPosition(bmp, _map.Objectives[i]), Color.Red, 10, 3);
					}
				}
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			// Nothing is saved before a map is selected. UpdateMap returning false leaves the XML
			// file unwritten.
			if (_map == null)
			{
				return;
			}
			// Writes to the file named by the map's XmlFilename, which can differ from the
			// Maps.xml used by btnAddNewMap.
			FileHandlerXML xmlMap = new FileHandlerXML(_map.XmlFilename);
			xmlMap.ReadXML();

			bool success = xmlMap.UpdateMap(_map);
			if (success)
			{
				xmlMap.WriteXML();
				MessageBox.Show("Map data saved (current map only)", "Save Successful");
			}
			else
			{
				MessageBox.Show("Unable to save map data (map not found in xml)", "Save Failed");
			}
		}

		/// <summary>
		/// While dragging with the left button, each move redraws the overlays on a fresh clone of
		/// _bmp. It then draws the drag rectangle and paints the result over the displayed image.
		/// _bmp itself is not touched. Min and Max normalise the rectangle: a start of (50,40) and
		/// a current point of (20,70) give (20,40,30,30).
		/// </summary>
		private void picMission_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Graphics g = Graphics.FromImage(picMission.Image);
				Bitmap preview = (Bitmap)_bmp.Clone();
				drawOnBitmap(preview);

				int rectStartX = Math.Min(e.X, _startPoint.X);
				int rectStartY = Math.Min(e.Y, _startPoint.Y);
				int rectWidth = Math.Max(e.X, _startPoint.X) - rectStartX;
				int rectHeight = Math.Max(e.Y, _startPoint.Y) - rectStartY;
				Rectangle rect = new Rectangle(rectStartX, rectStartY, rectWidth, rectHeight);
				Drawing.drawRectangle(preview, rect, Color.White);

				g.DrawImage(preview, 0, 0);
				g.Dispose();
				preview.Dispose();
				Refresh();
			}
		}

		private void picMission_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// No is the default button, so pressing Enter discards the dragged zone.
				DialogResult result = MessageBox.Show(
					"Keep this new deployment zone?",
					"Yes or No",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button2);
				if(result == DialogResult.Yes)
				{
					Point mousePoint = new Point(e.X, e.Y);
                    // If the map has no zones yet, the defaults are copied in. drawSetupArea then
                    // runs for all four edges on throwaway clones, only to store zones for edges
                    // still missing one.
                    if (_map.Zones == null)
                    {
                        _map.Zones = (Zone[])_edgeZones.Clone();
                        for (int i=0; i<4; i++)
							drawSetupArea((Bitmap)_bmp.Clone(), i, 0.1f);
                    }
					int rectStartX = Math.Min(_startPoint.X, mousePoint.X);
					int rectStartY = Math.Min(_startPoint.Y, mousePoint.Y);
                        
					int rectEndX = Math.Max(_startPoint.X, mousePoint.X);
					int rectEndY = Math.Max(_startPoint.Y, mousePoint.Y);

					// Uses the normalised corners, so the zone's first point is always its
					// top-left.
					PointF newStart = convertFromScreenPixel(_bmp, rectStartX, rectStartY);
					PointF newEnd = convertFromScreenPixel(_bmp, rectEndX, rectEndY);

					_map.Zones[_edge] = new Zone(newStart.X, newStart.Y, newEnd.X, newEnd.Y);
				}
				// Runs whether or not the zone was kept, which replaces the drag preview with a
				// fresh drawing.
				UpdateForm();
			}
		}

		private void picMission_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				_startPoint = new Point(e.X, e.Y);
			}
		}

		private void frmMapEditor_Load(object sender, EventArgs e)
		{
			// Appends the number of maps known to the manager to the title.
			this.Text += " - " + _mapmanager.Maps.Count.ToString() + " maps defined";
		}
	}
}
