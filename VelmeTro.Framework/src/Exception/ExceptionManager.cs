/*
 * Declares error codes as public string constants, grouped by feature: Firefox password import,
 * password reset, definition and change, login, the account-creation dialog, Dropbox linking and
 * item fields. The class has no state and no methods, so the codes are plain strings that other
 * code passes around or compares.
 */
namespace VelmeTro.Framework.Exception
{
    public class ExceptionManager
    {
        /// <summary>
        /// These are const fields, so C# copies each value into every assembly that reads it at
        /// compile time; after a value changes, those assemblies must be rebuilt to see it.
        /// </summary>
        public const string GeneralException = "GENERAL_EXCEPTION";
        public const string FireFoxFailException = "FIRE_FOX_FAIL_EXCEPTION";
        public const string FireFoxProfileException = "FIRE_FOX_PROFILE_EXCEPTION";
        public const string FireFoxDatabaseException = "FIRE_FOX_DATABASE_EXCEPTION";
        public const string FireFoxInsertException = "FIRE_FOX_INSERT_EXCEPTION";

        public const string ResetPasswordFail = "RESET_PASSWORD_FAIL";

        /// <summary>
        /// Holds the same text as ChangePassRetypePasswordIsNotMatch, so comparing a message
        /// against either constant cannot tell the password-definition case from the
        /// password-change case.
        /// </summary>
        public const string DefinePasswordRetypePasswordIsNotMatch = "RETYPE_PASSWORD_IS_NOT_MATCH";
        public const string DefinePasswordPasswordRequired = "DEFINE_PASSWORD_PASSWORD_REQUIRED";
        public const string DefinePasswordCanNotCreatePassword = "CAN_NOT_CREATE_PASSWORD";

        public const string LoginFailMsg = "LOGIN_FAIL_MSG";

        public const string ChangePassOldPasswordNotMatch = "OLD_PASSWORD_NOT_MATCH";
        public const string ChangePassNewPasswordRequired = "NEW_PASSWORD_REQUIRED";
        public const string ChangePassRetypePasswordIsNotMatch = "RETYPE_PASSWORD_IS_NOT_MATCH";
        public const string ChangePassCanNotChangePassword = "CAN_NOT_CHANGE_PASSWORD";

        public const string BrataDorDialogCreateBrataDorEmailRequired = "DIALOG_CREATE_BRATADOR_EMAIL_REQUIRED";
        public const string BrataDorDialogCreateBrataDorUserRequired = "DIALOG_CREATE_BRATADOR_USER_REQUIRED";
        public const string BrataDorDialogCreateBrataDorUserLength = "DIALOG_CREATE_BRATADOR_USER_LENGTH";
        public const string BrataDorDialogCreateBrataDorPasswordRequired = "DIALOG_CREATE_BRATADOR_PASSWORD_REQUIRED";
        public const string BrataDorDialogCreateBrataDorEmailInvalid = "DIALOG_CREATE_BRATADOR_EMAIL_INVALID";
        public const string BrataDorDialogCreateBrataDorConfirmPassNotMatch = "DIALOG_CREATE_BRATADOR_CONFIRM_PASS_NOT_MATCH";
        public const string BrataDorDialogCreateBrataDorUserInvalid = "DIALOG_CREATE_BRATADOR_USER_INVALID";
        public const string BrataDorDialogCreateBrataDorPasswordInvalid = "DIALOG_CREATE_BRATADOR_PASSWORD_INVALID";
        public const string BrataDorDialogCreateBrataDorMobileInvalid = "DIALOG_CREATE_BRATADOR_MOBILE_INVALID";
        public const string BrataDorDialogCreateCertifyPolicyAccept = "DIALOG_CREATE_CERTIFY_POLICY_ACCEPT";

        public const string DropBoxLinkError = "DROP_BOX_LINK_ERROR";
        /// <summary>
        /// Unlike the other Dropbox codes, this value has no DROP_BOX_ prefix.
        /// </summary>
        public const string DropBoxDatabaseSaveError = "DATABASE_SAVE_ERROR";
        public const string DropBoxGetLinkError = "DROP_BOX_GET_LINK_ERROR";
        public const string DropBoxDoLinkError = "DROP_BOX_DO_LINK_ERROR";
        public const string DropBoxRestorePassError = "DROP_BOX_RESTORE_PASS_ERROR";
        public const string DropBoxRestoreUnSupported = "DROP_BOX_RESTORE_UN_SUPPORTED";

        /// <summary>
        /// Of the item codes, only this value drops the ITEM_ prefix: FIELD_NAME_REQUIRED against
        /// ITEM_TEMPLATE_NULL and ITEM_FIELD_EXISTED_ERROR.
        /// </summary>
        public const string ItemFieldNameRequired = "FIELD_NAME_REQUIRED";
        public const string ItemTemplateNull = "ITEM_TEMPLATE_NULL";
        public const string ItemFieldExistedError = "ITEM_FIELD_EXISTED_ERROR";
    }
}
