namespace Monitoring.WinForms
{
    partial class FirstLaunch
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirstLaunch));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.step1_Network1 = new Monitoring.WinForms.Step1_Network();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this._5_Text = new System.Windows.Forms.Label();
            this._5 = new System.Windows.Forms.Label();
            this._3 = new System.Windows.Forms.Label();
            this._4_Text = new System.Windows.Forms.Label();
            this._3_Text = new System.Windows.Forms.Label();
            this._1_Text = new System.Windows.Forms.Label();
            this._2_Text = new System.Windows.Forms.Label();
            this._4 = new System.Windows.Forms.Label();
            this._2 = new System.Windows.Forms.Label();
            this._1 = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(782, 74);
            this.panel1.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(457, 19);
            this.label2.TabIndex = 1;
            this.label2.Text = "Tento průvodce Vám pomůže s prvotním nastavením software.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(488, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Vítejte v software Monitoring obchodních partnerů";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Gray;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 74);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(782, 1);
            this.panel2.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panel8);
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.panel4);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 75);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(782, 325);
            this.panel3.TabIndex = 2;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.step1_Network1);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel8.Location = new System.Drawing.Point(221, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(561, 325);
            this.panel8.TabIndex = 2;
            // 
            // step1_Network1
            // 
            this.step1_Network1.BackColor = System.Drawing.Color.White;
            this.step1_Network1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.step1_Network1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.step1_Network1.Location = new System.Drawing.Point(0, 0);
            this.step1_Network1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.step1_Network1.Name = "step1_Network1";
            this.step1_Network1.Size = new System.Drawing.Size(561, 325);
            this.step1_Network1.TabIndex = 0;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Gray;
            this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel5.Location = new System.Drawing.Point(220, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(1, 325);
            this.panel5.TabIndex = 1;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this._5_Text);
            this.panel4.Controls.Add(this._5);
            this.panel4.Controls.Add(this._3);
            this.panel4.Controls.Add(this._4_Text);
            this.panel4.Controls.Add(this._3_Text);
            this.panel4.Controls.Add(this._1_Text);
            this.panel4.Controls.Add(this._2_Text);
            this.panel4.Controls.Add(this._4);
            this.panel4.Controls.Add(this._2);
            this.panel4.Controls.Add(this._1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(220, 325);
            this.panel4.TabIndex = 0;
            // 
            // _5_Text
            // 
            this._5_Text.Location = new System.Drawing.Point(30, 147);
            this._5_Text.Name = "_5_Text";
            this._5_Text.Size = new System.Drawing.Size(141, 35);
            this._5_Text.TabIndex = 5;
            this._5_Text.Text = "Monitoring dlužníků zdravotních pojišťoven";
            // 
            // _5
            // 
            this._5.AutoSize = true;
            this._5.Font = new System.Drawing.Font("Arial", 8.75F);
            this._5.Location = new System.Drawing.Point(13, 147);
            this._5.Name = "_5";
            this._5.Size = new System.Drawing.Size(20, 17);
            this._5.TabIndex = 4;
            this._5.Text = "5.";
            // 
            // _3
            // 
            this._3.AutoSize = true;
            this._3.Font = new System.Drawing.Font("Arial", 8.75F);
            this._3.Location = new System.Drawing.Point(12, 66);
            this._3.Name = "_3";
            this._3.Size = new System.Drawing.Size(20, 17);
            this._3.TabIndex = 3;
            this._3.Text = "3.";
            // 
            // _4_Text
            // 
            this._4_Text.Location = new System.Drawing.Point(30, 106);
            this._4_Text.Name = "_4_Text";
            this._4_Text.Size = new System.Drawing.Size(141, 35);
            this._4_Text.TabIndex = 2;
            this._4_Text.Text = "Monitoring nespolehlivých plátců DPH";
            // 
            // _3_Text
            // 
            this._3_Text.Location = new System.Drawing.Point(30, 65);
            this._3_Text.Name = "_3_Text";
            this._3_Text.Size = new System.Drawing.Size(141, 35);
            this._3_Text.TabIndex = 2;
            this._3_Text.Text = "Monitoring insolvenčního rejstříku";
            // 
            // _1_Text
            // 
            this._1_Text.AutoSize = true;
            this._1_Text.Font = new System.Drawing.Font("Arial", 8.75F);
            this._1_Text.Location = new System.Drawing.Point(30, 15);
            this._1_Text.Name = "_1_Text";
            this._1_Text.Size = new System.Drawing.Size(130, 17);
            this._1_Text.TabIndex = 0;
            this._1_Text.Text = "Nastavení připojení";
            // 
            // _2_Text
            // 
            this._2_Text.AutoSize = true;
            this._2_Text.Font = new System.Drawing.Font("Arial", 8.75F);
            this._2_Text.Location = new System.Drawing.Point(30, 40);
            this._2_Text.Name = "_2_Text";
            this._2_Text.Size = new System.Drawing.Size(140, 17);
            this._2_Text.TabIndex = 0;
            this._2_Text.Text = "Registrace uživatele";
            // 
            // _4
            // 
            this._4.AutoSize = true;
            this._4.Font = new System.Drawing.Font("Arial", 8.75F);
            this._4.Location = new System.Drawing.Point(13, 106);
            this._4.Name = "_4";
            this._4.Size = new System.Drawing.Size(20, 17);
            this._4.TabIndex = 0;
            this._4.Text = "4.";
            // 
            // _2
            // 
            this._2.AutoSize = true;
            this._2.Font = new System.Drawing.Font("Arial", 8.75F);
            this._2.Location = new System.Drawing.Point(13, 40);
            this._2.Name = "_2";
            this._2.Size = new System.Drawing.Size(20, 17);
            this._2.TabIndex = 0;
            this._2.Text = "2.";
            // 
            // _1
            // 
            this._1.AutoSize = true;
            this._1.Font = new System.Drawing.Font("Arial", 8.75F);
            this._1.Location = new System.Drawing.Point(12, 15);
            this._1.Name = "_1";
            this._1.Size = new System.Drawing.Size(20, 17);
            this._1.TabIndex = 0;
            this._1.Text = "1.";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel6.Controls.Add(this.button2);
            this.panel6.Controls.Add(this.button1);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.Location = new System.Drawing.Point(0, 401);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(782, 54);
            this.panel6.TabIndex = 2;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(697, 11);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 32);
            this.button2.TabIndex = 0;
            this.button2.Text = "Storno";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(580, 11);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(111, 32);
            this.button1.TabIndex = 0;
            this.button1.Text = "Další";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.Gray;
            this.panel7.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel7.Location = new System.Drawing.Point(0, 400);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(782, 1);
            this.panel7.TabIndex = 2;
            // 
            // FirstLaunch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(782, 455);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 500);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 500);
            this.Name = "FirstLaunch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Monitoring obchodních partnerů";
            this.Load += new System.EventHandler(this.FirstLaunch_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label _4;
        private System.Windows.Forms.Label _2;
        private System.Windows.Forms.Label _1;
        private System.Windows.Forms.Label _3;
        private System.Windows.Forms.Label _3_Text;
        private System.Windows.Forms.Label _1_Text;
        private System.Windows.Forms.Label _2_Text;
        private System.Windows.Forms.Label _4_Text;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;
        private Step1_Network step1_Network1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label _5_Text;
        private System.Windows.Forms.Label _5;
    }
}
