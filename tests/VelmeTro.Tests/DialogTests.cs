/*
 * Drives the change-master-password, lock-interval and face-threshold dialogs through their
 * controllers. Ui handlers script each form: they fill text boxes, press buttons and capture the
 * text of the message box that a refused input raises. The constructor resets the store through
 * StoreFixture before each test. Each test then checks both in-memory state (DbAccess logins,
 * Authentication.Default.Password, Config.Default properties) and the XML written under the data
 * folder's Config directory. Tests that change a Config value put it back in a finally block, so
 * later tests see the original interval and threshold.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using VelmeTro.Control;
using VelmeTro.DAO;
using VelmeTro.DAO.ADONET;
using VelmeTro.Framework;
using VelmeTro.UI;
using Xunit;

namespace VelmeTro.Tests
{
    /// <summary>
    /// The settings dialogs as the menu opens them: change master password, lock options, face
    /// recognition threshold.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Two distinct passwords: OldKey is installed as the master password before the refusal
        /// test, and NewKey is the one the dialog sets.
        /// </summary>
        private const string OldKey = "Old-pass1";
        private const string NewKey = "New-pass22";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from a freshly reset
        /// store.
        /// </summary>
        public DialogTests(StoreFixture store)
        {
            store.Reset();
        }

        /// <summary>
        /// Finds the named TextBox inside the form and sets its text; the dialog reads these boxes
        /// when its OK button is clicked.
        /// </summary>
        private static void Fill(Form form, string box, string text)
        {
            Ui.Find<TextBox>(form, box).Text = text;
        }

        /// <summary>
        /// Runs the change password dialog over a main window (the controller turns its auto-lock
        /// on or off); returns whether auto-lock is on afterwards.
        /// </summary>
        private static bool ChangePassword(Ui ui)
        {
            // Written inside the delegate that Run executes and read after Run returns.
            bool autoLock = false;
            ui.Run(() =>
            {
                // A main window has to exist because the controller changes its auto-lock flag,
                // which is read back below.
                var main = new FrmMainScreen();
                try
                {
                    // The handlers registered with On<ChangePassword> fill and submit the dialog
                    // before this call returns.
                    ChangeMasterPasswordControler.Default.ShowDialog(null, null);
                    // _autoLock is private, so it is read by reflection once the dialog has
                    // closed.
                    autoLock = (bool)typeof(FrmMainScreen).GetField("_autoLock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                }
                finally
                {
                    // Disposing the window and clearing Program.MainForm keeps this window from
                    // reaching the next test.
                    main.Dispose();
                    Program.MainForm = null;
                }
            });
            return autoLock;
        }

        /// <summary>
        /// Reads the Value attribute of the first element with the given tag from a file under
        /// DbFolder's Config directory, proving the setting reached disk and not only memory. An
        /// absent element fails with an exception rather than returning a value.
        /// </summary>
        private static string Saved(string file, string element)
        {
            var xml = new XmlDocument();
            xml.Load(Path.Combine(Config.Default.DbFolder, "Config", file));
            return xml.GetElementsByTagName(element)[0].Attributes["Value"].Value;
        }

        [Fact]
        public void ChangeMasterPassword_RekeysTheStoreAndTurnsAutoLockOn()
        {
            // The template store has no master password: the old password box stays empty.
            bool autoLock = ChangePassword(new Ui().On<ChangePassword>(f =>
            {
                Fill(f, "textBoxNewPassword", NewKey);
                Fill(f, "textBoxRetypePassword", NewKey);
                Ui.Find<Button>(f, "buttonOk").PerformClick();
            }));

            // After re-keying, only NewKey opens the store; the empty password that opened it
            // before is now rejected.
            Assert.True(DbAccess.Default.Login(NewKey));
            Assert.False(DbAccess.Default.Login(Config.EmptyPassword));
            Assert.Equal(NewKey, Authentication.Default.Password);
            Assert.True(autoLock);
        }

        [Fact]
        public void ChangeMasterPassword_RefusesAWrongOldOrRetypedPassword_RemovingThePasswordTurnsAutoLockOff()
        {
            // The store first gets a real master password so the old password box has something to
            // be checked against; Authentication must hold the same value.
            Assert.True(DbAccess.Default.ChangePassword(Config.EmptyPassword, OldKey));
            Authentication.Default.Password = OldKey;
            string refused = null, mismatch = null, asked = null;
            bool keptAfterRefusal = false;

            bool autoLock = ChangePassword(new Ui().On<ChangePassword>(f =>
            {
                // First attempt: a wrong old password with matching new ones, which the dialog
                // must refuse.
                Fill(f, "textBoxOldPassword", "wrong");
                Fill(f, "textBoxNewPassword", NewKey);
                Fill(f, "textBoxRetypePassword", NewKey);
                // Captures the text of the MsgBox raised by pressing buttonOk; the form stays
                // open, because the next lines keep filling it.
                refused = Ui.Answer<MsgBox>(f, "buttonOk", "buttonClose");
                Fill(f, "textBoxOldPassword", OldKey);
                // Second attempt: the old password is right, but the retyped password differs from
                // NewKey by its last character.
                Fill(f, "textBoxRetypePassword", "New-pass2");
                mismatch = Ui.Answer<MsgBox>(f, "buttonOk", "buttonClose");
                // Checked while the dialog is still open: neither refusal may have re-keyed the
                // store away from OldKey.
                keptAfterRefusal = DbAccess.Default.Login(OldKey);

                // Removing the password asks for confirmation, and its message text is captured;
                // pressing buttonOk on the ConfirmBox accepts the removal.
                asked = Ui.Answer<ConfirmBox>(f, "buttonRemove", "buttonOk");
            }));

            Assert.Equal(Language.Default.LoadText("OLD_PASSWORD_NOT_MATCH"), refused);
            Assert.Equal(Language.Default.LoadText("RETYPE_PASSWORD_IS_NOT_MATCH"), mismatch);
            Assert.True(keptAfterRefusal);
            Assert.Equal("Your data will be accessible to anyone who opens VelmeTro.", asked);
            // After removal the empty password opens the store again and auto-lock is off, the
            // opposite outcome of the first test.
            Assert.True(DbAccess.Default.Login(Config.EmptyPassword));
            Assert.False(DbAccess.Default.Login(OldKey));
            Assert.Equal(Config.EmptyPassword, Authentication.Default.Password);
            Assert.False(autoLock);
        }

        [Fact]
        public void LockOptions_TakeFifteenToThreeHundredSixtySeconds_OthersAreRefused()
        {
            // Saved so the finally block can restore it whatever the assertions do.
            int interval = Config.Default.Interval;
            string low = null, high = null, shown = null;
            try
            {
                new Ui()
                    .On<LockOption>(f =>
                    {
                        // 10 is below the 15-second floor, so OK raises a message and the dialog
                        // stays open; 15, the lowest accepted value, is then saved.
                        Fill(f, "textBoxInterval", "10");
                        low = Ui.Answer<MsgBox>(f, "buttonOk", "buttonClose");
                        Fill(f, "textBoxInterval", "15");
                        Ui.Find<Button>(f, "buttonOk").PerformClick();
                    })
                    .Run(() => LockOptionControler.Default.ShowLockOptionDlg(null, null));
                // An accepted value reaches both Config.Default.Interval and the IntervalIdle
                // element in Config.cfg.
                Assert.Equal(15, Config.Default.Interval);
                Assert.Equal("15", Saved("Config.cfg", "IntervalIdle"));

                new Ui()
                    .On<LockOption>(f =>
                    {
                        // The second opening must show the 15 saved by the first, proving the
                        // dialog reads the stored value.
                        shown = Ui.Find<TextBox>(f, "textBoxInterval").Text;
                        // 361 is one past the 360 ceiling; its refusal text must equal the one for
                        // 10, so a single message covers both bounds.
                        Fill(f, "textBoxInterval", "361");
                        high = Ui.Answer<MsgBox>(f, "buttonOk", "buttonClose");
                        Fill(f, "textBoxInterval", "360");
                        Ui.Find<Button>(f, "buttonOk").PerformClick();
                    })
                    .Run(() => LockOptionControler.Default.ShowLockOptionDlg(null, null));
                Assert.Equal(360, Config.Default.Interval);
                Assert.Equal("360", Saved("Config.cfg", "IntervalIdle"));
            }
            finally
            {
                // Puts back the interval the test started with.
                Config.Default.SetInterval(interval);
            }

            Assert.Equal("15", shown);
            Assert.StartsWith("The value must be greater than or equal to 15(s)", low);
            Assert.Equal(low, high);
        }

        [Fact]
        public void FaceThreshold_IsSaved_OneAndAHalfIsRefused()
        {
            // Saved so the finally block can restore it.
            float threshold = Config.Default.Threshold;
            string refused = null;
            try
            {
                new Ui()
                    .On<FrmFaceSeting>(f =>
                    {
                        // 1.5 is refused with a message that starts with the 0.0 lower bound; 0.5
                        // is accepted.
                        Fill(f, "textBoxThreshold", "1.5");
                        refused = Ui.Answer<MsgBox>(f, "buttonOk", "buttonClose");
                        Fill(f, "textBoxThreshold", "0.5");
                        Ui.Find<Button>(f, "buttonOk").PerformClick();
                    })
                    .Run(() => FaceSettingControler.Default.ShowFaceSettingDlg(null, null));
                // 0.5 is exactly representable as a float, so the equality check is exact, and the
                // file holds it as "0.5".
                Assert.Equal(0.5f, Config.Default.Threshold);
                Assert.Equal("0.5", Saved("ConfigFace.cfg", "Threshold"));
            }
            finally
            {
                // Puts back the threshold the test started with.
                Config.Default.SetThreshold(threshold);
            }

            Assert.StartsWith("The value must be greater than or equal to 0.0", refused);
        }
    }
}
