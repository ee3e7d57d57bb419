namespace VelmeTro.UI
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Data;
    using System.Drawing;
    using VelmeTro.BL.Entity;
    using VelmeTro.Framework.Ultility;
    using Image = System.Drawing.Image;

    public class NewField : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label fieldName;
        private TextBox textFieldName;
        private Label fieldValue;
        private Label labelFieldType;
        private ComboBox lookUpEditFieldType;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private Button buttonOK;
        private Button buttonClear;
        private Button buttonCancel;
        private string _fieldType;
        private DataTable _fieldTypeList;
        private DataTable _currency;
        private DataTable _accountType;
        private DataTable _cardType;
        private Control _valueControl;
        private TextBox _picEditText;
        private Panel _picButton;
        private Button _loadButton;
        private Panel _browseButton;
        private Label _imageUrl;

        private int orgHeight;
        private const int NotePadding = 200;
        private const int PhotoPadding = NotePadding - 52;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewField));
            radioButton1 = new RadioButton();
            radioButton2 = new RadioButton();
            fieldName = new Label();
            fieldValue = new Label();
            labelFieldType = new Label();
            textFieldName = new TextBox();
            lookUpEditFieldType = new ComboBox();
            buttonOK = new Button();
            buttonClear = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // radioButton1
            // 
            radioButton1.AutoSize = true;
            radioButton1.BackColor = Color.Transparent;
            radioButton1.Checked = true;
            radioButton1.Location = new Point(109, 84);
            radioButton1.Name = "radioButton1";
            radioButton1.Size = new Size(93, 19);
            radioButton1.TabIndex = 2;
            radioButton1.TabStop = true;
            radioButton1.Text = "Local Image";
            radioButton1.UseVisualStyleBackColor = false;
            radioButton1.Visible = false;
            radioButton1.CheckedChanged += RadioButton1CheckedChanged;
            // 
            // radioButton2
            // 
            radioButton2.Location = new Point(208, 84);
            radioButton2.Name = "radioButton2";
            radioButton2.Size = new Size(80, 19);
            radioButton2.TabIndex = 2;
            radioButton2.Text = "Image Url";
            // 
            // fieldName
            // 
            fieldName.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            fieldName.ForeColor = Color.Black;
            fieldName.Location = new Point(13, 51);
            fieldName.Name = "fieldName";
            fieldName.Size = new Size(76, 21);
            fieldName.TabIndex = 1;
            fieldName.Text = "Name";
            // 
            // fieldValue
            // 
            fieldValue.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            fieldValue.ForeColor = Color.Black;
            fieldValue.Location = new Point(12, 84);
            fieldValue.Name = "fieldValue";
            fieldValue.Size = new Size(91, 19);
            fieldValue.TabIndex = 1;
            fieldValue.Text = "Default Value";

            // 
            // labelFieldType
            // 
            labelFieldType.Font = new Font("Arial", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            labelFieldType.ForeColor = Color.Black;
            labelFieldType.Location = new Point(13, 20);
            labelFieldType.Name = "labelFieldType";
            labelFieldType.Size = new Size(69, 23);
            labelFieldType.TabIndex = 16;
            labelFieldType.Text = "Type";
            // 
            // textFieldName
            // 
            textFieldName.Location = new Point(109, 51);
            textFieldName.Name = "textFieldName";
            textFieldName.Size = new Size(214, 21);
            textFieldName.TabIndex = 1;
            textFieldName.KeyPress += TextFieldNameKeyPress;
            // 
            // lookUpEditFieldType
            // 
            lookUpEditFieldType.Location = new Point(109, 20);
            lookUpEditFieldType.Name = "lookUpEditFieldType";
            lookUpEditFieldType.Size = new Size(214, 23);
            lookUpEditFieldType.TabIndex = 0;
            // 
            // buttonOK
            // 
            buttonOK.Location = new Point(111, 119);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(70, 23);
            buttonOK.TabIndex = 35;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonClear
            // 
            buttonClear.Location = new Point(262, 119);
            buttonClear.Name = "buttonClear";
            buttonClear.Size = new Size(70, 23);
            buttonClear.TabIndex = 36;
            buttonClear.Text = "Clear";
            buttonClear.UseVisualStyleBackColor = true;
            buttonClear.Click += ClearClick;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new Point(186, 119);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(70, 23);
            buttonCancel.TabIndex = 37;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += CancelClick;
            // 
            // NewField
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(355, 160);
            Controls.Add(buttonCancel);
            Controls.Add(buttonClear);
            Controls.Add(buttonOK);
            Controls.Add(radioButton1);
            Controls.Add(radioButton2);
            Controls.Add(fieldName);
            Controls.Add(fieldValue);
            Controls.Add(labelFieldType);
            Controls.Add(textFieldName);
            Controls.Add(lookUpEditFieldType);
            DoubleBuffered = true;
            Font = new Font("Arial", 9F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NewField";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "New Field";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        public NewField(string fieldType)
        {
            InitializeComponent();
            StartPosition = Program.MainForm != null?FormStartPosition.CenterParent:FormStartPosition.CenterScreen;
            orgHeight = Height;
            CreateValueControl(fieldType);
        }

        public void CreateValueControl(string fieldType)
        {
            buttonClear.Visible = radioButton1.Visible = radioButton2.Visible = false;
            // A photo field starts again on the local image.
            radioButton1.Checked = true;
            if (_valueControl != null)
            {
                Controls.Remove(_valueControl);
                _valueControl.Dispose();
                _valueControl = null;
                Controls.Remove(_browseButton);
                if (_browseButton != null) _browseButton.Dispose();
                _browseButton = null;
                Controls.Remove(_picEditText);
                if (_picEditText != null) _picEditText.Dispose();
                _picEditText = null;
                Controls.Remove(_picButton);
                if (_picButton != null) _picButton.Dispose();
                _picButton = null;
                Controls.Remove(_imageUrl);
                if (_imageUrl != null) _imageUrl.Dispose();
                _imageUrl = null;
            }

            _fieldType = fieldType;
            if(fieldType == FieldType.Photo)
            {
                buttonClear.Visible = radioButton1.Visible = radioButton2.Visible = true;

                _valueControl = new PictureBox()
                                {
                                    BackColor = Color.WhiteSmoke,
                                    BackgroundImageLayout = ImageLayout.Stretch,
                                    BorderStyle = BorderStyle.FixedSingle,
                                    Size = new Size(128, 128),
                                    Location =
                                        new Point(textFieldName.Location.X,
                                                  radioButton1.Location.Y + radioButton1.Height + 5)
                                };
                Controls.Add(_valueControl);

                _picEditText = new TextBox
                               {
                                   Location = new Point(_valueControl.Location.X, _valueControl.Location.Y + _valueControl.Height + 5),
                                   Width = textFieldName.Width,
                                   Visible = false
                               };
                Controls.Add(_picEditText);

                _imageUrl = new Label
                            {
                                Text = @"Url",
                                Location = new Point(labelFieldType.Location.X, _valueControl.Location.Y + _valueControl.Height + 10),
                                Visible = false,
                                Font = labelFieldType.Font

                            };
                Controls.Add(_imageUrl);

                _picButton = new Panel()
                             {
                                 BackColor = Color.Transparent,
                                 BackgroundImageLayout = ImageLayout.Stretch,
                                 Size = new Size(60, _picEditText.Height),
                                 Dock = DockStyle.None,
                                 Location = new Point(_picEditText.Location.X + _picEditText.Width + 1, _picEditText.Location.Y)
                             };
                _loadButton = new Button
                               {
                                   Text = @"Load",
                                   Dock = DockStyle.Fill,
                                   Visible = false
                               };
                _picButton.Controls.Add(_loadButton);
                _picButton.Visible = false;
                Controls.Add(_picButton);

                _browseButton = new Panel
                                {
                                    BackColor = Color.Transparent,
                                    BackgroundImageLayout = ImageLayout.Stretch,
                                    Size = new Size(38, _picEditText.Height),
                                    Name = "value",
                                    TabIndex = 3,
                                    Dock = DockStyle.None,
                                    Location = new Point(_valueControl.Location.X + _valueControl.Width + 1, _valueControl.Location.Y)
                                };
                Button  b = new Button
                            {
                                Text = @"...",
                                Dock = DockStyle.Fill
                            };
                _browseButton.Controls.Add(b);
                Controls.Add(_browseButton);

                buttonOK.Location = new Point(buttonOK.Location.X, _picEditText.Location.Y + _picEditText.Height - 10);
                buttonCancel.Location = new Point(buttonCancel.Location.X, _picEditText.Location.Y + _picEditText.Height - 10);
                buttonClear.Location = new Point(buttonClear.Location.X, _picEditText.Location.Y + _picEditText.Height - 10);

                buttonOK.TabIndex = 5;
                buttonCancel.TabIndex = 6;
                buttonClear.TabIndex = 7;

                MaximumSize = new Size(Width, Height + PhotoPadding);
                Size = new Size(Width, orgHeight + PhotoPadding);
            }
            else if (fieldType == FieldType.Note)
            {
                _valueControl = new RichTextBox()
                                {
                                    Name = "value",
                                    TabIndex = 2,
                                    Size = new Size(textFieldName.Width, textFieldName.Width),
                                    Location = new Point(textFieldName.Location.X, textFieldName.Location.Y + textFieldName.Height + 5)
                                };
                Controls.Add(_valueControl);

                buttonOK.Location = new Point(buttonOK.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                buttonCancel.Location = new Point(buttonCancel.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                MaximumSize = new Size(Width, Height + NotePadding);
                Size = new Size(Width, orgHeight + NotePadding);
            }
            else if (fieldType == FieldType.Date)
            {
                _valueControl = new DateTimePicker()
                                {
                                    Format = DateTimePickerFormat.Custom,
                                    CustomFormat = "yyyy-MM-dd",
                                    Name = "value",
                                    TabIndex = 2,
                                    Width = textFieldName.Width,
                                    Location = new Point(textFieldName.Location.X, textFieldName.Location.Y + textFieldName.Height + 5)
                                };
                Controls.Add(_valueControl);

                buttonOK.Location = new Point(buttonOK.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                buttonCancel.Location = new Point(buttonCancel.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                MaximumSize = new Size(Width, orgHeight);
                Size = new Size(Width, orgHeight);

            }
            else if (fieldType == FieldType.Currency || fieldType == FieldType.AccountType || fieldType == FieldType.CreditCard)
            {
                _valueControl = new ComboBox();
                if (fieldType == FieldType.Currency)
                {
                    ((ComboBox)_valueControl).DisplayMember = "name";
                    ((ComboBox)_valueControl).ValueMember = "id";
                    ((ComboBox)_valueControl).DataSource = _currency;
                }
                else if (fieldType == FieldType.AccountType)
                {
                    ((ComboBox)_valueControl).DisplayMember = "name";
                    ((ComboBox)_valueControl).ValueMember = "id";
                    ((ComboBox)_valueControl).DataSource = _accountType;
                }
                else
                {
                    ((ComboBox)_valueControl).DisplayMember = "name";
                    ((ComboBox)_valueControl).ValueMember = "id";
                    ((ComboBox)_valueControl).DataSource = _cardType;
                }
                _valueControl.Name = "value";
                _valueControl.TabIndex = 2;
                _valueControl.Width = textFieldName.Width;
                _valueControl.Location = new Point(textFieldName.Location.X, textFieldName.Location.Y + textFieldName.Height + 5);
                Controls.Add(_valueControl);

                buttonOK.Location = new Point(buttonOK.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                buttonCancel.Location = new Point(buttonCancel.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                MaximumSize = new Size(Width, orgHeight);
                Size = new Size(Width, orgHeight);
            }
            else if (fieldType == FieldType.Password)
            {
                _valueControl = new TextBox()
                                {
                                    Name = "value",
                                    TabIndex = 2,
                                    PasswordChar = '*',
                                    Width = textFieldName.Width,
                                    Location = new Point(textFieldName.Location.X, textFieldName.Location.Y + textFieldName.Height + 5)
                                };
                _valueControl.KeyPress += TextValueKeyPress;
                Controls.Add(_valueControl);

                buttonOK.Location = new Point(buttonOK.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                buttonCancel.Location = new Point(buttonCancel.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                MaximumSize = new Size(Width, orgHeight);
                Size = new Size(Width, orgHeight);
            }
            else
            {
                _valueControl = new TextBox();
                _valueControl.KeyPress += TextValueKeyPress;

                _valueControl.Name = "value";
                _valueControl.TabIndex = 2;
                _valueControl.Width = textFieldName.Width;
                _valueControl.Location = new Point(textFieldName.Location.X, textFieldName.Location.Y + textFieldName.Height + 5);
                Controls.Add(_valueControl);

                buttonOK.Location = new Point(buttonOK.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                buttonCancel.Location = new Point(buttonCancel.Location.X, _valueControl.Location.Y + _valueControl.Height + 5);
                MaximumSize = new Size(Width, orgHeight);
                Size = new Size(Width, orgHeight);
            }
            MaximumSize = new Size(Width, Height);
            MinimumSize = new Size(Width, Height);

        }

        public void AddCurrency(DataTable dataSource)
        {
            if (dataSource == null) return;
            _currency = new DataTable();
            _currency.Columns.Add("id");
            _currency.Columns.Add("name");
            foreach (DataRow dr in dataSource.Rows)
            {
                DataRow drResult = _currency.NewRow();
                drResult["id"] = dr["id"];
                drResult["name"] = dr["id"] + @" - " + dr["name"];
                _currency.Rows.Add(drResult);
            }
        }

        public void AddAccountType(DataTable dataSource)
        {
            if (dataSource == null) return;
            _accountType = new DataTable();
            _accountType.Columns.Add("id");
            _accountType.Columns.Add("name");
            foreach (DataRow dr in dataSource.Rows)
            {
                DataRow drResult = _accountType.NewRow();
                drResult["id"] = dr["id"];
                drResult["name"] = dr["name"];
                _accountType.Rows.Add(drResult);
            }
        }

        public void AddCardType(DataTable dataSource)
        {
            if (dataSource == null) return;
            _cardType = new DataTable();
            _cardType.Columns.Add("id");
            _cardType.Columns.Add("name");
            foreach (DataRow dr in dataSource.Rows)
            {
                DataRow drResult = _cardType.NewRow();
                drResult["id"] = dr["id"];
                drResult["name"] = dr["name"];
                _cardType.Rows.Add(drResult);
            }
        }

        public void AddFieldType(DataTable fieldType)
        {
            if (fieldType == null) return;
            _fieldTypeList = new DataTable();
            _fieldTypeList.Columns.Add("id");
            _fieldTypeList.Columns.Add("name");
            foreach (DataRow dr in fieldType.Rows)
            {
                DataRow drResult = _fieldTypeList.NewRow();
                drResult["id"] = dr["id"];
                drResult["name"] = dr["name"];
                _fieldTypeList.Rows.Add(drResult);
            }
            // add to control list
            lookUpEditFieldType.DataSource = _fieldTypeList;
            lookUpEditFieldType.DisplayMember = "name";
            lookUpEditFieldType.ValueMember = "id";
            lookUpEditFieldType.SelectedIndex = 0;
        }

        public string GetFieldTypeId()
        {
            return (string)lookUpEditFieldType.SelectedValue;
        }

        public void SetFieldTypeId(string fieldTypeId)
        {
            _fieldType = fieldTypeId;
        }

        public string FieldName { get { return textFieldName.Text; } }
        public string FieldValue
        {
            get
            {
                if (Controls["value"] != null)
                {
                    if (_fieldType != null && (_fieldType == FieldType.Photo))
                    {
                        return _valueControl != null && _valueControl.BackgroundImage != null
                            ? Utils.ImageToString(_valueControl.BackgroundImage)
                            : string.Empty;
                    }

                    if (_fieldType != null && _fieldType == FieldType.Note)
                        return ((RichTextBox) Controls["value"]).Text;

                    if (_fieldType != null && _fieldType == FieldType.Date)
                        return ((DateTimePicker) Controls["value"]).Text;

                    if (_fieldType != null && (_fieldType == FieldType.Currency || _fieldType == FieldType.AccountType || _fieldType == FieldType.CreditCard))
                        return Convert.ToString(((ComboBox)Controls["value"]).SelectedValue);

                    if (_fieldType != null && _fieldType == FieldType.Password)
                        return ((TextBox) Controls["value"]).Text;

                    return ((TextBox)Controls["value"]).Text;
                }
                return string.Empty;
            }
        }

        public bool IsMandatory { get { return false; } }

        public bool IsSearchable
        {
            get { return _fieldType != FieldType.Photo; }
        }
        public bool IsSubtitle { get { return false; } }

        public void SetOkClick(EventHandler onClick)
        {
            buttonOK.Click += onClick;
        }

        private void CancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        public void SetLookUpEditFieldTypeEditValueChanged(EventHandler onChanged)
        {
            lookUpEditFieldType.SelectedIndexChanged += onChanged;
        }

        public void SetBrowseImageHandler(EventHandler onClick)
        {
            if (_browseButton != null) _browseButton.Controls[0].Click += onClick;
        }

        public void SetPickImageHandler(EventHandler onClick)
        {
            if (_picButton != null) _picButton.Controls[0].Click += onClick;
        }

        public string GetPicImgUrl()
        {
            return _picEditText != null ? _picEditText.Text : string.Empty;
        }

        public void SetValueControlImage(Image image)
        {
            if (_valueControl != null)
            {
                _valueControl.BackgroundImage = image;
                _valueControl.BackColor = Color.WhiteSmoke;
                _valueControl.BackgroundImageLayout = ImageLayout.Stretch;
            }
        }

        public void ResetValueControlImage()
        {
            if (_valueControl != null)
            {
                _valueControl.BackgroundImage = null;
                _valueControl.BackColor = Color.WhiteSmoke;
            }
        }

        public string DialogTitle
        {
            set { Text = value; }
        }

        private void TextFieldNameKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') // ENTER
            {
                if (_valueControl != null) _valueControl.Focus();
            }
        }

        private void TextValueKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') // ENTER
            {
                if (string.IsNullOrEmpty(textFieldName.Text))
                {
                    textFieldName.Focus();
                }
                else
                {
                    buttonOK.Focus();
                }
            }
        }

        private void RadioButton1CheckedChanged(object sender, EventArgs e)
        {
            SetImageSource(!radioButton1.Checked);
        }

        private void SetImageSource(bool fromUrl)
        {
            _imageUrl.Visible = _picEditText.Visible = _picButton.Visible = _loadButton.Visible = fromUrl;
            _browseButton.Visible = !fromUrl;
            if (fromUrl)
            {
                buttonOK.Location = new Point(buttonOK.Location.X, _picEditText.Location.Y + _picEditText.Height + 5);
                buttonCancel.Location = new Point(buttonCancel.Location.X, _picEditText.Location.Y + _picEditText.Height + 5);
                buttonClear.Location = new Point(buttonClear.Location.X, _picEditText.Location.Y + _picEditText.Height + 5);
            }
            else
            {
                buttonOK.Location = new Point(buttonOK.Location.X, _picEditText.Location.Y + _picEditText.Height - 10);
                buttonCancel.Location = new Point(buttonCancel.Location.X, _picEditText.Location.Y + _picEditText.Height - 10);
                buttonClear.Location = new Point(buttonClear.Location.X, _picEditText.Location.Y + _picEditText.Height - 10);
            }
        }

        private void ClearClick(object sender, EventArgs e)
        {
            if (_valueControl == null) return;
            _valueControl.BackgroundImage = null;
            _valueControl.BackColor = Color.WhiteSmoke;
            _valueControl.BackgroundImageLayout = ImageLayout.Stretch;
        }
    }
}
