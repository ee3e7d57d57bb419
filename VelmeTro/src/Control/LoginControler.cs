/*
 * Takes the user from the password login to the main browsing window, and runs the license and
 * account dialogs. ShowLoginDlg shows the login dialog in a loop until the store opens, the user
 * cancels, or the user confirms wiping the store. On success it records the password, migrates the
 * store, and runs the main window on its own STA thread, which fills the lists and attaches the
 * browse handlers. Those handlers share the static main-screen reference and the _listing flag, so
 * rebuilding the item list does not set off a detail reload. The license paths run their remote
 * calls on worker threads while a modal wait box holds the UI thread, then keep the outcome in the
 * shared configuration.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using VelmeTro.DAO;
using VelmeTro.DAO.ADONET;
using VelmeTro.DAO.Interfaces;
using VelmeTro.UI;
using W = VelmeTro.Framework;
using C = VelmeTro.Framework;
using I = VelmeTro.BL.Entity;
using VelmeTro.Framework.Ultility;
using VelmeTro.Framework.Exception;
using VelmeTro.Framework.Boundary;
using VelmeTro.Framework.Log;
using VelmeTro.Framework;

namespace VelmeTro.Control
{
    /// <summary>
    /// A single instance is reached through Default. The main window it drives is held in a static
    /// field, so the static timer handler and the thread delegate can both reach it.
    /// </summary>
    class LoginControler
    {
        #region Properties
        /// <summary>
        /// Holds the main window. It is set inside the thread delegate in ShowLoginDlg and stays
        /// null until then. Every browse handler, ShowCategoryItems, DoShowItemDetail and
        /// TimerStartupTick read it, so none of them may run before the main screen is built.
        /// </summary>
        private static FrmMainScreen _startupScreen;
        /// <summary>
        /// Counts wrong passwords within one ShowLoginDlg call. It is reset when the dialog opens
        /// and again on success, and decides when the reset button appears.
        /// </summary>
        private int _loginFailCounter = 0;
        #endregion

        #region DAOs
        /// <summary>
        /// These data access objects are read once, when the type is first used, and are shared by
        /// every method, including the one on the main-screen thread.
        /// </summary>
        public static readonly IAccountTypeDao AccountTypeDao = DAO.DataAccess.AccountTypeDao;
        public static readonly ICurrencyDao CurrencyDao = DAO.DataAccess.CurrencyDao;
        public static readonly ICardTypeDao CardTypeDao = DAO.DataAccess.CardTypeDao;
        public static readonly IFieldTypeDao FieldTypeDao = DAO.DataAccess.FieldTypeDao;
        public static readonly IFieldDao FieldDao = DAO.DataAccess.FieldDao;
        public static readonly ICategoryDao CategoryDao = DAO.DataAccess.CategoryDao;
        public static readonly IItem ItemDao = DAO.DataAccess.ItemDao;
        public static readonly IImageDao ImageDao = DAO.DataAccess.ImageDao;

        #endregion

        /// <summary>
        /// Singleton.
        /// </summary>
        private static LoginControler _default = null;
        /// <summary>
        /// This is the instance that the login and license entry points are called on.
        /// </summary>
        public static LoginControler Default
        {
            // The instance is created on the first read and then reused; the private constructor
            // keeps other code from making a second one.
            get { return _default ?? (_default = new LoginControler()); }
        }

        /// <summary>
        /// Init FrmLogin.
        /// </summary>
        private LoginControler() { }

        /// <summary>
        /// Show FrmLogin.
        /// </summary>
        public void ShowLoginDlg()
        {
            // Starting from zero means failures from an earlier showing of the dialog cannot bring
            // up the reset button early.
            this._loginFailCounter = 0;

            // The login form is a shared instance, so a password typed during an earlier showing
            // is cleared before it appears again.
            Login frmLogin = Login.Default;
            frmLogin.ResetPasswordBox();
            // Every caption is loaded through the language table each time, so the dialog follows
            // the current language.
            frmLogin.DialogTitle = W.Language.Default.LoadText(W.Language.Default.LoginDialogLoginTitle);

            frmLogin.DialogLabelEnterPassword = W.Language.Default.LoadText(W.Language.LoginDialogLabelEnterPassword);
            frmLogin.DialogButtonResetText = W.Language.Default.LoadText(W.Language.LoginDialogButtonResetText);
            frmLogin.DialogLoginButtonText = W.Language.Default.LoadText(W.Language.LoginDialogLoginButtonText);
            frmLogin.DialogCancelButtonText = W.Language.Default.LoadText(W.Language.LoginDialogCancelButtonText);

            string password;
            // Each pass shows the dialog once. Yes leads to the wipe path, OK tries the password,
            // Cancel ends the application, and any other result returns. Only a correct password
            // breaks out of the loop to the code below.
            while (true)
            {
                // The dialog is modal over the main form, so this call waits until the user closes
                // it.
                DialogResult loginDialogResult = frmLogin.ShowDialog(Program.MainForm);

                // Yes is handled as a request to delete the local store and start over.
                if (loginDialogResult == DialogResult.Yes)
                {
                    // Any answer other than OK goes back to the login dialog, and nothing is
                    // deleted.
                    DialogResult confirmResult = ConfirmBox.Show(
                        "Are you sure that you want to delete this Database?",
                        string.Empty,
                        W.Language.Default.LoadText(
                            W.Language.Default.ConfirmBoxOk),
                        W.Language.Default.LoadText(W.Language.Default.ConfirmBoxCancel), (int)DialogResult.No);

                    // From here the store is removed for good; the stored sync settings are
                    // cleared just before, so a later start does not try to sync the old data.
                    if (confirmResult != DialogResult.OK)
                        continue;

                    //remove old account
                    C.Config.Default.SetSynchronization(string.Empty, string.Empty);
                    // The store file is deleted first. The backup is deleted only if it exists, so
                    // a missing backup is no obstacle.
                    File.Delete(DbAccess.Default.DbFile);

                    if (File.Exists(DbAccess.Default.BackupFile))
                        File.Delete(DbAccess.Default.BackupFile);
                    // The form is closed before the message, so the message is not shown behind
                    // the login dialog.
                    Login.Default.Close();

                    // The message box waits for the user before the application is asked to exit.
                    MsgBox.Show("The program will be closed now. Then you need to start VelmeTro again.", string.Empty);

                    // Application.Exit does not leave this method by itself; the return that
                    // follows ends it without signing anyone in.
                    System.Windows.Forms.Application.Exit();
                    
                    // Authentication is left unset on this path.
                    return;
                }
                // OK means the user submitted a password.
                if (loginDialogResult == DialogResult.OK)
                {

                    // The password is read from the shared form instance, the same instance the
                    // dialog showed.
                    password = Login.Default.Password;
                    // An empty entry is replaced with a fixed word before the check, so an empty
                    // password and that word open the same store.
                    if (string.IsNullOrEmpty(password)) password = "nopassword";

                    // DbAccess decides whether the password opens the store; this break is the
                    // only way on to the main screen.
                    if (DbAccess.Default.Login(password))
                        break;

                    // Each failed attempt adds one to the count before the failure message is
                    // shown.
                    this._loginFailCounter++;
                    MsgBox.Show(W.Language.Default.LoadText("LOGIN_FAIL_MSG")
                        , W.Language.Default.LoadText(W.Language.MessageBoxClose));

                    // The check is greater than 9, so the reset button first appears after the
                    // tenth failure; for example, a count of 10 shows it.
                    if (this._loginFailCounter > 9)
                        Login.Default.ShowResetButton(true);

                    // The box is emptied before the next pass so the wrong password is not shown
                    // again.
                    Login.Default.ResetPasswordBox();
                    continue;
                }

                // Cancel asks the application to exit; the return below still runs, so the main
                // screen is never built.
                if (loginDialogResult == DialogResult.Cancel)
                {
                    System.Windows.Forms.Application.Exit();
                }
                // Any other dialog result, such as closing the window, also leaves without
                // building the main screen.
                return;
            }

            //login is ok
            //1. set form close
            this._loginFailCounter = 0;
            // The login form is closed only once the password has been accepted.
            Login.Default.Close();

            //2. save login state 
            Authentication.Default.Password = password;
            // The password and the signed-in flag are set before the migration and the main
            // window, which run with this state in place.
            Authentication.Default.Authenticated = true;

            // An older store is migrated (with a backup copy) before the main window reads it.
            DbAccess.Default.UpdatedVersion(password, DbAccess.Default.ConnectionString);

            // The returned login name is not kept here; TimerStartupTick reads it again once the
            // main window is running.
            C.Config.Default.GetUserLogin();

            // go to MainForm

            ThreadStart showMainScreen = null;
            // The delegate is built here and handed to the thread below.
            if (showMainScreen == null)
            {
                // The delegate builds, fills and runs the main window. It runs on the new thread,
                // so every later use of _startupScreen happens on that thread.
                showMainScreen = delegate
                {
                    // Any failure in building the window is caught here, so the thread ends
                    // normally and the Join below returns.
                    try
                    {
                        // Show Main Screen
                        _startupScreen = new FrmMainScreen();
                        // The screen is given its opacity before any list is filled.
                        _startupScreen.Opacity = 100;

                        #region Load Account Type, Currency, Card Type into the List

                        // The currencies are added in the order the data access returns them; the
                        // account types and card types below are filled the same way.
                        List<I.Currency> currencies = CurrencyDao.GetAllCurrency();
                        foreach (I.Currency item in currencies)
                        {
                            _startupScreen.AddCurrency(item.Code, item.Name);
                        }

                        List<I.AccountType> accTypes = AccountTypeDao.GetAllAccountType();
                        foreach (I.AccountType item in accTypes)
                        {
                            // Account type values are numbers passed as text, matched against the
                            // value stored in an AccountType field.
                            _startupScreen.AddAccountType(item.Value.ToString(), item.Name);
                        }

                        List<I.CardType> cardTypes = CardTypeDao.GetAllCardType();
                        foreach (I.CardType item in cardTypes)
                        {
                            // Card type values are passed as text in the same way, so a CreditCard
                            // field's stored value can be matched to a name.
                            _startupScreen.AddCardType(item.Value.ToString(), item.Name);
                        }

                        #endregion

                        // The category list is cleared and the "All" entry with id CAT_0 is added
                        // first, so it always sits at index 0. ShowCategoryItems and
                        // DeleteCategory treat index 0 as the entry that cannot be deleted.
                        _startupScreen.CleanCategories();
                        // The "All" icon is a fixed inline base64 image, passed in the same text
                        // form as the stored icons.
                        _startupScreen.ShowCategories("CAT_0", "All",
                            "iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAZdEVYdFNvZnR3YXJlAEFkb2JlIEltYWdlUmVhZHlxyWU8AAABs0lEQVQ4T6XOT0jTcRjH8c/v4qGL3QRpEShCf7ZbWJZCZugCxc0Jm5E1QRASIVBEl6yEUIjqIIGbG/4tO7SLEYtqtsSI4LcQkVpsbBrDlECjoKEFH3+PghDZ4YsPvC8PvB4ekMR+wksArwBfBNBVEiMWT3fS/3Tf4u+W9v+26W5jtvoSNyrs3HS5KUYsJnbSV2svM3Pq4p6lik7z04EjjOccYiLHxC8FJylGLAaNBox37hoLlcSIRfX5q6iscOPchSalxIiFdjsKre/NI61/JqWUGMNCuxGWktfnNtgW+/VPLe9/0hFdozWyTuv0d1pf/2DNbJZixEJrnZTiV6a/0hle/KvKJ3FaAjpPBGM0D8/RPDpPy/hHFofSFCMWWuMQNOeDEc12f0EpMYbF0d4aHOupwvHOcqXEiIXtIWCfhK/uMXSVxIiF1b+d/uybl1Mrnt1CmQ4OJ5voT7joTzoZSLkYSLsYXGrg2HIjxYjFwUKgpB/6+OdWBuabt7v3rp6e56XsCpfQ8+IMeyJn6Y2W8uZMGXvflvHOhyqKEStz2OTARME16CqJESsHco3yjPIVE5O7BcyQwv5hyeWtAAAAAElFTkSuQmCC");

                        // Stored categories follow "All" in the order the data access returns
                        // them, so a stored category's list index is its position in this list
                        // plus one.
                        List<I.Category> categories = CategoryDao.GetAllCategory();
                        // When no categories are stored, only "All" is listed.
                        if (categories.Count > 0)
                        {
                            int i;
                            string image;
                            for (i = 0; i < categories.Count; i++)
                            {
                                // No image bytes (null, DBNull or an empty array) give the default icon.
                                if (categories[i].Image.Value is byte[] && ((byte[])categories[i].Image.Value).Length > 0)
                                {
                                    // Stored icon bytes are passed to the screen as base64 text.
                                    image = Convert.ToBase64String((byte[])categories[i].Image.Value);
                                }
                                else
                                {
                                    // This fixed inline image is used for every category that has
                                    // no icon bytes.
                                    image = "iVBORw0KGgoAAAANSUhEUgAAABkAAAAXCAYAAAD+4+QTAAAFCElEQVRIDY1VTWhcVRQ+72fe/L35SZpkkpjEWtM2FoXaIijYhQRxoehCSN3YQF1kY1246kp0IUVQ3HWhi4LQRUkQBcFiCxVsTWsY0kiTkNA0P5OZyXTeTJpm5s3Mm/fjd97khgS7yIXDufe+e7/v3O+ce5/keR4dtI39kA78PL86amy7oyQ5A+RYJknKbFhyJk7GQ79Ofj9SF1jA3QWWxeRB/Eyx/JFhqt9RUHuTFHWA1OAQSfRhrSH/mHOkr9/45Ms24CgwWZIkNolxD0wyNp5O3Cs650mPxElVAaVhd6DlQ5q++rj2WSE0OJZKpYKCCJ55pAOTmNteN6I/Qgq2+OAIWAaZBM8w0YDyqGJ/3Dg5MghwRED46J/q4CTPJ606AC1IhK0A9Q0EChNBFZnjVQ5Hkj2n0AnDdomY7X/tra/+VP+lWkQPxhRVCru6UbJ1LROjZodKoVSLgCCV54AA29nQJckNBbRgL3pM4ucD3ttHwuBeuHFmwXLfrXnK8SZJ0RCZ1tPm5lOj5PaTWusjtQppIkSNJmCA4+IEjt3qq47TMPIWgEMMDmNqZ5dkfHI9XHCrn8+vOhcoqqdIixKZddouZbAOre05iOyQbW62xnoMBABvwlgqCerUH2fD+akVLODkMwETsqCtdvn24tn5nPUFdXVqFEAgDtZsrSF9AEj2YKlHg/EwndAbNDmTpXyp6FIcg5Aug8ghYzlz2py+Njf3Tx6IjCuMy4Po1KXfO6fz1nlqb28RcGXXt1rRxQ5huULHY0F6ZyhGa5kCGU69fqSan4jlHk7njHIkotiNzcJqJp2Z3wCcCxP5YHjJJ5k2ai+Sqg/5J/BAwJeVTxPF3VIkekHX6INXOmktV6JbiyVqFrPrW/O/TDx6eL8EEGzwTeQA+vlSMZlvvABJ1NpJDURaZYgxV42K6olE6DAIho+10drGJt2czdKTfJYidUNr1ms6VnLEDM7ArH9jj/GY57k0iF5NRbPkSGXymBjNw14Hn+QgHWpLUHbDpFsPMmRsZIlqBsma0u7pye7W4t0EM0Ftj/EYJbhTXYOasTIX7Eo3bOr3i09GcBKsZlE6D+8gKAs+gMuXbCOv6ii2q/Jl46g4WnECjn6vMYntn2T84sj2232hq1RrlFnd13uTdGl4gD49M0C9Mchmg0BDjuIoAi2CA7uVhGwZANhLwi+wuWN8InGSllyYkJYvX7w+1CVPUNXBkyRTf3eSzr3WS8NH45QIgYRV4afEdShqm0umkeNSFSQcsTgNe5EPviuuX13oeNXqin1On25+k+vw/l7qcyXVVQaSQSqXDUoFKrguuJi1ClG1tBUpL/1WNLKocZ+EgVgyNibz8wDPkfFvxZP438Kv8ZUr375fXF24UHA6bvxlDsoLVvA9CoVOxANeomlVqVmt2F55Yzm8/mCikL5+067XOVqWBe8Mgd33LJlPwuDo+80nuXPnRu+9qdujM3fv3v/p2h9T+BJtO3a6X+s5+tKTaM/LKlkxqZzNUnZutpJZLOA7R88kDCpIOB88toHP33ebL1cgkGhsbzWugqCIL8gwNTcX0xu0mGZJpiEyst/6N8DvJMiPmIk4cpaKgX2J4Pc1IRdfKq40JuXSZCJ+rvmhY3sWiTiJuBvPlAp7fVD23EQUHBFHx6QiaibHJdm94WINE4lSFSfB1P4mqkvMckkKACZgGQQBk4qHb2/pCsl4zt2bcIz99h/8pzmKl+5E5QAAAABJRU5ErkJggg==";
                                }

                                // Each category is listed under its stored id, which
                                // ShowCategoryItems and DeleteCategory read back later.
                                _startupScreen.ShowCategories(categories[i].Id, categories[i].Name, image);
                            }
                        }

                        // "All" is selected before the items are listed, so the first view shows
                        // every item.
                        _startupScreen.SetCurrentCategoryIndex(0);

                        // The first listing runs before the handlers are attached, so the
                        // selection changes it makes reach no handler.
                        ShowCategoryItems();

                        // Attached once the first view is built, so building it fires none of them.
                        _startupScreen.SetBrowseHandlers(CategoryChanged, ItemChanged, SaveItemDetail, DeleteCategory);

                        // The title is set after the lists are filled and before the window is
                        // shown by Run.
                        _startupScreen.WindowTitle = W.Language.Default.LoadText(W.Language.MainWindowTitle);

                        // TimerStartupTick stops the timer on its first tick, so the nag check
                        // runs once, once the message loop has started.
                        _startupScreen.StartTimer(1, TimerStartupTick);

                        // Blocks this thread until the user closes the main window, which ends
                        // Run.
                        System.Windows.Forms.Application.Run(_startupScreen);
                    }
                    catch (Exception ex)
                    {
                        // A failure while the main screen is built is shown and logged; no main
                        // window opens.
                        MsgBox.Show("There was an internal error", W.Language.Default.LoadText(W.Language.MessageBoxClose));
                        FileLog.Write(ex);
                    }
                };
            }

            // The main window runs on its own thread, with its own message loop started by
            // Application.Run.
            Thread startupScreenThread = new Thread(showMainScreen);
            // Windows Forms needs a single-threaded apartment for its windows and dialogs, so the
            // apartment is set before Start.
            startupScreenThread.SetApartmentState(ApartmentState.STA);
            startupScreenThread.Start();
            // Join holds the login thread until the main window closes, so ShowLoginDlg returns
            // only when the main window has gone.
            startupScreenThread.Join();

            // ShowLoginDlg itself returns nothing; the caller goes on once the main window has
            // closed or failed to open.
            return;
            }
        
        /// <summary>
        /// Lists the items of the chosen category and shows the first one's fields.
        /// </summary>
        private void ShowCategoryItems()
        {
            int categoryIndex;
            // Both the id and the list index of the selected category are read; the index controls
            // the delete button below.
            string currentCategoryId = _startupScreen.CurrentCategory(out categoryIndex);
            // With no current category nothing is listed.
            if (string.IsNullOrEmpty(currentCategoryId)) return;

            // "CAT_0" is the "All" entry added in ShowLoginDlg, so it loads every item rather
            // than one category.
            List<I.Item> currentItems = currentCategoryId == "CAT_0"
                ? ItemDao.GetAllItem("", true, "N")
                : ItemDao.GetAllItem(currentCategoryId, "", true, "N");

            // The total is the full number of items fetched, even when the list below stops at 50;
            // for example, 80 items without a license show a total of 80 and list 50.
            _startupScreen.SetTotalCount = currentItems.Count.ToString();

            // Index 0 is "All", which hides the delete button; any stored category shows it.
            if (categoryIndex > 0)
                _startupScreen.ShowDeletedCategoryButton = true;
            else
                _startupScreen.ShowDeletedCategoryButton = false;

            if (currentItems != null && currentItems.Count > 0)
            {
                // With items present the list is shown and the empty notice is hidden.
                _startupScreen.ShowListboxItem(true);
                _startupScreen.ShowEmptyItemReport(false);
                // Card types are read once per listing and reused for every item's subtitle
                // lookup.
                List<I.CardType> cardTypes = CardTypeDao.GetAllCardType();
                int i = 0;

                // Sorting is turned off while items are appended and turned on again
                // after the first item is selected.
                _startupScreen.UnSort();
                foreach (I.Item item in currentItems)
                {
                    //Free only 50 Items
                    if (!C.Config.Default.IsValidLicense)
                    {
                        if (i >= 50)
                            break;
                        i++;
                    }


                    string itemName = item.Name;
                    I.Image itemImage = item.Image;
                    string image = string.Empty;
                    // When the stored image value is not null it is taken as bytes and passed as
                    // base64; otherwise the item gets an empty image string.
                    if (itemImage.Value != null) image = Convert.ToBase64String((byte[])itemImage.Value);
                    string subTitle = item.SubTitle;

                    // CreditCard

                    List<I.Field> fields = FieldDao.GetAllField(item.Id);

                    foreach (I.Field field in fields)
                    {
                        // For a card item the subtitle becomes the card type name
                        // looked up from the stored type value. Only the first credit
                        // card field counts; a value of no known type keeps the subtitle.
                        if (field.FieldTypeId == I.FieldType.CreditCard)
                        {
                            // The stored value is turned into a number and matched to a card
                            // type's Value; FirstOrDefault gives null when nothing matches.
                            I.CardType cardType = cardTypes.Where(c => c.Value == ConvertUtility.ConvertToInt32(field.Value)).FirstOrDefault();
                            if (cardType != null) subTitle = cardType.Name;
                            break;
                        }
                    }

                    // List names are cut to 40 characters. The detail view keeps the
                    // full name as well.
                    itemName = Utils.CutString(itemName, 40);
                    // Each entry is keyed by the item's id, which CurrentItem, SaveItemDetail and
                    // ItemChanged read back.
                    _startupScreen.AppendItem(item.Id, itemName, subTitle, image);
                }

                // The first row is selected and then sorting is turned back on, so the current
                // item is read after the sort has run.
                _startupScreen.SetCurrentItemIndex(0);
                _startupScreen.Sort();
                int currentItemIndex;
                string currentItemId = _startupScreen.CurrentItem(out currentItemIndex);
                // When the sort leaves nothing selected, MoveFirst picks the first row. If that
                // gives no id either, the detail panel stays empty.
                if (string.IsNullOrEmpty(currentItemId))
                {
                    currentItemId = _startupScreen.MoveFirst();
                    if (string.IsNullOrEmpty(currentItemId)) return;
                }

                // The item is read again by id, so the detail shows the stored state rather than
                // the list entry.
                I.Item currentItem = ItemDao.GetItemById(currentItemId);

                // Because this call is made here, a listing always ends with the selected item's
                // fields shown, without going through ItemChanged.
                DoShowItemDetail(currentItem, false);
            }
            else
            {
                // With no items the list is hidden and the empty notice shown instead.
                _startupScreen.ShowListboxItem(false);
                _startupScreen.ShowEmptyItemReport(true);
            }
        }

        #region Browse

        /// <summary>
        /// True while a category is listed, so the item list's selection changes show nothing.
        /// </summary>
        private bool _listing;

        /// <summary>
        /// A category was chosen: its items replace the list.
        /// </summary>
        private void CategoryChanged(object sender, EventArgs e)
        {
            // The flag is set before the list is cleared and refilled, so every selection change
            // this causes is ignored by ItemChanged.
            _listing = true;
            try
            {
                // The old items and the detail fields are cleared first; ShowCategoryItems only
                // appends.
                _startupScreen.CleanItems();
                _startupScreen.CleanItemDetail();
                ShowCategoryItems();
            }
            finally
            {
                // The flag is cleared in finally, so an exception during listing cannot leave item
                // selection ignored for good.
                _listing = false;
            }
        }

        /// <summary>
        /// An item was chosen: its fields replace the detail panel.
        /// </summary>
        private void ItemChanged(object sender, EventArgs e)
        {
            // While a category is being listed, ShowCategoryItems shows the detail itself, so this
            // handler does nothing.
            if (_listing) return;
            int index;
            // The current item id comes from the list selection; the index is not used here.
            string itemId = _startupScreen.CurrentItem(out index);
            // The panel is cleared first, so an empty selection leaves an empty panel rather than
            // the previous item's fields.
            _startupScreen.CleanItemDetail();
            if (!string.IsNullOrEmpty(itemId))
                DoShowItemDetail(ItemDao.GetItemById(itemId), false);
        }

        /// <summary>
        /// Stores the detail panel of the chosen item. Every value passes the field validation
        /// first; a failure shows its message and stores nothing. Then the name and a replaced
        /// icon, the changed fields and the new ones are stored and the list is shown again.
        /// </summary>
        private void SaveItemDetail(object sender, EventArgs e)
        {
            int index;
            string itemId = _startupScreen.CurrentItem(out index);
            // With no selected item there is nothing to save.
            if (string.IsNullOrEmpty(itemId)) return;

            // The rows come from the panel and hold the values as edited, including the item's own
            // name and icon rows.
            List<I.Field> rows = _startupScreen.DetailFields();
            try
            {
                foreach (I.Field row in rows)
                {
                    // Rows with a null value are not validated; the first failing row throws and
                    // stops the whole save.
                    if (row.Value != null) Validation.FieldValidation(row.Value, row.FieldTypeId, row.IsMandatory);
                }
            }
            catch (Exception ex)
            {
                // The exception message is looked up as a language key and shown; nothing has been
                // written at this point.
                MsgBox.Show(W.Language.Default.LoadText(ex.Message), W.Language.Default.LoadText(W.Language.MessageBoxClose));
                return;
            }

            // The item and its stored fields are read fresh, so changes are compared against the
            // store and not the panel.
            I.Item item = ItemDao.GetItemById(itemId);
            List<I.Field> stored = FieldDao.GetAllField(itemId);
            // New fields are numbered after the highest stored Idx; for example, stored Idx values
            // 1, 2 and 5 give new rows 6, 7 and so on, and an item with no fields starts at 1.
            int idx = stored.Count == 0 ? 0 : stored.Max(f => f.Idx);
            foreach (I.Field row in rows)
            {
                // A photo whose picture was not replaced has no value: it stays as stored.
                if (row.Value == null) continue;

                // The item's own rows carry its id: its name (or note) and its icon.
                if (row.Id == itemId)
                {
                    if (row.FieldTypeId != I.FieldType.Photo)
                    {
                        // Any non-photo own row becomes the item's name; for a note item this is
                        // the note text.
                        item.Name = row.Value;
                    }
                    else if (row.Value.Length > 0)
                    {
                        // The base64 text is decoded into the image bytes. An image without an id
                        // is inserted and its new id kept on the item; otherwise the stored image
                        // is updated.
                        item.Image.Value = Convert.FromBase64String(row.Value);
                        if (string.IsNullOrEmpty(item.Image.Id))
                            item.Image.Id = ImageDao.InsertImage(item.Image);
                        else
                            ImageDao.UpdateImage(item.Image);
                    }
                }
                else if (string.IsNullOrEmpty(row.Id))
                {
                    row.ItemId = itemId;
                    row.Idx = ++idx;
                    FieldDao.InsertField(row);
                }
                else
                {
                    // A row whose id matches no stored field is skipped. A stored field is written
                    // only when its value has changed.
                    I.Field field = stored.FirstOrDefault(f => f.Id == row.Id);
                    if (field != null && field.Value != row.Value)
                    {
                        field.Value = row.Value;
                        FieldDao.UpdateField(field);
                    }
                }
            }
            // The item is written after the loop, so its new name and any new image id are stored
            // together.
            ItemDao.UpdateItem(item);

            // The category is listed again through CategoryChanged, so the _listing guard applies;
            // the saved item is then selected by id, which keeps it selected after the rebuild.
            CategoryChanged(sender, e);
            _startupScreen.SetCurrentItemIndex(itemId);
        }

        /// <summary>
        /// Deletes the chosen category with its items once confirmed; the list then shows All.
        /// </summary>
        private void DeleteCategory(object sender, EventArgs e)
        {
            int index;
            // The index decides deletability; the id is used for the store.
            string categoryId = _startupScreen.CurrentCategory(out index);
            // Index 0 is "All" and a negative index means nothing is selected; neither can be
            // deleted.
            if (index <= 0) return;

            // The confirmation text depends on whether the category still has items; the same
            // query that lists a category is used to count them.
            string message = ItemDao.GetAllItem(categoryId, "", true, "N").Count > 0
                ? W.Language.Default.LoadText(W.Language.CategoryConfirmNotEmptyDelete)
                : W.Language.Default.LoadText(W.Language.Default.CategoryConfirmEmptyDelete);
            // Anything other than OK leaves the category untouched.
            if (ConfirmBox.Show(message, string.Empty, W.Language.Default.LoadText(W.Language.Default.ConfirmBoxOk),
                W.Language.Default.LoadText(W.Language.Default.ConfirmBoxCancel), (int)DialogResult.No) != DialogResult.OK)
                return;

            // The category is removed from the store first. "All" is then selected before the list
            // entry at the old index is removed, so the current category is never the removed one.
            CategoryDao.DeleteCategory(categoryId);
            _startupScreen.SetCurrentCategoryIndex(0);
            _startupScreen.RemoveCategory(index);
        }

        #endregion Browse

        #region ItemDetail

        /// <summary>
        ///     Show Detail.
        /// </summary>
        /// <param name="currentItem">a item.</param>
        private void DoShowItemDetail(I.Item currentItem, bool bLookup)
        {
            try
            {
                // A null item leaves the panel as it is.
                if (currentItem == null)
                    return;
                // The icon is read once by the item's image id; only non-note items use it.
                I.Image image = ImageDao.GetImageById(currentItem.Image.Id);
                // CAT_9 items show their name in a note field with a blank title and get no icon
                // field. Other items get a name text field and an icon field. In both cases the
                // field id is the item's own id, which SaveItemDetail uses to map the values back.
                if (currentItem.CategoryId == "CAT_9")
                {
                    _startupScreen.AddNoteField(currentItem.Id, " ", currentItem.Name, false, true, false, true);
                }
                else
                {
                    _startupScreen.AddTextField(currentItem.Id, W.Language.Default.LoadText(W.Language.Default.ItemName),
                        currentItem.Name, true, true, false);
                }

                //Set Title.
                _startupScreen.LabelItemDetail = Utils.CutString(currentItem.Name, 40);
                // The full name is kept here, so a long name survives the cut made for the title.
                _startupScreen.CurrentItemDetailName = currentItem.Name;

                if (currentItem.CategoryId != "CAT_9")
                {
                    System.Drawing.Image img = null;
                    if (image != null)
                    {
                        try
                        {
                            // Bytes that fail to decode give no icon, the same as a missing image.
                            img = Utils.BytesToImage((byte[])image.Value);
                        }
                        catch
                        {
                            img = null;
                        }
                    }

                    // The icon field opens the image browser from FieldControler when clicked.
                    _startupScreen.AddPhotoField(currentItem.Id, W.Language.Default.LoadText(W.Language.Default.ItemIcon), img,
                        true, false, false, false, FieldControler.Default.ShowFieldImageBrowserDlg);
                }

                // Add text
                List<I.Field> fields = FieldDao.GetAllField(currentItem.Id);

                // The web view starts hidden and without a URL; each Website field shows it and
                // sets the URL, so the last Website field's URL is the one used.
                _startupScreen.SetViewVisible(false);

                _startupScreen.CurrentUrlView = null;
                foreach (I.Field field in fields)
                {
                    // This check stands apart from the chain below, so a Website field both sets
                    // the view and gets its own control.
                    if (field.FieldTypeId == I.FieldType.Website)
                    {
                        _startupScreen.SetViewVisible(true);
                        _startupScreen.CurrentUrlView = field.Value;
                    }

                    // Text fields are handled by their own check; every other type goes through
                    // the else-if chain that starts at Email.
                    if (field.FieldTypeId == I.FieldType.Text)
                    {
                        _startupScreen.AddTextField(field.Id, field.Title, field.Value, field.IsMandatory,
                            field.IsSearchable, field.IsSubTitle);
                    }

                    // Each remaining type adds the one control that matches it; a type with no
                    // branch adds nothing.
                    if (field.FieldTypeId == I.FieldType.Email)
                    {
                        _startupScreen.AddEmailField(field.Id, field.Title, field.Value, field.IsMandatory,
                            field.IsSearchable, field.IsSubTitle);
                    }

                    else if (field.FieldTypeId == I.FieldType.Note)
                    {
                        _startupScreen.AddNoteField(field.Id, field.Title, field.Value, field.IsMandatory, field.IsSearchable,
                            field.IsSubTitle, false);
                    }

                    else if (field.FieldTypeId == I.FieldType.Phone)
                    {
                        _startupScreen.AddPhoneField(field.Id, field.Title, field.Value, field.IsMandatory,
                            field.IsSearchable, field.IsSubTitle);
                    }

                    else if (field.FieldTypeId == I.FieldType.Website)
                    {
                        _startupScreen.AddWebsiteField(field.Id, field.Title, field.Value, field.IsMandatory,
                            field.IsSearchable, field.IsSubTitle);
                    }

                    else if (field.FieldTypeId == I.FieldType.Pin)
                    {
                        // Pin and password fields take FieldControler's show handler, which
                        // reveals the hidden value on click.
                        _startupScreen.AddPinField(field.Id, field.Title, field.Value, field.IsMandatory, field.IsSearchable,
                            field.IsSubTitle, FieldControler.Default.FieldPasswordShowClick);
                    }

                    else if (field.FieldTypeId == I.FieldType.Website)
                    {
                        _startupScreen.AddWebsiteField(field.Id, field.Title, field.Value, field.IsMandatory,
                            field.IsSearchable, field.IsSubTitle);
                    }

                    else if (field.FieldTypeId == I.FieldType.Photo)
                    {
                        System.Drawing.Image img = null;
                        // An empty photo value, or one that cannot be decoded, gives no image.
                        if (!string.IsNullOrEmpty(field.Value))
                        {
                            try
                            {
                                // The stored photo text is decoded by StringToImage; a failure
                                // gives no image, and the field is still added.
                                img = Utils.StringToImage(field.Value);
                            }
                            catch
                            {
                                img = null;
                            }
                        }

                        // Unlike the item icon, this photo field is added with the field's own id
                        // and title, so SaveItemDetail handles it as a stored field.
                        _startupScreen.AddPhotoField(field.Id, field.Title, img, false, field.IsMandatory, field.IsSearchable,
                            field.IsSubTitle, FieldControler.Default.ShowFieldImageBrowserDlg);
                    }

                    else if (field.FieldTypeId == I.FieldType.Password)
                    {
                        _startupScreen.AddPasswordField(field.Id, field.Title, field.Value, field.IsMandatory,
                            field.IsSearchable, field.IsSubTitle, FieldControler.Default.FieldPasswordShowClick);
                    }

                    else if (field.FieldTypeId == I.FieldType.Date)
                    {
                        // Date, account type, card type, currency and account number values are
                        // passed as stored text; the screen controls show them.
                        _startupScreen.AddDateField(field.Id, field.Title, field.Value, field.IsMandatory, field.IsSearchable,
                            field.IsSubTitle);
                    }

                    else if (field.FieldTypeId == I.FieldType.AccountType)
                    {
                        _startupScreen.AddAccountTypeField(field.Id, field.Title, field.Value, field.IsMandatory,
                            field.IsSearchable, field.IsSubTitle);
                    }

                    else if (field.FieldTypeId == I.FieldType.Pin)
                    {
                        _startupScreen.AddPinField(field.Id, field.Title, field.Value, field.IsMandatory, field.IsSearchable,
                            field.IsSubTitle, FieldControler.Default.FieldPasswordShowClick);
                    }

                    else if (field.FieldTypeId == I.FieldType.CreditCard)
                    {
                        // The card type field gets the stored number as text, matched against the
                        // card types added at startup.
                        _startupScreen.AddCardTypeField(field.Id, field.Title, field.Value, field.IsMandatory, field.IsSearchable,
                            field.IsSubTitle);
                    }

                    else if (field.FieldTypeId == I.FieldType.Currency)
                    {
                        _startupScreen.AddCurrencyField(field.Id, field.Title, field.Value, field.IsMandatory,
                            field.IsSearchable, field.IsSubTitle);
                    }

                    else if (field.FieldTypeId == I.FieldType.AccountNumber)
                    {
                        _startupScreen.AddAccountNumberField(field.Id, field.Title, field.Value, field.IsMandatory,
                            field.IsSearchable, field.IsSubTitle);
                    }
                }

                
            }
            catch (Exception ex)
            {
                // Any failure is logged and not shown; the fields added before it stay on the
                // panel.
                FileLog.Write(ex);
            }
        }

        #endregion ItemDetail

        /// <summary>
        /// Fired once shortly after start. It stops the timer so it cannot fire again and shows
        /// the nag screen when no online login is stored.
        /// </summary>
        private static void TimerStartupTick(object sender, EventArgs e)
        {
            // The timer is stopped before the nag screen, which may be modal, so it cannot tick
            // again while the nag screen is open.
            _startupScreen.StopTimer();
            // The stored online login is read here each time; an empty one means no account is
            // known.
            string userNameLogin = C.Config.Default.GetUserLogin();
            if (string.IsNullOrEmpty(userNameLogin))
            {
                DigitalIdControler.Default.ShowNagScreen();
            }
        }

        public void ActiveLicense(object sender, EventArgs e)
        {
            try
            {
                // A valid license shows the About dialog with the stored license email.
                bool flagActivate = C.Config.Default.IsValidLicense;
                if (flagActivate)
                {
                    VelmeTro.UI.LicenseActive licenseActiveDlg = new VelmeTro.UI.LicenseActive();
                    licenseActiveDlg.DialogTitle = "About";
                    licenseActiveDlg.LicenseEmail = Framework.Config.Default.LicenseEmail;

                    licenseActiveDlg.ShowDialog(Program.MainForm);
                }
                else
                {
                    // Without a license, Cancel ends here; a ResultFlag of 0 opens the browser,
                    // and any other flag runs the online license check.
                    VelmeTro.UI.LicenseNotActive licenseNotActiveDlg = new VelmeTro.UI.LicenseNotActive();

                    DialogResult dialogResult = licenseNotActiveDlg.ShowDialog(Program.MainForm);
                    if (dialogResult == DialogResult.Cancel)
                        return;

                    if (licenseNotActiveDlg.ResultFlag == 0)
                    {
                        //Open browser
                        ActiveLicenseControler.Default.OpenBrowser();
                    }
                    else
                    {
                        OnCheckLicense();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error is shown as a general message and logged.
                MsgBox.Show("There was an internal error", W.Language.Default.LoadText(W.Language.MessageBoxClose));
                FileLog.Write(ex);
            }
        }

        /// <summary>
        /// Check the license and restore sync.
        /// </summary>
        public void Sync ( object sender, EventArgs e )
        {
           
            try
            {
                string license = C.Config.Default.GetLicense ();
                // An empty stored license marks the free version, which must get a license before
                // sync can run.
                if ( license == string.Empty )
                { // free version
                    try
                    {
                        string message = "Sync is a premium feature. You must first create an account to activate this feature";
                        // Only OK goes on to the license check; any other answer leaves sync off.
                        DialogResult userResponse = ConfirmBox.Show ( message, string.Empty,
                            W.Language.Default.LoadText ( W.Language.Default.ConfirmBoxOk ),
                            W.Language.Default.LoadText ( W.Language.Default.ConfirmBoxCancel ), 7 );

                        if ( userResponse != DialogResult.OK )
                            { return; }

                        // OnCheckLicense may store a license, so it is read again before deciding.
                        OnCheckLicense ();
                        license = C.Config.Default.GetLicense ();
                        if ( license != string.Empty ) // purchase valid  
                        {
                            // Sync is restored only when a license is now stored.
                            DropboxSyncControler.Default.RestoreSync ();
                        }

                    }
                    catch ( Exception excp )
                    {
                        // Errors on this path are logged by message only and never shown to the
                        // user.
                        FileLog.Write ( excp.Message );
                    }
                }
                else
                { // for license version
                    // With a stored license, sync is restored directly.
                    DropboxSyncControler.Default.RestoreSync ();
                }

            }
            catch ( Exception ex )
            {
                // Errors from either path are logged by message only.
                FileLog.Write ( ex.Message );
            }
        }

        /// <summary>
        /// Check the license of the user.
        /// </summary>
        public void LogonActiveLicense ( object sender, EventArgs e )
        {
            try
            {
                // Any exception from the license check is swallowed, so this handler never fails.
                this.OnCheckLicense ();
            }
            catch
            {
            }
        }

        /// <summary>
        /// If the user is logged on, fetch the license from the server and activate it.
        /// Else let the user log on or create an account first.
        /// </summary>
        public void OnCheckLicense ()
        {
            // The stored login and license pick one of three paths: a known user without a license
            // fetches one from the server, no known user goes to the logon loop, and a user with a
            // license sees the activated dialog.
            string email;
            try
            {
                string userName = string.Empty;
                string license = string.Empty;
                email = string.Empty;
                string password = string.Empty;

                // The stored login name is read first; the license and password are read after it.
                userName = C.Config.Default.GetUserLogin ();

                // A login containing "Guest" counts as no login, and the stored login info is
                // reset, so the logon path below is taken.
                if ( userName.Contains ( "Guest" ) )
                {
                    userName = string.Empty;
                    C.Config.Default.ResetLoginInfo ();
                }

                license = C.Config.Default.GetLicense ();

                password = C.Config.Default.GetPasswordLogin ();

                string getType = string.Empty;

                // A network connection is needed only when no license is stored yet.
                if ( license == string.Empty && !Utils.IsConnectedToInternet )
                {
                    MsgBox.Show ( "Network connection is necessary for Getting License.", W.Language.Default.LoadText ( W.Language.MessageBoxClose ) );
                    return;
                }

                if ( userName != string.Empty && license == string.Empty )
                {
                    // The license form is created up front, for the paths that end in it.
                    FrmLicense formLicense = new FrmLicense ();
                    WaitBox waite = new WaitBox ();
                    string errorM = string.Empty;

                    // The worker gets a token with the stored credentials, builds a request from
                    // this machine's fingerprint and the product id, hashes token plus request,
                    // and asks for the license. Meanwhile the UI thread waits in the modal wait
                    // box.
                    Thread th = new Thread ( new ThreadStart ( () =>
                    {
                        try
                        {
                            try
                            {
                                string token = BrataDor.Default.GetToken ( userName, password );

                                string request = GetLicenseRequest ();
                                string hash = GetHash ( token + request );

                                // Any failure in the fetch is caught just around it, so license
                                // stays empty.
                                license = BrataDor.Default.GetLicenseSyns ( token, request, hash );
                            }
                            catch
                            {
                                ;
                            }
                        }
                        catch ( Exception ex )
                        {
                            // For a WebException the message becomes the network text and getType
                            // records the type; any other exception ends with an empty message.
                            errorM = ex.Message.Replace ( "_", "" ).ToLower ();
                            if ( ex.GetType () == typeof ( System.Net.WebException ) )
                            {

                                errorM = ExceptionUtils.GetMessage ( ex as WebException );
                                getType = ex.GetType ().ToString ();

                            }
                            else
                            {
                                errorM = string.Empty;
                            }
                        }

                        WaitBox.DelegateClose dc = new WaitBox.DelegateClose ( waite.Close );
                        // Invoke runs Close on the wait box's own thread, which ends the
                        // ShowDialog call below, so the code after it sees the worker's results.
                        waite.Invoke ( dc );

                    } ) );

                    // New Thraed to get license
                    th.SetApartmentState ( ApartmentState.STA );
                    th.Start ();
                    // This modal call returns only once the worker has closed the wait box.
                    waite.ShowDialog ( Program.MainForm );

                    string fetchedLicenseEmail;
                    // A fetched license that fails verification is treated as no license.
                    if ( license != string.Empty && !LicenseManager.Verify ( license, out fetchedLicenseEmail ) )
                    {
                        license = string.Empty;
                    }

                    // With no error recorded, an empty license opens the license form, and a
                    // license goes to activation.
                    if ( errorM == string.Empty && getType == string.Empty )
                    {
                        if ( license == string.Empty )
                        {
                            // email is still empty at this point, so the form gets an empty
                            // address.
                            formLicense.SetEmail ( email );
                            System.Windows.Forms.DialogResult licenseDialogResult = formLicense.ShowDialog ( Program.MainForm );

                            if ( licenseDialogResult == DialogResult.OK )
                            {
                                this.CreateFormLicense ();
                            }


                        }
                        else if ( license != string.Empty )// license is vaild
                        {

                            // The license and credentials are stored first. The license UI is then
                            // enabled, with any error ignored, and the license is marked valid.
                            // Verify is called again only to read the email out of the license.
                            C.Config.Default.SetLicense ( license );
                            C.Config.Default.SetLoginInfo ( userName, password );
                            try
                            {
                                Program.MainForm.EnableLicense ();
                            }
                            catch { }


                            C.Config.Default.IsValidLicense = true;
                            LicenseManager.Verify ( license, out email );

                            C.Config.Default.LicenseEmail = email;
                            // The activated dialog lets the user remove the license just stored.
                            this.FrmActited ();
                        }
                    }
                    else if ( getType != string.Empty )
                    {
                        formLicense.SetEmail ( email );
                        System.Windows.Forms.DialogResult licenseDialogResult;
                        licenseDialogResult = formLicense.ShowDialog ( Program.MainForm );

                        if ( licenseDialogResult == DialogResult.OK )
                        {
                            CreateFormLicense ();
                        }
                    }
                    else
                    {
                        MsgBox.Show ( errorM, W.Language.Default.LoadText ( W.Language.MessageBoxClose ) );
                        return;
                    }
                }
                else if ( userName == string.Empty )
                {
                    // The logon form is reused on each pass until logon succeeds, an account is
                    // created, or the user leaves.
                    FrmLogon frmLogon = new FrmLogon ();
                    while ( true )
                    {
                        System.Windows.Forms.DialogResult logonDialogResult = frmLogon.ShowDialog ( Program.MainForm );

                        bool logonOk = false;
                        string errorM = string.Empty;
                        // The values the worker writes are reset on each pass, so an earlier
                        // attempt's result cannot be used again.
                        license = string.Empty;
                        getType = string.Empty;

                        // The user clicks the Logon button
                        if ( logonDialogResult == DialogResult.OK && frmLogon.DialogEndFlag == 1 )
                        {
                            WaitBox waite = new WaitBox ();
                            waite.TxtLoad = "Logging on ...";

                            // New Thraed to get license
                            Thread th = new Thread ( new ThreadStart ( () =>
                            {
                                try
                                {
                                    // Logon comes first; a failure in the license fetch that
                                    // follows is swallowed and leaves logonOk as it was.
                                    logonOk = BrataDor.Default.Logon ( frmLogon.LogonId, frmLogon.Password );

                                    try
                                    {
                                        string token = BrataDor.Default.GetToken ( frmLogon.LogonId, frmLogon.Password );

                                        string request = GetLicenseRequest ();
                                        string hash = GetHash ( token + request );

                                        license = BrataDor.Default.GetLicenseSyns ( token, request, hash );
                                    }
                                    catch { }
                                }
                                catch ( Exception ex )
                                {
                                    // A failed logon records the message; a WebException swaps it
                                    // for the network text and sets getType.
                                    logonOk = false;
                                    errorM = ex.Message;
                                    if ( ex.GetType () == typeof ( System.Net.WebException ) )
                                    {

                                        errorM = ExceptionUtils.GetMessage ( ex as WebException );
                                        getType = ex.GetType ().ToString ();

                                    }
                                    FileLog.Write ( ex.Message );
                                }

                                WaitBox.DelegateClose dc = new WaitBox.DelegateClose ( waite.Close );
                                waite.Invoke ( dc );
                            } ) );
                            th.SetApartmentState ( ApartmentState.STA );
                            th.Start ();
                            // This modal call returns once the worker has closed the wait box.
                            waite.ShowDialog ( Program.MainForm );

                            string logonLicenseEmail;
                            // A license that fails verification counts as none.
                            if ( license != string.Empty && !LicenseManager.Verify ( license, out logonLicenseEmail ) )
                            {
                                license = string.Empty;
                            }

                            // A license from logon stores the typed credentials, activates, shows
                            // the activated dialog and returns.
                            if ( license != string.Empty )
                            {

                                C.Config.Default.SetLicense ( license );
                                C.Config.Default.SetLoginInfo ( frmLogon.LogonId, frmLogon.Password );
                                try
                                {
                                    Program.MainForm.EnableLicense ();
                                }
                                catch { }
                                C.Config.Default.IsValidLicense = true;
                                LicenseManager.Verify ( license, out email );

                                C.Config.Default.LicenseEmail = email;
                                this.FrmActited ();

                                return;
                            }
                            else
                            {
                                // Logon worked without a license: the login is stored and the
                                // validate form offers other ways to get one.
                                if ( logonOk )
                                {
                                    C.Config.Default.ResetLoginInfo ();

                                    userName = frmLogon.LogonId;
                                    password = frmLogon.Password;

                                    C.Config.Default.SetLoginInfo ( userName, password );
                                    // email is still empty on this path, so the stored license
                                    // email is cleared.
                                    C.Config.Default.LicenseEmail = email;

                                    this.CreateFormLicense ();
                                    return;
                                }
                                else
                                {
                                    // A failed logon with a network error stores "Guest" with an
                                    // empty password, shows the license form and returns. Any
                                    // other error is shown and the logon form comes back. No error
                                    // ends here.
                                    if ( errorM != string.Empty )
                                    {
                                        if ( getType != string.Empty )
                                        {
                                            FrmLicense formLicense = new FrmLicense ();
                                            formLicense.SetEmail ( string.Empty );
                                            // The "Guest" login is treated as no login the next
                                            // time this check runs.
                                            C.Config.Default.SetLoginInfo ( "Guest", string.Empty );
                                            System.Windows.Forms.DialogResult licenseDialogResult;
                                            licenseDialogResult = formLicense.ShowDialog ( Program.MainForm );

                                            if ( licenseDialogResult == DialogResult.OK )
                                            {
                                                CreateFormLicense ();
                                            }
                                            return;
                                        }
                                        else
                                        {
                                            MsgBox.Show ( errorM, W.Language.Default.LoadText ( W.Language.MessageBoxClose ) );
                                        }
                                    }
                                    else
                                    {
                                        // there is no license
                                        return;
                                    }
                                }
                            }
                        }
                        else if ( logonDialogResult == DialogResult.OK && frmLogon.DialogEndFlag == 2 )
                        {
                            //Create new account
                            bool bResult = this.CreateAccount ();

                            if ( bResult )
                                break;
                            else continue;
                        }
                        else
                        {
                            // Any other result from the logon form ends the check.
                            return;
                        }
                    }
                    // This is reached only after a new account was created and stored.
                    this.CreateFormLicense ();
                }
                else if ( userName != string.Empty && license != string.Empty )
                {
                    // With both a login and a license stored, only the activated dialog is shown.
                    this.FrmActited ();
                }
            }
            catch ( Exception ex )
            {
                MsgBox.Show ( "There was an internal error", W.Language.Default.LoadText ( W.Language.MessageBoxClose ) );
                FileLog.Write ( ex );
            }
        }

        /// <summary>
        /// Show FrmActited.
        /// </summary>
        private  void FrmActited ()
        {
            // OK with Flag 1 asks for confirmation. Confirming clears the license, the login, the
            // certificate and the license email, disables the license UI, and marks the license
            // invalid.
            FrmActived frmActived = new FrmActived ();
            System.Windows.Forms.DialogResult activeDialogResult = frmActived.ShowDialog ( Program.MainForm );

            if ( activeDialogResult == DialogResult.OK )
            {
                if ( frmActived.Flag == 1 )
                {
                    FrmMsgRemoveLc formMsgRemoveLicense = new FrmMsgRemoveLc ();
                    activeDialogResult = formMsgRemoveLicense.ShowDialog ( Program.MainForm );
                    if ( activeDialogResult == DialogResult.OK )
                    {
                        Framework.Config.Default.SetLicense ( string.Empty );
                        Framework.Config.Default.SetLoginInfo ( string.Empty, string.Empty );
                        Framework.Config.Default.ResetCertificate ();
                        try
                        {
                            // Errors from the main form while disabling are ignored, so the config
                            // is still cleared.
                            Program.MainForm.DisableLicense ();
                        }
                        catch { }
                        Framework.Config.Default.IsValidLicense = false;
                        Framework.Config.Default.LicenseEmail = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Show FrmValidate.
        /// </summary>
         private bool CreateFormLicense ()
        {
            // Callers here do not use the returned value.
            bool result = false;
            FrmValidate formValidate = new FrmValidate ();
            // Each pass shows the validate form. DialogFlag 0 enters a key by hand, 1 clears the
            // license and opens the browser, 2 fetches from the server, and anything else leaves.
            while ( true )
            {
                System.Windows.Forms.DialogResult validateDialogResult = formValidate.ShowDialog ( Program.MainForm);
                if ( validateDialogResult == DialogResult.OK && formValidate.DialogFlag == 0 )
                {
                    bool flag = false;
                    LicenseVerify licenceVerifyDlg = new LicenseVerify ();
                    // The verify dialog returns OK with key text, Abort to go back to the validate
                    // form, or another result to leave.
                    System.Windows.Forms.DialogResult liceseveriDialogResult = licenceVerifyDlg.ShowDialog ( Program.MainForm );
                    string key = string.Empty;




                    if ( liceseveriDialogResult == DialogResult.OK )
                    {
                        key = licenceVerifyDlg.LicenseContent;
                        // The text is trimmed and, when it has a header, only the part between
                        // "License --" and the last "-- End" is kept. For example, "License
                        // --ABC-- End" starts at index 10, leaving "ABC-- End", and is cut at
                        // index 3 to "ABC".
                        key = key.Trim ();

                        if ( key.Contains ( "License --" ) )
                        {
                            int start = key.IndexOf ( "License --" ) + "License --".Length;
                            key = key.Substring ( start, key.Length - start );
                            int end = key.LastIndexOf ( "-- End" );
                            key = key.Substring ( 0, end );
                        }

                        string email = string.Empty;
                        // Verify gives validity and the license email; VerifyComputerIdentifier
                        // gives a value that is compared with this machine's fingerprint.
                        flag = LicenseManager.Verify ( key, out email );

                        string emailFromComputerIdentifier = string.Empty;
                        LicenseManager.VerifyComputerIdentifier ( key, out emailFromComputerIdentifier );

                        // The key is acted on only when its email matches the stored license email
                        // or its identifier matches this machine; otherwise flag becomes false and
                        // the key is rejected.
                        if ( email == C.Config.Default.LicenseEmail || emailFromComputerIdentifier == FingerPrint.Value () )
                        {

                            // A matching key that fails verification clears any stored license and
                            // disables the license UI.
                            if ( flag == false )
                            {
                                C.Config.Default.SetLicense ( string.Empty );
                                C.Config.Default.ResetCertificate ();
                                try
                                {
                                    Program.MainForm.DisableLicense ();
                                }
                                catch { }
                                C.Config.Default.IsValidLicense = false;
                                C.Config.Default.LicenseEmail = email != string.Empty ? email : string.Empty;
                            }
                            else
                            {
                                // A verified key is stored with its verification info, and the
                                // license UI is enabled.
                                C.Config.Default.SetLicenseVerificationInfo ( flag, email );
                                C.Config.Default.SetLicense ( key );
                                C.Config.Default.IsValidLicense = true;
                                try
                                {
                                    Program.MainForm.EnableLicense ();
                                }
                                catch { }
                            }
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                    // A verified key shows the activated dialog and ends the loop.
                    if ( flag && liceseveriDialogResult == DialogResult.OK )
                    {
                        this.FrmActited ();
                        break;
                    }
                    else
                    {
                        // Abort from the verify dialog returns to the validate form.
                        if ( liceseveriDialogResult == DialogResult.Abort )
                        {
                            continue;
                        }
                        else
                        {
                            // A rejected key shows the invalid-license message; OK tries again,
                            // and any other answer leaves.
                            if ( liceseveriDialogResult == DialogResult.OK && flag == false )
                            {

                                string msg = "  The license is not valid, please try again with another license or contact DalriVio Support.";
                                System.Windows.Forms.DialogResult errMsgResult = Frminfetch.ShowMsg ( msg );
                                if ( errMsgResult == DialogResult.OK ) { continue; }
                                else { break; }
                            }
                            else
                            {
                                // Any other result from the verify dialog closes the validate form
                                // and leaves.
                                formValidate.Close ();
                                break;
                            }
                        }
                    }
                }
                else if ( validateDialogResult == DialogResult.OK && formValidate.DialogFlag == 1 )
                {
                    // DialogFlag 1 clears every license setting before opening the purchase page
                    // in the browser.
                    C.Config.Default.SetLicense ( string.Empty );
                    C.Config.Default.ResetCertificate ();
                    try
                    {
                        Program.MainForm.DisableLicense ();
                    }
                    catch { }
                    C.Config.Default.IsValidLicense = false;

                    C.Config.Default.LicenseEmail = string.Empty;

                    ActiveLicenseControler.Default.OpenBrowser ();
                    return false;
                }
                else if ( validateDialogResult == DialogResult.OK && formValidate.DialogFlag == 2 )
                { // get the license from server
                    // DialogFlag 2 fetches with the stored login credentials on a worker, using
                    // the same token, request and hash steps as OnCheckLicense.
                    string license = string.Empty;
                    string userName = C.Config.Default.GetUserLogin ();
                    string password = C.Config.Default.GetPasswordLogin ();
                    string email = string.Empty;
                    string msgError = string.Empty;

                    WaitBox waite = new WaitBox ();
                    waite.TxtLoad = "Fetching License...";

                    Thread th = new Thread ( new ThreadStart ( () =>
                    {
                        try
                        {
                            string token = BrataDor.Default.GetToken ( userName, password );

                            string request = GetLicenseRequest ();
                            string hash = GetHash ( token + request );

                            license = BrataDor.Default.GetLicenseSyns ( token, request, hash );
                        }
                        catch ( Exception ex )
                        {
                            // A WebException gives the network text with leading spaces; every
                            // other exception gives the same not-found message.
                            if ( ex.GetType () == typeof ( WebException ) )
                            {
                                msgError = "       " + ExceptionUtils.GetMessage ( ex as WebException );
                            }
                            else
                            {
                                if ( ex.GetType () == typeof ( NullReferenceException ) )
                                {
                                    msgError = "No license was found on DalriVio's Server. If you has purchased a license, please contact DalriVio Support.";
                                }
                                else
                                {
                                    msgError = "No license was found on DalriVio's Server. If you has purchased a license, please contact DalriVio Support.";
                                }
                            }
                            FileLog.Write ( ex.Message );
                        }

                        WaitBox.DelegateClose dc = new WaitBox.DelegateClose ( waite.Close );
                        waite.Invoke ( dc );
                    } ) );

                    th.SetApartmentState ( ApartmentState.STA );
                    th.Start ();
                    // The wait box holds the UI thread until the worker closes it.
                    waite.ShowDialog ( Program.MainForm );

                    string serverLicenseEmail;
                    // A fetched license that fails verification is dropped and the invalid-license
                    // message is used.
                    if ( license != string.Empty && !LicenseManager.Verify ( license, out serverLicenseEmail ) )
                    {
                        license = string.Empty;
                        msgError = "  The license is not valid, please try again with another license or contact DalriVio Support.";
                    }

                    // A good license is stored with the credentials it was fetched with. email is
                    // still empty here, so the license email is cleared.
                    if ( license != string.Empty )
                    {
                        C.Config.Default.SetLicense ( license );
                        C.Config.Default.SetLoginInfo ( userName, password );
                        try
                        {
                            Program.MainForm.EnableLicense ();
                        }
                        catch { }
                        C.Config.Default.IsValidLicense = true;
                        C.Config.Default.LicenseEmail = email;
                        this.FrmActited ();
                        break;
                    }
                    else
                    {
                        // Without a license every license setting is cleared before the message.
                        C.Config.Default.SetLicense ( string.Empty );
                        C.Config.Default.ResetCertificate ();
                        try
                        {
                            Program.MainForm.DisableLicense ();
                        }
                        catch { }
                        C.Config.Default.IsValidLicense = false;
                        C.Config.Default.LicenseEmail = email != string.Empty ? email : string.Empty;
                    }


                    // The message decides what follows: OK shows the validate form again, and any
                    // other answer leaves.
                    validateDialogResult = Frminfetch.ShowMsg ( msgError );
                    if ( validateDialogResult == DialogResult.OK )
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }

                }
                else
                {
                    break;
                }
            }
            return result;
        }

        private string GetLicenseRequest ()
        {

             // The request ties the license to this machine's fingerprint and the configured
             // product id.
             string mid = FingerPrint.Value ();
            long pid = Framework.Config.Default.ProductId;

            return LicenseManager.BuildRequest ( mid, pid );
        }

        private string GetHash ( string sToHash )
        {
            // A null or empty input gives an empty string instead of a hash.
            if ( !string.IsNullOrEmpty ( sToHash ) )
            {
                return EncryptPassword ( sToHash );
            }
            return string.Empty;
        }

        private string EncryptPassword ( string password )
        {
            // The text is encoded as ASCII, so any character outside ASCII becomes '?' before
            // hashing.
            byte[] bytes = new ASCIIEncoding ().GetBytes ( password );

            SHA1Managed ha = new SHA1Managed ();
            ha.Initialize ();
            // SHA-1 yields 20 bytes, so the result is a 40-character hex string.
            bytes = ha.ComputeHash ( bytes );
            ha.Clear ();

            string rtVal = string.Empty;
            foreach ( byte perByte in bytes )
            {
                // Each byte becomes two uppercase hex digits; for example, 10 becomes "0A" and 255
                // becomes "FF".
                rtVal += perByte.ToString ( "X2" );
            }

            return rtVal;
        }

        private bool CreateAccount ()
        {
            UI.CreateBrataDorAccount createBrataDorAccountDlg = new UI.CreateBrataDorAccount ();

            bool registerOk = false;
            createBrataDorAccountDlg.Message = string.Empty;

            // This dialog is not given an owner, unlike the other dialogs here.
            DialogResult createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog();

            // While the user submits, the checks run in a fixed order: email given, login given,
            // login valid, password given, email valid, passwords match, password valid, mobile
            // valid if given, policy accepted. The first check that fails sets its message and
            // shows the dialog again.
            while ( createBrataDorAccountDialogResult == DialogResult.OK )
            {
                if ( string.IsNullOrEmpty ( createBrataDorAccountDlg.Email ) )
                {
                    createBrataDorAccountDlg.Message = W.Language.Default.LoadText ( "DIALOG_CREATE_BRATADOR_EMAIL_REQUIRED" );
                    createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                }
                else if ( string.IsNullOrEmpty ( createBrataDorAccountDlg.LoginId ) )
                {
                    createBrataDorAccountDlg.Message = W.Language.Default.LoadText ( "DIALOG_CREATE_BRATADOR_USER_REQUIRED" );
                    createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                }
                else if ( !Validation.IsValidUsername ( createBrataDorAccountDlg.LoginId ) )
                {
                    createBrataDorAccountDlg.Message = W.Language.Default.LoadText ( "DIALOG_CREATE_BRATADOR_USER_INVALID" );
                    createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                }
                else if ( string.IsNullOrEmpty ( createBrataDorAccountDlg.Password ) )
                {
                    createBrataDorAccountDlg.Message = W.Language.Default.LoadText ( "DIALOG_CREATE_BRATADOR_PASSWORD_REQUIRED" );
                    createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                }
                else if ( !Validation.IsValidEmail ( createBrataDorAccountDlg.Email ) )
                {
                    createBrataDorAccountDlg.Message = W.Language.Default.LoadText ( "DIALOG_CREATE_BRATADOR_EMAIL_INVALID" );
                    createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                }
                else if ( !createBrataDorAccountDlg.Password.Equals ( createBrataDorAccountDlg.ConfirmPassword ) )
                {
                    createBrataDorAccountDlg.Message = W.Language.Default.LoadText ( "DIALOG_CREATE_BRATADOR_CONFIRM_PASS_NOT_MATCH" );
                    createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                }
                else if ( !Validation.IsValidPassword ( createBrataDorAccountDlg.Password ) )
                {
                    createBrataDorAccountDlg.Message = W.Language.Default.LoadText ( "DIALOG_CREATE_BRATADOR_PASSWORD_INVALID" );
                    createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                }
                else if ( ( !string.IsNullOrEmpty ( createBrataDorAccountDlg.MobileNumber ) ) && ( !Validation.IsValidMobile ( createBrataDorAccountDlg.MobileNumber ) ) )
                {
                    createBrataDorAccountDlg.Message = W.Language.Default.LoadText ( "DIALOG_CREATE_BRATADOR_MOBILE_INVALID" );
                    createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                }
                else if ( !createBrataDorAccountDlg.PolicyAccept )
                {
                    createBrataDorAccountDlg.Message = W.Language.Default.LoadText ( "DIALOG_CREATE_CERTIFY_POLICY_ACCEPT" );
                    createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                }
                else
                {
                    string error = string.Empty;
                    UI.WaitBox waite = new UI.WaitBox ();

                    // Registration runs on a worker while the modal wait box holds the UI thread;
                    // its result and error text come back through captured variables.
                    Thread th = new Thread ( new ThreadStart ( () =>
                    {
                        try
                        {
                            registerOk = BrataDor.Default.CreateAccount ( createBrataDorAccountDlg.LoginId,
                                createBrataDorAccountDlg.Password, createBrataDorAccountDlg.Email,
                                createBrataDorAccountDlg.MobileNumber, string.Empty );
                        }
                        catch ( System.Exception ex )
                        {
                            FileLog.Write ( ex );
                            registerOk = false;
                            // The exception message is looked up as a language key for the dialog.
                            error = W.Language.Default.LoadText ( ex.Message );
                        }

                        UI.WaitBox.DelegateClose dc = new UI.WaitBox.DelegateClose ( waite.Close );
                        // The worker waits until the wait box has a window handle, because Invoke
                        // needs one; this keeps a fast failure from trying to close the box before
                        // ShowDialog has created it.
                        do
                        {

                        } while ( waite.IsHandleCreated == false );
                        waite.Invoke ( dc );
                    } ) );

                    th.SetApartmentState ( ApartmentState.STA );
                    th.Start ();
                    waite.ShowDialog ();

                    // A failed registration shows the error in the dialog and asks again.
                    if ( !registerOk )
                    {
                        createBrataDorAccountDlg.Message = error;
                        createBrataDorAccountDialogResult = createBrataDorAccountDlg.ShowDialog ();
                    }
                    else
                    {
                        // A successful registration replaces the stored login and certificate with
                        // the new account's credentials.
                        C.Config.Default.ResetLoginInfo ();
                        C.Config.Default.ResetCertificate ();
                        C.Config.Default.SetLoginInfo ( createBrataDorAccountDlg.LoginId, createBrataDorAccountDlg.Password );
                        break;
                    }
                }
            }
            // The result is true only after a successful registration; cancelling the dialog gives
            // false.
            return registerOk;
        }
    }
}
