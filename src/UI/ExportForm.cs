/*
 * Shows the channels of a TransferObject in a grid, one row per channel with its checkbox set by
 * default, and exports the checked ones. The constructor captures the full channel list before
 * anything is filtered. Each Export click replaces the transfer's channel list with the checked
 * subset of that full list. It then serializes the transfer and sends it through
 * ExpertConnection.Instance, but only when at least one row is checked. Rows and list entries are
 * matched by position, so the grid must keep its rows in the list's order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

using Autodesk.Revit.UI;

using Braberex.Connection;
using Braberex.Transfer;

using DX = DevExpress.XtraEditors;

namespace Braberex.UI
{
    public class ExportForm : Form
    {
        /// <summary>
        /// Set by the constructor and cleared when that form is disposed, so it points to the most
        /// recently created form until that one is disposed.
        /// </summary>
        public static ExportForm Instance;

        private readonly TransferObject transfer;
        /// <summary>
        /// Every channel of the transfer, in the order of the grid rows.
        /// </summary>
        private readonly List<Channel> channels;

        public ExportForm(TransferObject transfer)
        {
            Instance = this;
            InitializeComponent();
            LoadResStrings();

            this.transfer = transfer;
            // Keeps a reference to the original list. Exports replace transfer.ChannelList.Items
            // but leave this list intact, so a row unchecked for one export can be checked again
            // for the next.
            this.channels = transfer.ChannelList.Items;

            btnExport.Click += OnExportClick;
            
            PopulateDataGrid();
        }

        /// <summary>
        /// Overwrites the placeholder texts set in InitializeComponent, so it must run after that
        /// call.
        /// </summary>
        private void LoadResStrings()
        {
            this.Text = Extensions._("exportToExpert");
            btnExport.Text = Extensions._("export");

            gridColumnSelected.HeaderText = Extensions._("selected");
            gridColumnElement.HeaderText = Extensions._("element");
            gridColumnChannel.HeaderText = Extensions._("channelType");
            gridColumnProfile.HeaderText = Extensions._("profile");
            gridColumnChannelLength.HeaderText = Extensions._("channelLength");
            gridColumnStainless.HeaderText = Extensions._("stainlessSteel");
            gridColumnBolts.HeaderText = Extensions._("numberOfBolts");
            gridColumnBoltType.HeaderText = Extensions._("boltType");
            gridColumnBoltLength.HeaderText = Extensions._("boltLength");
            gridColumnUtilization.HeaderText = Extensions._("utilization");
            gridColumnHost.HeaderText = Extensions._("host");
            gridColumnScheduleLevel.HeaderText = Extensions._("level");
        }

        private void PopulateDataGrid()
        {
            // The stainless column is greyed to match its read-only setting.
            gridColumnStainless.DefaultCellStyle.BackColor = Color.LightGray;
            bool anyWarning = false;

            foreach (var channel in transfer.ChannelList.Items)
            {
                // The values are positional and must follow the column order given in
                // InitializeComponent; the leading true checks each row. Utilization shows two
                // decimals, so 87.456 becomes "87.46 %".
                dataGrid.Rows.Add(
                    true, channel.ElementName, channel.FamilyName,
                    channel.ProfileType, $"{channel.ElementLength} mm",
                    channel.StainlessSteel, channel.Bolts.Items.Count,
                    channel.BoltType, $"{channel.BoltLength} mm", $"{channel.Utilization:0.00} %",
                    channel.WarningText, channel.Host, channel.ScheduleLevel
                );

                anyWarning |= channel.WarningText != "";
            }

            // The Notes column appears only when at least one channel has warning text.
            gridColumnWarning.Visible = anyWarning;
        }

        public void OnDataGridSelectionChanged(object sender, EventArgs e)
        {
            // Not necessary, but also doesn't make sense to select specific cells
            dataGrid.ClearSelection();
        }

        /// <summary>
        /// Sets the channel list to the channels of the checked rows, out of all the form's
        /// channels, so that every export reads the whole grid. The indexed Where pairs each
        /// channel with the grid row at the same position, which relies on rows being added in list
        /// order.
        /// </summary>
        private void FilterSelectedElements()
        {
            transfer.ChannelList.Items = channels.Where((channel, index) => {
                // Only the Selected column is read back; edits in other cells never reach the
                // channels.
                return (bool) dataGrid[gridColumnSelected.Index, index].Value;
            }).ToList();
        }
        private void OnExportClick(object sender, EventArgs e)
        {
            FilterSelectedElements();
            // With no row checked nothing is sent, but the transfer's list is still left empty
            // until the next export.
            if (transfer.ChannelList.Items.Count > 0)
            {
                ExpertConnection.Instance.SendData(transfer.ToJson());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Cleared here so that code using Instance cannot reach a disposed form. A newer form
            // keeps it.
            if (Instance == this)
            {
                Instance = null;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportForm));
            this.panelMain = new Panel();
            this.dataGrid = new DataGridView();
            this.gridColumnSelected = new DataGridViewCheckBoxColumn();
            this.gridColumnElement = new DataGridViewTextBoxColumn();
            this.gridColumnChannel = new DataGridViewTextBoxColumn();
            this.gridColumnProfile = new DataGridViewTextBoxColumn();
            this.gridColumnChannelLength = new DataGridViewTextBoxColumn();
            this.gridColumnStainless = new DataGridViewCheckBoxColumn();
            this.gridColumnBolts = new DataGridViewTextBoxColumn();
            this.gridColumnBoltType = new DataGridViewTextBoxColumn();
            this.gridColumnBoltLength = new DataGridViewTextBoxColumn();
            this.gridColumnUtilization = new DataGridViewTextBoxColumn();
            this.gridColumnWarning = new DataGridViewTextBoxColumn();
            this.gridColumnHost = new DataGridViewTextBoxColumn();
            this.gridColumnScheduleLevel = new DataGridViewTextBoxColumn();
            this.btnExport = new DX.SimpleButton();
            this.panelMain.SuspendLayout();
            ((ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.BackColor = SystemColors.Window;
            this.panelMain.Controls.Add(this.btnExport);
            this.panelMain.Controls.Add(this.dataGrid);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.Location = new Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(1077, 481);
            this.panelMain.TabIndex = 1;
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.AllowUserToResizeRows = false;
            this.dataGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right)));
            this.dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(this.gridColumnSelected, this.gridColumnElement, this.gridColumnChannel,
                this.gridColumnProfile, this.gridColumnChannelLength, this.gridColumnStainless,
                this.gridColumnBolts, this.gridColumnBoltType, this.gridColumnBoltLength, this.gridColumnUtilization,
                this.gridColumnWarning, this.gridColumnHost, this.gridColumnScheduleLevel
            );
            this.dataGrid.Location = new Point(12, 12);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGrid.Size = new Size(1053, 428);
            this.dataGrid.TabIndex = 1;
            this.dataGrid.SelectionChanged += OnDataGridSelectionChanged;
            // 
            // gridColumnSelected
            // 
            this.gridColumnSelected.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnSelected.HeaderText = "Selected";
            this.gridColumnSelected.Name = "gridColumnSelected";
            // 
            // gridColumnElement
            // 
            this.gridColumnElement.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnElement.FillWeight = 150F;
            this.gridColumnElement.HeaderText = "Element (type)";
            this.gridColumnElement.Name = "gridColumnElement";
            // 
            // gridColumnChannel
            // 
            this.gridColumnChannel.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnChannel.HeaderText = "Channel type";
            this.gridColumnChannel.Name = "gridColumnChannel";
            // 
            // gridColumnProfile
            // 
            this.gridColumnProfile.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnProfile.DataPropertyName = "ProfileType";
            this.gridColumnProfile.HeaderText = "Profile";
            this.gridColumnProfile.Name = "gridColumnProfile";
            this.gridColumnProfile.ReadOnly = true;
            // 
            // gridColumnChannelLength
            // 
            this.gridColumnChannelLength.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnChannelLength.HeaderText = "Channel length";
            this.gridColumnChannelLength.Name = "gridColumnChannelLength";
            // 
            // gridColumnStainless
            // 
            this.gridColumnStainless.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnStainless.DataPropertyName = "StainlessSteel";
            this.gridColumnStainless.HeaderText = "Stainless steel";
            this.gridColumnStainless.Name = "gridColumnStainless";
            this.gridColumnStainless.ReadOnly = true;
            // 
            // gridColumnBolts
            // 
            this.gridColumnBolts.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnBolts.HeaderText = "Number of bolts";
            this.gridColumnBolts.Name = "gridColumnBolts";
            // 
            // gridColumnBoltType
            // 
            this.gridColumnBoltType.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnBoltType.HeaderText = "Bolt type";
            this.gridColumnBoltType.Name = "gridColumnBoltType";
            // 
            // gridColumnBoltLength
            // 
            this.gridColumnBoltLength.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnBoltLength.HeaderText = "Bolt length";
            this.gridColumnBoltLength.Name = "gridColumnBoltLength";
            // 
            // gridColumnUtilization
            // 
            this.gridColumnUtilization.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnUtilization.DataPropertyName = "Utilization";
            this.gridColumnUtilization.HeaderText = "Utilization";
            this.gridColumnUtilization.Name = "gridColumnUtilization";
            // 
            // gridColumnWarning
            // 
            this.gridColumnWarning.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnWarning.HeaderText = "Notes";
            this.gridColumnWarning.Name = "gridColumnWarning";
            // 
            // gridColumnHost
            // 
            this.gridColumnHost.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnHost.HeaderText = "Host";
            this.gridColumnHost.Name = "gridColumnHost";
            // 
            // gridColumnScheduleLevel
            // 
            this.gridColumnScheduleLevel.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.gridColumnScheduleLevel.HeaderText = "Schedule level";
            this.gridColumnScheduleLevel.Name = "gridColumnScheduleLevel";
            // 
            // btnExport
            // 
            this.btnExport.Location = new Point(990, 446);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(75, 23);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "Export_";
            // 
            // ExportForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(1077, 481);
            this.Controls.Add(this.panelMain);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(750, 250);
            this.Name = "ExportForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Export to Expert_";
            this.panelMain.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        private IContainer components;
        private Panel panelMain;
        private DataGridView dataGrid;
        private DataGridViewCheckBoxColumn gridColumnSelected;
        private DataGridViewTextBoxColumn gridColumnElement;
        private DataGridViewTextBoxColumn gridColumnChannel;
        private DataGridViewTextBoxColumn gridColumnProfile;
        private DataGridViewTextBoxColumn gridColumnChannelLength;
        private DataGridViewCheckBoxColumn gridColumnStainless;
        private DataGridViewTextBoxColumn gridColumnBolts;
        private DataGridViewTextBoxColumn gridColumnBoltType;
        private DataGridViewTextBoxColumn gridColumnBoltLength;
        private DataGridViewTextBoxColumn gridColumnUtilization;
        private DataGridViewTextBoxColumn gridColumnWarning;
        private DataGridViewTextBoxColumn gridColumnHost;
        private DataGridViewTextBoxColumn gridColumnScheduleLevel;
        private DX.SimpleButton btnExport;
    }
}
