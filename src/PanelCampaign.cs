/*
 * Lets the player set up or continue a campaign by choosing, in order, a player nation, theatre,
 * opponent, start date and operation, and stores the result in the Campaign passed in. Choosing a
 * nation or theatre refills the next list and disables the controls after it, so choices cascade
 * top to bottom. Theatre, opponent and date changes all run CheckEntryDates, which narrows the
 * calendar to the dates both sides' theatres share and then rebuilds the operation list through
 * updateOperations. The start button reads the final selections and sets currency, theatres, date
 * and operation template on the campaign.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System;

namespace CampaignGenerator {
    public class PanelCampaign : System.Windows.Forms.UserControl {
       
        Settings _settings;
        Campaign _campaign;
        /// <summary>
        /// Picks between the new-campaign and continue flows; in continue mode, theatres that have
        /// already ended are hidden.
        /// </summary>
        bool _newCampaign;
        List<Nation> _nations = new List<Nation>();
        private List<OperationTemplate> _templates;
        /// <summary>
        /// Backs cboOperation: its named entries, in order, match combo positions 1 onward, and the
        /// start button reads it back.
        /// </summary>
        private List<OperationTemplate> _availableTemplates;

        /// <summary>
        /// InitializeComponent must run first because it creates the controls and attaches the
        /// change handlers that the selections below trigger.
        /// </summary>
        public PanelCampaign(Settings settings, List<Nation> nations, Campaign campaign, bool newCampaign) {
            InitializeComponent();

            string bg = frmMain.startupPath + @"\image\panelCampaign.jpg";
            if (System.IO.File.Exists(bg)) {
                this.BackgroundImage = ImageHandler.LoadBitmap(bg);
            }
            _settings = settings;
            _nations = nations;
            _campaign = campaign;
            _newCampaign = newCampaign;
            _templates = _campaign.getOperationTemplates();

            //load nations
            foreach (Nation n in _nations) {
                cboPlayer.Items.Add(n.Name);
            }

            if (_newCampaign) {
                //new campaign
                btnStartCampaign.Text = "Start a New Campaign";
                cboPlayer.Enabled = true;
                cboTheatre.Enabled = false;
                cboComputer.Enabled = false;
                calendar.Enabled = false;
                cboOperation.Enabled = false;
                btnStartCampaign.Enabled = false;
            } else {
                //continue a campaign
                btnStartCampaign.Text = "Continue the Current Campaign";
                // Setting SelectedItem fires cboPlayer_SelectedIndexChanged, which fills
                // cboTheatre; that is why _campaign is assigned above and why the Contains check
                // below can succeed.
                foreach (Nation n in _nations) {
                    if (_campaign.Playernation == n.Id) {
                        cboPlayer.SelectedItem = n.Name;
                        break;
                    }
                }
                cboPlayer.Enabled = false;
                cboTheatre.Enabled = true;
                cboComputer.Enabled = false;
                calendar.Enabled = false;
                cboOperation.Enabled = false;
                btnStartCampaign.Enabled = false;

                // Preselected only if the stored theatre is still listed, meaning it has not ended
                // by the campaign date; this selection fires its own handler too, enabling the
                // opponent list and calendar.
                if (cboTheatre.Items.Contains(_campaign.PlayerTheatre.Name)) {
                    cboTheatre.SelectedItem = _campaign.PlayerTheatre.Name;
                }
            }

            // SetDate throws when the date falls outside the calendar's MinDate to MaxDate range;
            // the fallback logs both bounds, widens the range to one year either side of the
            // campaign date and retries.
            try {
                calendar.SetDate(_campaign.Date);
            } catch (Exception e) {
                Logger.WriteToLog("Campaign Panel calendar MinDate: " + calendar.MinDate + " MaxDate: " + calendar.MaxDate + "; campaign Date: " + _campaign.Date);
                Logger.WriteToLog(e.Message);
                calendar.MinDate = _campaign.Date.AddYears(-1);
                calendar.MaxDate = _campaign.Date.AddYears(1);
                calendar.SetDate(_campaign.Date);
                System.Windows.Forms.MessageBox.Show("A calendar error has occurred. You should be able to continue playing. If you wish to report this error, please send your log.txt file to the DCG team.");
            }
        }

        /// <summary>
        /// Picking a nation resets everything downstream: the theatre list is rebuilt and later
        /// controls are disabled until a theatre is chosen.
        /// </summary>
        private void cboPlayer_SelectedIndexChanged(object sender, EventArgs e) {
            _campaign.Playernation = getNationIdByName(cboPlayer.Text);
            cboTheatre.Enabled = true;
            cboComputer.Enabled = false;
            calendar.Enabled = false;
            cboOperation.Enabled = false;
            btnStartCampaign.Enabled = false;
            Nation pn = Operation.getNationById(_nations, _campaign.Playernation);
            cboTheatre.Text = string.Empty;
            cboTheatre.Items.Clear();
            foreach (Theatre th in pn.Theatres) {
                if (_newCampaign == false) {
                    // Continue mode only: a theatre ending on or before the campaign date is
                    // skipped, e.g. one ending 31 May is hidden when the campaign stands at 1
                    // June.
                    if (th.Enddate.CompareTo(_campaign.Date) <= 0) {
                        continue;
                    }
                }
                cboTheatre.Items.Add(th.Name);
            }
        }

        private void cboTheatre_SelectedIndexChanged(object sender, EventArgs e) {
            Nation pn = Operation.getNationById(_nations, _campaign.Playernation);
            Theatre th = pn.getTheatreByName(cboTheatre.Text);
            cboComputer.Enabled = true;
            cboComputer.Items.Clear();
            cboComputer.Text = string.Empty;
            List<Nation> opponents = getOpponentsByTheatre(th);
            foreach(Nation n in opponents) {
                cboComputer.Items.Add(n.Name);
            }               
            calendar.Enabled = true;
            cboOperation.Enabled = false;
            btnStartCampaign.Enabled = false;
            CheckEntryDates();
        }

        /// <summary>
        /// A nation counts as an opponent if it is not the player, is not in the theatre's Allies
        /// (a null array excludes nobody) and has at least one theatre matching this one's region
        /// at the campaign date.
        /// </summary>
        private List<Nation> getOpponentsByTheatre(Theatre theatre) {
            List<Nation> opponents = new List<Nation>();
            Nation player = Operation.getNationById(_nations, _campaign.Playernation);
            foreach (Nation n in _nations) {
                if (!(n.Equals(player))) {
                    if ((theatre.Allies == null) || (Array.IndexOf(theatre.Allies, n.Id) == -1)) {
                        if ((n.getMatchingTheatreByRegion(theatre, _campaign.Date).Count) > 0) {
                            opponents.Add(n);
                        }
                    }
                }
            }
            return opponents;
        }

        /// <summary>
        /// Exact, case-sensitive name match; the first match wins, and -1 is returned when none
        /// matches, such as for an empty combo text.
        /// </summary>
        private int getNationIdByName(string name) {
            foreach (Nation n in _nations) {
                if (n.Name.Equals(name)) {
                    return n.Id;
                }
            }
            return -1;
        }

        private Nation getNationByName(string name) {
            foreach (Nation n in _nations) {
                if (n.Name.Equals(name)) {
                    return n;
                }
            }
            return null;
        }

        private void cboComputer_SelectedIndexChanged(object sender, EventArgs e) {
            _campaign.Computernation = getNationIdByName(cboComputer.Text);

            cboOperation.Enabled = true;
            CheckEntryDates();
        }

        /// <summary>
        /// A transit offer is tried first when the campaign already has a region above zero, the
        /// chosen theatre lies in another region and the player has vehicles. If that yields no
        /// templates, the non-transit templates for the new region are used instead.
        /// </summary>
        private void updateOperations()
        {
            Nation pn = Operation.getNationById(_nations, _campaign.Playernation);

            bool transitAvailable = false;
            // Stays -1 when the player nation or theatre is not found, and is passed unchanged to
            // the fallback query.
            int newRegion = -1;

            if (pn != null)
            {
                Theatre playerTheatre = pn.getTheatreByName(cboTheatre.Text);
                if (playerTheatre != null)
                {
                    newRegion = playerTheatre.Region;

                    if ((_campaign.CurrentRegion > 0) && (_campaign.CurrentRegion != newRegion) && (_campaign.MissionData.PlayerHasVehicles()))
                    {
                        transitAvailable = true;
                    }
                }

                if (transitAvailable)
                {
                    _availableTemplates = _campaign.getAvailableTemplates(_templates, calendar.SelectionRange.Start, true, _campaign.CurrentRegion, newRegion);
                }

            }
            

            //only use the transfer if there are actually available templates
            if (!transitAvailable || _availableTemplates == null || _availableTemplates.Count == 0 ) {
                _availableTemplates = _campaign.getAvailableTemplates(_templates, calendar.SelectionRange.Start, false, -1, newRegion);
            }

            if (_availableTemplates.Count > 0) {
                cboOperation.Items.Clear();
                // Index 0 always means "random". The start button relies on this, reading
                // SelectedIndex - 1 as the position among the named templates.
                cboOperation.Items.Add("Allow Operation to be Selected Randomly");
                foreach (OperationTemplate ot in _availableTemplates) {
                    // Templates with no name are not listed, but may still be picked at random.
                    if (ot.Name != null && ot.Name != string.Empty) {
                        cboOperation.Items.Add(ot.Name);
                    }
                }
                cboOperation.SelectedIndex = 0;
                // Starting waits until player, theatre and opponent all have text, even though the
                // operation list is already filled.
                if ((!string.IsNullOrEmpty(cboPlayer.Text)) && (!string.IsNullOrEmpty(cboTheatre.Text)) && (!string.IsNullOrEmpty(cboComputer.Text))) {
                    btnStartCampaign.Enabled = true;
                }
            } else {
                // With no templates the placeholder sits at index 0 and the start button is
                // disabled, so it cannot be pressed with an empty list.
                cboOperation.Items.Clear();
                cboOperation.Items.Add("None Available");
                cboOperation.SelectedIndex = 0;
                btnStartCampaign.Enabled = false;
            }
        }

        /// <summary>
        /// Narrows the calendar to the dates a campaign can start in, then refreshes operations.
        /// The window starts as the player theatre's dates; if an opponent is set and its first
        /// matching theatre overlaps, the window shrinks to the overlap, and finally the start is
        /// raised to the campaign date. Example: player theatre 1 Jan to 31 Dec, opponent 1 Mar to
        /// 30 Jun, campaign date 15 Apr gives 15 Apr to 30 Jun.
        /// </summary>
        private void CheckEntryDates() {
            Nation pn = Operation.getNationById(_nations, _campaign.Playernation);
            if (pn == null) {
                pn = _nations[0];
            }
            string theatreName = cboTheatre.Text;
            Theatre pth = pn.getTheatreByName(theatreName);
            if (pth != null) {
                DateTime minDate = pth.Startdate;
                DateTime maxDate = pth.Enddate;

                if (_campaign.Computernation > 0) { //don't bother checking for a computer nation if the nation isn't set - wait until after this point to do so
                    Nation cn = Operation.getNationById(_nations, _campaign.Computernation);
                    if (cn == null) {
                        cn = _nations[0];
                    }
                    List<Theatre> theatres = cn.getMatchingTheatreByRegion(pth, _campaign.Date);
                    if (theatres.Count > 0) {
                        // Both comparisons are strict, so theatres that only touch at an end date
                        // count as not overlapping and leave the player's window unchanged.
                        bool startsBeforePlayerEnd = theatres[0].Startdate.CompareTo(pth.Enddate) < 0;
                        bool endsAfterPlayerStart = theatres[0].Enddate.CompareTo(pth.Startdate) > 0;
                        if (startsBeforePlayerEnd && endsAfterPlayerStart) {
                            if (theatres[0].Startdate.CompareTo(pth.Startdate) > 0) {
                                minDate = theatres[0].Startdate;
                            }
                            if (theatres[0].Enddate.CompareTo(pth.Enddate) < 0) {
                                maxDate = theatres[0].Enddate;
                            }
                        }
                    }
                }

                DateTime campaignDate = this._campaign.Date;
                if (campaignDate.CompareTo(minDate) > 0) {
                    minDate = campaignDate;
                }
                // Order matters because MonthCalendar throws when MinDate would exceed MaxDate.
                // When the new minimum is below the current maximum, the minimum is set first;
                // otherwise the maximum is raised first so the new minimum never passes the old
                // one.
                if ((pth.Startdate.CompareTo(calendar.MaxDate) < 0) && (minDate.CompareTo(calendar.MaxDate) < 0)) {
                    calendar.MinDate = minDate;
                    calendar.MaxDate = maxDate;
                } else {
                    calendar.MaxDate = maxDate;
                    calendar.MinDate = minDate;
                }
            }
            updateOperations();
        }

        private void calendar_DateChanged(object sender, DateRangeEventArgs e) {
            CheckEntryDates();
        }

        private void btnStartCampaign_Click(object sender, EventArgs e) {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            _campaign.Playernation = getNationIdByName(cboPlayer.Text);
            Nation pn = Operation.getNationById(_nations, _campaign.Playernation);
            Theatre th = pn.getTheatreByName(this.cboTheatre.Text);
            _campaign.CurrentRegion = th.Region;
            _campaign.PlayerTheatre = th;

            // Starting currency is 50, or 100 with the theatre's starting point bonus; Easy
            // multiplies by 1.5, giving 75 or 150.
            int currency = 50;
            if (th.StartingPointBonus) {
                currency = 100;
            }
            if (_settings.Easy) {
                currency = Convert.ToInt32(currency * 1.5);          //easy bonus
            }
            _campaign.Currency = currency;

            _campaign.Computernation = getNationIdByName(cboComputer.Text);
            Nation cn = getNationByName(cboComputer.Text);
            // The opponent takes its first theatre matching the player's region, or shares the
            // player's theatre when none matches.
            List<Theatre> theatres = cn.getMatchingTheatreByRegion(th, _campaign.Date);
            if (theatres.Count > 0) {
                _campaign.ComputerTheatre = theatres[0];
            } else {
                _campaign.ComputerTheatre = th;
            }

            // The previous date is kept so a transit operation can restore it below.
            DateTime cDate = _campaign.Date;
            _campaign.Date = this.calendar.SelectionRange.Start;
            string xmlFilename;
            // The combo lists only the named templates, so its positions count those alone.
            List<OperationTemplate> namedTemplates = _availableTemplates.FindAll(ot => !string.IsNullOrEmpty(ot.Name));
            if ((cboOperation.SelectedIndex != 0) && (cboOperation.SelectedIndex - 1 < namedTemplates.Count)) {
                xmlFilename = namedTemplates[cboOperation.SelectedIndex - 1].XmlFilename;
                _campaign.CurrentOperationTemplate = _campaign.getOperationTemplate(xmlFilename);
            } else {
                // Index 0, or an index past the named list, picks at random from all available
                // templates, unnamed ones included.
                xmlFilename = _campaign.getRandomOperationTemplate(_availableTemplates).XmlFilename;
                _campaign.CurrentOperationTemplate = _campaign.getOperationTemplate(xmlFilename);
            }

            if (_campaign.CurrentOperationTemplate.Transit) {
                _campaign.Date = cDate; // set the date to whatever it was, so that when the player returns, the operation window will be selected
            }

            
            // Year 1 is DateTime's default value, read here as an unset date. When a fixed window
            // starts before the chosen date, the end is pushed later by a random number of days
            // bounded by the gap, e.g. start 1 Jun and date 11 Jun give a bound of 10.
            if ((_campaign.CurrentOperationTemplate.StartDate.Year != 1) && (_campaign.CurrentOperationTemplate.StartDate.CompareTo(_campaign.Date) < 0) && (_campaign.CurrentOperationTemplate.EndDate.Year != 1)) {
                //we have a set operation time and we're starting at a later date - this means we should adjust the end date as well as the start date...
                int daysToIncrement = _campaign.Date.Subtract(_campaign.CurrentOperationTemplate.StartDate).Days;
                _campaign.CurrentOperationTemplate.EndDate = _campaign.CurrentOperationTemplate.EndDate.AddDays(Campaign.random.Next(daysToIncrement));
            } else {
                // A MaxDays other than -1 ends the operation that many days after the chosen date,
                // e.g. 30 from 11 Jun gives 11 Jul; -1 keeps the stored end date.
                if (_campaign.CurrentOperationTemplate.MaxDays != -1) {
                    _campaign.CurrentOperationTemplate.EndDate = _campaign.Date.AddDays(_campaign.CurrentOperationTemplate.MaxDays);
                }
            }

            Logger.WriteToLog("Currency set: " + _campaign.Currency);
            Logger.WriteToLog("Player set: " + _campaign.Playernation);
            Logger.WriteToLog("Region set: " + _campaign.CurrentRegion);
            Logger.WriteToLog("Computer set: " + _campaign.Computernation);
            Logger.WriteToLog("Date set: " + _campaign.Date.ToShortDateString());

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        #region components

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls and wires the change handlers the constructor relies on;
        /// each label's text is bound to an application setting with OnPropertyChanged, so it
        /// follows that setting.
        /// </summary>
        private void InitializeComponent() {
            this.btnStartCampaign = new System.Windows.Forms.Button();
            this.calendar = new System.Windows.Forms.MonthCalendar();
            this.cboComputer = new System.Windows.Forms.ComboBox();
            this.cboPlayer = new System.Windows.Forms.ComboBox();
            this.cboTheatre = new System.Windows.Forms.ComboBox();
            this.lblTheatre = new System.Windows.Forms.Label();
            this.lblComputer = new System.Windows.Forms.Label();
            this.lblPlayer = new System.Windows.Forms.Label();
            this.cboOperation = new System.Windows.Forms.ComboBox();
            this.lblOperation = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnStartCampaign
            // 
            this.btnStartCampaign.Anchor = AnchorStyles.Right;
            this.btnStartCampaign.BackColor = System.Drawing.SystemColors.Control;
            this.btnStartCampaign.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStartCampaign.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnStartCampaign.Location = new System.Drawing.Point(85, 302);
            this.btnStartCampaign.Name = "btnStartCampaign";
            this.btnStartCampaign.Size = new System.Drawing.Size(228, 34);
            this.btnStartCampaign.TabIndex = 9;
            this.btnStartCampaign.UseVisualStyleBackColor = false;
            this.btnStartCampaign.Click += new System.EventHandler(this.btnStartCampaign_Click);
            // 
            // calendar
            // 
            this.calendar.Anchor = AnchorStyles.Right;
            this.calendar.Location = new System.Drawing.Point(86, 101);
            this.calendar.MaxSelectionCount = 1;
            this.calendar.Name = "calendar";
            this.calendar.ShowToday = false;
            this.calendar.ShowTodayCircle = false;
            this.calendar.TabIndex = 6;
            this.calendar.TodayDate = new System.DateTime(1944, 6, 6, 0, 0, 0, 0);
            this.calendar.DateChanged += new System.Windows.Forms.DateRangeEventHandler(this.calendar_DateChanged);
            // 
            // cboComputer
            // 
            this.cboComputer.Anchor = AnchorStyles.Right;
            this.cboComputer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboComputer.FormattingEnabled = true;
            this.cboComputer.Location = new System.Drawing.Point(86, 68);
            this.cboComputer.Name = "cboComputer";
            this.cboComputer.Size = new System.Drawing.Size(228, 21);
            this.cboComputer.TabIndex = 5;
            this.cboComputer.SelectedIndexChanged += new System.EventHandler(this.cboComputer_SelectedIndexChanged);
            // 
            // cboPlayer
            // 
            this.cboPlayer.Anchor = AnchorStyles.Right;
            this.cboPlayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPlayer.FormattingEnabled = true;
            this.cboPlayer.Location = new System.Drawing.Point(86, 14);
            this.cboPlayer.Name = "cboPlayer";
            this.cboPlayer.Size = new System.Drawing.Size(228, 21);
            this.cboPlayer.TabIndex = 1;
            this.cboPlayer.SelectedIndexChanged += new System.EventHandler(this.cboPlayer_SelectedIndexChanged);
            // 
            // cboTheatre
            // 
            this.cboTheatre.Anchor = AnchorStyles.Right;
            this.cboTheatre.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTheatre.FormattingEnabled = true;
            this.cboTheatre.Location = new System.Drawing.Point(86, 41);
            this.cboTheatre.Name = "cboTheatre";
            this.cboTheatre.Size = new System.Drawing.Size(228, 21);
            this.cboTheatre.TabIndex = 3;
            this.cboTheatre.SelectedIndexChanged += new System.EventHandler(this.cboTheatre_SelectedIndexChanged);
            // 
            // lblTheatre
            // 
            this.lblTheatre.Anchor =  AnchorStyles.Right;
            this.lblTheatre.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelCampaign_Theatre", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblTheatre.Location = new System.Drawing.Point(11, 41);
            this.lblTheatre.Name = "lblTheatre";
            this.lblTheatre.Size = new System.Drawing.Size(70, 13);
            this.lblTheatre.TabIndex = 2;
            this.lblTheatre.Text = global::CampaignGenerator.Properties.Settings.Default.PanelCampaign_Theatre;
            // 
            // lblComputer
            // 
            this.lblComputer.Anchor = AnchorStyles.Right;
            this.lblComputer.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelCampaign_Computer", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblComputer.Location = new System.Drawing.Point(11, 68);
            this.lblComputer.Name = "lblComputer";
            this.lblComputer.Size = new System.Drawing.Size(70, 13);
            this.lblComputer.TabIndex = 4;
            this.lblComputer.Text = global::CampaignGenerator.Properties.Settings.Default.PanelCampaign_Computer;
            // 
            // lblPlayer
            // 
            this.lblPlayer.Anchor = AnchorStyles.Right;
            this.lblPlayer.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelCampaign_playerNation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblPlayer.Location = new System.Drawing.Point(11, 14);
            this.lblPlayer.Name = "lblPlayer";
            this.lblPlayer.Size = new System.Drawing.Size(70, 13);
            this.lblPlayer.TabIndex = 0;
            this.lblPlayer.Text = global::CampaignGenerator.Properties.Settings.Default.PanelCampaign_PlayerNation;
            // 
            // cboOperation
            // 
            this.cboOperation.Anchor = AnchorStyles.Right;
            this.cboOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboOperation.FormattingEnabled = true;
            this.cboOperation.Location = new System.Drawing.Point(86, 275);
            this.cboOperation.Name = "cboOperation";
            this.cboOperation.Size = new System.Drawing.Size(228, 21);
            this.cboOperation.TabIndex = 8;
            // 
            // lblOperation
            // 
            this.lblOperation.Anchor = AnchorStyles.Right;
            this.lblOperation.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::CampaignGenerator.Properties.Settings.Default, "PanelCampaign_Operation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblOperation.Location = new System.Drawing.Point(11, 278);
            this.lblOperation.Name = "lblOperation";
            this.lblOperation.Size = new System.Drawing.Size(70, 13);
            this.lblOperation.TabIndex = 7;
            this.lblOperation.Text = global::CampaignGenerator.Properties.Settings.Default.PanelCampaign_Operation;
            // 
            // PanelCampaign
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.lblOperation);
            this.Controls.Add(this.cboOperation);
            this.Controls.Add(this.lblTheatre);
            this.Controls.Add(this.cboTheatre);
            this.Controls.Add(this.btnStartCampaign);
            this.Controls.Add(this.lblComputer);
            this.Controls.Add(this.lblPlayer);
            this.Controls.Add(this.calendar);
            this.Controls.Add(this.cboComputer);
            this.Controls.Add(this.cboPlayer);
            this.DoubleBuffered = true;
            this.Name = "PanelCampaign";
            this.Size = new System.Drawing.Size(400, 350);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label lblComputer;
        private System.Windows.Forms.Label lblPlayer;
        private System.Windows.Forms.MonthCalendar calendar;
        private System.Windows.Forms.ComboBox cboComputer;
        public System.Windows.Forms.Button btnStartCampaign;
        private System.Windows.Forms.Label lblTheatre;
        public System.Windows.Forms.ComboBox cboPlayer;

        public System.Windows.Forms.ComboBox cboTheatre;
        public System.Windows.Forms.ComboBox cboOperation;
        private System.Windows.Forms.Label lblOperation;
        #endregion
    }

    
}
