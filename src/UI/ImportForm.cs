/*
 * Shows a TransferObject's channels in a grid and imports the checked ones. The constructor builds
 * the controls, translates their texts, keeps the transfer and document, wires the button and adds
 * one checked row per channel. On click, ChannelList.Items is narrowed to the checked rows, the
 * whole transfer goes to ExpertImportHelper.ImportChannels, and the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.UI;

using Braberex.Commands;
using Braberex.Transfer;

using DX = DevExpress.XtraEditors;

namespace Braberex.UI
{
    /// <summary>
    /// Lists the channels that Expert sent back, with a checkbox per row. Importing writes only the
    /// checked channels into the document.
    /// </summary>
    public class ImportForm : Form
    {
        private readonly TransferObject transfer;
        private readonly UIDocument uidoc;

        public ImportForm(TransferObject transfer, UIDocument uidoc)
        {
            // InitializeComponent comes first because LoadResStrings, the button wiring and
            // PopulateDataGrid all use the controls it creates.
            InitializeComponent();
            LoadResStrings();

            this.transfer = transfer;
            this.uidoc = uidoc;

            btnImport.Click += OnImportClick;

            PopulateDataGrid();
        }

        private void LoadResStrings()
        {
            this.Text = Extensions._("importFromExpert");
            btnImport.Text = Extensions._("import");

            gridColumnSelected.HeaderText = Extensions._("selected");
            gridColumnElement.HeaderText = Extensions._("element");
            gridColumnChannel.HeaderText = Extensions._("channelType");
            gridColumnProfile.HeaderText = Extensions._("profile");
            gridColumnChannelLength.HeaderText = Extensions._("channelLength");
            gridColumnBolts.HeaderText = Extensions._("numberOfBolts");
            gridColumnBoltType.HeaderText = Extensions._("boltType");
            gridColumnBoltLength.HeaderText = Extensions._("boltLength");
            gridColumnUtilization.HeaderText = Extensions._("utilization");
            gridColumnWarning.HeaderText = Extensions._("notes");
        }

        private void PopulateDataGrid()
        {
            bool anyWarning = false;

            foreach (var channel in transfer.ChannelList.Items)
            {
                // The values follow the column order given in Columns.AddRange; every row starts
                // checked.
                dataGrid.Rows.Add(
                    true, channel.ElementName, channel.FamilyName,
                    channel.ProfileType, $"{channel.ElementLength} mm",
                    channel.Bolts.Items.Count, channel.BoltType, $"{channel.BoltLength} mm",
                    $"{channel.Utilization:0.00} %", channel.WarningText
                );

                // Only the empty string counts as no note, so a null WarningText also sets the
                // flag.
                anyWarning |= channel.WarningText != "";
            }

            // As in ExportForm, the notes column shows only when a channel has warning text.
            gridColumnWarning.Visible = anyWarning;
        }

        /// <summary>
        /// Imports the checked rows; rows pair with channels by position, as in ExportForm.
        /// </summary>
        private void OnImportClick(object sender, EventArgs e)
        {
            // The Where index is the channel's position in Items, which pairs it with the row
            // added for it. For example, with three channels and the second unchecked, Items keeps
            // the first and third.
            transfer.ChannelList.Items = transfer.ChannelList.Items.Where((channel, index) => {
                // The cell holds the true written when the row was added until the user toggles
                // it.
                return (bool) dataGrid[gridColumnSelected.Index, index].Value;
            }).ToList();
            // The narrowed list is imported before Close, while the form is still shown.
            ExpertImportHelper.ImportChannels(uidoc, transfer);
            Close();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportForm));
            this.dataGrid = new DataGridView();
            this.gridColumnSelected = new DataGridViewCheckBoxColumn();
            this.gridColumnElement = new DataGridViewTextBoxColumn();
            this.gridColumnChannel = new DataGridViewTextBoxColumn();
            this.gridColumnProfile = new DataGridViewTextBoxColumn();
            this.gridColumnChannelLength = new DataGridViewTextBoxColumn();
            this.gridColumnBolts = new DataGridViewTextBoxColumn();
            this.gridColumnBoltType = new DataGridViewTextBoxColumn();
            this.gridColumnBoltLength = new DataGridViewTextBoxColumn();
            this.gridColumnUtilization = new DataGridViewTextBoxColumn();
            this.gridColumnWarning = new DataGridViewTextBoxColumn();
            this.btnImport = new DX.SimpleButton();
            ((ISupportInitialize)(this.dataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.AllowUserToResizeRows = false;
            this.dataGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right)));
            this.dataGrid.BackgroundColor = SystemColors.Window;
            this.dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(this.gridColumnSelected, this.gridColumnElement, this.gridColumnChannel,
                this.gridColumnProfile, this.gridColumnChannelLength, this.gridColumnBolts, this.gridColumnBoltType,
                this.gridColumnBoltLength, this.gridColumnUtilization, this.gridColumnWarning
            );
            this.dataGrid.Location = new Point(12, 12);
            this.dataGrid.MultiSelect = false;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.Size = new Size(953, 428);
            this.dataGrid.TabIndex = 1;
            // 
            // columns
            // 
            foreach (DataGridViewColumn column in this.dataGrid.Columns)
            {
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                column.ReadOnly = column != this.gridColumnSelected;
            }
            this.gridColumnElement.FillWeight = 150F;
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnImport.Location = new Point(890, 446);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(75, 23);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "Import_";
            // 
            // ImportForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(977, 481);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.dataGrid);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(750, 250);
            this.Name = "ImportForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Import from Expert_";
            ((ISupportInitialize)(this.dataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        private DataGridView dataGrid;
        /// <summary>
        /// The only editable column; its Index reads each row's check state.
        /// </summary>
        private DataGridViewCheckBoxColumn gridColumnSelected;
        private DataGridViewTextBoxColumn gridColumnElement;
        private DataGridViewTextBoxColumn gridColumnChannel;
        private DataGridViewTextBoxColumn gridColumnProfile;
        private DataGridViewTextBoxColumn gridColumnChannelLength;
        private DataGridViewTextBoxColumn gridColumnBolts;
        private DataGridViewTextBoxColumn gridColumnBoltType;
        private DataGridViewTextBoxColumn gridColumnBoltLength;
        private DataGridViewTextBoxColumn gridColumnUtilization;
        /// <summary>
        /// Hidden by PopulateDataGrid when no channel has a note.
        /// </summary>
        private DataGridViewTextBoxColumn gridColumnWarning;
        private DX.SimpleButton btnImport;
    }
}
