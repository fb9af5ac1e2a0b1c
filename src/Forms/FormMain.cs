/*
 * Main window: a fixed-size dialog holding the gadget container, plus a picture box and text box
 * that start hidden but are public.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FreeSMS.Contacts;
using FreeSMS.Operators;

namespace FreeSMS.Forms
{
    public class FormMain : Form
    {
        private System.ComponentModel.IContainer components;
        private GadgetContainer gadgetContainer1;
        public PictureBox pictureBox1;
        public TextBox textBox1;
        
        public FormMain()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Saves contacts to XML, then the configuration. If the first save throws, the second
        /// never runs.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            Core.Contacts.SaveToXml();
            Core.Config.SaveConfig();
        }
        private void gadgetContainer1_Load(object sender, EventArgs e)
        {
        
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.gadgetContainer1 = new FreeSMS.Forms.GadgetContainer();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // gadgetContainer1
            // 
            this.gadgetContainer1.Location = new System.Drawing.Point(0, 0);
            this.gadgetContainer1.MaximumSize = new System.Drawing.Size(277, 362);
            this.gadgetContainer1.MinimumSize = new System.Drawing.Size(277, 362);
            this.gadgetContainer1.Name = "gadgetContainer1";
            this.gadgetContainer1.Size = new System.Drawing.Size(277, 362);
            this.gadgetContainer1.TabIndex = 0;
            this.gadgetContainer1.Load += new System.EventHandler(this.gadgetContainer1_Load);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 317);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(163, 20);
            this.textBox1.TabIndex = 1;
            this.textBox1.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(12, 222);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(85, 66);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(277, 365);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.gadgetContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SMSKO";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
