namespace PrivaTor
{
    partial class frmTime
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
            this.btnConfirm = new System.Windows.Forms.Button();
            this.btnReading = new System.Windows.Forms.Button();
            this.lbName = new System.Windows.Forms.Label();
            this.dpkTime = new System.Windows.Forms.DateTimePicker();
            this.btnNow = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnConfirm
            // 
            this.btnConfirm.Location = new System.Drawing.Point(178, 87);
            this.btnConfirm.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(112, 34);
            this.btnConfirm.TabIndex = 19;
            this.btnConfirm.Text = "Set";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // btnReading
            // 
            this.btnReading.Location = new System.Drawing.Point(53, 87);
            this.btnReading.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnReading.Name = "btnReading";
            this.btnReading.Size = new System.Drawing.Size(112, 34);
            this.btnReading.TabIndex = 18;
            this.btnReading.Text = "Read";
            this.btnReading.UseVisualStyleBackColor = true;
            this.btnReading.Click += new System.EventHandler(this.btnReading_Click);
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(54, 42);
            this.lbName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(134, 18);
            this.lbName.TabIndex = 17;
            this.lbName.Text = "Time:";
            // 
            // dpkTime
            // 
            this.dpkTime.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            this.dpkTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dpkTime.Location = new System.Drawing.Point(208, 34);
            this.dpkTime.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.dpkTime.Name = "dpkTime";
            this.dpkTime.Size = new System.Drawing.Size(226, 28);
            this.dpkTime.TabIndex = 20;
            // 
            // btnNow
            // 
            this.btnNow.Location = new System.Drawing.Point(458, 32);
            this.btnNow.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnNow.Name = "btnNow";
            this.btnNow.Size = new System.Drawing.Size(69, 34);
            this.btnNow.TabIndex = 21;
            this.btnNow.Text = "Now";
            this.btnNow.UseVisualStyleBackColor = true;
            this.btnNow.Click += new System.EventHandler(this.btnNow_Click);
            // 
            // frmTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(686, 536);
            this.Controls.Add(this.btnNow);
            this.Controls.Add(this.dpkTime);
            this.Controls.Add(this.btnConfirm);
            this.Controls.Add(this.btnReading);
            this.Controls.Add(this.lbName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "frmTime";
            this.Text = "frmTime";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnConfirm;
        private System.Windows.Forms.Button btnReading;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.DateTimePicker dpkTime;
        private System.Windows.Forms.Button btnNow;
    }
}
