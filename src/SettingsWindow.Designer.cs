namespace DownSort
{
    partial class SettingsWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ExtensionsLabel = new System.Windows.Forms.Label();
            this.LabelsLabel = new System.Windows.Forms.Label();
            this.ExtractToLabel = new System.Windows.Forms.Label();
            this.TVFolderLabel = new System.Windows.Forms.Label();
            this.MovieFolderLabel = new System.Windows.Forms.Label();
            this.ExtensionsBox = new System.Windows.Forms.TextBox();
            this.LabelsBox = new System.Windows.Forms.TextBox();
            this.ExtractToBox = new System.Windows.Forms.TextBox();
            this.TVFolderBox = new System.Windows.Forms.TextBox();
            this.MovieFolderBox = new System.Windows.Forms.TextBox();
            this.DelSampleCheck = new System.Windows.Forms.CheckBox();
            this.CreateSubCheck = new System.Windows.Forms.CheckBox();
            this.DelNoneCheck = new System.Windows.Forms.CheckBox();
            this.CreateLogCheck = new System.Windows.Forms.CheckBox();
            this.SaveButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ExtensionsLabel
            // 
            this.ExtensionsLabel.AutoSize = true;
            this.ExtensionsLabel.Location = new System.Drawing.Point(12, 9);
            this.ExtensionsLabel.Name = "ExtensionsLabel";
            this.ExtensionsLabel.Text = "File patterns to keep, one a line";
            // 
            // LabelsLabel
            // 
            this.LabelsLabel.AutoSize = true;
            this.LabelsLabel.Location = new System.Drawing.Point(214, 9);
            this.LabelsLabel.Name = "LabelsLabel";
            this.LabelsLabel.Text = "Labels never deleted from, one a line";
            // 
            // ExtractToLabel
            // 
            this.ExtractToLabel.AutoSize = true;
            this.ExtractToLabel.Location = new System.Drawing.Point(12, 187);
            this.ExtractToLabel.Name = "ExtractToLabel";
            this.ExtractToLabel.Text = "Extract to";
            // 
            // TVFolderLabel
            // 
            this.TVFolderLabel.AutoSize = true;
            this.TVFolderLabel.Location = new System.Drawing.Point(12, 213);
            this.TVFolderLabel.Name = "TVFolderLabel";
            this.TVFolderLabel.Text = "TV folder";
            // 
            // MovieFolderLabel
            // 
            this.MovieFolderLabel.AutoSize = true;
            this.MovieFolderLabel.Location = new System.Drawing.Point(12, 239);
            this.MovieFolderLabel.Name = "MovieFolderLabel";
            this.MovieFolderLabel.Text = "Film folder";
            // 
            // ExtensionsBox
            // 
            this.ExtensionsBox.Location = new System.Drawing.Point(12, 25);
            this.ExtensionsBox.Multiline = true;
            this.ExtensionsBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ExtensionsBox.Name = "ExtensionsBox";
            this.ExtensionsBox.Size = new System.Drawing.Size(190, 150);
            // 
            // LabelsBox
            // 
            this.LabelsBox.Location = new System.Drawing.Point(214, 25);
            this.LabelsBox.Multiline = true;
            this.LabelsBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.LabelsBox.Name = "LabelsBox";
            this.LabelsBox.Size = new System.Drawing.Size(190, 150);
            // 
            // ExtractToBox
            // 
            this.ExtractToBox.Location = new System.Drawing.Point(100, 184);
            this.ExtractToBox.Name = "ExtractToBox";
            this.ExtractToBox.Size = new System.Drawing.Size(304, 20);
            // 
            // TVFolderBox
            // 
            this.TVFolderBox.Location = new System.Drawing.Point(100, 210);
            this.TVFolderBox.Name = "TVFolderBox";
            this.TVFolderBox.Size = new System.Drawing.Size(304, 20);
            // 
            // MovieFolderBox
            // 
            this.MovieFolderBox.Location = new System.Drawing.Point(100, 236);
            this.MovieFolderBox.Name = "MovieFolderBox";
            this.MovieFolderBox.Size = new System.Drawing.Size(304, 20);
            // 
            // DelSampleCheck
            // 
            this.DelSampleCheck.AutoSize = true;
            this.DelSampleCheck.Location = new System.Drawing.Point(12, 266);
            this.DelSampleCheck.Name = "DelSampleCheck";
            this.DelSampleCheck.Text = "Delete sample folders";
            // 
            // CreateSubCheck
            // 
            this.CreateSubCheck.AutoSize = true;
            this.CreateSubCheck.Location = new System.Drawing.Point(214, 266);
            this.CreateSubCheck.Name = "CreateSubCheck";
            this.CreateSubCheck.Text = "A subfolder per download";
            // 
            // DelNoneCheck
            // 
            this.DelNoneCheck.AutoSize = true;
            this.DelNoneCheck.Location = new System.Drawing.Point(12, 289);
            this.DelNoneCheck.Name = "DelNoneCheck";
            this.DelNoneCheck.Text = "Delete nothing";
            // 
            // CreateLogCheck
            // 
            this.CreateLogCheck.AutoSize = true;
            this.CreateLogCheck.Location = new System.Drawing.Point(214, 289);
            this.CreateLogCheck.Name = "CreateLogCheck";
            this.CreateLogCheck.Text = "Write Downsort.log";
            // 
            // SaveButton
            // 
            this.SaveButton.Location = new System.Drawing.Point(329, 316);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(75, 23);
            this.SaveButton.Text = "Save";
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // SettingsWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(416, 351);
            this.Controls.Add(this.ExtensionsLabel);
            this.Controls.Add(this.LabelsLabel);
            this.Controls.Add(this.ExtractToLabel);
            this.Controls.Add(this.TVFolderLabel);
            this.Controls.Add(this.MovieFolderLabel);
            this.Controls.Add(this.ExtensionsBox);
            this.Controls.Add(this.LabelsBox);
            this.Controls.Add(this.ExtractToBox);
            this.Controls.Add(this.TVFolderBox);
            this.Controls.Add(this.MovieFolderBox);
            this.Controls.Add(this.DelSampleCheck);
            this.Controls.Add(this.CreateSubCheck);
            this.Controls.Add(this.DelNoneCheck);
            this.Controls.Add(this.CreateLogCheck);
            this.Controls.Add(this.SaveButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "SettingsWindow";
            this.Text = "DownSort Settings";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SettingsWindow_FormClosed);
            this.Load += new System.EventHandler(this.SettingsWindow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label ExtensionsLabel;
        private System.Windows.Forms.Label LabelsLabel;
        private System.Windows.Forms.Label ExtractToLabel;
        private System.Windows.Forms.Label TVFolderLabel;
        private System.Windows.Forms.Label MovieFolderLabel;
        internal System.Windows.Forms.TextBox ExtensionsBox;
        internal System.Windows.Forms.TextBox LabelsBox;
        internal System.Windows.Forms.TextBox ExtractToBox;
        internal System.Windows.Forms.TextBox TVFolderBox;
        internal System.Windows.Forms.TextBox MovieFolderBox;
        internal System.Windows.Forms.CheckBox DelSampleCheck;
        internal System.Windows.Forms.CheckBox CreateSubCheck;
        internal System.Windows.Forms.CheckBox DelNoneCheck;
        internal System.Windows.Forms.CheckBox CreateLogCheck;
        internal System.Windows.Forms.Button SaveButton;
    }
}
