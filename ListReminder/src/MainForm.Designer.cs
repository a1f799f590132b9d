namespace ListReminder
{
    partial class MainForm
    {

        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.menuImportNameDictionary = new System.Windows.Forms.ToolStripMenuItem();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblDataDir = new System.Windows.Forms.Label();
            this.txtDataDir = new System.Windows.Forms.TextBox();
            this.btnReminderCC = new System.Windows.Forms.Button();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuMenu});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(464, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // menuMenu
            // 
            this.menuMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuImportNameDictionary});
            this.menuMenu.Name = "menuMenu";
            this.menuMenu.Size = new System.Drawing.Size(52, 20);
            this.menuMenu.Text = "Menu";
            // 
            // menuImportNameDictionary
            // 
            this.menuImportNameDictionary.Name = "menuImportNameDictionary";
            this.menuImportNameDictionary.Size = new System.Drawing.Size(220, 22);
            this.menuImportNameDictionary.Text = "人名辞書の読み込み(CSV)...";
            this.menuImportNameDictionary.Click += new System.EventHandler(this.menuImportNameDictionary_Click);
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(12, 33);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(440, 72);
            this.lblDescription.TabIndex = 1;
            // 
            // lblDataDir
            // 
            this.lblDataDir.AutoSize = true;
            this.lblDataDir.Location = new System.Drawing.Point(12, 114);
            this.lblDataDir.Name = "lblDataDir";
            this.lblDataDir.Size = new System.Drawing.Size(0, 12);
            this.lblDataDir.TabIndex = 2;
            // 
            // txtDataDir
            // 
            this.txtDataDir.Location = new System.Drawing.Point(14, 131);
            this.txtDataDir.Name = "txtDataDir";
            this.txtDataDir.ReadOnly = true;
            this.txtDataDir.Size = new System.Drawing.Size(438, 19);
            this.txtDataDir.TabIndex = 3;
            // 
            // btnReminderCC
            // 
            this.btnReminderCC.Location = new System.Drawing.Point(14, 163);
            this.btnReminderCC.Name = "btnReminderCC";
            this.btnReminderCC.Size = new System.Drawing.Size(120, 26);
            this.btnReminderCC.TabIndex = 4;
            this.btnReminderCC.Text = "CCアドレスの設定";
            this.btnReminderCC.UseVisualStyleBackColor = true;
            this.btnReminderCC.Click += new System.EventHandler(this.btnReminderCC_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 201);
            this.Controls.Add(this.btnReminderCC);
            this.Controls.Add(this.txtDataDir);
            this.Controls.Add(this.lblDataDir);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuMenu;
        private System.Windows.Forms.ToolStripMenuItem menuImportNameDictionary;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblDataDir;
        private System.Windows.Forms.TextBox txtDataDir;
        private System.Windows.Forms.Button btnReminderCC;
    }
}
