/*
 * Runs the application's start-up path through LoginControler.ShowLoginDlg and scripted dialogs.
 * It logs in with the empty master password, passes the sign-up reminder, and inspects the main
 * window's category list, item list and detail panel. Further tests cover a wrong login, migration
 * of an older store with a backup, adding one field of every type through NewField, and the idle
 * lock's unlock dialog. The constructor resets the store before each test, and tests seed rows
 * through DataAccess or raw SQL before the UI starts. Every main-window handler closes the window
 * so Run can end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VelmeTro.BL.Entity;
using VelmeTro.Control;
using VelmeTro.DAO;
using VelmeTro.DAO.ADONET;
using VelmeTro.Framework;
using VelmeTro.UI;
using Xunit;
using Ctl = System.Windows.Forms.Control;

namespace VelmeTro.Tests
{
    /// <summary>
    /// The program's start as the user meets it: login, the main window LoginControler fills,
    /// adding fields through the NewField dialog, and the idle lock.
    /// </summary>
    public class MainWindowTests
    {
        public MainWindowTests(StoreFixture store)
        {
            store.Reset();
        }

        /// <summary>
        /// Returns the English text for a key, so assertions compare against what the user sees
        /// rather than the key.
        /// </summary>
        private static string Text(string key)
        {
            return Language.Default.LoadText(key);
        }

        /// <summary>
        /// Fills the password box and clicks Login; an empty string matches the reset store's
        /// master password.
        /// </summary>
        private static void LogIn(Login login, string password)
        {
            Ui.Find<TextBox>(login, "textBoxPassword").Text = password;
            Ui.Find<Button>(login, "buttonLogin").PerformClick();
        }

        /// <summary>
        /// Logs in; then, with no account stored, the sign-up reminder appears once the main window
        /// is open: "Register Later" goes to the licence check's logon form, which is cancelled.
        /// </summary>
        private static Ui LogInPastSignUp(Ui ui, string password)
        {
            // Registers three handlers in order on the given Ui and returns it, so callers can
            // append their own main-window handler after them.
            return ui.On<Login>(f => LogIn(f, password))
                .On<NagScreen>(f => Ui.Click(f, "Register Later"))
                .On<FrmLogon>(f => f.Close());
        }

        [Fact]
        public void Login_EmptyMasterPasswordOpensTheMainWindowWithTheStoresCategoriesAndItems()
        {
            // Two items in different categories. The PIN field gives the detail panel a
            // hidden-value row named click_show_value_ followed by the field id.
            string bank = DataAccess.ItemDao.InsertItem(new Item { Name = "Alpha bank", CategoryId = "CAT_3", Image = new BL.Entity.Image() });
            string pin = DataAccess.FieldDao.InsertField(new Field(string.Empty, bank, 1, FieldType.Pin, "1234", "PIN", false, false, false, string.Empty));
            DataAccess.ItemDao.InsertItem(new Item { Name = "Zulu mail", CategoryId = "CAT_2", Image = new BL.Entity.Image() });
            // The expected list is an "All" entry followed by the store's category names, in the
            // order the DAO returns them.
            List<string> expected = new[] { "All" }.Concat(DataAccess.CategoryDao.GetAllCategory().Select(c => c.Name)).ToList();
            List<string> categories = null;
            string title = null, detail = null, total = null, current = null;
            int items = 0;
            bool pinRow = false;

            LogInPastSignUp(new Ui(), string.Empty)
                .On<FrmMainScreen>(f =>
                {
                    ListBox list = Ui.Find<ListBox>(f, "listCategories");
                    categories = list.Items.Cast<object>().Select(list.GetItemText).ToList();
                    ItemListBox itemList = Ui.Find<ItemListBox>(f, "listItems");
                    items = itemList.Items.Count;
                    int index;
                    // GetCurrentItem returns the current item's id; the bank item must be current,
                    // and its name must fill the detail label.
                    current = itemList.GetCurrentItem(out index);
                    title = f.Text;
                    detail = Ui.Find<Label>(f, "labelItemDetail").Text;
                    total = Ui.Find<Label>(f, "labelTotal").Text;
                    pinRow = Ui.All<Panel>(f).Any(p => p.Name == "click_show_value_" + pin);
                    f.Close();
                })
                .Run(() => LoginControler.Default.ShowLoginDlg());

            Assert.Equal(expected, categories);
            Assert.Equal(2, items);
            Assert.Equal("Total: 2", total);
            Assert.Equal(bank, current);
            Assert.Equal("Alpha bank", detail);
            Assert.True(pinRow);
            Assert.Equal(Text(Language.MainWindowTitle), title);
            // Closing the main window ends the login flow, and Program.MainForm must be cleared
            // again.
            Assert.Null(Program.MainForm);
        }

        [Fact]
        public void Login_ACategoryWithEmptyIconBytesGetsTheDefaultIcon()
        {
            // Stores an empty byte array, not NULL, as the CAT_2 image before login, which is the
            // case this test covers.
            StoreFixture.Sql("update images set value=@p0 where id=@p1", Config.EmptyPassword, null, new byte[0], "CAT_2_IMG");
            object icon = null;

            LogInPastSignUp(new Ui(), string.Empty)
                .On<FrmMainScreen>(f =>
                {
                    ListBox list = Ui.Find<ListBox>(f, "listCategories");
                    object mail = list.Items.Cast<object>().First(c => list.GetItemText(c) == "Email Accounts");
                    // Icon is a public field of the list entry type, read by reflection; it must
                    // be set despite the empty bytes.
                    icon = mail.GetType().GetField("Icon").GetValue(mail);
                    f.Close();
                })
                .Run(() => LoginControler.Default.ShowLoginDlg());

            Assert.NotNull(icon);
        }

        [Fact]
        public void Login_WrongPasswordShowsTheFailMessageAndAsksAgain()
        {
            string message = null;
            bool opened = false;

            // The wrong password comes first. The MsgBox handler closes the message, and the Login
            // form comes back, where LogInPastSignUp's handlers log in correctly.
            Ui ui = new Ui()
                .On<Login>(f => LogIn(f, "wrong"))
                .On<MsgBox>(f =>
                {
                    message = Ui.Find<Label>(f, "labelMessage").Text;
                    f.Close();
                });
            LogInPastSignUp(ui, string.Empty)
                .On<FrmMainScreen>(f =>
                {
                    opened = true;
                    f.Close();
                })
                .Run(() => LoginControler.Default.ShowLoginDlg());

            // The message must be the translated text, not the raw key that LoadText echoes for
            // unknown keys.
            Assert.NotEqual("LOGIN_FAIL_MSG", message);
            Assert.Equal(Text("LOGIN_FAIL_MSG"), message);
            Assert.True(opened);
        }

        [Fact]
        public void Login_AnOlderStoreIsMigratedTo35WithABackupCopy()
        {
            // Sets the settings row that the test later reads back as the version to 3.3, so login
            // must migrate the store. Backups are counted first so exactly one new .bkup file can
            // be expected.
            StoreFixture.Sql("update settings set value=@p0 where id=@p1", Config.EmptyPassword, null, "3.3", "3B2C589B");
            int backups = Directory.GetFiles(Config.Default.BackupFolder, "*.bkup").Length;

            LogInPastSignUp(new Ui(), string.Empty)
                .On<FrmMainScreen>(f => f.Close())
                .Run(() => LoginControler.Default.ShowLoginDlg());

            Assert.Equal("3.5", StoreFixture.Sql("select value from settings where id=@p0", Config.EmptyPassword, null, "3B2C589B"));
            Assert.Equal(backups + 1, Directory.GetFiles(Config.Default.BackupFolder, "*.bkup").Length);
        }

        [Fact]
        public void AddField_EachKindReachesTheDetailPanel_EmptyAndDuplicateNamesAreRefused()
        {
            // The store ships 13 field types; the loop adds one field per type, choosing the type
            // by its combo index.
            List<FieldType> kinds = DataAccess.FieldTypeDao.GetAllFieldType();
            Assert.Equal(13, kinds.Count);
            var typeIds = new string[kinds.Count];
            var rows = new Dictionary<string, Ctl>();
            string duplicate = null, empty = null;
            bool shown = false;

            Ui ui = LogInPastSignUp(new Ui(), string.Empty);
            for (int i = 0; i < kinds.Count; i++)
            {
                // A copy of i, so each closure captures its own index instead of the loop
                // variable's final value.
                int kind = i;
                // BeginInvoke queues the click so this handler returns first; a direct
                // PerformClick would not return until the modal NewField dialog closed.
                ui.On<FrmMainScreen>(f => f.BeginInvoke((MethodInvoker)(() => Ui.Find<Button>(f, "btnAddField").PerformClick())))
                  .On<NewField>(f =>
                  {
                      ComboBox type = Ui.Find<ComboBox>(f, "lookUpEditFieldType");
                      type.SelectedIndex = kind;
                      // The combo's SelectedValue is the type id, kept so the assertions later
                      // know which value control to expect.
                      typeIds[kind] = (string)type.SelectedValue;
                      Ui.Find<TextBox>(f, "textFieldName").Text = "Field " + kind;
                      // The value control is looked up by name after the type is chosen, then
                      // filled according to its kind: image, date, first choice, or text such as
                      // "v3".
                      Ctl value = f.Controls["value"];
                      if (typeIds[kind] == FieldType.Photo) f.SetValueControlImage(new Bitmap(8, 8));
                      else if (value is DateTimePicker) ((DateTimePicker)value).Value = new DateTime(2020, 1, 2);
                      else if (value is ComboBox) ((ComboBox)value).SelectedIndex = 0;
                      else value.Text = "v" + kind;
                      Ui.Click(f, "OK");
                  });
            }
            ui.On<FrmMainScreen>(f => f.BeginInvoke((MethodInvoker)(() => Ui.Find<Button>(f, "btnAddField").PerformClick())))
              .On<NewField>(f =>
              {
                  // "field 0" differs from the existing "Field 0" only in case, yet it must be
                  // refused as existing, so name matching ignores case.
                  Ui.Find<TextBox>(f, "textFieldName").Text = "field 0";
                  duplicate = Ui.Answer<MsgBox>(f, "OK", "buttonClose");
                  Ui.Find<TextBox>(f, "textFieldName").Text = string.Empty;
                  empty = Ui.Answer<MsgBox>(f, "OK", "buttonClose");
                  f.Close();
              })
              .On<FrmMainScreen>(f =>
              {
                  // Each detail row is a Panel whose first control is the name label and whose
                  // second is the value control, stored here keyed by name.
                  foreach (Panel row in Ui.Find<FlowLayoutPanel>(f, "panelFields").Controls)
                  {
                      rows.Add(row.Controls[0].Text, row.Controls[1]);
                  }
                  // Invokes the protected OnClick of the first hidden-value row's first control;
                  // this must unmask the sibling text box, so its PasswordChar becomes '\0'.
                  Panel secret = Ui.All<Panel>(f).First(p => p.Name.StartsWith("click_show_value_"));
                  secret.Controls[0].GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                      .Invoke(secret.Controls[0], new object[] { EventArgs.Empty });
                  shown = ((TextBox)secret.Parent.Controls[1]).PasswordChar == '\0';
                  f.Close();
              })
              .Run(() => LoginControler.Default.ShowLoginDlg(), 120000);

            Assert.Equal(Text("ITEM_FIELD_EXISTED_ERROR"), duplicate);
            Assert.Equal(Text("FIELD_NAME_REQUIRED"), empty);
            // One row per type; Password and Pin rows must be text boxes so that they can be
            // masked.
            Assert.Equal(kinds.Count, rows.Count);
            for (int i = 0; i < kinds.Count; i++)
            {
                Ctl value = rows["Field " + i];
                if (typeIds[i] == FieldType.Photo) Assert.NotNull(((PictureBox)value).BackgroundImage);
                else if (typeIds[i] == FieldType.Date) Assert.Equal(new DateTime(2020, 1, 2), ((DateTimePicker)value).Value.Date);
                else if (value is ComboBox) Assert.Equal(0, ((ComboBox)value).SelectedIndex);
                else Assert.Equal("v" + i, value.Text);
                if (typeIds[i] == FieldType.Password || typeIds[i] == FieldType.Pin) Assert.IsType<TextBox>(value);
            }
            Assert.True(shown);
        }

        [Fact]
        public void IdleLock_UnlockDialogAppearsWhenTheTimerFires_AWrongPasswordAsksAgain()
        {
            // A real master password gives unlock something to check, and an interval of 1 lets
            // the idle timer fire after one second; SetInterval is not bound by the dialog's
            // 15-second floor.
            Assert.True(DbAccess.Default.ChangePassword(Config.EmptyPassword, "s3cret"));
            Authentication.Default.Password = "s3cret";
            int interval = Config.Default.Interval;
            Config.Default.SetInterval(1);
            string message = null;
            bool unlocked = false;
            try
            {
                // A wrong password shows the dialog again with the message; the right one unlocks.
                new Ui()
                    .On<UnLockDlg>(f =>
                    {
                        f.Password = "wrong";
                        Ui.Find<Button>(f, "buttonUnlock").PerformClick();
                    })
                    .On<UnLockDlg>(f =>
                    {
                        message = Ui.Find<Label>(f, "labelMessage").Text;
                        // Auto-lock is turned off before unlocking so the one-second timer cannot
                        // lock the window again before the last handler checks it.
                        Program.MainForm.DisableUiAutoLock();
                        f.Password = "s3cret";
                        Ui.Find<Button>(f, "buttonUnlock").PerformClick();
                    })
                    .On<FrmMainScreen>(f =>
                    {
                        // Runs once the idle handler has returned to the main window's loop.
                        unlocked = !Framework.Ultility.Utils.LockEnabledShow && Ui.OpenForms().OfType<UnLockDlg>().All(d => !d.Visible);
                        f.Close();
                    })
                    .Run(() => Application.Run(new FrmMainScreen()));
            }
            finally
            {
                // Puts back the interval the test started with.
                Config.Default.SetInterval(interval);
            }

            // The second dialog must have shown the login failure text, and after unlocking no
            // lock is showing and no unlock dialog is visible.
            Assert.Equal(Text("LOGIN_FAIL_MSG"), message);
            Assert.True(unlocked);
        }
    }
}
