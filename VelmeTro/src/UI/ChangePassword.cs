/*
 * Change-password dialog that a controller drives from outside. The controller hooks its own
 * handlers onto the buttons, the new password box and key presses, writes generated passwords and
 * strength levels in, and reads the three entered passwords back. NewPassword and CheckGenClick
 * share the _generated field, so a generated password counts as confirmed only until the user
 * edits it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelmeTro.UI
{
    /// <summary>
    /// Change master password dialog. OK, Remove password, Enter and Esc go to the handlers the
    /// controller maps, which close the dialog themselves; only Cancel closes it here.
    /// </summary>
    public class ChangePassword : Form
    {
        private IContainer components;
        private Label labelOldPassword;
        private TextBox textBoxOldPassword;
        private Label labelNewPassword;
        private TextBox textBoxNewPassword;
        private Button buttonGenerate;
        private Label labelRetypePassword;
        private TextBox textBoxRetypePassword;
        private Label labelStrength;
        private Panel panelStrength;
        private Label labelStrengthValue;
        private Button buttonRemove;
        private Button buttonOk;
        private Button buttonCancel;

        /// <summary>
        /// The last value put in the new password box through NewPassword (a generated one).
        /// </summary>
        private string _generated;

        public ChangePassword()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, so it replaces the designer's CenterScreen; once the
            // main window exists the dialog centres over its parent.
            StartPosition = (Program.MainForm != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen);
            // The designer leaves the strength value label without text, so this shows Weak and
            // sizes the bar before the first keystroke.
            SetPassStrongIndicator(0);
        }

        public string DialogTitle
        {
            set { Text = value; }
        }

        public string GenPassText
        {
            set { buttonGenerate.Text = value; }
        }

        public string OldPassword
        {
            get { return textBoxOldPassword.Text; }
        }

        public string NewPassword
        {
            get { return textBoxNewPassword.Text; }
            set
            {
                // Stored before Text is set because setting Text raises TextChanged, so a handler
                // that reads CheckGenClick already sees the new value.
                _generated = value;
                textBoxNewPassword.Text = value;
            }
        }

        public string RetypePassword
        {
            get { return textBoxRetypePassword.Text; }
        }

        /// <summary>
        /// True while the new password is still the generated one, which needs no retyping.
        /// </summary>
        public bool CheckGenClick
        {
            // False before any generation, and false after any edit that makes the box differ from
            // the stored value, until NewPassword is set again.
            get { return _generated != null && textBoxNewPassword.Text == _generated; }
        }

        /// <summary>
        /// Shows the new password in clear.
        /// </summary>
        public void ShowPass()
        {
            // A '\0' PasswordChar turns masking off, and nothing here turns it back on.
            textBoxNewPassword.PasswordChar = '\0';
        }

        /// <summary>
        /// Fills the retype box with the new password and shows it in clear.
        /// </summary>
        public void ShowRetypePass()
        {
            // Copying first makes RetypePassword equal NewPassword, so a comparison of the two
            // matches.
            textBoxRetypePassword.Text = textBoxNewPassword.Text;
            textBoxRetypePassword.PasswordChar = '\0';
        }

        public void SetFocus()
        {
            textBoxNewPassword.Focus();
            // Selecting all lets the next typing replace the whole value, such as a generated one.
            textBoxNewPassword.SelectAll();
        }

        /// <summary>
        /// Strength shown under the new password: 0 weak, 1 medium, 2 strong.
        /// </summary>
        public void SetPassStrongIndicator(int level)
        {
            string[] texts = { "Weak", "Medium", "Strong" };
            Color[] colors = { Color.Red, Color.Orange, Color.Green };
            // Out-of-range levels are clamped: 5 shows Strong and -1 shows Weak.
            level = Math.Max(0, Math.Min(2, level));
            labelStrengthValue.Text = texts[level];
            panelStrength.BackColor = colors[level];
            // Bar width grows with the level: 0 gives 50, 1 gives 100 and 2 gives 150 pixels, so
            // from x 160 it ends at 310, before the value label at 316.
            panelStrength.Width = 50 * (level + 1);
        }

        public void SetEventPassGen(EventHandler handler)
        {
            // These Set and Map methods add handlers with +=, so mapping the same handler twice
            // runs it twice per event.
            buttonGenerate.Click += handler;
        }

        public void SetEventPassTextChange(EventHandler handler)
        {
            textBoxNewPassword.TextChanged += handler;
        }

        public void MapEventOkClick(EventHandler handler)
        {
            buttonOk.Click += handler;
        }

        public void MapEventBtnRemoveClick(EventHandler handler)
        {
            buttonRemove.Click += handler;
        }

        /// <summary>
        /// Key presses in the three password boxes (the controller acts on Enter and Esc).
        /// </summary>
        public void MapEventKeyPress(KeyPressEventHandler handler)
        {
            // The same handler goes on all three boxes, so Enter or Esc reaches the controller
            // whichever box has focus.
            textBoxOldPassword.KeyPress += handler;
            textBoxNewPassword.KeyPress += handler;
            textBoxRetypePassword.KeyPress += handler;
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
            this.labelOldPassword = new Label();
            this.textBoxOldPassword = new TextBox();
            this.labelNewPassword = new Label();
            this.textBoxNewPassword = new TextBox();
            this.buttonGenerate = new Button();
            this.labelRetypePassword = new Label();
            this.textBoxRetypePassword = new TextBox();
            this.labelStrength = new Label();
            this.panelStrength = new Panel();
            this.labelStrengthValue = new Label();
            this.buttonRemove = new Button();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelOldPassword
            // 
            this.labelOldPassword.AutoSize = true;
            this.labelOldPassword.Location = new Point(20, 23);
            this.labelOldPassword.Name = "labelOldPassword";
            this.labelOldPassword.TabIndex = 0;
            this.labelOldPassword.Text = "Current password:";
            // 
            // textBoxOldPassword
            // 
            this.textBoxOldPassword.Location = new Point(160, 20);
            this.textBoxOldPassword.Name = "textBoxOldPassword";
            this.textBoxOldPassword.PasswordChar = '*';
            this.textBoxOldPassword.Size = new Size(200, 21);
            this.textBoxOldPassword.TabIndex = 1;
            // 
            // labelNewPassword
            // 
            this.labelNewPassword.AutoSize = true;
            this.labelNewPassword.Location = new Point(20, 53);
            this.labelNewPassword.Name = "labelNewPassword";
            this.labelNewPassword.TabIndex = 2;
            this.labelNewPassword.Text = "New password:";
            // 
            // textBoxNewPassword
            // 
            this.textBoxNewPassword.Location = new Point(160, 50);
            this.textBoxNewPassword.Name = "textBoxNewPassword";
            this.textBoxNewPassword.PasswordChar = '*';
            this.textBoxNewPassword.Size = new Size(200, 21);
            this.textBoxNewPassword.TabIndex = 3;
            // 
            // buttonGenerate
            // 
            this.buttonGenerate.Location = new Point(366, 49);
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.Size = new Size(75, 23);
            this.buttonGenerate.TabIndex = 4;
            this.buttonGenerate.Text = "Generate";
            this.buttonGenerate.UseVisualStyleBackColor = true;
            // 
            // labelRetypePassword
            // 
            this.labelRetypePassword.AutoSize = true;
            this.labelRetypePassword.Location = new Point(20, 83);
            this.labelRetypePassword.Name = "labelRetypePassword";
            this.labelRetypePassword.TabIndex = 5;
            this.labelRetypePassword.Text = "Retype new password:";
            // 
            // textBoxRetypePassword
            // 
            this.textBoxRetypePassword.Location = new Point(160, 80);
            this.textBoxRetypePassword.Name = "textBoxRetypePassword";
            this.textBoxRetypePassword.PasswordChar = '*';
            this.textBoxRetypePassword.Size = new Size(200, 21);
            this.textBoxRetypePassword.TabIndex = 6;
            // 
            // labelStrength
            // 
            this.labelStrength.AutoSize = true;
            this.labelStrength.Location = new Point(20, 113);
            this.labelStrength.Name = "labelStrength";
            this.labelStrength.TabIndex = 7;
            this.labelStrength.Text = "Password strength:";
            // 
            // panelStrength
            // 
            this.panelStrength.Location = new Point(160, 116);
            this.panelStrength.Name = "panelStrength";
            this.panelStrength.Size = new Size(50, 10);
            this.panelStrength.TabIndex = 8;
            // 
            // labelStrengthValue
            // 
            this.labelStrengthValue.AutoSize = true;
            this.labelStrengthValue.Location = new Point(316, 113);
            this.labelStrengthValue.Name = "labelStrengthValue";
            this.labelStrengthValue.TabIndex = 9;
            // 
            // buttonRemove
            // 
            this.buttonRemove.Location = new Point(20, 150);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new Size(130, 23);
            this.buttonRemove.TabIndex = 10;
            this.buttonRemove.Text = "Remove password";
            this.buttonRemove.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(285, 150);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 11;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(366, 150);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 12;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // ChangePassword
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(460, 190);
            this.Controls.Add(this.labelOldPassword);
            this.Controls.Add(this.textBoxOldPassword);
            this.Controls.Add(this.labelNewPassword);
            this.Controls.Add(this.textBoxNewPassword);
            this.Controls.Add(this.buttonGenerate);
            this.Controls.Add(this.labelRetypePassword);
            this.Controls.Add(this.textBoxRetypePassword);
            this.Controls.Add(this.labelStrength);
            this.Controls.Add(this.panelStrength);
            this.Controls.Add(this.labelStrengthValue);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Font = new Font("Arial", 9F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangePassword";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Change master password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
