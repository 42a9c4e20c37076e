namespace PrivaTor
{
    partial class frmUpdSelValue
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
            this.cmbSelValue = new System.Windows.Forms.ComboBox();
            this.lbName = new System.Windows.Forms.Label();
            this.btnConfirm = new System.Windows.Forms.Button();
            this.btnReading = new System.Windows.Forms.Button();
            this.lbUnit = new System.Windows.Forms.Label();
            this.lbNote = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmbSelValue
            // 
            this.cmbSelValue.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.cmbSelValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSelValue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbSelValue.FormattingEnabled = true;
            this.cmbSelValue.Items.AddRange(new object[] {
            "Option 1",
            "Option 2",
            "Option 3",
            "Option 4",
            "Option 5"});
            this.cmbSelValue.Location = new System.Drawing.Point(134, 12);
            this.cmbSelValue.Name = "cmbSelValue";
            this.cmbSelValue.Size = new System.Drawing.Size(123, 20);
            this.cmbSelValue.TabIndex = 5;
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(24, 15);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(41, 12);
            this.lbName.TabIndex = 4;
            this.lbName.Text = "Name";
            // 
            // btnConfirm
            // 
            this.btnConfirm.Location = new System.Drawing.Point(107, 46);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(75, 23);
            this.btnConfirm.TabIndex = 16;
            this.btnConfirm.Text = "Set";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // btnReading
            // 
            this.btnReading.Location = new System.Drawing.Point(26, 46);
            this.btnReading.Name = "btnReading";
            this.btnReading.Size = new System.Drawing.Size(75, 23);
            this.btnReading.TabIndex = 15;
            this.btnReading.Text = "Read";
            this.btnReading.UseVisualStyleBackColor = true;
            this.btnReading.Click += new System.EventHandler(this.btnReading_Click);
            // 
            // lbUnit
            // 
            this.lbUnit.AutoSize = true;
            this.lbUnit.Location = new System.Drawing.Point(281, 15);
            this.lbUnit.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbUnit.Name = "lbUnit";
            this.lbUnit.Size = new System.Drawing.Size(41, 12);
            this.lbUnit.TabIndex = 17;
            this.lbUnit.Text = "Unit";
            // 
            // lbNote
            // 
            this.lbNote.AutoSize = true;
            this.lbNote.ForeColor = System.Drawing.Color.Red;
            this.lbNote.Location = new System.Drawing.Point(222, 53);
            this.lbNote.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbNote.Name = "lbNote";
            this.lbNote.Size = new System.Drawing.Size(41, 12);
            this.lbNote.TabIndex = 18;
            this.lbNote.Text = "Note";
            // 
            // frmUpdSelValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(484, 261);
            this.Controls.Add(this.lbNote);
            this.Controls.Add(this.lbUnit);
            this.Controls.Add(this.btnConfirm);
            this.Controls.Add(this.btnReading);
            this.Controls.Add(this.cmbSelValue);
            this.Controls.Add(this.lbName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmUpdSelValue";
            this.Text = "frmUpdSelValue";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox cmbSelValue;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.Button btnConfirm;
        private System.Windows.Forms.Button btnReading;
        private System.Windows.Forms.Label lbUnit;
        private System.Windows.Forms.Label lbNote;
    }
}
