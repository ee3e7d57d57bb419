/*
 * A modal certificate dialog that shows each field as text in a value label beside a bold caption.
 * Callers fill the fields through write-only string properties, then show the form. Closing works
 * by setting DialogResult: the OK button or Enter gives OK, and Escape gives Cancel.
 */
namespace VelmeTro.UI
{
    using global::VelmeTro.Properties;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ViewCertificate : Form
    {
        private Button buttonOK;
        private IContainer components;
        private Label label10;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label9;
        private Label labelCommonName;
        private Label labelEmail;
        private Label labelIssuer;
        private Label labelOrganization;
        private Label labelOrganizationUnit_1;
        private Label labelOrganizationUnit_2;
        private Label labelSerialNumber;
        private Label labelSignatureAlgorithm;
        private Label labelSubjectCN;
        private Label labelSubjectOU;
        private Label labelTextAlgorithm;
        private Label labelTextSerialNumber;
        private Label labelTextVersion;
        private Label labelVersion;
        private Panel panel2;
        private PictureBox pictureBox1;

        public ViewCertificate()
        {
            this.InitializeComponent();
            // This runs after InitializeComponent, so it overrides the designer's CenterScreen. It
            // centres on the parent only when Program.MainForm is set.
            this.StartPosition = Program.MainForm == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            // On a modal form, setting DialogResult closes it and makes ShowDialog return OK.
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            // The components field is never assigned in this class, so the null check lets Dispose
            // run without it.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(ViewCertificate));
            this.buttonOK = new Button();
            this.labelTextVersion = new Label();
            this.labelTextSerialNumber = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label9 = new Label();
            this.label10 = new Label();
            this.labelIssuer = new Label();
            this.labelTextAlgorithm = new Label();
            this.labelVersion = new Label();
            this.labelSerialNumber = new Label();
            this.labelSignatureAlgorithm = new Label();
            this.labelOrganization = new Label();
            this.labelOrganizationUnit_1 = new Label();
            this.labelOrganizationUnit_2 = new Label();
            this.labelCommonName = new Label();
            this.labelEmail = new Label();
            this.labelSubjectCN = new Label();
            this.labelSubjectOU = new Label();
            this.pictureBox1 = new PictureBox();
            this.panel2 = new Panel();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.buttonOK.Location = new Point(0x177, 0x173);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(0x4b, 0x17);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "Ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.ButtonOkClick);
            this.labelTextVersion.AutoSize = true;
            this.labelTextVersion.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.labelTextVersion.Location = new Point(0x16, 80);
            this.labelTextVersion.Name = "labelTextVersion";
            this.labelTextVersion.Size = new Size(50, 15);
            this.labelTextVersion.TabIndex = 1;
            this.labelTextVersion.Text = "Version";
            this.labelTextSerialNumber.AutoSize = true;
            this.labelTextSerialNumber.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.labelTextSerialNumber.Location = new Point(20, 0x62);
            this.labelTextSerialNumber.Name = "labelTextSerialNumber";
            this.labelTextSerialNumber.Size = new Size(0x58, 15);
            this.labelTextSerialNumber.TabIndex = 8;
            this.labelTextSerialNumber.Text = "Serial Number";
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.label2.Location = new Point(0x16, 320);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x5e, 15);
            this.label2.TabIndex = 9;
            this.label2.Text = "Common Name";
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.label3.Location = new Point(0x16, 0x12c);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x68, 15);
            this.label3.TabIndex = 10;
            this.label3.Text = "Organization Unit";
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.label4.Location = new Point(0x16, 0x119);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x26, 15);
            this.label4.TabIndex = 11;
            this.label4.Text = "Email";
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Arial", 10f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.label5.ForeColor = Color.Black;
            this.label5.Location = new Point(0x15, 0xfe);
            this.label5.Name = "label5";
            this.label5.Size = new Size(0x3d, 0x10);
            this.label5.TabIndex = 12;
            this.label5.Text = "Subject";
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.label6.Location = new Point(0x16, 0xe2);
            this.label6.Name = "label6";
            this.label6.Size = new Size(0x5e, 15);
            this.label6.TabIndex = 13;
            this.label6.Text = "Common Name";
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.label7.Location = new Point(0x16, 0xd0);
            this.label7.Name = "label7";
            this.label7.Size = new Size(0x6b, 15);
            this.label7.TabIndex = 14;
            this.label7.Text = "Organization Unit ";
            this.label9.AutoSize = true;
            this.label9.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.label9.Location = new Point(0x16, 0xbd);
            this.label9.Name = "label9";
            this.label9.Size = new Size(0x68, 15);
            this.label9.TabIndex = 15;
            this.label9.Text = "Organization Unit";
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.label10.Location = new Point(0x16, 0xab);
            this.label10.Name = "label10";
            this.label10.Size = new Size(0x4f, 15);
            this.label10.TabIndex = 0x10;
            this.label10.Text = "Organization";
            this.labelIssuer.AutoSize = true;
            this.labelIssuer.Font = new Font("Arial", 10f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.labelIssuer.ForeColor = Color.Black;
            this.labelIssuer.Location = new Point(0x15, 0x92);
            this.labelIssuer.Name = "labelIssuer";
            this.labelIssuer.Size = new Size(0x34, 0x10);
            this.labelIssuer.TabIndex = 0x11;
            this.labelIssuer.Text = "Issuer";
            this.labelTextAlgorithm.AutoSize = true;
            this.labelTextAlgorithm.Font = new Font("Arial", 9f, FontStyle.Bold, GraphicsUnit.Point, 0xa3);
            this.labelTextAlgorithm.Location = new Point(0x15, 0x75);
            this.labelTextAlgorithm.Name = "labelTextAlgorithm";
            this.labelTextAlgorithm.Size = new Size(120, 15);
            this.labelTextAlgorithm.TabIndex = 0x12;
            this.labelTextAlgorithm.Text = "Signature Algorithm";
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new Point(0x91, 80);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(0x4b, 15);
            this.labelVersion.TabIndex = 0x13;
            this.labelVersion.Text = "labelVersion";
            this.labelSerialNumber.AutoSize = true;
            this.labelSerialNumber.Location = new Point(0x91, 0x61);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Size = new Size(0x6f, 15);
            this.labelSerialNumber.TabIndex = 20;
            this.labelSerialNumber.Text = "labelSerialNumber";
            this.labelSignatureAlgorithm.AutoSize = true;
            this.labelSignatureAlgorithm.Location = new Point(0x91, 0x75);
            this.labelSignatureAlgorithm.Name = "labelSignatureAlgorithm";
            this.labelSignatureAlgorithm.Size = new Size(0x8b, 15);
            this.labelSignatureAlgorithm.TabIndex = 0x15;
            this.labelSignatureAlgorithm.Text = "labelSignatureAlgorithm";
            this.labelOrganization.AutoSize = true;
            this.labelOrganization.Location = new Point(0x91, 0xab);
            this.labelOrganization.Name = "labelOrganization";
            this.labelOrganization.Size = new Size(0x67, 15);
            this.labelOrganization.TabIndex = 0x16;
            this.labelOrganization.Text = "labelOrganization";
            this.labelOrganizationUnit_1.AutoSize = true;
            this.labelOrganizationUnit_1.Location = new Point(0x91, 0xbd);
            this.labelOrganizationUnit_1.Name = "labelOrganizationUnit_1";
            this.labelOrganizationUnit_1.Size = new Size(0x8b, 15);
            this.labelOrganizationUnit_1.TabIndex = 0x17;
            this.labelOrganizationUnit_1.Text = "labelOrganizationUnit_1";
            this.labelOrganizationUnit_2.AutoSize = true;
            this.labelOrganizationUnit_2.Location = new Point(0x91, 0xd0);
            this.labelOrganizationUnit_2.Name = "labelOrganizationUnit_2";
            this.labelOrganizationUnit_2.Size = new Size(0x8b, 15);
            this.labelOrganizationUnit_2.TabIndex = 0x18;
            this.labelOrganizationUnit_2.Text = "labelOrganizationUnit_2";
            this.labelCommonName.AutoSize = true;
            this.labelCommonName.Location = new Point(0x91, 0xe2);
            this.labelCommonName.Name = "labelCommonName";
            this.labelCommonName.Size = new Size(120, 15);
            this.labelCommonName.TabIndex = 0x19;
            this.labelCommonName.Text = "labelCommonName";
            this.labelEmail.AutoSize = true;
            this.labelEmail.Location = new Point(0x91, 0x119);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new Size(0x42, 15);
            this.labelEmail.TabIndex = 0x1a;
            this.labelEmail.Text = "labelEmail";
            this.labelSubjectCN.AutoSize = true;
            this.labelSubjectCN.Location = new Point(0x91, 320);
            this.labelSubjectCN.Name = "labelSubjectCN";
            this.labelSubjectCN.Size = new Size(0x5d, 15);
            this.labelSubjectCN.TabIndex = 0x1b;
            this.labelSubjectCN.Text = "labelSubjectCN";
            this.labelSubjectOU.AutoSize = true;
            this.labelSubjectOU.Location = new Point(0x91, 0x12c);
            this.labelSubjectOU.Name = "labelSubjectOU";
            this.labelSubjectOU.Size = new Size(0x5d, 15);
            this.labelSubjectOU.TabIndex = 0x1c;
            this.labelSubjectOU.Text = "labelSubjectOU";
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.BackgroundImage = Resources.box492x62;
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x1e0, 0x3e);
            this.pictureBox1.TabIndex = 0x41;
            this.pictureBox1.TabStop = false;
            this.panel2.BackColor = Color.DimGray;
            this.panel2.Location = new Point(0x18, 0x15f);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0x1a8, 1);
            this.panel2.TabIndex = 0x42;
            base.AcceptButton = this.buttonOK;
            base.AutoScaleDimensions = new SizeF(7f, 15f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1da, 0x19b);
            base.Controls.Add(this.panel2);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.buttonOK);
            base.Controls.Add(this.labelSubjectOU);
            base.Controls.Add(this.labelSubjectCN);
            base.Controls.Add(this.labelEmail);
            base.Controls.Add(this.labelCommonName);
            base.Controls.Add(this.labelOrganizationUnit_2);
            base.Controls.Add(this.labelOrganizationUnit_1);
            base.Controls.Add(this.labelOrganization);
            base.Controls.Add(this.labelSignatureAlgorithm);
            base.Controls.Add(this.labelSerialNumber);
            base.Controls.Add(this.labelVersion);
            base.Controls.Add(this.labelTextAlgorithm);
            base.Controls.Add(this.labelIssuer);
            base.Controls.Add(this.label10);
            base.Controls.Add(this.label9);
            base.Controls.Add(this.label7);
            base.Controls.Add(this.label6);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.labelTextSerialNumber);
            base.Controls.Add(this.labelTextVersion);
            base.Font = new Font("Arial", 9f);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ViewCertificate";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VelmeTro - View Certificate";
            base.KeyPreview = true;
            base.KeyPress += new KeyPressEventHandler(this.ViewCertificateKeyPress);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// The setters only copy text into labels. Any field left unset keeps its designer
        /// placeholder, such as "labelVersion", so set every field before showing the form.
        /// </summary>
        public string Version
        {
            set
            {
                this.labelVersion.Text = value;
            }
        }

        public string SerialNumber
        {
            set
            {
                this.labelSerialNumber.Text = value;
            }
        }

        public string SignatureAlgorithm
        {
            set
            {
                this.labelSignatureAlgorithm.Text = value;
            }
        }

        /// <summary>
        /// By vertical position, Organization, both unit properties and CommonName sit under the
        /// Issuer heading. Email, SubjectOu and SubjectCn sit under the Subject heading.
        /// </summary>
        public string Organization
        {
            set
            {
                this.labelOrganization.Text = value;
            }
        }

        public string OrganizationUnit1
        {
            set
            {
                this.labelOrganizationUnit_1.Text = value;
            }
        }

        public string OrganizationUnit2
        {
            set
            {
                this.labelOrganizationUnit_2.Text = value;
            }
        }

        public string CommonName
        {
            set
            {
                this.labelCommonName.Text = value;
            }
        }

        public string Email
        {
            set
            {
                this.labelEmail.Text = value;
            }
        }

        public string SubjectCn
        {
            set
            {
                this.labelSubjectCN.Text = value;
            }
        }

        public string SubjectOu
        {
            set
            {
                this.labelSubjectOU.Text = value;
            }
        }

        /// <summary>
        /// This replaces the button's designer caption "Ok"; the result it returns stays
        /// DialogResult.OK.
        /// </summary>
        public string DialogOkText
        {
            set
            {
                this.buttonOK.Text = value;
            }
        }

        /// <summary>
        /// KeyPreview is set, so this sees keys even when a child control has focus. Keys other
        /// than Enter and Escape are ignored.
        /// </summary>
        private void ViewCertificateKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.DialogResult = DialogResult.OK;
            }
            else if (e.KeyChar == '\x001b')
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }
    }
}
