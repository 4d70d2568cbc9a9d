namespace DP40_FirmUpdater
{
    partial class YseNoDialog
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
            this.Lbl_Message = new System.Windows.Forms.Label();
            this.Btn_Yes = new System.Windows.Forms.Button();
            this.Btn_No = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Lbl_Message
            // 
            this.Lbl_Message.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Lbl_Message.Location = new System.Drawing.Point(13, 13);
            this.Lbl_Message.Name = "Lbl_Message";
            this.Lbl_Message.Size = new System.Drawing.Size(376, 40);
            this.Lbl_Message.TabIndex = 0;
            this.Lbl_Message.Text = "CA-DP40 already has this firmware version or a newer one.\r\nDo you want to update it anyway?";
            // 
            // Btn_Yes
            // 
            this.Btn_Yes.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Btn_Yes.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Btn_Yes.Location = new System.Drawing.Point(235, 62);
            this.Btn_Yes.Name = "Btn_Yes";
            this.Btn_Yes.Size = new System.Drawing.Size(75, 33);
            this.Btn_Yes.TabIndex = 1;
            this.Btn_Yes.Text = "Yes";
            this.Btn_Yes.UseVisualStyleBackColor = true;
            // 
            // Btn_No
            // 
            this.Btn_No.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Btn_No.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Btn_No.Location = new System.Drawing.Point(315, 62);
            this.Btn_No.Name = "Btn_No";
            this.Btn_No.Size = new System.Drawing.Size(74, 33);
            this.Btn_No.TabIndex = 2;
            this.Btn_No.Text = "No";
            this.Btn_No.UseVisualStyleBackColor = true;
            // 
            // YseNoDialog
            // 
            this.AcceptButton = this.Btn_Yes;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Btn_No;
            this.ClientSize = new System.Drawing.Size(402, 140);
            this.ControlBox = false;
            this.Controls.Add(this.Btn_No);
            this.Controls.Add(this.Btn_Yes);
            this.Controls.Add(this.Lbl_Message);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "YseNoDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Confirmation";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label Lbl_Message;
        private System.Windows.Forms.Button Btn_Yes;
        private System.Windows.Forms.Button Btn_No;
    }
}
