/*
 * Confirms a log-off. The caller fills in the texts through the write-only properties, shows the
 * form modally and then reads DialogResult. Each button click sets DialogResult, which also closes
 * the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Log-off from the online account: OK logs off, Cancel keeps the logon.
    /// </summary>
    public class DeRegistration : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label labelText;
        private Label labelUser;
        private Label labelMessage;
        private Button buttonDeregister;
        private Button buttonCancel;

        /// <summary>
        /// InitializeComponent must run first because it creates the controls that the setters use.
        /// The StartPosition set afterwards overrides the CenterScreen value from the designer
        /// code, so the form centres on its parent only when Program.MainForm exists.
        /// </summary>
        public DeRegistration()
        {
            this.InitializeComponent();
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
        }

        public string DialogDeregisterButtonText
        {
            set { buttonDeregister.Text = value; }
        }

        public string DialogCancelButtonText
        {
            set { buttonCancel.Text = value; }
        }

        public string LabelUser
        {
            set { labelUser.Text = value; }
        }

        /// <summary>
        /// Shown in red in a fixed 332 by 30 label that does not autosize, so long text wraps
        /// inside that box.
        /// </summary>
        public string Message
        {
            set { labelMessage.Text = value; }
        }

        void ButtonDeregisterClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        void ButtonCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.labelText = new Label();
            this.labelUser = new Label();
            this.labelMessage = new Label();
            this.buttonDeregister = new Button();
            this.buttonCancel = new Button();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.BackgroundImage = VelmeTro.Properties.Resources.box492x62;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(380, 62);
            this.pictureBox1.TabStop = false;
            // 
            // labelText
            // 
            this.labelText.AutoSize = true;
            this.labelText.Location = new Point(24, 80);
            this.labelText.Name = "labelText";
            this.labelText.Text = "You are logged on as";
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Font = new Font("Arial", 9F, FontStyle.Bold);
            this.labelUser.Location = new Point(24, 102);
            this.labelUser.Name = "labelUser";
            // 
            // labelMessage
            // 
            this.labelMessage.ForeColor = Color.Red;
            this.labelMessage.Location = new Point(24, 126);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(332, 30);
            // 
            // buttonDeregister
            // 
            this.buttonDeregister.Location = new Point(180, 166);
            this.buttonDeregister.Name = "buttonDeregister";
            this.buttonDeregister.Size = new Size(90, 23);
            this.buttonDeregister.TabIndex = 0;
            this.buttonDeregister.Text = "Log off";
            this.buttonDeregister.UseVisualStyleBackColor = true;
            this.buttonDeregister.Click += new EventHandler(this.ButtonDeregisterClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(276, 166);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancelClick);
            // 
            // DeRegistration
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(380, 206);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonDeregister);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeRegistration";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - Log off";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
