namespace Treiberaktualisierung
{
    partial class frmAktual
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAktual));
            this.ButExit = new System.Windows.Forms.Button();
            this.ButGo = new System.Windows.Forms.Button();
            this.lStatus = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.LAdmin = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ButExit
            // 
            this.ButExit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.ButExit.Location = new System.Drawing.Point(381, 0);
            this.ButExit.Name = "ButExit";
            this.ButExit.Size = new System.Drawing.Size(75, 23);
            this.ButExit.TabIndex = 0;
            this.ButExit.Text = "Beenden";
            this.ButExit.UseVisualStyleBackColor = false;
            this.ButExit.Click += new System.EventHandler(this.ButExit_Click);
            // 
            // ButGo
            // 
            this.ButGo.BackColor = System.Drawing.SystemColors.Info;
            this.ButGo.Location = new System.Drawing.Point(12, 0);
            this.ButGo.Name = "ButGo";
            this.ButGo.Size = new System.Drawing.Size(343, 23);
            this.ButGo.TabIndex = 1;
            this.ButGo.Text = "Treiberaktualisierung";
            this.ButGo.UseVisualStyleBackColor = false;
            this.ButGo.Click += new System.EventHandler(this.ButGo_Click);
            // 
            // lStatus
            // 
            this.lStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lStatus.Location = new System.Drawing.Point(8, 120);
            this.lStatus.Name = "lStatus";
            this.lStatus.Size = new System.Drawing.Size(343, 23);
            this.lStatus.TabIndex = 2;
            this.lStatus.Text = "Bitte als Administrator ausführen.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(267, 29);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(189, 23);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // LAdmin
            // 
            this.LAdmin.AutoSize = true;
            this.LAdmin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LAdmin.Location = new System.Drawing.Point(12, 26);
            this.LAdmin.Name = "LAdmin";
            this.LAdmin.Size = new System.Drawing.Size(249, 26);
            this.LAdmin.TabIndex = 4;
            this.LAdmin.Text = "Bitte Treiberaktualisierung EXE mit \r\nrechte Maustaste als Administrator starten.";
            // 
            // frmAktual
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(457, 58);
            this.Controls.Add(this.LAdmin);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lStatus);
            this.Controls.Add(this.ButGo);
            this.Controls.Add(this.ButExit);
            this.Name = "frmAktual";
            this.Text = "Treiberaktualisierung";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button ButExit;
        private System.Windows.Forms.Button ButGo;
        private System.Windows.Forms.Label lStatus;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label LAdmin;
    }
}
