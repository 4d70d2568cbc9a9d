using System;
using System.Drawing;
using System.Windows.Forms;

namespace DP40_FirmUpdater
{
    partial class FormMain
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Lbl_Operation = new System.Windows.Forms.Label();
            this.Gbx_UpdateInfo = new System.Windows.Forms.GroupBox();
            this.Lbl_FrimVer = new System.Windows.Forms.Label();
            this.Lbl_SerialNo = new System.Windows.Forms.Label();
            this.Lbl_Instrument = new System.Windows.Forms.Label();
            this.Btn_Update = new System.Windows.Forms.Button();
            this.Btn_Cancel = new System.Windows.Forms.Button();
            this.Pbar_Updating = new System.Windows.Forms.ProgressBar();
            this.Gbx_UpdateInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // Lbl_Operation
            // 
            this.Lbl_Operation.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Lbl_Operation.Location = new System.Drawing.Point(13, 13);
            this.Lbl_Operation.Name = "Lbl_Operation";
            this.Lbl_Operation.Size = new System.Drawing.Size(496, 40);
            this.Lbl_Operation.TabIndex = 0;
            this.Lbl_Operation.Text = "The firmware of CA-DP40 will be updated.\r\nPlease confirm the update information" +
    " and click the [Update] button.";
            // 
            // Gbx_UpdateInfo
            // 
            this.Gbx_UpdateInfo.Controls.Add(this.Lbl_FrimVer);
            this.Gbx_UpdateInfo.Controls.Add(this.Lbl_SerialNo);
            this.Gbx_UpdateInfo.Controls.Add(this.Lbl_Instrument);
            this.Gbx_UpdateInfo.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Gbx_UpdateInfo.Location = new System.Drawing.Point(13, 56);
            this.Gbx_UpdateInfo.Name = "Gbx_UpdateInfo";
            this.Gbx_UpdateInfo.Size = new System.Drawing.Size(496, 101);
            this.Gbx_UpdateInfo.TabIndex = 1;
            this.Gbx_UpdateInfo.TabStop = false;
            this.Gbx_UpdateInfo.Text = "Update Information";
            // 
            // Lbl_FrimVer
            // 
            this.Lbl_FrimVer.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Lbl_FrimVer.Location = new System.Drawing.Point(14, 76);
            this.Lbl_FrimVer.Name = "Lbl_FrimVer";
            this.Lbl_FrimVer.Size = new System.Drawing.Size(462, 20);
            this.Lbl_FrimVer.TabIndex = 4;
            this.Lbl_FrimVer.Text = "Firmware version : x.xx.xxxx";
            // 
            // Lbl_SerialNo
            // 
            this.Lbl_SerialNo.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Lbl_SerialNo.Location = new System.Drawing.Point(14, 51);
            this.Lbl_SerialNo.Name = "Lbl_SerialNo";
            this.Lbl_SerialNo.Size = new System.Drawing.Size(462, 20);
            this.Lbl_SerialNo.TabIndex = 3;
            this.Lbl_SerialNo.Text = "Serial No. : xxxxxxxx";
            // 
            // Lbl_Instrument
            // 
            this.Lbl_Instrument.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Lbl_Instrument.Location = new System.Drawing.Point(14, 27);
            this.Lbl_Instrument.Name = "Lbl_Instrument";
            this.Lbl_Instrument.Size = new System.Drawing.Size(462, 20);
            this.Lbl_Instrument.TabIndex = 2;
            this.Lbl_Instrument.Text = "Instrument : CA-DP40";
            // 
            // Btn_Update
            // 
            this.Btn_Update.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Btn_Update.Location = new System.Drawing.Point(355, 166);
            this.Btn_Update.Name = "Btn_Update";
            this.Btn_Update.Size = new System.Drawing.Size(75, 33);
            this.Btn_Update.TabIndex = 2;
            this.Btn_Update.Text = "Update";
            this.Btn_Update.UseVisualStyleBackColor = true;
            this.Btn_Update.Click += new System.EventHandler(this.Btn_Update_Click);
            // 
            // Btn_Cancel
            // 
            this.Btn_Cancel.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Btn_Cancel.Location = new System.Drawing.Point(435, 166);
            this.Btn_Cancel.Name = "Btn_Cancel";
            this.Btn_Cancel.Size = new System.Drawing.Size(74, 33);
            this.Btn_Cancel.TabIndex = 3;
            this.Btn_Cancel.Text = "Cancel";
            this.Btn_Cancel.UseVisualStyleBackColor = true;
            this.Btn_Cancel.Click += new System.EventHandler(this.Btn_Cancel_Click);
            // 
            // Pbar_Updating
            // 
            this.Pbar_Updating.Location = new System.Drawing.Point(15, 168);
            this.Pbar_Updating.Maximum = 1000;
            this.Pbar_Updating.Name = "Pbar_Updating";
            this.Pbar_Updating.Size = new System.Drawing.Size(334, 27);
            this.Pbar_Updating.TabIndex = 4;
            this.Pbar_Updating.Visible = false;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(536, 246);
            this.ControlBox = false;
            this.Controls.Add(this.Pbar_Updating);
            this.Controls.Add(this.Btn_Cancel);
            this.Controls.Add(this.Btn_Update);
            this.Controls.Add(this.Gbx_UpdateInfo);
            this.Controls.Add(this.Lbl_Operation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CA-DP40 Firmware  Updater";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.Gbx_UpdateInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label Lbl_Operation;
        private System.Windows.Forms.GroupBox Gbx_UpdateInfo;
        private System.Windows.Forms.Label Lbl_FrimVer;
        private System.Windows.Forms.Label Lbl_SerialNo;
        private System.Windows.Forms.Label Lbl_Instrument;
        private System.Windows.Forms.Button Btn_Update;
        private System.Windows.Forms.Button Btn_Cancel;
        private System.Windows.Forms.ProgressBar Pbar_Updating;
    }
}
