/*
 * Serves localized user-interface text from an XML file named Language.cfg in the application
 * folder. One lazily created instance, reached through Default, loads the file once and reads the
 * stored language number from the element whose ID is CURRENT_LANGUAGE. The key properties return
 * fixed id strings, and LoadText turns such an id into text by finding the element with that ID
 * and taking its first descendant named after the current language (English, Spanish, German,
 * Vietnamese or French). Setting CurrentLanguage clamps the number to 0–4 and saves it back into
 * the same file, so the next construction reads the new choice. A missing id or translation makes
 * LoadText hand back the id itself.
 */
using System;
using System.Xml;

namespace VelmeTro.Framework
{
    public class Language
    {
        /// <summary>
        /// Current language number, compared against the five flag fields below; 0 unless the
        /// constructor parses a value from the file or CurrentLanguage is set.
        /// </summary>
        private int _langFlag;

        /// <summary>
        /// Like every key property in this class, this returns only an id, not the displayed text;
        /// the id must match an element ID in Language.cfg for LoadText to translate it, otherwise
        /// LoadText returns the id unchanged.
        /// </summary>
        public string MessageBoxTitle
        {
            get { return "MESSAGE_BOX_TITLE"; }
        }

        /// <summary>
        /// Static keys can be read as Language.MessageBoxClose without touching Default, so reading
        /// them never loads the language file; instance keys such as MessageBoxTitle need
        /// Language.Default first.
        /// </summary>
        public static string MessageBoxClose
        {
            get { return "MESSAGE_BOX_CLOSE"; }
        }

        public string GetBratadorProfileProgressMsg
        {
            get { return "GET_BRATADOR_PROFILE_PROGRESS_MSG"; }
        }

        public static string MessageEmptyItemReport
        {
            get { return "MESSAGE_EMPTY_ITEM_REPORT"; }
        }

        public static string MessageSearchEmptyItemReport
        {
            get { return "MESSAGE_SEARCH_EMPTY_ITEM_REPORT"; }
        }

        public string LockIntervalValidation
        {
            get { return "LOCK_INTERVAL_VALIDATION"; }
        }

        public string ConfirmBoxTitle
        {
            get { return "CONFIRM_BOX_TITLE"; }
        }

        public string ConfirmBoxOk
        {
            get { return "CONFIRM_BOX_OK"; }
        }

        public string ConfirmBoxCancel
        {
            get { return "CONFIRM_BOX_CANCEL"; }
        }

        public string ItemName
        {
            get { return "ITEM_NAME"; }
        }

        public string ItemIcon
        {
            get { return "ITEM_ICON"; }
        }

        public string ItemConfirmDelete
        {
            get { return "ITEM_CONFIRM_DELETE"; }
        }

        public string ItemConfirmSendByEmail
        {
            get { return "ITEM_CONFIRM_SEND_BY_EMAIL"; }
        }

        public string ItemDeletingMsg
        {
            get { return "ITEM_DELETING_MSG"; }
        }

        public string ItemSavingMsg
        {
            get { return "ITEM_SAVING_MSG"; }
        }

        public string NewItemText
        {
            get { return "NEW_ITEM_TEXT"; }
        }

        public string FieldDialogTitleText
        {
            get { return "FIELD_DIALOG_TITLE_TEXT"; }
        }

        public string FieldDialogFieldTypeText
        {
            get { return "FIELD_DIALOG_FIELD_TYPE_TEXT"; }
        }

        public string FieldDialogFieldNameText
        {
            get { return "FIELD_DIALOG_FIELD_NAME_TEXT"; }
        }

        public string FieldDialogFieldValueText
        {
            get { return "FIELD_DIALOG_FIELD_VALUE_TEXT"; }
        }

        public string FieldDialogOkText
        {
            get { return "FIELD_DIALOG_OK_TEXT"; }
        }

        public string FieldDialogCancelText
        {
            get { return "FIELD_DIALOG_CANCEL_TEXT"; }
        }

        public string SplashScreenProductName
        {
            get { return "SPLASH_SCREEN_PRODUCT_NAME"; }
        }

        public string SplashScreenProductVersion
        {
            get { return "SPLASH_SCREEN_PRODUCT_VERSION"; }
        }

        public string SplashScreenProductLicense
        {
            get { return "SPLASH_SCREEN_PRODUCT_LICENSE"; }
        }

        /// <summary>
        /// The returned id does not always repeat the property name: this one returns
        /// DIALOG_LOGIN_TITLE, so search Language.cfg by the returned string, not by the property
        /// name.
        /// </summary>
        public string LoginDialogLoginTitle
        {
            get { return "DIALOG_LOGIN_TITLE"; }
        }

        public static string LoginDialogLabelEnterPassword
        {
            get { return "DIALOG_LABEL_ENTER_PASSWORD"; }
        }

        public static string LoginDialogButtonResetText
        {
            get { return "DIALOG_BUTTON_RESET_TEXT"; }
        }

        public static string LoginDialogLoginButtonText
        {
            get { return "DIALOG_LOGIN_BUTTON_TEXT"; }
        }

        public static string LoginDialogCancelButtonText
        {
            get { return "DIALOG_CANCEL_BUTTON_TEXT"; }
        }

        public static string ChangePassTitle
        {
            get { return "DIALOG_CHANGE_PASS_TITLE"; }
        }
        
        /// <summary>
        /// The returned string is spelled exactly as written here and must match the element ID in
        /// Language.cfg letter for letter; changing the spelling on only one side makes LoadText
        /// fall back to showing the raw id.
        /// </summary>
        public static string ChangePassLabelOldPasswod
        {
            get { return "DIALOG_CHANGE_PASS_LABEL_OLD_PASSWOD"; }
        }

        public static string ChangePassLabelNewPasswod
        {
            get { return "DIALOG_CHANGE_PASS_LABEL_NEW_PASSWOD"; }
        }

        public static string ChangePassLabelRetypePasswod
        {
            get { return "DIALOG_CHANGE_PASS_LABEL_RETYPE_PASSWOD"; }
        }

        public static string ChangePassLabelPasswordStrong
        {
            get { return "DIALOG_CHANGE_PASS_LABEL_PASSWORD_STRONG"; }
        }
        
        public static string ChangePassButtonOkText
        {
            get { return "DIALOG_CHANGE_PASS_BUTTON_OK_TEXT"; }
        }

        public static string ChangePassButtonCancelText
        {
            get { return "DIALOG_CHANGE_PASS_BUTTON_CANCEL_TEXT"; }
        }

        public static string DefinePasswordDialogTitle
        {
            get { return "DEFINE_PASSWORD_DIALOG_TITLE"; }
        }

        public static string DefinePasswordDialogLabelMasterPassword
        {
            get { return "DEFINE_PASSWORD_DIALOG_LABEL_MASTER_PASSWORD"; }
        }

        public static string DefinePasswordDialogLabelRetypePassword
        {
            get { return "DEFINE_PASSWORD_DIALOG_LABEL_RETYPE_PASSWORD"; }
        }

        public static string DefinePasswordDialogLabelPasswordStrong
        {
            get { return "DEFINE_PASSWORD_DIALOG_LABEL_PASSWORD_STRONG"; }
        }

        public static string DefinePasswordDialogLabelOk
        {
            get { return "DEFINE_PASSWORD_DIALOG_LABEL_OK"; }
        }

        public static string DefinePasswordDialogLabelCancel
        {
            get { return "DEFINE_PASSWORD_DIALOG_LABEL_CANCEL"; }
        }

        public static string DefinePasswordDialogLabelQuit
        {
            get { return "DEFINE_PASSWORD_DIALOG_LABEL_QUIT"; }
        }

        /// <summary>
        /// These register keys share the DIALOG_CREATE_BRATADOR_ prefix, while the property names
        /// use the form BrataDor; only the returned string matters for lookup.
        /// </summary>
        public static string RegisterDialogCreateBrataDorTitle
        {
            get { return "DIALOG_CREATE_BRATADOR_TITLE"; }
        }

        public static string RegisterDialogCreateBrataDorEmail
        {
            get { return "DIALOG_CREATE_BRATADOR_EMAIL"; }
        }

        public static string RegisterDialogCreateBrataDorLoginId
        {
            get { return "DIALOG_CREATE_BRATADOR_LOGIN_ID"; }
        }

        public static string RegisterDialogCreateBrataDorPassword
        {
            get { return "DIALOG_CREATE_BRATADOR_PASSWORD"; }
        }

        public static string RegisterDialogCreateBrataDorConfirmPassword
        {
            get { return "DIALOG_CREATE_BRATADOR_CONFIRM_PASSWORD"; }
        }

        public static string RegisterDialogCreateBrataDorMobile
        {
            get { return "DIALOG_CREATE_BRATADOR_MOBILE"; }
        }

        public static string RegisterDialogCreateBrataDorAcceptText
        {
            get { return "DIALOG_CREATE_BRATADOR_ACCEPT_TEXT"; }
        }

        public static string RegisterDialogCreateBrataDorCreateAccountText
        {
            get { return "DIALOG_CREATE_BRATADOR_CREATE_ACCOUNT_TEXT"; }
        }

        public static string RegisterDialogCreateBrataDorCancelText
        {
            get { return "DIALOG_CREATE_BRATADOR_CANCEL_TEXT"; }
        }

        public static string RegisterDialogDeregisterButtonDeregisterText
        {
            get { return "DIALOG_DEREGISTER_BUTTON_DEREGISTER_TEXT"; }
        }

        public static string RegisterDialogDeregisterButtonCancelText
        {
            get { return "DIALOG_DEREGISTER_BUTTON_CANCEL_TEXT"; }
        }

        public static string RegisterDialogRegisterTitle
        {
            get { return "DIALOG_REGISTER_TITLE"; }
        }

        public static string RegisterDialogRegisterLogonId
        {
            get { return "DIALOG_REGISTER_LOGON_ID"; }
        }

        public static string RegisterDialogRegisterPassword
        {
            get { return "DIALOG_REGISTER_PASSWORD"; }
        }

        public static string RegisterDialogRegisterButtonLoginText
        {
            get { return "DIALOG_REGISTER_BUTTON_LOGIN_TEXT"; }
        }

        public static string RegisterDialogRegisterButtonCreateAccountText
        {
            get { return "DIALOG_REGISTER_BUTTON_CREATE_ACCOUNT_TEXT"; }
        }

        public static string RegisterDialogRegisterButtonCancelText
        {
            get { return "DIALOG_REGISTER_BUTTON_CANCEL_TEXT"; }
        }

        public static string RegisterBrataDorMailRegSubject
        {
            get { return "BRATADOR_MAIL_REG_SUBJECT"; }
        }

        /// <summary>
        /// The mail body is split across three keys, 1 to 3, each looked up separately through
        /// LoadText.
        /// </summary>
        public static string RegisterBrataDorMailRegBody1
        {
            get { return "BRATADOR_MAIL_REG_BODY_1"; }
        }

        public static string RegisterBrataDorMailRegBody2
        {
            get { return "BRATADOR_MAIL_REG_BODY_2"; }
        }

        public static string RegisterBrataDorMailRegBody3
        {
            get { return "BRATADOR_MAIL_REG_BODY_3"; }
        }

        public static string DigitalIdDialogStatusUntrusted
        {
            get { return "DIGITAL_ID_DIALOG_STATUS_UNTRUSTED"; }
        }

        public static string DigitalIdDialogStatusTrusted
        {
            get { return "DIGITAL_ID_DIALOG_STATUS_TRUSTED"; }
        }

        public static string DigitalIdDialogTitle
        {
            get { return "DIGITAL_ID_DIALOG_TITLE"; }
        }

        public static string DigitalIdDialogUserName
        {
            get { return "DIGITAL_ID_DIALOG_USER_NAME"; }
        }

        public static string DigitalIdDialogStatus
        {
            get { return "DIGITAL_ID_DIALOG_STATUS"; }
        }

        public static string DigitalIdDialogTrusted
        {
            get { return "DIGITAL_ID_DIALOG_TRUSTED"; }
        }

        public static string DigitalIdDialogGetCertificate
        {
            get { return "DIGITAL_ID_DIALOG_GET_CERTIFICATE"; }
        }

        public static string DigitalIdDialogViewCertificate
        {
            get { return "DIGITAL_ID_DIALOG_VIEW_CERTIFICATE"; }
        }

        public static string DigitalIdDialogRegister
        {
            get { return "DIGITAL_ID_DIALOG_REGISTER"; }
        }

        public static string DigitalIdDialogCancel
        {
            get { return "DIGITAL_ID_DIALOG_CANCEL"; }
        }

        /// <summary>
        /// Most keys in this group carry no FIRE_FOX prefix (DIALOG_LABEL_IMPORT_TO,
        /// IMPORT_COMPLETED and so on); only FireFoxBrowserName returns FIRE_FOX_NAME.
        /// </summary>
        public static string FireFoxDialogLabelImportTo
        {
            get { return "DIALOG_LABEL_IMPORT_TO"; }
        }

        public static string FireFoxDialogImportButtonText
        {
            get { return "DIALOG_IMPORT_BUTTON_TEXT"; }
        }

        public static string FireFoxDialogImportCancelButtonText
        {
            get { return "DIALOG_IMPORT_CANCEL_BUTTON_TEXT"; }
        }

        public static string FireFoxImportCompleted
        {
            get { return "IMPORT_COMPLETED"; }
        }

        public static string FireFoxBrowserName
        {
            get { return "FIRE_FOX_NAME"; }
        }

        public static string FireFoxDialogLabelExportFrom
        {
            get { return "DIALOG_LABEL_EXPORT_FROM"; }
        }

        public static string FireFoxDialogExportButtonText
        {
            get { return "DIALOG_EXPORT_BUTTON_TEXT"; }
        }

        public static string FireFoxDialogExportCancelButtonText
        {
            get { return "DIALOG_EXPORT_CANCEL_BUTTON_TEXT"; }
        }

        public static string FireFoxExportCompleted
        {
            get { return "EXPORT_COMPLETED"; }
        }

        public static string FireFoxExportZeroInfo
        {
            get { return "EXPORT_ZERO_INFO"; }
        }

        public static string CategoryNewCategoryDialogTitle
        {
            get { return "NEW_CATEGORY_DIALOG_TITLE"; }
        }

        public static string CategoryEditCategoryDialogTitle
        {
            get { return "EDIT_CATEGORY_DIALOG_TITLE"; }
        }

        public static string CategoryNewCategoryDialogLabelCategoryName
        {
            get { return "NEW_CATEGORY_DIALOG_LABEL_CATEGORY_NAME"; }
        }

        public static string CategoryNewCategoryDialogLabelIcon
        {
            get { return "NEW_CATEGORY_DIALOG_LABEL_ICON"; }
        }

        public static string CategoryNewCategoryDialogButtonOkText
        {
            get { return "NEW_CATEGORY_DIALOG_BUTTON_OK_TEXT"; }
        }

        public static string CategoryNewCategoryDialogButtonCancelText
        {
            get { return "NEW_CATEGORY_DIALOG_BUTTON_CANCEL_TEXT"; }
        }

        public static string CategoryCategoryNameIsRequired
        {
            get { return "CATEGORY_NAME_IS_REQUIRED"; }
        }

        public static string CategoryCategoryIconLoadError
        {
            get { return "CATEGORY_ICON_LOAD_ERROR"; }
        }

        /// <summary>
        /// Instance property, unlike its neighbour CategoryConfirmNotEmptyDelete, so it is read
        /// through Language.Default.
        /// </summary>
        public string CategoryConfirmEmptyDelete
        {
            get { return "CATEGORY_CONFIRM_EMPTY_DELETE"; }
        }

        public static string CategoryConfirmNotEmptyDelete
        {
            get { return "CATEGORY_CONFIRM_NOT_EMPTY_DELETE"; }
        }

        public string CategoryDeletingMsg
        {
            get { return "CATEGORY_DELETING_MSG"; }
        }

        public static string TemplateDialogTemplateTitle
        {
            get { return "DIALOG_TEMPLATE_TITLE"; }
        }

        public static string TemplateDialogTemplateOkButton
        {
            get { return "DIALOG_TEMPLATE_OK_BUTTON"; }
        }

        public string TemplateDialogTemplateDeleteButton
        {
            get { return "DIALOG_TEMPLATE_DELETE_BUTTON"; }
        }

        public static string TemplateDialogTemplateCancelButton
        {
            get { return "DIALOG_TEMPLATE_CANCEL_BUTTON"; }
        }

        public static string TemplateDeleteConfirm
        {
            get { return "TEMPLATE_DELETE_CONFIRM"; }
        }

        public string TemplateGettingMsg
        {
            get { return "TEMPLATE_GETTING_MSG"; }
        }

        public string CertificateDialogViewCertTitle
        {
            get { return "DIALOG_VIEW_CERT_TITLE"; }
        }

        public string CertificateDialogViewCertLabelVersion
        {
            get { return "DIALOG_VIEW_CERT_LABEL_VERSION"; }
        }

        public string CertificateDialogViewCertLabelSerialNumber
        {
            get { return "DIALOG_VIEW_CERT_LABEL_SERIAL_NUMBER"; }
        }

        public string CertificateDialogViewCertLabelAlgorithm
        {
            get { return "DIALOG_VIEW_CERT_LABEL_ALGORITHM"; }
        }

        public string CertificateDialogViewCertLabelIssuer
        {
            get { return "DIALOG_VIEW_CERT_LABEL_ISSUER"; }
        }

        public string CertificateDownloadingMsg
        {
            get { return "CERTIFICATE_DOWNLOADING_MSG"; }
        }

        public static string WebViewDialogWebViewDropBoxTitle
        {
            get { return "DIALOG_WEB_VIEW_DROP_BOX_TITLE"; }
        }

        public static string WebViewDialogWebViewBackButtonText
        {
            get { return "DIALOG_WEB_VIEW_BACK_BUTTON_TEXT"; }
        }

        public static string WebViewDialogWebViewForwardButtonText
        {
            get { return "DIALOG_WEB_VIEW_FORWARD_BUTTON_TEXT"; }
        }

        public static string WebViewDialogWebViewRefreshButtonText
        {
            get { return "DIALOG_WEB_VIEW_REFRESH_BUTTON_TEXT"; }
        }

        public static string WebViewDialogWebViewCloseButtonText
        {
            get { return "DIALOG_WEB_VIEW_CLOSE_BUTTON_TEXT"; }
        }

        public string DropBoxUploadMsg
        {
            get { return "DROP_BOX_UPLOAD_MSG"; }
        }

        public string DropBoxUploadOk
        {
            get { return "DROP_BOX_UPLOAD_OK"; }
        }

        public static string DropBoxDownloadOk
        {
            get { return "DROP_BOX_DOWNLOAD_OK"; }
        }

        public string DropBoxGetLink
        {
            get { return "DROP_BOX_GET_LINK"; }
        }

        /// <summary>
        /// Main window keys all begin with MAIN_WINDOW_, so the returned id and the property name
        /// line up in this group.
        /// </summary>
        public static string MainWindowTitle
        {
            get { return "MAIN_WINDOW_TITLE"; }
        }

        public static string MainWindowMenuVelmetro
        {
            get { return "MAIN_WINDOW_MENU_VELMETRO"; }
        }

        public static string MainWindowChangePassMenuItem
        {
            get { return "MAIN_WINDOW_CHANGE_PASS_MENU_ITEM"; }
        }

        public static string MainWindowFileMenu
        {
            get { return "MAIN_WINDOW_FILE_MENU"; }
        }

        public static string MainWindowImportMenuItem
        {
            get { return "MAIN_WINDOW_IMPORT_MENU_ITEM"; }
        }

        public static string MainWindowExportMenuItem
        {
            get { return "MAIN_WINDOW_EXPORT_MENU_ITEM"; }
        }

        public static string MainWindowDropboxUploadMenuItem
        {
            get { return "MAIN_WINDOW_DROPBOX_UPLOAD_MENU_ITEM"; }
        }

        public static string MainWindowDropboxDownloadMenuItem
        {
            get { return "MAIN_WINDOW_DROPBOX_DOWNLOAD_MENU_ITEM"; }
        }

        public static string MainWindowDropboxAccountMenuItem
        {
            get { return "MAIN_WINDOW_DROPBOX_ACCOUNT_MENU_ITEM"; }
        }

        public static string MainWindowNewCategoryText
        {
            get { return "MAIN_WINDOW_NEW_CATEGORY_TEXT"; }
        }

        public static string MainWindowEditCategoryText
        {
            get { return "MAIN_WINDOW_EDIT_CATEGORY_TEXT"; }
        }

        public static string MainWindowNewCategoryContextText
        {
            get { return "MAIN_WINDOW_NEW_CATEGORY_CONTEXT_TEXT"; }
        }

        public static string MainWindowDeleteCategoryText
        {
            get { return "MAIN_WINDOW_DELETE_CATEGORY_TEXT"; }
        }

        public static string MainWindowNewItemText
        {
            get { return "MAIN_WINDOW_NEW_ITEM_TEXT"; }
        }

        public static string MainWindowAddNewText
        {
            get { return "MAIN_WINDOW_ADD_NEW_TEXT"; }
        }

        public static string MainWindowNewItemContextText
        {
            get { return "MAIN_WINDOW_NEW_ITEM_CONTEXT_TEXT"; }
        }

        public static string MainWindowNewItemContextFromTemplateText
        {
            get { return "MAIN_WINDOW_NEW_ITEM_CONTEXT_FROM_TEMPLATE_TEXT"; }
        }

        public static string MainWindowViewItemText
        {
            get { return "MAIN_WINDOW_VIEW_ITEM_TEXT"; }
        }

        public static string MainWindowEditItemText
        {
            get { return "MAIN_WINDOW_EDIT_ITEM_TEXT"; }
        }

        public static string MainWindowDeleteItemText
        {
            get { return "MAIN_WINDOW_DELETE_ITEM_TEXT"; }
        }

        public static string MainWindowSendEmailItemText
        {
            get { return "MAIN_WINDOW_SEND_EMAIL_ITEM_TEXT"; }
        }

        public static string MainWindowAddFromTemplateText
        {
            get { return "MAIN_WINDOW_ADD_FROM_TEMPLATE_TEXT"; }
        }

        public static string MainWindowTemplateText
        {
            get { return "MAIN_WINDOW_TEMPLATE_TEXT"; }
        }

        public static string MainWindowDigitalText
        {
            get { return "MAIN_WINDOW_DIGITAL_TEXT"; }
        }

        public static string MainWindowCategoryPanelText
        {
            get { return "MAIN_WINDOW_CATEGORY_PANEL_TEXT"; }
        }

        public static string MainWindowItemPanelText
        {
            get { return "MAIN_WINDOW_ITEM_PANEL_TEXT"; }
        }

        public static string MainWindowItemDetailPanelText
        {
            get { return "MAIN_WINDOW_ITEM_DETAIL_PANEL_TEXT"; }
        }

        public static string MainWindowViewButtonText
        {
            get { return "MAIN_WINDOW_VIEW_BUTTON_TEXT"; }
        }

        public static string MainWindowEditButtonText
        {
            get { return "MAIN_WINDOW_EDIT_BUTTON_TEXT"; }
        }

        public static string MainWindowLanguageMenuText
        {
            get { return "MAIN_WINDOW_LANGUAGE_MENU_TEXT"; }
        }

        public static string MainWindowCloseText
        {
            get { return "MAIN_WINDOW_CLOSE_TEXT"; }
        }

        public static string MainWindowSaveButtonText
        {
            get { return "MAIN_WINDOW_SAVE_BUTTON_TEXT"; }
        }

        public static string MainWindowAddFieldButtonText
        {
            get { return "MAIN_WINDOW_ADD_FIELD_BUTTON_TEXT"; }
        }

        public static string MainWindowCancelButtonText
        {
            get { return "MAIN_WINDOW_CANCEL_BUTTON_TEXT"; }
        }

        /// <summary>
        /// Holds the single shared instance; it stays null until Default is first read.
        /// </summary>
        private static Language _instance;
        /// <summary>
        /// The first read runs the private constructor, which loads Language.cfg. If that throws,
        /// the exception leaves this getter and _instance stays null, so the next read tries the
        /// load again.
        /// </summary>
        public static Language Default
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Language();
                }
                return _instance;
            }
        }

        #region buil in flag

        //English
        private int english = 0;

        //Spanish
        private int spanish = 1;

        //German
        private int german = 2;

        //Vietnamese
        private int vietnamese = 3;

        //French
        private int french = 4;

        #endregion buil in flag

        #region Xml document for Language file

        /// <summary>
        /// Parsed Language.cfg, kept in memory for the life of the instance; LoadText reads from it
        /// and the CurrentLanguage setter edits and saves it.
        /// </summary>
        private readonly XmlDocument _languageFile = new XmlDocument();
        /// <summary>
        /// Full path of Language.cfg; readonly, so it is set only here or in the constructor, and
        /// the setter saves to this same path.
        /// </summary>
        private readonly string _file = string.Empty;

        #endregion Xml document for Language file

        #region Constructor

        /// <summary>
        /// Private, so Default is the only way to get an instance.
        /// </summary>
        private Language()
        {
            try
            {
                // The field initializer leaves _file empty, so at this point the path is always
                // built from Config.Default.AppFolder.
                if (string.IsNullOrEmpty(_file))
                {
                    _file = Config.Default.AppFolder + "\\Language.cfg";
                }
                // Load reads and parses the whole XML file; a missing file or malformed XML throws
                // and is turned into the exception below.
                _languageFile.Load(_file);

                // XmlDocument.GetElementById finds an element only when its ID attribute is
                // declared as type ID in the document's DTD; otherwise it returns null and the
                // flag stays 0 (English). The same rule governs every lookup in LoadText and the
                // setter.
                var element = _languageFile.GetElementById(@"CURRENT_LANGUAGE");
                if (element != null && !String.IsNullOrWhiteSpace(element.InnerText))
                {
                    // TryParse writes 0 into _langFlag when the text is not a number, so
                    // unparseable text selects English. A parsed value outside 0–4, such as 7, is
                    // kept unclamped here; LoadText then matches no language and returns ids.
                    Int32.TryParse(element.InnerText, out _langFlag);
                }
            }
            catch
            {
                // Any failure while building the path, loading or parsing surfaces as one
                // exception whose message is the key ERROR_LANGUAGE_LOAD_FAIL.
                throw new System.Exception("ERROR_LANGUAGE_LOAD_FAIL");
            }
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Path is rebuilt from Config.Default.AppFolder on each read; the file's existence is not
        /// checked here.
        /// </summary>
        public string HelpFile
        {
            get
            {
                return Config.Default.AppFolder + "\\help.pdf";
            }
        }

        /// <summary>
        /// These getters expose the flag numbers 0 to 4 so callers can compare against
        /// CurrentLanguage or pass one to its setter.
        /// </summary>
        public int English
        {
            get { return english; }
        }

        public int Spanish
        {
            get { return spanish; }
        }

        public int German
        {
            get { return german; }
        }

        public int Vietnamese
        {
            get { return vietnamese; }
        }

        public int French
        {
            get { return french; }
        }

        /// <summary>
        /// Reads return the number currently in use, which may lie outside 0–4 if it came unclamped
        /// from the file.
        /// </summary>
        public int CurrentLanguage
        {
            get
            {
                return _langFlag;
            }
            set
            {
                // Clamps to the range english..french: setting -3 gives 0, setting 9 gives 4, and
                // 2 stays 2.
                if (value < english)
                {
                    _langFlag = english;
                }
                else if (value > french)
                {
                    _langFlag = french;
                }
                else
                {
                    _langFlag = value;
                }

                // The in-memory flag is already changed here; the steps below only persist it.
                if (_languageFile == null)
                {
                    return;
                }
                // Without a CURRENT_LANGUAGE element the new value lives only in memory and is
                // lost when the application restarts.
                var element = _languageFile.GetElementById(@"CURRENT_LANGUAGE");
                if (element == null)
                {
                    return;
                }

                // Writes the clamped value, not the raw argument.
                element.InnerText = _langFlag.ToString();
                // Saves the whole document back to Language.cfg so the constructor reads this
                // choice next time; an I/O error during Save is not caught here and reaches the
                // caller.
                _languageFile.Save(_file);
            }
        }

        #endregion Properties

        #region Method

        /// <summary>
        /// Translates a key id into the text for the current language, falling back to the id
        /// itself when no text is found. Example: with CurrentLanguage 2,
        /// LoadText("CONFIRM_BOX_OK") finds the element with ID CONFIRM_BOX_OK and returns the text
        /// of its first German descendant, or "CONFIRM_BOX_OK" if it has none.
        /// </summary>
        public string LoadText(string textId)
        {
            // Null or empty ids give an empty string rather than the id.
            if (string.IsNullOrEmpty(textId))
            {
                return string.Empty;
            }

            if (_languageFile == null)
            {
                return textId;
            }

            //textId is an id that must exist in Language.cfg
            var element = _languageFile.GetElementById(textId);
            // An id absent from the file, or one GetElementById cannot resolve, is shown as the
            // raw id.
            if (element == null)
            {
                return textId;
            }

            XmlNodeList texts = null;
            // GetElementsByTagName searches all descendants of the element, not only its direct
            // children.
            if (_langFlag == english)
            {
                texts = element.GetElementsByTagName(@"English");
            }
            else if (_langFlag == spanish)
            {
                texts = element.GetElementsByTagName(@"Spanish");
            }
            else if (_langFlag == german)
            {
                texts = element.GetElementsByTagName(@"German");
            }
            else if (_langFlag == vietnamese)
            {
                texts = element.GetElementsByTagName(@"Vietnamese");
            }
            else if (_langFlag == french)
            {
                texts = element.GetElementsByTagName(@"French");
            }

            // texts stays null when the flag matches none of the five languages.
            if (texts == null || texts.Count <= 0)
            {
                // Also covers an element that has no child for the selected language.
                return textId;
            }

            // Only the first match is used when several elements share the language name.
            return texts[0].InnerText;
        }

        #endregion Method
    }
}
