namespace GalneVan.Widgets.BriroNex
{
    partial class ContactsViewUserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                DisposeMembers(); 
            }
            catch (System.Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "  Dispose", ex);
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevComponents.DotNetBar.SuperGrid.Style.Background background1 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContactsViewUserControl));
            this.tableLayoutPanel_Main = new System.Windows.Forms.TableLayoutPanel();
            this.sysDataGridViewContacts = new GalneVan.Tools.SysGridView2.SysDataGridView2();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel_Header = new System.Windows.Forms.TableLayoutPanel();
            this.btn_Exportselected = new System.Windows.Forms.Button();
            this.pnl_header = new System.Windows.Forms.Panel();
            this.label_SectionName = new System.Windows.Forms.Label();
            this.pictureBox_SectionIcon = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel_Main.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel_Header.SuspendLayout();
            this.pnl_header.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SectionIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel_Main
            // 
            this.tableLayoutPanel_Main.ColumnCount = 1;
            this.tableLayoutPanel_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Main.Controls.Add(this.sysDataGridViewContacts, 0, 1);
            this.tableLayoutPanel_Main.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Main.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_Main.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_Main.Name = "tableLayoutPanel_Main";
            this.tableLayoutPanel_Main.RowCount = 2;
            this.tableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel_Main.Size = new System.Drawing.Size(448, 377);
            this.tableLayoutPanel_Main.TabIndex = 0;
            // 
            // sysDataGridViewContacts
            // 
            this.sysDataGridViewContacts._bool_CUSTOMIZED_COLUMNS = false;
            this.sysDataGridViewContacts.BackColor = System.Drawing.Color.White;
            this.sysDataGridViewContacts.Cache_Size = 50;
            this.sysDataGridViewContacts.DateFormat = "yyyy-MM-dd HH:mm:ss";
            this.sysDataGridViewContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysDataGridViewContacts.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.sysDataGridViewContacts.GridMode = GalneVan.Tools.SysGridView2.Enumerators.Mode.Fast;
            this.sysDataGridViewContacts.LicenseKey = "SUPERGRID-LICENSE-KEY-PLACEHOLDER";
            this.sysDataGridViewContacts.Location = new System.Drawing.Point(3, 29);
            this.sysDataGridViewContacts.Name = "sysDataGridViewContacts";
            this.sysDataGridViewContacts.PrimaryGrid.ActiveRowIndicatorStyle = DevComponents.DotNetBar.SuperGrid.ActiveRowIndicatorStyle.Arrow;
            this.sysDataGridViewContacts.PrimaryGrid.AllowEdit = false;
            this.sysDataGridViewContacts.PrimaryGrid.CheckBoxes = true;
            this.sysDataGridViewContacts.PrimaryGrid.ColumnHeader.FilterImageVisibility = DevComponents.DotNetBar.SuperGrid.ImageVisibility.Auto;
            background1.Color1 = System.Drawing.Color.White;
            this.sysDataGridViewContacts.PrimaryGrid.DefaultVisualStyles.FilterColumnHeaderStyles.Default.Background = background1;
            this.sysDataGridViewContacts.PrimaryGrid.EnableColumnFiltering = true;
            this.sysDataGridViewContacts.PrimaryGrid.EnableFiltering = true;
            this.sysDataGridViewContacts.PrimaryGrid.EnableRowFiltering = true;
            this.sysDataGridViewContacts.PrimaryGrid.GridLines = DevComponents.DotNetBar.SuperGrid.GridLines.Horizontal;
            this.sysDataGridViewContacts.PrimaryGrid.ShowRowHeaders = false;
            this.sysDataGridViewContacts.PrimaryGrid.VirtualMode = true;
            this.sysDataGridViewContacts.RowCount = 0;
            this.sysDataGridViewContacts.Size = new System.Drawing.Size(442, 345);
            this.sysDataGridViewContacts.TabIndex = 1;
            this.sysDataGridViewContacts.VirtualMode = true;
            this.sysDataGridViewContacts.event_LoadVirtulRow_Gridview += new GalneVan.Tools.SysGridView2.SysDataGridView2.LoadVirtulRowDelegate(this.sysDataGridViewContacts_event_LoadVirtulRow_Gridview);
            this.sysDataGridViewContacts.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.sysDataGridViewContacts_CellClick);
            this.sysDataGridViewContacts.AfterCheck += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridAfterCheckEventArgs>(this.sysDataGridViewContacts_AfterCheck);
            this.sysDataGridViewContacts.ColumnHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridColumnHeaderClickEventArgs>(this.sysDataGridViewContacts_ColumnHeaderClick);
            this.sysDataGridViewContacts.KeyUp += new System.Windows.Forms.KeyEventHandler(this.sysDataGridViewContacts_KeyUp);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(448, 26);
            this.panel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.tableLayoutPanel_Header);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(448, 26);
            this.panel2.TabIndex = 1;
            // 
            // tableLayoutPanel_Header
            // 
            this.tableLayoutPanel_Header.ColumnCount = 2;
            this.tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 79.01786F));
            this.tableLayoutPanel_Header.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20.98214F));
            this.tableLayoutPanel_Header.Controls.Add(this.btn_Exportselected, 0, 0);
            this.tableLayoutPanel_Header.Controls.Add(this.pnl_header, 0, 0);
            this.tableLayoutPanel_Header.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel_Header.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel_Header.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel_Header.Name = "tableLayoutPanel_Header";
            this.tableLayoutPanel_Header.RowCount = 1;
            this.tableLayoutPanel_Header.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Header.Size = new System.Drawing.Size(448, 26);
            this.tableLayoutPanel_Header.TabIndex = 2;
            // 
            // btn_Exportselected
            // 
            this.btn_Exportselected.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(234)))), ((int)(((byte)(253)))));
            this.btn_Exportselected.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btn_Exportselected.Enabled = false;
            this.btn_Exportselected.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.btn_Exportselected.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(174)))), ((int)(((byte)(98)))));
            this.btn_Exportselected.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(211)))), ((int)(((byte)(115)))));
            this.btn_Exportselected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Exportselected.Image = global::GalneVan.Widgets.BriroNex.Properties.Resources.file_convert;
            this.btn_Exportselected.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Exportselected.Location = new System.Drawing.Point(354, 0);
            this.btn_Exportselected.Margin = new System.Windows.Forms.Padding(0);
            this.btn_Exportselected.Name = "btn_Exportselected";
            this.btn_Exportselected.Size = new System.Drawing.Size(94, 26);
            this.btn_Exportselected.TabIndex = 2;
            this.btn_Exportselected.Text = "Export Selected";
            this.btn_Exportselected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btn_Exportselected.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btn_Exportselected.UseVisualStyleBackColor = false;
            this.btn_Exportselected.Click += new System.EventHandler(this.btn_Exportselected_Click);
            // 
            // pnl_header
            // 
            this.pnl_header.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(234)))), ((int)(((byte)(253)))));
            this.pnl_header.Controls.Add(this.label_SectionName);
            this.pnl_header.Controls.Add(this.pictureBox_SectionIcon);
            this.pnl_header.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnl_header.Location = new System.Drawing.Point(0, 0);
            this.pnl_header.Margin = new System.Windows.Forms.Padding(0);
            this.pnl_header.Name = "pnl_header";
            this.pnl_header.Size = new System.Drawing.Size(354, 26);
            this.pnl_header.TabIndex = 0;
            // 
            // label_SectionName
            // 
            this.label_SectionName.AutoSize = true;
            this.label_SectionName.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_SectionName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(80)))), ((int)(((byte)(138)))));
            this.label_SectionName.Location = new System.Drawing.Point(27, 3);
            this.label_SectionName.Margin = new System.Windows.Forms.Padding(0);
            this.label_SectionName.Name = "label_SectionName";
            this.label_SectionName.Size = new System.Drawing.Size(76, 21);
            this.label_SectionName.TabIndex = 2;
            this.label_SectionName.Text = "Contacts";
            this.label_SectionName.UseMnemonic = false;
            // 
            // pictureBox_SectionIcon
            // 
            this.pictureBox_SectionIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_SectionIcon.Image")));
            this.pictureBox_SectionIcon.Location = new System.Drawing.Point(4, 3);
            this.pictureBox_SectionIcon.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox_SectionIcon.Name = "pictureBox_SectionIcon";
            this.pictureBox_SectionIcon.Size = new System.Drawing.Size(24, 22);
            this.pictureBox_SectionIcon.TabIndex = 1;
            this.pictureBox_SectionIcon.TabStop = false;
            // 
            // ContactsViewUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel_Main);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ContactsViewUserControl";
            this.Size = new System.Drawing.Size(448, 377);
            this.Load += new System.EventHandler(this.ContactsViewUserControl_Load);
            this.tableLayoutPanel_Main.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel_Header.ResumeLayout(false);
            this.pnl_header.ResumeLayout(false);
            this.pnl_header.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SectionIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Main;
        private System.Windows.Forms.PictureBox pictureBox_SectionIcon;
        private System.Windows.Forms.Label label_SectionName;
        private Tools.SysGridView2.SysDataGridView2 sysDataGridViewContacts;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Header;
        public System.Windows.Forms.Button btn_Exportselected;
        private System.Windows.Forms.Panel pnl_header;
    }
}
