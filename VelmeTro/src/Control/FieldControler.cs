/*
 * Drives the dialog that adds a custom field. AddNewField loads field types, currencies, account
 * types and card types into id/name tables, fills a NewField dialog with them and shows it
 * modally. Ok validates the name and passes the inputs to the main form's add method for the
 * selected type. For photo fields the dialog offers two image sources: a local file picker, and a
 * fetch that loads the entered address in a hidden browser, finds an icon link, downloads it and
 * shows the image. The single shared instance holds the open dialog and the wait box, so
 * AddNewField must run before any handler that reads _newFieldDlg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using VelmeTro.BL.Entity;
using VelmeTro.DAO;
using VelmeTro.DAO.Interfaces;
using VelmeTro.Framework;
using VelmeTro.Framework.Log;
using VelmeTro.Framework.Ultility;
using VelmeTro.UI;
using Image = System.Drawing.Image;

namespace VelmeTro.Control
{
    /// <summary>
    /// Reached only through Default, so every handler wired from here shares the same dialog and
    /// wait box fields.
    /// </summary>
    internal class FieldControler
    {

        #region Variables declaration...

        /// <summary>
        /// Replaced on each PickClick, then read by the worker thread and by the completion
        /// handler, which both close it.
        /// </summary>
        protected WaitBox WaitingBox;
        /// <summary>
        /// Matches the signature of the WebBrowser.Url setter, so CreateDelegate can bind "set_Url"
        /// and the worker can pass the assignment through Invoke.
        /// </summary>
        private delegate void SetUrl(Uri url);

        /// <summary>
        /// Taken from DataAccess once, when the class is first initialized, and shared by every
        /// call.
        /// </summary>
        private readonly static IAccountTypeDao AccountTypeDao = DataAccess.AccountTypeDao;
        private readonly static ICurrencyDao CurrencyDao = DataAccess.CurrencyDao;
        private readonly static ICardTypeDao CardTypeDao = DataAccess.CardTypeDao;
        private readonly static IFieldTypeDao FieldTypeDao = DataAccess.FieldTypeDao;

        /// <summary>
        /// Set by AddNewField and cleared by Ok after closing; the completion handler checks it for
        /// null to choose where the fetched icon goes.
        /// </summary>
        private NewField _newFieldDlg;
        #endregion

        #region Dialog handler...
        /// <summary>
        /// Used by the completion handler as the icon target only when no new-field dialog is open.
        /// </summary>
        private ImageBrowserDlg _imageBrowserDlg;
        #endregion

        #region Singleton pattern...
        private static FieldControler _default;
        private FieldControler() {}
        /// <summary>
        /// Created lazily on first access; the private constructor means no other instance can
        /// exist.
        /// </summary>
        public static FieldControler Default { get { return _default ?? (_default = new FieldControler()); } } 
        #endregion

        /// <summary>
        /// Runs as an event handler. Each lookup list that comes back null or empty still gives a
        /// table with both columns but no rows. Any exception while loading or showing is logged,
        /// and a fixed message is shown instead of the dialog.
        /// </summary>
        public void AddNewField(object sender, EventArgs e)
        {
            try
            {
                List<FieldType> listFieldTypes = FieldTypeDao.GetAllFieldType();

                // Columns added by name alone are string typed, so every id is stored as text and
                // compared as text later in Ok.
                DataTable listFieldTypeDataScourceAll = new DataTable();
                listFieldTypeDataScourceAll.Columns.Add("id");
                listFieldTypeDataScourceAll.Columns.Add("name");

                if (listFieldTypes != null && listFieldTypes.Count > 0)
                {
                    foreach (FieldType fieldType in listFieldTypes)
                    {
                        DataRow dr = listFieldTypeDataScourceAll.NewRow();
                        dr["id"] = fieldType.Id;
                        dr["name"] = fieldType.Name;
                        listFieldTypeDataScourceAll.Rows.Add(dr);
                    }
                }

                #region List currency data

                List<Currency> listCurrencies = CurrencyDao.GetAllCurrency();
                DataTable listCurrencyDataScourceAll = new DataTable();
                listCurrencyDataScourceAll.Columns.Add("id");
                listCurrencyDataScourceAll.Columns.Add("name");

                if (listCurrencies != null && listCurrencies.Count > 0)
                {
                    foreach (Currency currency in listCurrencies)
                    {
                        DataRow dr = listCurrencyDataScourceAll.NewRow();
                        // Currencies are keyed by Code, where account types and card types use
                        // Value.
                        dr["id"] = currency.Code;
                        dr["name"] = currency.Name;
                        listCurrencyDataScourceAll.Rows.Add(dr);
                    }
                }

                #endregion

                #region List account type data

                List<AccountType> listAccountTypes = AccountTypeDao.GetAllAccountType();
                DataTable listAccountTypeDataScourceAll = new DataTable();
                listAccountTypeDataScourceAll.Columns.Add("id");
                listAccountTypeDataScourceAll.Columns.Add("name");

                if (listAccountTypes != null && listAccountTypes.Count > 0)
                {
                    foreach (AccountType accountType in listAccountTypes)
                    {
                        DataRow dr = listAccountTypeDataScourceAll.NewRow();
                        dr["id"] = accountType.Value;
                        dr["name"] = accountType.Name;
                        listAccountTypeDataScourceAll.Rows.Add(dr);
                    }
                }

                #endregion

                #region List card type data

                List<CardType> listCardTypes = CardTypeDao.GetAllCardType();
                DataTable listCardTypeDataScourceAll = new DataTable();
                listCardTypeDataScourceAll.Columns.Add("id");
                listCardTypeDataScourceAll.Columns.Add("name");

                if (listCardTypes != null && listCardTypes.Count > 0)
                {
                    foreach (CardType cardType in listCardTypes)
                    {
                        DataRow dr = listCardTypeDataScourceAll.NewRow();
                        dr["id"] = cardType.Value;
                        dr["name"] = cardType.Name;
                        listCardTypeDataScourceAll.Rows.Add(dr);
                    }
                }

                #endregion

                // The dialog opens with the Text type selected, and its title comes from the
                // language resources.
                _newFieldDlg = new NewField(FieldType.Text)
                {
                    DialogTitle = Language.Default.LoadText(Language.Default.FieldDialogTitleText)
                };

                _newFieldDlg.AddFieldType(listFieldTypeDataScourceAll);
                _newFieldDlg.AddCurrency(listCurrencyDataScourceAll);
                _newFieldDlg.AddAccountType(listAccountTypeDataScourceAll);
                _newFieldDlg.AddCardType(listCardTypeDataScourceAll);

                #region Set handlers

                // Handlers must be attached before ShowDialog, which blocks until the dialog is
                // closed.
                _newFieldDlg.SetLookUpEditFieldTypeEditValueChanged(LookUpEditFieldTypeEditValueChanged);
                _newFieldDlg.SetOkClick(Ok);

                #endregion

                _newFieldDlg.ShowDialog();
            }
            catch (Exception ex)
            {
                MsgBox.Show("There was an internal error, so you will not be able to create a new field", Language.Default.LoadText(Language.MessageBoxClose));
                FileLog.Write(ex);
            }
        }

        /// <summary>
        /// Reads every input first, then runs the checks. An empty name, or a name the main form
        /// already has, shows a message and returns with the dialog still open for correction.
        /// Otherwise the type id picks exactly one add call, each given string.Empty as its first
        /// argument. A type that matches no branch adds nothing, but the dialog still closes.
        /// </summary>
        private void Ok(object sender, EventArgs e)
        {
            string selectedFieldType = _newFieldDlg.GetFieldTypeId();
            string newFieldName = _newFieldDlg.FieldName;
            string newFieldValue = _newFieldDlg.FieldValue;
            bool isMandatory = _newFieldDlg.IsMandatory;
            bool isSearchable = _newFieldDlg.IsSearchable;
            bool isSubtitle = _newFieldDlg.IsSubtitle;

            // validate data here...
            if (string.IsNullOrEmpty(newFieldName))
            {
                MsgBox.Show(Language.Default.LoadText("FIELD_NAME_REQUIRED"), Language.Default.LoadText(Language.MessageBoxClose));
                return;
            }

            if (Program.MainForm.FieldIsExisted(newFieldName))
            {
                MsgBox.Show(Language.Default.LoadText("ITEM_FIELD_EXISTED_ERROR"), Language.Default.LoadText(Language.MessageBoxClose));
                return;
            }

            // save data here...
            if (selectedFieldType == FieldType.Text)
            {
                Program.MainForm.AddTextField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle);
            }
            else if (selectedFieldType == FieldType.Note)
            {
                Program.MainForm.AddNoteField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle, false);
            }
            else if (selectedFieldType == FieldType.Email)
            {
                Program.MainForm.AddEmailField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle);
            }
            else if (selectedFieldType == FieldType.Phone)
            {
                Program.MainForm.AddPhoneField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle);
            }
            else if (selectedFieldType == FieldType.Website)
            {
                Program.MainForm.AddWebsiteField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle);
            }
            else if (selectedFieldType == FieldType.Photo)
            {
                // The photo value is text turned into an image by Utils.StringToImage; an empty
                // value adds the field with a null image.
                Image fieldValueImg = null;
                if (!string.IsNullOrEmpty(newFieldValue))
                {
                    fieldValueImg = Utils.StringToImage(newFieldValue);
                }
                // The new photo field gets ShowFieldImageBrowserDlg, so its image can be changed
                // after creation.
                Program.MainForm.AddPhotoField(string.Empty, newFieldName, fieldValueImg, false, isMandatory, isSearchable, isSubtitle, ShowFieldImageBrowserDlg);
            }
            else if (selectedFieldType == FieldType.Pin)
            {
                // Pin fields, like Password fields, get FieldPasswordShowClick so their value can
                // be shown on demand.
                Program.MainForm.AddPinField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle, Default.FieldPasswordShowClick);
            }
            else if (selectedFieldType == FieldType.Date)
            {
                Program.MainForm.AddDateField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle);
            }
            else if (selectedFieldType == FieldType.Currency)
            {
                Program.MainForm.AddCurrencyField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle);
            }
            else if (selectedFieldType == FieldType.AccountType)
            {
                Program.MainForm.AddAccountTypeField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle);
            }
            else if (selectedFieldType == FieldType.AccountNumber)
            {
                Program.MainForm.AddAccountNumberField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle);
            }
            else if (selectedFieldType == FieldType.CreditCard)
            {
                Program.MainForm.AddCardTypeField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle);
            }
            else if (selectedFieldType == FieldType.Password)
            {
                Program.MainForm.AddPasswordField(string.Empty, newFieldName, newFieldValue, isMandatory, isSearchable, isSubtitle, Default.FieldPasswordShowClick);
            }

            _newFieldDlg.Close();
            _newFieldDlg = null;
        }

        /// <summary>
        /// The value control is rebuilt for the chosen type. A new photo control has no handlers
        /// yet, so pick and browse are attached after CreateValueControl.
        /// </summary>
        private void LookUpEditFieldTypeEditValueChanged(object sender, EventArgs e)
        {
            string selectedType = _newFieldDlg.GetFieldTypeId();
            _newFieldDlg.SetFieldTypeId(selectedType);
            _newFieldDlg.CreateValueControl(selectedType);

            if (selectedType == FieldType.Photo)
            {
                _newFieldDlg.SetPickImageHandler(PickClick);
                _newFieldDlg.SetBrowseImageHandler(BrowseClick);
            }
        }

        /// <summary>
        /// Lets the user fetch an icon for the value entered in the dialog. The worker thread only
        /// asks the browser's thread to set the URL, so navigation and DocumentCompleted both run
        /// on the UI thread. Meanwhile the wait box's modal loop keeps that thread pumping until
        /// the completion handler or the worker's failure path closes it.
        /// </summary>
        private void PickClick(object sender, EventArgs e)
        {
            string url = _newFieldDlg.GetPicImgUrl();

            // Suppressing script errors keeps the loaded page from opening error dialogs over the
            // wait box.
            WebBrowser browserTemp = new WebBrowser { ScriptErrorsSuppressed = true };
            // The browser is on no form, so its handle is made here, on this thread, for the
            // worker's Invoke to reach it.
            browserTemp.CreateControl();
            // Subscribed before navigation starts so the first completion is not missed.
            browserTemp.DocumentCompleted += BrowserTempDocumentCompleted;

            WaitingBox = new WaitBox
                  {
                    TxtLoad = "Fetching Icon... "
                  };

            // new Uri throws for empty or relative text, for example a bare host typed without a
            // scheme; the catch then closes the wait box so ShowDialog can return.
            Thread backgroundThread = new Thread(
                () =>
                {
                    try
                    {
                        // throwOnBindFailure is true, so a failed bind raises an error here and
                        // falls into the catch instead of returning null.
                        Delegate oDelegate = Delegate.CreateDelegate(
                            typeof(SetUrl), browserTemp, "set_Url", true);
                        browserTemp.Invoke(oDelegate, new object[] { new Uri(url) });
                    }
                    catch
                    {
                        // The wait box made its handle in its constructor, so the close is
                        // invoked even when this fails before the box is shown; it runs once the
                        // dialog's loop starts.
                        WaitBox.DelegateClose d = WaitingBox.Close;
                        WaitingBox.Invoke(d);
                    }

                }
                );

            // The thread is set to STA, the threading model WebBrowser and COM-based UI components
            // expect.
            backgroundThread.SetApartmentState(ApartmentState.STA);
            backgroundThread.Start();

            // dialog show was must be after thread was started
            WaitingBox.ShowDialog(_newFieldDlg);

            // ShowDialog returns once the completion handler has run or the navigation failed, so
            // the hidden browser is done with on every path.
            browserTemp.Dispose();
        }

        /// <summary>
        /// Closes the wait box, then chooses the icon address. If the entered address already
        /// contains ".ico" it is used directly. Otherwise the first link href containing ".ico"
        /// wins. When nothing matches, the entered page address itself is requested;
        /// Image.FromStream then fails on the HTML and the catch resets the image.
        /// </summary>
        private void BrowserTempDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WaitBox.DelegateClose d = WaitingBox.Close;

            // The wait box may already be gone if this fires again later, so Invoke is skipped
            // without a handle.
            if (WaitingBox.IsHandleCreated)
                WaitingBox.Invoke(d);

            // If _newFieldDlg is null, iconUrl stays empty and WebRequest.Create throws, which
            // lands in the catch below.
            string iconUrl = string.Empty;
            if (_newFieldDlg != null)
            {
                iconUrl = _newFieldDlg.GetPicImgUrl();
            }

            WebBrowser wb = (WebBrowser)sender;

            if (!iconUrl.Contains(".ico"))
            {
                HtmlElementCollection links = wb.Document.GetElementsByTagName("link");

                foreach (HtmlElement link in links)
                {
                    string linkUrl = link.GetAttribute("href");
                    // GetAttribute gives an empty string for a missing attribute, so links without
                    // href are passed over.
                    if (linkUrl != null && linkUrl.Length > 0 && linkUrl.Contains(".ico"))
                    {
                        string href = link.GetAttribute("href");

                        // An href with a scheme separator is absolute and is taken as is.
                        if (href.Contains("://"))
                        {
                            iconUrl = href;
                            break;
                        }
                        if (href.Contains("//mail.google.com"))
                        {
                            iconUrl = "https://mail.google.com/favicon.ico";
                            break;
                        }
                        // Other hrefs with a slash are resolved against the page address.
                        if (href.Contains("/"))
                        {
                            iconUrl = new Uri(wb.Url, href).ToString();
                            break;
                        }

                        // A bare file name is appended to the page address text, which gives a
                        // sibling path when the address ends in a slash.
                        iconUrl = wb.Url + href;
                        break;
                    }
                }
            }

            try
            {
                // The cast holds only for http and https addresses; other schemes give a different
                // request type and throw into the catch.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(iconUrl);

                // The response is copied and closed; the image keeps the copy it was read from.
                Stream stream = new MemoryStream();
                using (HttpWebResponse httpWebReponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    httpWebReponse.GetResponseStream().CopyTo(stream);
                }
                // Rewinds after the copy; without it FromStream would start at the end of the
                // stream and fail.
                stream.Position = 0;

                Image image = Image.FromStream(stream);

                if (_newFieldDlg != null)
                {
                    _newFieldDlg.SetValueControlImage(image);
                }
                else if (_imageBrowserDlg != null)
                {
                    _imageBrowserDlg.SetImage(image);
                }
                wb.Dispose();
            }
            catch (Exception ex)
            {
                // A failure only resets the target image and logs the error; the user sees no
                // message.
                if (_newFieldDlg != null)
                {
                    _newFieldDlg.ResetValueControlImage();
                }
                else if (_imageBrowserDlg != null)
                {
                    _imageBrowserDlg.ResetImage();
                }
                FileLog.Write(ex);
            }
        }

        /// <summary>
        /// Sets the new-field dialog's value image from a local file; a file that cannot be read as
        /// an image resets it instead.
        /// </summary>
        private void BrowseClick(object sender, EventArgs e)
        {
            OpenFileDialog dlgSelectImage = new OpenFileDialog { Title = "Select an image", Filter = "(*.bmp, *.gif, *.png, *.ico, *.jpg)|*.bmp;*.jpg;*.gif;*.png;*.ico" };
            if (dlgSelectImage.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // GDI+ keeps a file opened by FromFile locked while the image is alive.
                    Image imageSource = Image.FromFile(dlgSelectImage.FileName);
                    _newFieldDlg.SetValueControlImage(imageSource);
                }
                catch (Exception err)
                {
                    _newFieldDlg.ResetValueControlImage();
                    FileLog.Write(err);
                }
            }
        }

        /// <summary>
        /// Handles the browse button of an existing photo field. The button's parent must be named
        /// "click_browse_value_" plus the field id: a parent named "click_browse_value_42" gives id
        /// "42". A sender that is not a Button throws on the cast.
        /// </summary>
        public void ShowFieldImageBrowserDlg(object sender, EventArgs e)
        {
            string controlName = ((Button)sender).Parent.Name;
            string fieldId = controlName.Replace("click_browse_value_", string.Empty);

            OpenFileDialog dlgSelectImage = new OpenFileDialog { Title = "Select an image", Filter = "(*.bmp, *.gif, *.png, *.ico, *.jpg)|*.bmp;*.jpg;*.gif;*.png;*.ico" };
            if (dlgSelectImage.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // An unreadable or non-image file throws; the field keeps its picture and the
                    // error is logged.
                    Image imageSource = Image.FromFile(dlgSelectImage.FileName);
                    Program.MainForm.SetFieldImage(imageSource, fieldId);
                }
                catch (Exception err)
                {
                    FileLog.Write(err);
                }
            }
        }

        public void FieldPasswordShowClick(object sender, EventArgs e)
        {
            string controlName = ((Label)sender).Parent.Name;
            // Same naming rule as ShowFieldImageBrowserDlg, with a Label sender and the
            // "click_show_value_" prefix; the main form toggles that field's display.
            string fieldId = controlName.Replace("click_show_value_", string.Empty);
            Program.MainForm.ChangePasswordStatusField(fieldId);
        }
    }
}
