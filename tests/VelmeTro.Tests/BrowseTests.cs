/*
 * UI tests that drive the real login and main windows against a freshly reset store and then check
 * both what the forms showed and what the data layer holds. Each test chains handlers, one for
 * each form it expects to meet, starts the app with the login dialog, and collects values in local
 * variables. It closes the forms itself and makes its assertions only after Run returns. Values a
 * test needs afterwards are copied out of the controls before the form closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VelmeTro.BL.Entity;
using VelmeTro.Control;
using VelmeTro.DAO;
using VelmeTro.Framework;
using VelmeTro.UI;
using Xunit;

namespace VelmeTro.Tests
{
    /// <summary>
    /// Browsing the main window after login: choosing a category and an item, saving the detail
    /// panel, deleting a category.
    /// </summary>
    public class BrowseTests
    {
        private readonly string _mail, _bank, _bankUser, _bankMail;

        /// <summary>
        /// Mail (CAT_2) has a text field; Bank (CAT_3) has a text and an e-mail field.
        /// </summary>
        public BrowseTests(StoreFixture store)
        {
            // xUnit builds a new instance of the class for each test, so each test starts from the
            // reset store plus these two items and their fields; the ids returned by the DAO are
            // kept for lookups and asserts.
            store.Reset();
            _mail = DataAccess.ItemDao.InsertItem(new Item { Name = "Mail item", CategoryId = "CAT_2" });
            DataAccess.FieldDao.InsertField(new Field(string.Empty, _mail, 1, FieldType.Text, "m1", "Login", false, false, false, string.Empty));
            _bank = DataAccess.ItemDao.InsertItem(new Item { Name = "Bank item", CategoryId = "CAT_3" });
            _bankUser = DataAccess.FieldDao.InsertField(new Field(string.Empty, _bank, 1, FieldType.Text, "jo", "User", false, false, false, string.Empty));
            _bankMail = DataAccess.FieldDao.InsertField(new Field(string.Empty, _bank, 2, FieldType.Email, "jo@example.com", "Mail", false, false, false, string.Empty));
        }

        /// <summary>
        /// Logs in with the empty password and gets past the sign-up reminder and the logon form.
        /// </summary>
        private static Ui LogIn()
        {
            return new Ui()
                .On<Login>(f =>
                {
                    Ui.Find<TextBox>(f, "textBoxPassword").Text = string.Empty;
                    Ui.Find<Button>(f, "buttonLogin").PerformClick();
                })
                .On<NagScreen>(f => Ui.Click(f, "Register Later"))
                .On<FrmLogon>(f => f.Close());
        }

        private static void ChooseCategory(FrmMainScreen f, string name)
        {
            ListBox list = Ui.Find<ListBox>(f, "listCategories");
            // Matches the text the list shows, not the bound objects. A name that is not listed
            // gives IndexOf -1, which clears the selection instead of failing.
            list.SelectedIndex = list.Items.Cast<object>().Select(list.GetItemText).ToList().IndexOf(name);
        }

        /// <summary>
        /// The detail panel's value controls by their row title.
        /// </summary>
        private static Dictionary<string, System.Windows.Forms.Control> Rows(FrmMainScreen f)
        {
            // Each row panel holds its title label at index 0 and its value control at index 1.
            // Two rows with the same title would make ToDictionary throw.
            return Ui.Find<FlowLayoutPanel>(f, "panelFields").Controls.Cast<Panel>()
                .ToDictionary(r => r.Controls[0].Text, r => r.Controls[1]);
        }

        [Fact]
        public void ChoosingACategoryListsItsItems_ChoosingAnItemShowsItsFields()
        {
            int listed = 0, index;
            string total = null, current = null, detail = null;
            Dictionary<string, string> fields = null;

            LogIn().On<FrmMainScreen>(f =>
            {
                ItemListBox items = Ui.Find<ItemListBox>(f, "listItems");
                // Choosing another category first means the Bank Accounts choice is a real change
                // of selection.
                ChooseCategory(f, "Email Accounts");
                ChooseCategory(f, "Bank Accounts");
                // Only _bank was inserted with CAT_3, so one entry is expected, and it should
                // become the current item.
                listed = items.Items.Count;
                current = items.GetCurrentItem(out index);
                total = Ui.Find<Label>(f, "labelTotal").Text;
                ChooseCategory(f, "All");
                items.SetCurrentItemIndex(_mail);
                detail = Ui.Find<Label>(f, "labelItemDetail").Text;
                // Texts are copied here because the controls are gone once the form closes.
                fields = Rows(f).ToDictionary(r => r.Key, r => r.Value.Text);
                f.Close();
            }).Run(() => LoginControler.Default.ShowLoginDlg());

            Assert.Equal(1, listed);
            Assert.Equal(_bank, current);
            Assert.Equal("Total: 1", total);
            Assert.Equal("Mail item", detail);
            Assert.Equal("m1", fields["Login"]);
            // The Mail item has one stored field, yet three rows are expected, so the panel adds
            // rows of its own, such as the item-name row that the save test edits.
            Assert.Equal(3, fields.Count);
        }

        [Fact]
        public void ACardOfNoKnownTypeIsListedWithItsOwnSubtitle()
        {
            string card = DataAccess.ItemDao.InsertItem(new Item { Name = "Card item", CategoryId = "CAT_4", SubTitle = "Shop card" });
            DataAccess.FieldDao.InsertField(new Field(string.Empty, card, 1, FieldType.CreditCard, "5", "Type", false, false, false, string.Empty));
            string current = null, subtitle = null;
            int index;

            LogIn().On<FrmMainScreen>(f =>
            {
                ChooseCategory(f, "Credit Cards");
                ItemListBox items = Ui.Find<ItemListBox>(f, "listItems");
                current = items.GetCurrentItem(out index);
                // The list entry's type is not referenced, so its public Subtitle field is read by
                // reflection on the first entry.
                subtitle = (string)items.Items[0].GetType().GetField("Subtitle").GetValue(items.Items[0]);
                f.Close();
            }).Run(() => LoginControler.Default.ShowLoginDlg());

            Assert.Equal(card, current);
            Assert.Equal("Shop card", subtitle);
        }

        [Fact]
        public void AFieldAddedAndSavedIsStoredWithTheItemsNewName()
        {
            LogIn()
                .On<FrmMainScreen>(f =>
                {
                    ChooseCategory(f, "Bank Accounts");
                    // BeginInvoke posts the click to the message loop, so this handler returns
                    // before the modal NewField dialog opens. A direct PerformClick would block
                    // here until that dialog closed.
                    f.BeginInvoke((MethodInvoker)(() => Ui.Find<Button>(f, "btnAddField").PerformClick()));
                })
                .On<NewField>(f =>
                {
                    Ui.Find<TextBox>(f, "textFieldName").Text = "Branch";
                    // The value control is found by its name in the form's Controls collection
                    // rather than through Ui.Find.
                    f.Controls["value"].Text = "North";
                    Ui.Click(f, "OK");
                })
                .On<FrmMainScreen>(f =>
                {
                    // The item-name row's title is the localized ItemName text followed by " *",
                    // so the key is built the same way.
                    Rows(f)[Language.Default.LoadText(Language.Default.ItemName) + " *"].Text = "Bank renamed";
                    Rows(f)["User"].Text = "joe";
                    // One save must store the new field, the edited User field and the new item
                    // name together, as the asserts below check.
                    Ui.Find<Button>(f, "btnSave").PerformClick();
                    f.Close();
                }).Run(() => LoginControler.Default.ShowLoginDlg());

            List<Field> stored = DataAccess.FieldDao.GetAllField(_bank);
            Field branch = stored.Single(x => x.Title == "Branch");
            Assert.Equal("North", branch.Value);
            Assert.Equal(FieldType.Text, branch.FieldTypeId);
            Assert.Equal("joe", stored.Single(x => x.Id == _bankUser).Value);
            Assert.Equal("Bank renamed", DataAccess.ItemDao.GetItemById(_bank).Name);
        }

        [Fact]
        public void AnInvalidEmailIsRefusedWithItsMessageAndNothingIsStored()
        {
            string message = null;

            LogIn()
                .On<FrmMainScreen>(f =>
                {
                    ChooseCategory(f, "Bank Accounts");
                    Rows(f)["Mail"].Text = "not an address";
                    Rows(f)["User"].Text = "joe";
                    // Posted for the same reason as the add-field click: the save opens a modal
                    // MsgBox that the next handler reads and closes.
                    f.BeginInvoke((MethodInvoker)(() => Ui.Find<Button>(f, "btnSave").PerformClick()));
                })
                .On<MsgBox>(f =>
                {
                    message = Ui.Find<Label>(f, "labelMessage").Text;
                    f.Close();
                })
                .On<FrmMainScreen>(f => f.Close())
                .Run(() => LoginControler.Default.ShowLoginDlg());

            Assert.Equal(Language.Default.LoadText("INFO_IS_EMAIL"), message);
            // Guards against the message lookup handing back the raw key, which would also satisfy
            // the equality above.
            Assert.NotEqual("INFO_IS_EMAIL", message);
            Assert.Equal("jo@example.com", DataAccess.FieldDao.GetFieldById(_bankMail).Value);
            // User was changed to "joe" before the refused save, yet it keeps "jo", so nothing on
            // the item is stored when one field fails.
            Assert.Equal("jo", DataAccess.FieldDao.GetFieldById(_bankUser).Value);
        }

        [Fact]
        public void DeletingACategoryRemovesItAndItsItems_TheListShowsAll()
        {
            string chosen = null;
            int listed = 0;

            LogIn()
                .On<FrmMainScreen>(f =>
                {
                    ChooseCategory(f, "Bank Accounts");
                    // Posted so the ConfirmBox can open after this handler returns.
                    f.BeginInvoke((MethodInvoker)(() => Ui.Find<Button>(f, "btnDeleteCategory").PerformClick()));
                })
                .On<ConfirmBox>(f => Ui.Find<Button>(f, "buttonOk").PerformClick())
                .On<FrmMainScreen>(f =>
                {
                    ListBox list = Ui.Find<ListBox>(f, "listCategories");
                    chosen = list.GetItemText(list.SelectedItem);
                    listed = Ui.Find<ItemListBox>(f, "listItems").Items.Count;
                    f.Close();
                }).Run(() => LoginControler.Default.ShowLoginDlg());

            Assert.Equal("All", chosen);
            // After the delete the selection falls back to All, where only the Mail item is left.
            Assert.Equal(1, listed);
            Assert.DoesNotContain(DataAccess.CategoryDao.GetAllCategory(), c => c.Id == "CAT_3");
            Assert.Null(DataAccess.ItemDao.GetItemById(_bank));
            // The bank item's fields go as well, while the item in another category stays.
            Assert.Empty(DataAccess.FieldDao.GetAllField(_bank));
            Assert.NotNull(DataAccess.ItemDao.GetItemById(_mail));
        }
    }
}
