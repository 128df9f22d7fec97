namespace Block
{
    partial class Form1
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
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCenterFrequency = new System.Windows.Forms.Label();
            this.nudCenterFrequency = new System.Windows.Forms.NumericUpDown();
            this.lblSampleRate = new System.Windows.Forms.Label();
            this.nudSampleRate = new System.Windows.Forms.NumericUpDown();
            this.lblNumSamples = new System.Windows.Forms.Label();
            this.nudNumSamples = new System.Windows.Forms.NumericUpDown();
            this.btnAcquire = new System.Windows.Forms.Button();
            this.txtResult = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudCenterFrequency)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSampleRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumSamples)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCenterFrequency
            // 
            this.lblCenterFrequency.AutoSize = true;
            this.lblCenterFrequency.Location = new System.Drawing.Point(12, 14);
            this.lblCenterFrequency.Name = "lblCenterFrequency";
            this.lblCenterFrequency.Size = new System.Drawing.Size(117, 13);
            this.lblCenterFrequency.TabIndex = 0;
            this.lblCenterFrequency.Text = "Center frequency (Hz):";
            // 
            // nudCenterFrequency
            // 
            this.nudCenterFrequency.Increment = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.nudCenterFrequency.Location = new System.Drawing.Point(150, 12);
            this.nudCenterFrequency.Maximum = new decimal(new int[] { 1705032704, 1, 0, 0 });
            this.nudCenterFrequency.Name = "nudCenterFrequency";
            this.nudCenterFrequency.Size = new System.Drawing.Size(120, 20);
            this.nudCenterFrequency.TabIndex = 1;
            this.nudCenterFrequency.ThousandsSeparator = true;
            this.nudCenterFrequency.Value = new decimal(new int[] { 100000000, 0, 0, 0 });
            // 
            // lblSampleRate
            // 
            this.lblSampleRate.AutoSize = true;
            this.lblSampleRate.Location = new System.Drawing.Point(12, 40);
            this.lblSampleRate.Name = "lblSampleRate";
            this.lblSampleRate.Size = new System.Drawing.Size(94, 13);
            this.lblSampleRate.TabIndex = 2;
            this.lblSampleRate.Text = "Sample rate (Hz):";
            // 
            // nudSampleRate
            // 
            this.nudSampleRate.Increment = new decimal(new int[] { 100000, 0, 0, 0 });
            this.nudSampleRate.Location = new System.Drawing.Point(150, 38);
            this.nudSampleRate.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
            this.nudSampleRate.Name = "nudSampleRate";
            this.nudSampleRate.Size = new System.Drawing.Size(120, 20);
            this.nudSampleRate.TabIndex = 3;
            this.nudSampleRate.ThousandsSeparator = true;
            this.nudSampleRate.Value = new decimal(new int[] { 1000000, 0, 0, 0 });
            // 
            // lblNumSamples
            // 
            this.lblNumSamples.AutoSize = true;
            this.lblNumSamples.Location = new System.Drawing.Point(12, 66);
            this.lblNumSamples.Name = "lblNumSamples";
            this.lblNumSamples.Size = new System.Drawing.Size(128, 13);
            this.lblNumSamples.TabIndex = 4;
            this.lblNumSamples.Text = "Number of samples (I/Q):";
            // 
            // nudNumSamples
            // 
            this.nudNumSamples.Location = new System.Drawing.Point(150, 64);
            this.nudNumSamples.Maximum = new decimal(new int[] { 1048576, 0, 0, 0 });
            this.nudNumSamples.Name = "nudNumSamples";
            this.nudNumSamples.Size = new System.Drawing.Size(120, 20);
            this.nudNumSamples.TabIndex = 5;
            this.nudNumSamples.ThousandsSeparator = true;
            this.nudNumSamples.Value = new decimal(new int[] { 1024, 0, 0, 0 });
            // 
            // btnAcquire
            // 
            this.btnAcquire.Location = new System.Drawing.Point(290, 62);
            this.btnAcquire.Name = "btnAcquire";
            this.btnAcquire.Size = new System.Drawing.Size(75, 23);
            this.btnAcquire.TabIndex = 6;
            this.btnAcquire.Text = "Acquire";
            this.btnAcquire.UseVisualStyleBackColor = true;
            this.btnAcquire.Click += new System.EventHandler(this.btnAcquire_Click);
            // 
            // txtResult
            // 
            this.txtResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtResult.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.txtResult.Location = new System.Drawing.Point(12, 94);
            this.txtResult.Multiline = true;
            this.txtResult.Name = "txtResult";
            this.txtResult.ReadOnly = true;
            this.txtResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtResult.Size = new System.Drawing.Size(560, 300);
            this.txtResult.TabIndex = 7;
            this.txtResult.WordWrap = false;
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.Location = new System.Drawing.Point(12, 402);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(560, 18);
            this.lblStatus.TabIndex = 8;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 429);
            this.Controls.Add(this.lblCenterFrequency);
            this.Controls.Add(this.nudCenterFrequency);
            this.Controls.Add(this.lblSampleRate);
            this.Controls.Add(this.nudSampleRate);
            this.Controls.Add(this.lblNumSamples);
            this.Controls.Add(this.nudNumSamples);
            this.Controls.Add(this.btnAcquire);
            this.Controls.Add(this.txtResult);
            this.Controls.Add(this.lblStatus);
            this.Name = "Form1";
            this.Text = "Block";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudCenterFrequency)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSampleRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudNumSamples)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCenterFrequency;
        private System.Windows.Forms.NumericUpDown nudCenterFrequency;
        private System.Windows.Forms.Label lblSampleRate;
        private System.Windows.Forms.NumericUpDown nudSampleRate;
        private System.Windows.Forms.Label lblNumSamples;
        private System.Windows.Forms.NumericUpDown nudNumSamples;
        private System.Windows.Forms.Button btnAcquire;
        private System.Windows.Forms.TextBox txtResult;
        private System.Windows.Forms.Label lblStatus;
    }
}
