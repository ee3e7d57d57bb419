/*
 * Builds the main window in code and gives controllers methods to fill its three panes:
 * categories, the items of a category, and the fields of an item. It also reads the user's edits
 * back. Each detail row is a panel in panelFields whose Tag is a FieldRow; DetailFields, FindRow
 * and FieldIsExisted all walk these tags instead of keeping separate state. Password, PIN and
 * photo rows hold a small panel whose name carries the row's Key, the same key that
 * ChangePasswordStatusField and SetFieldImage match through FindRow. An application-wide message
 * filter restarts the idle timer on keyboard or mouse input, and each idle tick calls
 * AuthenticateControler when auto-lock applies. The currency, account-type and card-type lists
 * must be filled before rows that use them are added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using VelmeTro.Control;
using VelmeTro.DAO;
using VelmeTro.Framework;
using VelmeTro.Framework.Log;
using VelmeTro.Framework.Ultility;
using VelmeTro.UI;
using Ctl = System.Windows.Forms.Control;
using Field = VelmeTro.BL.Entity.Field;
using FieldType = VelmeTro.BL.Entity.FieldType;

namespace VelmeTro
{
    /// <summary>
    /// The main window: categories, the items of the chosen category and the fields of the chosen
    /// item. LoginControler fills it after login; the menu reaches the other controllers.
    /// </summary>
    internal class FrmMainScreen : Form, IMessageFilter
    {
        /// <summary>
        /// Owns both timers, so disposing the form also disposes them.
        /// </summary>
        private IContainer components;
        private MenuStrip menuMain;
        private ToolStripMenuItem menuAbout;
        private ListBox listCategories;
        private Button btnDeleteCategory;
        private ItemListBox listItems;
        private Label labelEmptyItems;
        private Label labelSort;
        private Label labelTotal;
        private Label labelItemDetail;
        private Button btnView;
        private Button btnAddField;
        private Button btnSave;
        private FlowLayoutPanel panelFields;
        private StatusStrip statusMain;
        private ToolStripStatusLabel labelLicense;
        private Timer timerIdle;
        private Timer timerStartup;
        /// <summary>
        /// Holds the handler StartTimer attached so StopTimer can detach that exact delegate;
        /// otherwise a second StartTimer would leave the first handler firing too.
        /// </summary>
        private EventHandler _startupTick;

        /// <summary>False while the session has no master password ("nopassword").</summary>
        private bool _autoLock;
        /// <summary>True while the idle handler (and its unlock dialog) runs, so ticks then do nothing.</summary>
        private bool _locking;
        /// <summary>Counts the rows of fields not stored yet, which get the keys new1, new2...</summary>
        private int _newRows;

        /// <summary>
        /// These lists are copied into a combo box only when a row is built, so entries added later
        /// never reach rows already shown.
        /// </summary>
        private readonly List<Lookup> _currencies = new List<Lookup>();
        private readonly List<Lookup> _accountTypes = new List<Lookup>();
        private readonly List<Lookup> _cardTypes = new List<Lookup>();

        /// <summary>
        /// InitializeComponent must run first because EnableLicense and DisableLicense write to
        /// labelLicense and menuAbout, which it creates.
        /// </summary>
        public FrmMainScreen()
        {
            InitializeComponent();
            Program.MainForm = this;
            // When the session's password equals Config.EmptyPassword, auto-lock starts off and
            // idle ticks return early until EnableUiAutoLock is called.
            _autoLock = Authentication.Default.Password != Config.EmptyPassword;
            if (Config.Default.IsValidLicense)
                EnableLicense();
            else
                DisableLicense();
        }

        #region Window

        public string WindowTitle
        {
            set { Text = value; }
        }

        /// <summary>
        /// True while the window is minimized.
        /// </summary>
        public bool CheckWindowState
        {
            // Only Minimized counts; Normal and Maximized both give false.
            get { return WindowState == FormWindowState.Minimized; }
        }

        /// <summary>
        /// Starts the one-shot timer LoginControler uses after the window opens; interval in ms.
        /// </summary>
        public void StartTimer(int interval, EventHandler tick)
        {
            // Stopping first detaches any earlier tick handler, so only the handler passed now
            // fires.
            StopTimer();
            _startupTick = tick;
            // WinForms timers reject intervals below 1 ms, so 0 or a negative value becomes 1.
            timerStartup.Interval = Math.Max(1, interval);
            timerStartup.Tick += tick;
            timerStartup.Start();
        }

        public void StopTimer()
        {
            timerStartup.Stop();
            if (_startupTick != null) timerStartup.Tick -= _startupTick;
            _startupTick = null;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The filter is registered here and removed in OnFormClosed; SetIdleTime starts the
            // first idle countdown.
            Application.AddMessageFilter(this);
            SetIdleTime();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Removing the filter stops the message loop from calling PreFilterMessage on a closed
            // form.
            Application.RemoveMessageFilter(this);
            timerIdle.Stop();
            StopTimer();
            // Clears the shared reference only if it still points at this window, so a newer main
            // form assigned meanwhile is kept.
            if (Program.MainForm == this) Program.MainForm = null;
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Idle lock

        /// <summary>
        /// Restarts the idle timer at Config.Default.Interval seconds.
        /// </summary>
        public void SetIdleTime()
        {
            timerIdle.Stop();
            // Config.Default.Interval is in seconds, e.g. 300 becomes 300000 ms; zero or a
            // negative value is raised to 1 second.
            timerIdle.Interval = Math.Max(1, Config.Default.Interval) * 1000;
            timerIdle.Start();
        }

        /// <summary>
        /// Restarts the countdown so the first lock comes a full interval after enabling.
        /// </summary>
        public void EnableUiAutoLock()
        {
            _autoLock = true;
            SetIdleTime();
        }

        /// <summary>
        /// The timer keeps ticking; TimerIdleTick simply returns while _autoLock is false.
        /// </summary>
        public void DisableUiAutoLock()
        {
            _autoLock = false;
        }

        /// <summary>
        /// Any key or mouse activity on this window's thread restarts the idle timer.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            // Win32 message codes: key down, system key down, and the range of mouse messages.
            const int WmKeyDown = 0x100, WmSysKeyDown = 0x104, WmMouseFirst = 0x200, WmMouseLast = 0x20E;
            bool activity = m.Msg == WmKeyDown || m.Msg == WmSysKeyDown || (m.Msg >= WmMouseFirst && m.Msg <= WmMouseLast);
            // The filter sees messages for every window on this thread, including dialogs.
            // Activity there counts too, but the timer is only touched while this form's handle is
            // live and on its own thread.
            if (activity && !IsDisposed && IsHandleCreated && !InvokeRequired)
                SetIdleTime();
            // Returning false lets every message continue to its window; the filter only observes.
            return false;
        }

        private void TimerIdleTick(object sender, EventArgs e)
        {
            // _locking blocks re-entry: the unlock dialog runs its own message loop, during which
            // the timer keeps ticking. Utils.LockEnabled must be exactly the string "1".
            if (_locking || !_autoLock || Utils.LockEnabled != "1") return;
            _locking = true;
            try
            {
                AuthenticateControler.ApplicationIdle(sender, e);
            }
            finally
            {
                // Reset in finally so that an exception from ApplicationIdle does not leave every
                // later tick ignored.
                _locking = false;
            }
        }

        #endregion

        #region Licence

        public void EnableLicense()
        {
            // With no licence email the label reads "Licensed"; with email E it reads "Licensed to
            // E".
            labelLicense.Text = "Licensed" + (string.IsNullOrEmpty(Config.Default.LicenseEmail) ? string.Empty : " to " + Config.Default.LicenseEmail);
            menuAbout.Text = "About...";
        }

        public void DisableLicense()
        {
            labelLicense.Text = "Free version: up to 50 items are listed";
            // Only the caption changes; the item still calls LoginControler.ActiveLicense.
            menuAbout.Text = "Activate...";
        }

        #endregion

        #region Categories

        public void CleanCategories()
        {
            listCategories.Items.Clear();
        }

        /// <summary>
        /// Appends a category; image is its icon as base64 (an unreadable one shows no icon).
        /// </summary>
        public void ShowCategories(string id, string name, string image)
        {
            // A missing or undecodable icon is logged, and the category is still listed without an
            // icon.
            Image icon = null;
            try
            {
                if (!string.IsNullOrEmpty(image)) icon = Utils.StringToImage(image);
            }
            catch (Exception ex)
            {
                FileLog.Write(ex);
            }
            listCategories.Items.Add(new Lookup { Key = id, Name = name, Icon = icon });
        }

        public void SetCurrentCategoryIndex(int index)
        {
            // Out-of-range indexes, including -1, are ignored, so this cannot clear the selection.
            if (index >= 0 && index < listCategories.Items.Count) listCategories.SelectedIndex = index;
        }

        /// <summary>
        /// The chosen category's id (empty when none) and its index; index 0 is "All".
        /// </summary>
        public string CurrentCategory(out int index)
        {
            index = listCategories.SelectedIndex;
            // SelectedIndex is -1 when nothing is chosen, which yields an empty id.
            return index < 0 ? string.Empty : ((Lookup)listCategories.Items[index]).Key;
        }

        public void RemoveCategory(int index)
        {
            // Unlike SetCurrentCategoryIndex there is no range check, so an invalid index throws.
            listCategories.Items.RemoveAt(index);
        }

        /// <summary>
        /// Attaches LoginControler's browsing: choosing a category or an item, Save and Delete.
        /// </summary>
        public void SetBrowseHandlers(EventHandler categoryChanged, EventHandler itemChanged, EventHandler save, EventHandler deleteCategory)
        {
            // Handlers are added, not replaced; calling this twice makes each event run both
            // copies.
            listCategories.SelectedIndexChanged += categoryChanged;
            listItems.SelectedIndexChanged += itemChanged;
            btnSave.Click += save;
            btnDeleteCategory.Click += deleteCategory;
        }

        public bool ShowDeletedCategoryButton
        {
            get { return btnDeleteCategory.Visible; }
            set { btnDeleteCategory.Visible = value; }
        }

        private void ListCategoriesDrawItem(object sender, DrawItemEventArgs e)
        {
            // Owner drawing (OwnerDrawFixed, 26 px rows) places a 16 px icon 4 px in and the name
            // 26 px from the left, clear of the icon. For e.Index -1 only the background and focus
            // are drawn.
            e.DrawBackground();
            if (e.Index >= 0)
            {
                Lookup category = (Lookup)listCategories.Items[e.Index];
                if (category.Icon != null) e.Graphics.DrawImage(category.Icon, e.Bounds.Left + 4, e.Bounds.Top + 4, 16, 16);
                bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
                // HighlightText contrasts with the highlight that DrawBackground paints for a
                // selected row; other rows use black.
                e.Graphics.DrawString(category.Name, e.Font, selected ? SystemBrushes.HighlightText : Brushes.Black,
                    e.Bounds.Left + 26, e.Bounds.Top + 5);
            }
            e.DrawFocusRectangle();
        }

        #endregion

        #region Items

        public void CleanItems()
        {
            listItems.Items.Clear();
        }

        public void AppendItem(string id, string title, string subtitle, string image)
        {
            listItems.AddItem(id, title, subtitle, image);
        }

        public void SetCurrentItemIndex(int index)
        {
            // Same range guard as for categories; an invalid index leaves the selection unchanged.
            if (index >= 0 && index < listItems.Items.Count) listItems.SelectedIndex = index;
        }

        /// <summary>
        /// Chooses the item with that id; none chosen changes when it is not listed.
        /// </summary>
        public void SetCurrentItemIndex(string id)
        {
            listItems.SetCurrentItemIndex(id);
        }

        /// <summary>
        /// The chosen item's id (empty when none) and its index.
        /// </summary>
        public string CurrentItem(out int index)
        {
            return listItems.GetCurrentItem(out index);
        }

        /// <summary>
        /// Chooses the first item and returns its id (empty when the list is empty).
        /// </summary>
        public string MoveFirst()
        {
            // On an empty list index 0 is ignored, so CurrentItem reports no item and an empty id.
            SetCurrentItemIndex(0);
            int index;
            return CurrentItem(out index);
        }

        /// <summary>
        /// Sorts the items by title in the list's sort order and keeps them sorted.
        /// </summary>
        public void Sort()
        {
            // Setting Sorted to true only sorts when the value changes, so it is cleared first to
            // force a fresh sort after items or SortOrder change.
            listItems.Sorted = false;
            listItems.Sorted = true;
        }

        public void UnSort()
        {
            listItems.Sorted = false;
        }

        public string ItemsPanelSortText
        {
            set { labelSort.Text = value; }
        }

        public string SetTotalCount
        {
            // The value is shown after a prefix, e.g. "12" becomes "Total: 12".
            set { labelTotal.Text = "Total: " + value; }
        }

        /// <summary>
        /// The list and labelEmptyItems fill the same area, so callers show one and hide the other.
        /// </summary>
        public void ShowListboxItem(bool show)
        {
            listItems.Visible = show;
        }

        public void ShowEmptyItemReport(bool show)
        {
            labelEmptyItems.Visible = show;
        }

        private void LabelSortClick(object sender, EventArgs e)
        {
            int index;
            // The chosen item's id is saved before sorting, because reordering changes its index;
            // it is re-selected by id afterwards.
            string current = CurrentItem(out index);
            // Each click flips between Asc and Desc before re-sorting.
            listItems.SortOrder = listItems.SortOrder == UI.SortOrder.Asc ? UI.SortOrder.Desc : UI.SortOrder.Asc;
            Sort();
            listItems.SetCurrentItemIndex(current);
        }

        #endregion

        #region Item detail

        /// <summary>
        /// Empties the detail panel before another item is shown.
        /// </summary>
        public void CleanItemDetail()
        {
            while (panelFields.Controls.Count > 0) panelFields.Controls[0].Dispose();
            // The loop above disposes each row, which also removes it from panelFields, so it
            // always takes index 0. The name and URL are cleared so View cannot open the previous
            // item's site.
            labelItemDetail.Text = Language.Default.LoadText(Language.MainWindowItemDetailPanelText);
            CurrentItemDetailName = null;
            CurrentUrlView = null;
            SetViewVisible(false);
        }

        /// <summary>
        /// The detail panel's rows as fields (an empty id for a new one). A photo's value is its
        /// picture as base64 (empty without one), or null when a stored picture was not replaced.
        /// </summary>
        public List<Field> DetailFields()
        {
            // Each control type is read differently; rows come out in panel order.
            List<Field> fields = new List<Field>();
            foreach (FieldRow row in FieldRows())
            {
                string value;
                if (row.Value is PictureBox)
                {
                    Image image = row.Value.BackgroundImage;
                    // A stored photo (non-empty id) whose picture was not replaced gives null. A
                    // new or replaced photo gives base64, or an empty string when no picture is
                    // set.
                    value = !string.IsNullOrEmpty(row.Id) && !row.ImageChanged ? null
                        : image == null ? string.Empty : Utils.ImageToString(image);
                }
                else if (row.Value is ComboBox)
                {
                    // Gives the chosen entry's Key, or an empty string when nothing is selected.
                    Lookup lookup = ((ComboBox)row.Value).SelectedItem as Lookup;
                    value = lookup == null ? string.Empty : lookup.Key;
                }
                else
                {
                    // Covers text boxes and the date picker; the picker's Text follows its
                    // yyyy-MM-dd format.
                    value = row.Value.Text;
                }
                // A new row's null id becomes an empty string, which marks a field not stored yet.
                fields.Add(new Field(row.Id ?? string.Empty, string.Empty, 0, row.TypeId, value, row.Title,
                    row.IsMandatory, row.IsSearchable, row.IsSubTitle, string.Empty));
            }
            return fields;
        }

        public string LabelItemDetail
        {
            set { labelItemDetail.Text = value; }
        }

        /// <summary>
        /// The full name of the item shown in the detail panel.
        /// </summary>
        public string CurrentItemDetailName { get; set; }

        /// <summary>
        /// The website the View button opens.
        /// </summary>
        public string CurrentUrlView { get; set; }

        public void SetViewVisible(bool visible)
        {
            btnView.Visible = visible;
        }

        private void BtnViewClick(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(CurrentUrlView)) return;
            string url = CurrentUrlView.Contains("://") ? CurrentUrlView : "http://" + CurrentUrlView;
            try
            {
                // Process.Start hands the URL to the shell, which opens the default browser; any
                // failure is logged and reported in a message box.
                Process.Start(url);
            }
            catch (Exception ex)
            {
                FileLog.Write(ex);
                MsgBox.Show("The website could not be opened: " + url, Language.Default.LoadText(Language.MessageBoxClose));
            }
        }

        public void AddCurrency(string code, string name)
        {
            // The combo box shows "code - name" (e.g. "EUR - Euro") but stores only the code as
            // Key.
            _currencies.Add(new Lookup { Key = code, Name = code + " - " + name });
        }

        public void AddAccountType(string value, string name)
        {
            _accountTypes.Add(new Lookup { Key = value, Name = name });
        }

        public void AddCardType(string value, string name)
        {
            _cardTypes.Add(new Lookup { Key = value, Name = name });
        }

        public void AddTextField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            AddTextRow(id, title, value, FieldType.Text, isMandatory, isSearchable, isSubtitle);
        }

        public void AddEmailField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            AddTextRow(id, title, value, FieldType.Email, isMandatory, isSearchable, isSubtitle);
        }

        public void AddPhoneField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            AddTextRow(id, title, value, FieldType.Phone, isMandatory, isSearchable, isSubtitle);
        }

        public void AddWebsiteField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            AddTextRow(id, title, value, FieldType.Website, isMandatory, isSearchable, isSubtitle);
        }

        public void AddAccountNumberField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            AddTextRow(id, title, value, FieldType.AccountNumber, isMandatory, isSearchable, isSubtitle);
        }

        /// <summary>
        /// A note; isItemNote marks the note that is the item itself (category Notes), shown taller.
        /// </summary>
        public void AddNoteField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle, bool isItemNote)
        {
            // Notes are 330 px wide, wider than the 280 px single-line rows. They are 240 px tall
            // for the item's own note and 80 px otherwise.
            TextBox box = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Text = value ?? string.Empty, Size = new Size(330, isItemNote ? 240 : 80) };
            AddRow(id, title, FieldType.Note, box, isMandatory, isSearchable, isSubtitle);
        }

        public void AddPasswordField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle, EventHandler showClick)
        {
            AddSecretRow(id, title, value, FieldType.Password, isMandatory, isSearchable, isSubtitle, showClick);
        }

        public void AddPinField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle, EventHandler showClick)
        {
            AddSecretRow(id, title, value, FieldType.Pin, isMandatory, isSearchable, isSubtitle, showClick);
        }

        public void AddDateField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            // A custom format makes the picker show and return dates as yyyy-MM-dd.
            DateTimePicker picker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd", Width = 280 };
            DateTime date;
            // A null or unparsable value (current culture) leaves the picker at its default,
            // today's date, which is then saved.
            if (DateTime.TryParse(value, out date)) picker.Value = date;
            AddRow(id, title, FieldType.Date, picker, isMandatory, isSearchable, isSubtitle);
        }

        public void AddCurrencyField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            AddLookupRow(id, title, value, FieldType.Currency, _currencies, isMandatory, isSearchable, isSubtitle);
        }

        public void AddAccountTypeField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            AddLookupRow(id, title, value, FieldType.AccountType, _accountTypes, isMandatory, isSearchable, isSubtitle);
        }

        public void AddCardTypeField(string id, string title, string value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            AddLookupRow(id, title, value, FieldType.CreditCard, _cardTypes, isMandatory, isSearchable, isSubtitle);
        }

        /// <summary>
        /// A picture with a browse button in a panel named click_browse_value_&lt;id&gt;;
        /// isItemIcon marks the item's own icon.
        /// </summary>
        public void AddPhotoField(string id, string title, Image image, bool isItemIcon, bool isMandatory, bool isSearchable, bool isSubtitle, EventHandler browseClick)
        {
            // The image is drawn as a zoomed background, and DetailFields and SetFieldImage read
            // and write it there.
            PictureBox picture = new PictureBox
            {
                Size = new Size(48, 48),
                BackColor = Color.WhiteSmoke,
                BorderStyle = BorderStyle.FixedSingle,
                BackgroundImage = image,
                BackgroundImageLayout = ImageLayout.Zoom
            };
            // AddRow sets the Tag, whose Key names the browse panel, so a new photo row gets a
            // name like click_browse_value_new1.
            Panel row = AddRow(id, title, FieldType.Photo, picture, isMandatory, isSearchable, isSubtitle);
            // The 48 px picture starts at x 150, so x 204 places the browse button just to its
            // right.
            Panel browse = new Panel { Name = "click_browse_value_" + ((FieldRow)row.Tag).Key, Location = new Point(204, 3), Size = new Size(38, 24) };
            Button button = new Button { Text = "...", Dock = DockStyle.Fill };
            button.Click += browseClick;
            browse.Controls.Add(button);
            row.Controls.Add(browse);
        }

        /// <summary>
        /// Sets the picture of the photo row whose browse panel is click_browse_value_&lt;fieldId&gt;.
        /// </summary>
        public void SetFieldImage(Image image, string fieldId)
        {
            // An unknown key, or a key belonging to a non-photo row, is silently ignored.
            FieldRow row = FindRow(fieldId, FieldType.Photo);
            if (row == null) return;
            row.Value.BackgroundImage = image;
            // Without this flag DetailFields would report null for a stored photo, and the new
            // picture would be dropped.
            row.ImageChanged = true;
        }

        /// <summary>
        /// Shows or hides the value of the password or PIN row whose panel is click_show_value_&lt;fieldId&gt;.
        /// </summary>
        public void ChangePasswordStatusField(string fieldId)
        {
            // The same key is tried as a password row, then as a PIN row.
            FieldRow row = FindRow(fieldId, FieldType.Password) ?? FindRow(fieldId, FieldType.Pin);
            if (row == null) return;
            TextBox box = (TextBox)row.Value;
            // A PasswordChar of '\0' means the value is visible. The label then names the next
            // action: "Hide" while shown, "Show" while masked.
            bool hidden = box.PasswordChar != '\0';
            box.PasswordChar = hidden ? '\0' : '*';
            row.ShowLabel.Text = hidden ? "Hide" : "Show";
        }

        /// <summary>
        /// True when the detail panel already has a field of that name.
        /// </summary>
        public bool FieldIsExisted(string name)
        {
            foreach (FieldRow row in FieldRows())
            {
                // Titles are compared trimmed and case-insensitively, e.g. " Email " matches
                // "email"; a null name is compared as an empty string.
                if (string.Equals(row.Title.Trim(), (name ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        private void AddTextRow(string id, string title, string value, string typeId, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            // A null value shows as an empty box.
            AddRow(id, title, typeId, new TextBox { Text = value ?? string.Empty, Width = 280 }, isMandatory, isSearchable, isSubtitle);
        }

        /// <summary>
        /// A hidden value with a "Show" label in a panel named click_show_value_&lt;id&gt;.
        /// </summary>
        private void AddSecretRow(string id, string title, string value, string typeId, bool isMandatory, bool isSearchable, bool isSubtitle, EventHandler showClick)
        {
            // Masked with '*' until ChangePasswordStatusField toggles it.
            TextBox box = new TextBox { Text = value ?? string.Empty, Width = 280, PasswordChar = '*' };
            Panel row = AddRow(id, title, typeId, box, isMandatory, isSearchable, isSubtitle);
            // The value box spans x 150 to 430, so the Show panel at x 436 sits just right of it.
            Panel show = new Panel { Name = "click_show_value_" + ((FieldRow)row.Tag).Key, Location = new Point(436, 3), Size = new Size(50, 22) };
            Label label = new Label { Text = "Show", Dock = DockStyle.Fill, ForeColor = Color.Blue, Cursor = Cursors.Hand, TextAlign = ContentAlignment.MiddleLeft };
            label.Click += showClick;
            show.Controls.Add(label);
            row.Controls.Add(show);
            ((FieldRow)row.Tag).ShowLabel = label;
        }

        private void AddLookupRow(string id, string title, string value, string typeId, List<Lookup> lookups, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            // DropDownList allows only listed entries. If value matches no Key, nothing is
            // selected and DetailFields reads an empty string.
            ComboBox box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 280 };
            foreach (Lookup lookup in lookups)
            {
                int index = box.Items.Add(lookup);
                // With duplicate keys the last match stays selected.
                if (lookup.Key == value) box.SelectedIndex = index;
            }
            AddRow(id, title, typeId, box, isMandatory, isSearchable, isSubtitle);
        }

        /// <summary>
        /// Adds a detail row: the title at the left, the value control beside it.
        /// </summary>
        private Panel AddRow(string id, string title, string typeId, Ctl value, bool isMandatory, bool isSearchable, bool isSubtitle)
        {
            // Row height follows the value control plus 8 px, e.g. 248 px for the 240 px item
            // note.
            Panel row = new Panel { Size = new Size(500, value.Height + 8), Margin = new Padding(3, 2, 3, 2) };
            // Mandatory fields get " *" after the title; FieldRow.Title keeps the plain title.
            Label label = new Label { Text = isMandatory ? title + " *" : title, Location = new Point(4, 6), Size = new Size(140, 18), Font = new Font(Font, FontStyle.Bold) };
            value.Location = new Point(150, 3);
            row.Controls.Add(label);
            row.Controls.Add(value);
            // A null or empty id gets the key "new" plus the incremented counter (new1, new2,
            // ...). CleanItemDetail never resets the counter, so keys stay unique for the window's
            // life.
            row.Tag = new FieldRow
            {
                Key = string.IsNullOrEmpty(id) ? "new" + (++_newRows) : id, Id = id, Title = title, TypeId = typeId, Value = value,
                IsMandatory = isMandatory, IsSearchable = isSearchable, IsSubTitle = isSubtitle
            };
            panelFields.Controls.Add(row);
            return row;
        }

        private IEnumerable<FieldRow> FieldRows()
        {
            // Only panels tagged with a FieldRow count as rows. The enumeration is lazy, so
            // panelFields must not change while a caller is looping.
            foreach (Ctl row in panelFields.Controls)
            {
                if (row.Tag is FieldRow) yield return (FieldRow)row.Tag;
            }
        }

        private FieldRow FindRow(string key, string typeId)
        {
            foreach (FieldRow row in FieldRows())
            {
                // Both key and type must match, so a password row's key cannot find a photo row.
                if (row.Key == key && row.TypeId == typeId) return row;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Menu items bind directly to controller singletons, so those controllers are reached as
        /// the window is built. The text comes from Language.Default.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            timerIdle = new Timer(components);
            timerStartup = new Timer(components);
            timerIdle.Tick += TimerIdleTick;
            Font bold = new Font("Arial", 9F, FontStyle.Bold);

            // Menu
            menuMain = new MenuStrip();
            ToolStripMenuItem menuFile = new ToolStripMenuItem(Language.Default.LoadText(Language.MainWindowFileMenu));
            menuFile.DropDownItems.Add(Language.Default.LoadText(Language.MainWindowChangePassMenuItem), null, ChangeMasterPasswordControler.Default.ShowDialog);
            menuFile.DropDownItems.Add("Lock options...", null, LockOptionControler.Default.ShowLockOptionDlg);
            menuFile.DropDownItems.Add("Face recognition threshold...", null, FaceSettingControler.Default.ShowFaceSettingDlg);
            menuFile.DropDownItems.Add(Language.Default.LoadText(Language.MainWindowDigitalText) + "...", null, DigitalIdControler.Default.ShowDigitalIdDlg);
            menuFile.DropDownItems.Add("Sync", null, LoginControler.Default.Sync);
            menuFile.DropDownItems.Add(new ToolStripSeparator());
            menuFile.DropDownItems.Add(Language.Default.LoadText(Language.MainWindowCloseText), null, (s, e) => Close());
            ToolStripMenuItem menuHelp = new ToolStripMenuItem("Help");
            menuHelp.DropDownItems.Add("Help", null, ActiveLicenseControler.Default.ViewHelp);
            menuHelp.DropDownItems.Add("Check licence...", null, LoginControler.Default.LogonActiveLicense);
            menuAbout = new ToolStripMenuItem("About...", null, LoginControler.Default.ActiveLicense);
            menuHelp.DropDownItems.Add(menuAbout);
            menuMain.Items.AddRange(new ToolStripItem[] { menuFile, menuHelp });

            // Categories
            listCategories = new ListBox { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 26, IntegralHeight = false, Name = "listCategories" };
            listCategories.DrawItem += ListCategoriesDrawItem;
            btnDeleteCategory = new Button { Dock = DockStyle.Bottom, Height = 28, Visible = false, Name = "btnDeleteCategory",
                Text = Language.Default.LoadText(Language.MainWindowDeleteCategoryText) };
            Panel panelCategories = new Panel { Dock = DockStyle.Left, Width = 190 };
            panelCategories.Controls.Add(listCategories);
            panelCategories.Controls.Add(btnDeleteCategory);
            panelCategories.Controls.Add(Header(Language.Default.LoadText(Language.MainWindowCategoryPanelText), bold));

            // Items
            listItems = new ItemListBox { Dock = DockStyle.Fill, ItemHeight = 46, IntegralHeight = false, Name = "listItems" };
            labelEmptyItems = new Label { Dock = DockStyle.Fill, Visible = false, TextAlign = ContentAlignment.MiddleCenter,
                Text = Language.Default.LoadText(Language.MessageEmptyItemReport) };
            labelSort = new Label { Dock = DockStyle.Top, Height = 20, Text = "Sort order: A to Z", Cursor = Cursors.Hand, Name = "labelSort" };
            labelSort.Click += LabelSortClick;
            labelTotal = new Label { Dock = DockStyle.Bottom, Height = 20, Name = "labelTotal" };
            Panel panelItems = new Panel { Dock = DockStyle.Left, Width = 290 };
            panelItems.Controls.Add(listItems);
            panelItems.Controls.Add(labelEmptyItems);
            panelItems.Controls.Add(labelTotal);
            panelItems.Controls.Add(labelSort);
            panelItems.Controls.Add(Header(Language.Default.LoadText(Language.MainWindowItemPanelText), bold));

            // Item detail
            labelItemDetail = new Label { Location = new Point(6, 10), Size = new Size(220, 20), Font = new Font("Arial", 11F, FontStyle.Bold),
                Text = Language.Default.LoadText(Language.MainWindowItemDetailPanelText), Name = "labelItemDetail" };
            btnView = new Button { Location = new Point(230, 6), Size = new Size(75, 26), Visible = false, Name = "btnView",
                Text = Language.Default.LoadText(Language.MainWindowViewButtonText) };
            btnView.Click += BtnViewClick;
            btnAddField = new Button { Location = new Point(310, 6), Size = new Size(90, 26), Name = "btnAddField",
                Text = Language.Default.LoadText(Language.MainWindowAddFieldButtonText) };
            btnAddField.Click += FieldControler.Default.AddNewField;
            btnSave = new Button { Location = new Point(405, 6), Size = new Size(75, 26), Name = "btnSave",
                Text = Language.Default.LoadText(Language.MainWindowSaveButtonText) };
            Panel panelDetailHeader = new Panel { Dock = DockStyle.Top, Height = 40 };
            panelDetailHeader.Controls.AddRange(new Ctl[] { labelItemDetail, btnView, btnAddField, btnSave });
            panelFields = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Name = "panelFields" };
            Panel panelDetail = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            panelDetail.Controls.Add(panelFields);
            panelDetail.Controls.Add(panelDetailHeader);

            // Status
            statusMain = new StatusStrip();
            labelLicense = new ToolStripStatusLabel();
            statusMain.Items.Add(labelLicense);

            // Form: the last added docks first.
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1020, 640);
            MinimumSize = new Size(800, 480);
            Font = new Font("Arial", 9F);
            Controls.Add(panelDetail);
            Controls.Add(panelItems);
            Controls.Add(panelCategories);
            Controls.Add(statusMain);
            Controls.Add(menuMain);
            MainMenuStrip = menuMain;
            Name = "FrmMainScreen";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "VelmeTro";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// A grey title strip docked at the top of a pane.
        /// </summary>
        private static Label Header(string text, Font font)
        {
            return new Label { Dock = DockStyle.Top, Height = 24, Text = text, Font = font, TextAlign = ContentAlignment.MiddleLeft, BackColor = Color.Gainsboro };
        }

        /// <summary>
        /// A category or a lookup value (currency, account type, card type) as a list entry.
        /// </summary>
        private sealed class Lookup
        {
            /// <summary>
            /// Category id or lookup value; this is what CurrentCategory and DetailFields return.
            /// </summary>
            public string Key;
            public string Name;
            public Image Icon;

            public override string ToString()
            {
                // ListBox and ComboBox display ToString, so the Name is what the user sees;
                // category drawing draws Name itself.
                return Name;
            }
        }

        /// <summary>
        /// What a detail row shows: the field (an empty id for one not stored yet) and its controls.
        /// Key names the row's show/browse panel: the id, or newN for a field not stored yet.
        /// </summary>
        private sealed class FieldRow
        {
            /// <summary>
            /// Row identity for FindRow and the show/browse panel names; unlike Id, it is never
            /// empty.
            /// </summary>
            public string Key;
            public string Id;
            public string Title;
            public string TypeId;
            public bool IsMandatory;
            public bool IsSearchable;
            public bool IsSubTitle;
            /// <summary>
            /// The value control; its type (TextBox, DateTimePicker, ComboBox, PictureBox) decides
            /// how DetailFields reads it.
            /// </summary>
            public Ctl Value;
            /// <summary>
            /// Set only for password and PIN rows, null for the rest.
            /// </summary>
            public Label ShowLabel;
            /// <summary>True once a photo row's picture is replaced.</summary>
            public bool ImageChanged;
        }
    }
}
