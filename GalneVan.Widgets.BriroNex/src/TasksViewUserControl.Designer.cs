namespace GalneVan.Widgets.BriroNex
{
    partial class TasksViewUserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevComponents.DotNetBar.SuperGrid.Style.Background background2 = new DevComponents.DotNetBar.SuperGrid.Style.Background();
            this.tableLayoutPanel_Main = new System.Windows.Forms.TableLayoutPanel();
            this.label_SectionName = new System.Windows.Forms.Label();
            this.pictureBox_SectionIcon = new System.Windows.Forms.PictureBox();
            this.sysDataGridViewTasks = new GalneVan.Tools.SysGridView2.SysDataGridView2();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel_Header = new System.Windows.Forms.TableLayoutPanel();
            this.btn_Exportselected = new System.Windows.Forms.Button();
            this.pnl_header = new System.Windows.Forms.Panel();
            this.tableLayoutPanel_Main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SectionIcon)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel_Header.SuspendLayout();
            this.pnl_header.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel_Main
            // 
            this.tableLayoutPanel_Main.ColumnCount = 1;
            this.tableLayoutPanel_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Main.Controls.Add(this.sysDataGridViewTasks, 0, 1);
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
            this.tableLayoutPanel_Main.TabIndex = 1;
            // 
            // label_SectionName
            // 
            this.label_SectionName.AutoSize = true;
            this.label_SectionName.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_SectionName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(80)))), ((int)(((byte)(138)))));
            this.label_SectionName.Location = new System.Drawing.Point(28, 2);
            this.label_SectionName.Name = "label_SectionName";
            this.label_SectionName.Size = new System.Drawing.Size(51, 21);
            this.label_SectionName.TabIndex = 1;
            this.label_SectionName.Text = "Tasks";
            this.label_SectionName.UseMnemonic = false;
            // 
            // pictureBox_SectionIcon
            // 
            this.pictureBox_SectionIcon.Image = global::GalneVan.Widgets.BriroNex.Properties.Resources.tasks;
            this.pictureBox_SectionIcon.Location = new System.Drawing.Point(2, 1);
            this.pictureBox_SectionIcon.Name = "pictureBox_SectionIcon";
            this.pictureBox_SectionIcon.Size = new System.Drawing.Size(24, 22);
            this.pictureBox_SectionIcon.TabIndex = 0;
            this.pictureBox_SectionIcon.TabStop = false;
            // 
            // sysDataGridViewTasks
            // 
            this.sysDataGridViewTasks._bool_CUSTOMIZED_COLUMNS = false;
            this.sysDataGridViewTasks.BackColor = System.Drawing.Color.White;
            this.sysDataGridViewTasks.Cache_Size = 50;
            this.sysDataGridViewTasks.DateFormat = "yyyy-MM-dd HH:mm:ss";
            this.sysDataGridViewTasks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysDataGridViewTasks.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.sysDataGridViewTasks.GridMode = GalneVan.Tools.SysGridView2.Enumerators.Mode.QUICKVIEW;
            this.sysDataGridViewTasks.LicenseKey = "YOUR-SUPERGRID-LICENSE-KEY";
            this.sysDataGridViewTasks.Location = new System.Drawing.Point(0, 26);
            this.sysDataGridViewTasks.Margin = new System.Windows.Forms.Padding(0);
            this.sysDataGridViewTasks.Name = "sysDataGridViewTasks";
            this.sysDataGridViewTasks.PrimaryGrid.ActiveRowIndicatorStyle = DevComponents.DotNetBar.SuperGrid.ActiveRowIndicatorStyle.ArrowButton;
            this.sysDataGridViewTasks.PrimaryGrid.AllowEdit = false;
            this.sysDataGridViewTasks.PrimaryGrid.CheckBoxes = true;
            this.sysDataGridViewTasks.PrimaryGrid.ColumnHeader.FilterImageVisibility = DevComponents.DotNetBar.SuperGrid.ImageVisibility.False;
            background2.Color1 = System.Drawing.Color.White;
            this.sysDataGridViewTasks.PrimaryGrid.DefaultVisualStyles.FilterColumnHeaderStyles.Default.Background = background2;
            this.sysDataGridViewTasks.PrimaryGrid.EnableColumnFiltering = true;
            this.sysDataGridViewTasks.PrimaryGrid.EnableFiltering = true;
            this.sysDataGridViewTasks.PrimaryGrid.EnableRowFiltering = true;
            this.sysDataGridViewTasks.PrimaryGrid.GridLines = DevComponents.DotNetBar.SuperGrid.GridLines.Both;
            this.sysDataGridViewTasks.PrimaryGrid.MultiSelect = false;
            this.sysDataGridViewTasks.PrimaryGrid.ShowRowHeaders = false;
            this.sysDataGridViewTasks.PrimaryGrid.VirtualMode = true;
            this.sysDataGridViewTasks.RowCount = 0;
            this.sysDataGridViewTasks.Size = new System.Drawing.Size(448, 351);
            this.sysDataGridViewTasks.TabIndex = 1;
            this.sysDataGridViewTasks.VirtualMode = true;
            this.sysDataGridViewTasks.event_LoadVirtulRow_Gridview += new GalneVan.Tools.SysGridView2.SysDataGridView2.LoadVirtulRowDelegate(this.sysDataGridViewTasks_event_LoadVirtulRow_Gridview);
            this.sysDataGridViewTasks.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.sysDataGridViewTasks_CellClick);
            this.sysDataGridViewTasks.AfterCheck += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridAfterCheckEventArgs>(this.sysDataGridViewTasks_AfterCheck);
            this.sysDataGridViewTasks.ColumnHeaderClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridColumnHeaderClickEventArgs>(this.sysDataGridViewTasks_ColumnHeaderClick);
            this.sysDataGridViewTasks.KeyDown += new System.Windows.Forms.KeyEventHandler(this.sysDataGridViewTasks_KeyDown);
            this.sysDataGridViewTasks.KeyUp += new System.Windows.Forms.KeyEventHandler(this.sysDataGridViewTasks_KeyUp);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(448, 26);
            this.panel1.TabIndex = 5;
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
            // TasksViewUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel_Main);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TasksViewUserControl";
            this.Size = new System.Drawing.Size(448, 377);
            this.tableLayoutPanel_Main.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_SectionIcon)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel_Header.ResumeLayout(false);
            this.pnl_header.ResumeLayout(false);
            this.pnl_header.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Main;
        private System.Windows.Forms.Label label_SectionName;
        private System.Windows.Forms.PictureBox pictureBox_SectionIcon;
        private GalneVan.Tools.SysGridView2.SysDataGridView2 sysDataGridViewTasks;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Header;
        public System.Windows.Forms.Button btn_Exportselected;
        private System.Windows.Forms.Panel pnl_header;
    }
}
