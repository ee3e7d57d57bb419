/*
 * Shows a fixed modal sign-up prompt with five choice buttons. Each click stores a code from one
 * to five in _dialogEndFlag and closes the dialog with OK. The caller then reads DialogEndFlag and
 * compares it with NagReturn. The text setters relabel four of the buttons and must be called
 * after construction, because InitializeComponent assigns the default labels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    public class NagScreen : Form 
    {
        private IContainer components;
        private Button buttonMailReg;
        private Button buttonCreateMyAccount;
        private Button buttonHaveAccount;
        private Button buttonRegisterLate;
        private Button button1;
        private PictureBox pictureBox1;
        private Label label3;
        private Label labelLockOption;
        private Panel panel1;

        /// <summary>
        /// Defaults to 4, the RegLate value, so closing the window without a button still reports
        /// Register Later, while DialogResult is Cancel.
        /// </summary>
        private int _dialogEndFlag = 4;

        public NagScreen()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            this.InitializeComponent();
            // Runs after InitializeComponent, so it overrides the designer's CenterScreen and
            // centers on the parent once the main form exists.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NagScreen));
            this.buttonMailReg = new Button();
            this.buttonCreateMyAccount = new Button();
            this.buttonHaveAccount = new Button();
            this.buttonRegisterLate = new Button();
            this.button1 = new Button();
            this.pictureBox1 = new PictureBox();
            this.label3 = new Label();
            this.labelLockOption = new Label();
            this.panel1 = new Panel();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonMailReg
            // 
            this.buttonMailReg.Location = new Point(112, 149);
            this.buttonMailReg.Name = "buttonMailReg";
            this.buttonMailReg.Size = new Size(163, 23);
            this.buttonMailReg.TabIndex = 3;
            this.buttonMailReg.Text = "Register via Email";
            this.buttonMailReg.UseVisualStyleBackColor = true;
            this.buttonMailReg.Click += new EventHandler(this.ButtonMailRegClick);
            // 
            // buttonCreateMyAccount
            // 
            this.buttonCreateMyAccount.Location = new Point(112, 179);
            this.buttonCreateMyAccount.Name = "buttonCreateMyAccount";
            this.buttonCreateMyAccount.Size = new Size(163, 23);
            this.buttonCreateMyAccount.TabIndex = 4;
            this.buttonCreateMyAccount.Text = "Create new BrataDor account";
            this.buttonCreateMyAccount.UseVisualStyleBackColor = true;
            this.buttonCreateMyAccount.Click += new EventHandler(this.ButtonCreateMyAccountClick);
            // 
            // buttonHaveAccount
            // 
            this.buttonHaveAccount.Location = new Point(112, 209);
            this.buttonHaveAccount.Name = "buttonHaveAccount";
            this.buttonHaveAccount.Size = new Size(163, 23);
            this.buttonHaveAccount.TabIndex = 5;
            this.buttonHaveAccount.Text = "I have an account";
            this.buttonHaveAccount.UseVisualStyleBackColor = true;
            this.buttonHaveAccount.Click += new EventHandler(this.ButtonHaveAccountClick);
            // 
            // buttonRegisterLate
            // 
            this.buttonRegisterLate.Location = new Point(112, 269);
            this.buttonRegisterLate.Name = "buttonRegisterLate";
            this.buttonRegisterLate.Size = new Size(163, 23);
            this.buttonRegisterLate.TabIndex = 6;
            this.buttonRegisterLate.Text = "Register Later";
            this.buttonRegisterLate.UseVisualStyleBackColor = true;
            this.buttonRegisterLate.Click += new EventHandler(this.ButtonRegisterLateClick);
            // 
            // button1
            // 
            this.button1.Location = new Point(112, 239);
            this.button1.Name = "button1";
            this.button1.Size = new Size(163, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "Activate";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.Button1Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.BackgroundImage = VelmeTro.Properties.Resources.box492x62;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Location = new Point(-62, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(454, 62);
            this.pictureBox1.TabIndex = 64;
            this.pictureBox1.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Arial", 9F);
            this.label3.ForeColor = Color.Black;
            this.label3.Location = new Point(34, 97);
            this.label3.Name = "label3";
            this.label3.Size = new Size(282, 15);
            this.label3.TabIndex = 3;
            this.label3.Text = "Please register to receive our free digital certificate";
            // 
            // labelLockOption
            // 
            this.labelLockOption.AutoSize = true;
            this.labelLockOption.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(163)));
            this.labelLockOption.ForeColor = Color.Black;
            this.labelLockOption.Location = new Point(35, 78);
            this.labelLockOption.Name = "labelLockOption";
            this.labelLockOption.Size = new Size(143, 15);
            this.labelLockOption.TabIndex = 2;
            this.labelLockOption.Text = "Thanks for using VelmeTro";
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.DimGray;
            this.panel1.Location = new Point(37, 129);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(313, 1);
            this.panel1.TabIndex = 65;
            // 
            // NagScreen
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(386, 309);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelLockOption);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.buttonRegisterLate);
            this.Controls.Add(this.buttonHaveAccount);
            this.Controls.Add(this.buttonCreateMyAccount);
            this.Controls.Add(this.buttonMailReg);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NagScreen";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Sign-up for a new DalriVio Account";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public string Title
        {
            set 
            {
            }
        }

        public string MailRegText
        {
            set { buttonMailReg.Text = value;
            }
        }

        public string RegNowText
        {
            set { buttonCreateMyAccount.Text = value;
            }
        }

        public string HaveAccountText
        {
            set { buttonHaveAccount.Text = value;
            }
        }

        public string RegisterLateText
        {
            set { buttonRegisterLate.Text = value;
            }
        }

        /// <summary>
        /// The DialogEndFlag values of the four sign-up choices and Activate.
        /// </summary>
        public enum NagReturn { SendAnEmail = 1, RegNow, HaveAccount, RegLate, Activate }

        /// <summary>
        /// Holds the last clicked choice. Because SendAnEmail is 1 and the enum counts on, RegNow
        /// is 2, HaveAccount 3, RegLate 4 and Activate 5, matching the handlers below.
        /// </summary>
        public int DialogEndFlag
        {
            get{ return _dialogEndFlag;}
        }

        void ButtonMailRegClick(object sender, EventArgs e)
        {
            _dialogEndFlag = 1;
            DialogResult = DialogResult.OK;
        }
        void ButtonCreateMyAccountClick(object sender, EventArgs e)
        {
            _dialogEndFlag = 2;
            DialogResult = DialogResult.OK;
        }
        void ButtonHaveAccountClick(object sender, EventArgs e)
        {
            _dialogEndFlag = 3;
            DialogResult = DialogResult.OK;
        }
        void ButtonRegisterLateClick(object sender, EventArgs e)
        {
            _dialogEndFlag = 4;
            DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Handles the Activate button; code 5 maps to NagReturn.Activate.
        /// </summary>
        void Button1Click(object sender, EventArgs e)
        {
            _dialogEndFlag = 5;
            DialogResult = DialogResult.OK;
        }
    }
}
