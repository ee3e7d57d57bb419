/*
 * Describes a field type by id, mode, name, default flag and LastModified string. It also has
 * thirteen static properties, each returning one fixed id string. The getters return the same
 * literal on every call, from FIELD_TYPE_1 for Text through FIELD_TYPE_13 for Currency.
 */
namespace VelmeTro.BL.Entity
{
    public class FieldType
    {
        public string Id { get; set; }
        public string Mode { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public string LastModified { get; set; }

        /// <summary>
        /// The parameterless constructor leaves each string empty and IsDefault false.
        /// </summary>
        public FieldType()
        {
            Id = string.Empty;
            Mode = string.Empty;
            Name = string.Empty;
            IsDefault = false;
            LastModified = string.Empty;
        }

        public FieldType(string id, string mode, string name, bool isDefault, string lastModified)
        {
            Id = id;
            Mode = mode;
            Name = name;
            IsDefault = isDefault;
            LastModified = lastModified;
        }

        /// <summary>
        /// These ids are properties rather than constants, so they are read at run time and cannot
        /// be used where a compile-time constant is needed, such as a switch case label.
        /// </summary>
        public static string Text
        {
            get { return "FIELD_TYPE_1"; }
        }

        public static string Note
        {
            get { return "FIELD_TYPE_2"; }
        }

        public static string Email
        {
            get { return "FIELD_TYPE_3"; }
        }

        public static string Phone
        {
            get { return "FIELD_TYPE_4"; }
        }

        public static string Photo
        {
            get { return "FIELD_TYPE_5"; }
        }

        public static string Password
        {
            get { return "FIELD_TYPE_6"; }
        }

        public static string Date
        {
            get { return "FIELD_TYPE_7"; }
        }

        public static string AccountNumber
        {
            get { return "FIELD_TYPE_8"; }
        }

        public static string Website
        {
            get { return "FIELD_TYPE_9"; }
        }

        /// <summary>
        /// The numbers are not zero-padded, so an ordinal string sort puts FIELD_TYPE_10 before
        /// FIELD_TYPE_2, because the character 1 sorts before 2.
        /// </summary>
        public static string Pin
        {
            get { return "FIELD_TYPE_10"; }
        }

        public static string AccountType
        {
            get { return "FIELD_TYPE_11"; }
        }

        public static string CreditCard
        {
            get { return "FIELD_TYPE_12"; }
        }

        public static string Currency
        {
            get { return "FIELD_TYPE_13"; }
        }
    }
}
