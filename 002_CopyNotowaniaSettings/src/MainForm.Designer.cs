namespace CopyNotowaniaSettings
{
    using System;

    /// <summary>
    /// Główny formularz.
    /// </summary>
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Pole określające czy należy zwolnić także obiekty zarządzane.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.label2 = new System.Windows.Forms.Label();
            this.m_notowaniaVersion = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_caseNumberCtrl = new System.Windows.Forms.TextBox();
            this.m_prepareSettingsFiles = new System.Windows.Forms.Button();
            this.m_copySettingsFilesWorker = new System.ComponentModel.BackgroundWorker();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_chooseFolderButton = new System.Windows.Forms.Button();
            this.m_chosenFolderCtrl = new System.Windows.Forms.TextBox();
            this.m_createPrintScreenCtrl = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_deleteFilesAndFolders = new System.Windows.Forms.Button();
            this.m_savedSession = new System.Windows.Forms.CheckBox();
            this.m_assetsTorneraProviderCtrl = new System.Windows.Forms.CheckBox();
            this.m_fileTorneraProviderCtrl = new System.Windows.Forms.CheckBox();
            this.m_deleteFilesWorker = new System.ComponentModel.BackgroundWorker();
            this.m_chooseFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Wersja Notowań:";
            // 
            // m_notowaniaVersion
            // 
            this.m_notowaniaVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_notowaniaVersion.FormattingEnabled = true;
            this.m_notowaniaVersion.Location = new System.Drawing.Point(116, 7);
            this.m_notowaniaVersion.Name = "m_notowaniaVersion";
            this.m_notowaniaVersion.Size = new System.Drawing.Size(258, 21);
            this.m_notowaniaVersion.TabIndex = 1;
            this.m_notowaniaVersion.SelectedIndexChanged += new System.EventHandler(this.m_notowaniaVersion_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(31, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Opis:";
            // 
            // m_caseNumberCtrl
            // 
            this.m_caseNumberCtrl.Location = new System.Drawing.Point(102, 77);
            this.m_caseNumberCtrl.MaxLength = 100;
            this.m_caseNumberCtrl.Name = "m_caseNumberCtrl";
            this.m_caseNumberCtrl.Size = new System.Drawing.Size(260, 20);
            this.m_caseNumberCtrl.TabIndex = 4;
            this.m_caseNumberCtrl.TextChanged += new System.EventHandler(this.m_caseNumber_TextChanged);
            // 
            // m_prepareSettingsFiles
            // 
            this.m_prepareSettingsFiles.Enabled = false;
            this.m_prepareSettingsFiles.Location = new System.Drawing.Point(12, 103);
            this.m_prepareSettingsFiles.Name = "m_prepareSettingsFiles";
            this.m_prepareSettingsFiles.Size = new System.Drawing.Size(350, 23);
            this.m_prepareSettingsFiles.TabIndex = 5;
            this.m_prepareSettingsFiles.Text = "Kopiuj pliki ustawień";
            this.m_prepareSettingsFiles.UseVisualStyleBackColor = true;
            this.m_prepareSettingsFiles.Click += new System.EventHandler(this.m_prepareSettingsFiles_Click);
            // 
            // m_copySettingsFilesWorker
            // 
            this.m_copySettingsFilesWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.m_copySettingsFilesWorker_DoWork);
            this.m_copySettingsFilesWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.m_copySettingsFilesWorker_RunWorkerCompleted);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_chooseFolderButton);
            this.groupBox1.Controls.Add(this.m_chosenFolderCtrl);
            this.groupBox1.Controls.Add(this.m_createPrintScreenCtrl);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_caseNumberCtrl);
            this.groupBox1.Controls.Add(this.m_prepareSettingsFiles);
            this.groupBox1.Location = new System.Drawing.Point(12, 34);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(376, 140);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Kopiowanie plików";
            // 
            // m_chooseFolderButton
            // 
            this.m_chooseFolderButton.Location = new System.Drawing.Point(12, 19);
            this.m_chooseFolderButton.Name = "m_chooseFolderButton";
            this.m_chooseFolderButton.Size = new System.Drawing.Size(92, 23);
            this.m_chooseFolderButton.TabIndex = 0;
            this.m_chooseFolderButton.Text = "Wskaż";
            this.m_chooseFolderButton.UseVisualStyleBackColor = true;
            this.m_chooseFolderButton.Click += new System.EventHandler(this.m_chooseFolderButton_Click);
            // 
            // m_chosenFolderCtrl
            // 
            this.m_chosenFolderCtrl.Location = new System.Drawing.Point(110, 19);
            this.m_chosenFolderCtrl.Name = "m_chosenFolderCtrl";
            this.m_chosenFolderCtrl.Size = new System.Drawing.Size(252, 20);
            this.m_chosenFolderCtrl.TabIndex = 1;
            // 
            // m_createPrintScreenCtrl
            // 
            this.m_createPrintScreenCtrl.Location = new System.Drawing.Point(12, 48);
            this.m_createPrintScreenCtrl.Name = "m_createPrintScreenCtrl";
            this.m_createPrintScreenCtrl.Size = new System.Drawing.Size(350, 23);
            this.m_createPrintScreenCtrl.TabIndex = 2;
            this.m_createPrintScreenCtrl.Text = "Dodaj zrzut ekranu";
            this.m_createPrintScreenCtrl.UseVisualStyleBackColor = true;
            this.m_createPrintScreenCtrl.Click += new System.EventHandler(this.m_createPrintScreenCtrl_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.m_deleteFilesAndFolders);
            this.groupBox2.Controls.Add(this.m_savedSession);
            this.groupBox2.Controls.Add(this.m_assetsTorneraProviderCtrl);
            this.groupBox2.Controls.Add(this.m_fileTorneraProviderCtrl);
            this.groupBox2.Location = new System.Drawing.Point(12, 184);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(376, 126);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Kasowanie plików";
            // 
            // m_deleteFilesAndFolders
            // 
            this.m_deleteFilesAndFolders.Enabled = false;
            this.m_deleteFilesAndFolders.Location = new System.Drawing.Point(7, 92);
            this.m_deleteFilesAndFolders.Name = "m_deleteFilesAndFolders";
            this.m_deleteFilesAndFolders.Size = new System.Drawing.Size(363, 23);
            this.m_deleteFilesAndFolders.TabIndex = 3;
            this.m_deleteFilesAndFolders.Text = "Usuń";
            this.m_deleteFilesAndFolders.UseVisualStyleBackColor = true;
            this.m_deleteFilesAndFolders.Click += new System.EventHandler(this.m_deleteFilesAndFolders_Click);
            // 
            // m_savedSession
            // 
            this.m_savedSession.AutoSize = true;
            this.m_savedSession.Location = new System.Drawing.Point(12, 69);
            this.m_savedSession.Name = "m_savedSession";
            this.m_savedSession.Size = new System.Drawing.Size(97, 17);
            this.m_savedSession.TabIndex = 2;
            this.m_savedSession.Text = "Zapisana sesja";
            this.m_savedSession.UseVisualStyleBackColor = true;
            this.m_savedSession.CheckedChanged += new System.EventHandler(this.m_savedSession_CheckedChanged);
            // 
            // m_assetsTorneraProviderCtrl
            // 
            this.m_assetsTorneraProviderCtrl.AutoSize = true;
            this.m_assetsTorneraProviderCtrl.Location = new System.Drawing.Point(12, 44);
            this.m_assetsTorneraProviderCtrl.Name = "m_assetsTorneraProviderCtrl";
            this.m_assetsTorneraProviderCtrl.Size = new System.Drawing.Size(155, 17);
            this.m_assetsTorneraProviderCtrl.TabIndex = 1;
            this.m_assetsTorneraProviderCtrl.Text = "Obecna baza instrumentów";
            this.m_assetsTorneraProviderCtrl.UseVisualStyleBackColor = true;
            this.m_assetsTorneraProviderCtrl.CheckedChanged += new System.EventHandler(this.m_assetsTorneraProviderCtrl_CheckedChanged);
            // 
            // m_fileTorneraProviderCtrl
            // 
            this.m_fileTorneraProviderCtrl.AutoSize = true;
            this.m_fileTorneraProviderCtrl.Location = new System.Drawing.Point(12, 19);
            this.m_fileTorneraProviderCtrl.Name = "m_fileTorneraProviderCtrl";
            this.m_fileTorneraProviderCtrl.Size = new System.Drawing.Size(143, 17);
            this.m_fileTorneraProviderCtrl.TabIndex = 0;
            this.m_fileTorneraProviderCtrl.Text = "Pobrane pliki historyczne";
            this.m_fileTorneraProviderCtrl.UseVisualStyleBackColor = true;
            this.m_fileTorneraProviderCtrl.CheckedChanged += new System.EventHandler(this.m_fileTorneraProviderCtrl_CheckedChanged);
            // 
            // m_deleteFilesWorker
            // 
            this.m_deleteFilesWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.m_deleteFilesWorker_DoWork);
            this.m_deleteFilesWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.m_deleteFilesWorker_RunWorkerCompleted);
            // 
            // m_chooseFolderDialog
            // 
            this.m_chooseFolderDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(398, 322);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_notowaniaVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "N4 Admin Tool";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_notowaniaVersion;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_caseNumberCtrl;
        private System.Windows.Forms.Button m_prepareSettingsFiles;
        private System.ComponentModel.BackgroundWorker m_copySettingsFilesWorker;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox m_fileTorneraProviderCtrl;
        private System.Windows.Forms.CheckBox m_savedSession;
        private System.Windows.Forms.CheckBox m_assetsTorneraProviderCtrl;
        private System.Windows.Forms.Button m_deleteFilesAndFolders;
        private System.ComponentModel.BackgroundWorker m_deleteFilesWorker;
        private System.Windows.Forms.Button m_createPrintScreenCtrl;
        private System.Windows.Forms.Button m_chooseFolderButton;
        private System.Windows.Forms.TextBox m_chosenFolderCtrl;
        private System.Windows.Forms.FolderBrowserDialog m_chooseFolderDialog;
    }
}
