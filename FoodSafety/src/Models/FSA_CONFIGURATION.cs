/*
 * Maps rows of the FSA_CONFIGURATION SQLite table: several string columns for platform versions,
 * build numbers and other settings, an integer SYNCINTERVAL, an optional bool flag and the create
 * and update audit columns. As in FSA_ACTIVEINGREDIENT, each mapped property except the raw date
 * strings writes through the inherited SetProperty with its backing field, a storing lambda and
 * its *_PropertyName. Unlike that class, almost every column here is nullable. The dates are
 * DateTime?, and a missing raw string reads back as null instead of being filled with the current
 * time. ToString builds a pipe-delimited line from all thirteen columns.
 */
namespace FoodSafety.Models
{
    using System;
    using Newtonsoft.Json;
    using SQLite;
    using System.Text;
    
    
    [SQLite.TableAttribute("FSA_CONFIGURATION")]
    public class FSA_CONFIGURATION : BaseModel
    {
        public FSA_CONFIGURATION()
        {
            // Turns off the inherited flag before any property assignment, the same as in the
            // other models.
            NotifyIfPropertiesChange = false;
        }
        
        private int ID_private;
        /// <summary>
        /// Auto-incrementing integer primary key. Apart from SYNCINTERVAL, it is the only column
        /// here marked [NotNull].
        /// </summary>
        [NotNull]
        [PrimaryKey]
        [AutoIncrement]
        [Column("ID")]
        public int ID
        {
            get { return this.ID_private; }
            set
            {
                SetProperty(this.ID_private, value, (val) => this.ID_private = val, ID_PropertyName);
            }
        }
        public static string ID_PropertyName = "ID";
        
        private string ANDROID_VERSION_private;
        /// <summary>
        /// There is no [NotNull] on this column, so null is a valid stored state, and ToString
        /// checks for it.
        /// </summary>
        [Column("ANDROID_VERSION")]
        public string ANDROID_VERSION
        {
            get { return this.ANDROID_VERSION_private; }
            set
            {
                SetProperty(this.ANDROID_VERSION_private, value, (val) => this.ANDROID_VERSION_private = val, ANDROID_VERSION_PropertyName);
            }
        }
        public static string ANDROID_VERSION_PropertyName = "ANDROID_VERSION";
        
        private string IOS_VERSION_private;
        [Column("IOS_VERSION")]
        public string IOS_VERSION
        {
            get { return this.IOS_VERSION_private; }
            set
            {
                SetProperty(this.IOS_VERSION_private, value, (val) => this.IOS_VERSION_private = val, IOS_VERSION_PropertyName);
            }
        }
        public static string IOS_VERSION_PropertyName = "IOS_VERSION";
        /// <summary>
        /// The creation date is stored as text. Unlike FSA_ACTIVEINGREDIENT this column is not
        /// [NotNull], so a null raw string is allowed and maps to a null DateTime?.
        /// </summary>
        [Column("CREATION_DATE")]
        public string CREATION_DATE_raw { get; set; }
        
        [Ignore]
        public DateTime? CREATION_DATE
        {
            get 
            { 
                // A null raw string yields null and nothing is written back, so reading this
                // property never changes the object.
                if (this.CREATION_DATE_raw == null) return null;
                // Throws FormatException if the stored text is not a readable date. A parsed value
                // has DateTimeKind.Unspecified because the text carries no offset.
                return DateTime.Parse(this.CREATION_DATE_raw); 
            }
            set
            {
                // A null value comes out of CREATION_DATE_ConvertToString as null, so assigning
                // null clears the raw column.
                SetProperty(this.CREATION_DATE_raw, FSA_CONFIGURATION.CREATION_DATE_ConvertToString(value), (val) => this.CREATION_DATE_raw = val, CREATION_DATE_PropertyName);
            }
        }
        /// <summary>
        /// Returns null for a missing date. Otherwise it returns the same 24-hour, millisecond text
        /// that the other date columns use, dropping sub-millisecond ticks and the Kind.
        /// </summary>
        public static string CREATION_DATE_ConvertToString(DateTime? date)
        {
            if (!date.HasValue) return null;
            return date.Value.ToString(@"yyyy-MM-dd HH:mm:ss.fff");
        }
        
        public static string CREATION_DATE_PropertyName = "CREATION_DATE";
        
        private string CREATED_BY_private;
        [Column("CREATED_BY")]
        public string CREATED_BY
        {
            get { return this.CREATED_BY_private; }
            set
            {
                SetProperty(this.CREATED_BY_private, value, (val) => this.CREATED_BY_private = val, CREATED_BY_PropertyName);
            }
        }
        public static string CREATED_BY_PropertyName = "CREATED_BY";
        [Column("LAST_UPDATE_DATE")]
        public string LAST_UPDATE_DATE_raw { get; set; }
        
        [Ignore]
        public DateTime? LAST_UPDATE_DATE
        {
            get 
            { 
                // Same null handling as CREATION_DATE: a missing raw value reads as null, with no
                // write-back.
                if (this.LAST_UPDATE_DATE_raw == null) return null;
                return DateTime.Parse(this.LAST_UPDATE_DATE_raw); 
            }
            set
            {
                // Null passes through LAST_UPDATE_DATE_ConvertToString unchanged, so assigning
                // null stores a null raw value.
                SetProperty(this.LAST_UPDATE_DATE_raw, FSA_CONFIGURATION.LAST_UPDATE_DATE_ConvertToString(value), (val) => this.LAST_UPDATE_DATE_raw = val, LAST_UPDATE_DATE_PropertyName);
            }
        }
        public static string LAST_UPDATE_DATE_ConvertToString(DateTime? date)
        {
            if (!date.HasValue) return null;
            return date.Value.ToString(@"yyyy-MM-dd HH:mm:ss.fff");
        }
        
        public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";
        
        private string LAST_UPDATED_BY_private;
        [Column("LAST_UPDATED_BY")]
        public string LAST_UPDATED_BY
        {
            get { return this.LAST_UPDATED_BY_private; }
            set
            {
                SetProperty(this.LAST_UPDATED_BY_private, value, (val) => this.LAST_UPDATED_BY_private = val, LAST_UPDATED_BY_PropertyName);
            }
        }
        public static string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";
        
        private string IOS_BUILD_NUMBER_private;
        [Column("IOS_BUILD_NUMBER")]
        public string IOS_BUILD_NUMBER
        {
            get { return this.IOS_BUILD_NUMBER_private; }
            set
            {
                SetProperty(this.IOS_BUILD_NUMBER_private, value, (val) => this.IOS_BUILD_NUMBER_private = val, IOS_BUILD_NUMBER_PropertyName);
            }
        }
        public static string IOS_BUILD_NUMBER_PropertyName = "IOS_BUILD_NUMBER";
        
        private string ANDROID_BUILD_NUMBER_private;
        [Column("ANDROID_BUILD_NUMBER")]
        public string ANDROID_BUILD_NUMBER
        {
            get { return this.ANDROID_BUILD_NUMBER_private; }
            set
            {
                SetProperty(this.ANDROID_BUILD_NUMBER_private, value, (val) => this.ANDROID_BUILD_NUMBER_private = val, ANDROID_BUILD_NUMBER_PropertyName);
            }
        }
        public static string ANDROID_BUILD_NUMBER_PropertyName = "ANDROID_BUILD_NUMBER";
        
        private int SYNCINTERVAL_private;
        /// <summary>
        /// SYNCINTERVAL is a non-nullable int with [NotNull], so a newly constructed object holds 0
        /// until a value is set.
        /// </summary>
        [NotNull]
        [Column("SYNCINTERVAL")]
        public int SYNCINTERVAL
        {
            get { return this.SYNCINTERVAL_private; }
            set
            {
                SetProperty(this.SYNCINTERVAL_private, value, (val) => this.SYNCINTERVAL_private = val, SYNCINTERVAL_PropertyName);
            }
        }
        public static string SYNCINTERVAL_PropertyName = "SYNCINTERVAL";
        
        private string DEFAULTBARCODESCANNER_private;
        [Column("DEFAULTBARCODESCANNER")]
        public string DEFAULTBARCODESCANNER
        {
            get { return this.DEFAULTBARCODESCANNER_private; }
            set
            {
                SetProperty(this.DEFAULTBARCODESCANNER_private, value, (val) => this.DEFAULTBARCODESCANNER_private = val, DEFAULTBARCODESCANNER_PropertyName);
            }
        }
        public static string DEFAULTBARCODESCANNER_PropertyName = "DEFAULTBARCODESCANNER";
        
        private string UTCTIMEURL_private;
        [Column("UTCTIMEURL")]
        public string UTCTIMEURL
        {
            get { return this.UTCTIMEURL_private; }
            set
            {
                SetProperty(this.UTCTIMEURL_private, value, (val) => this.UTCTIMEURL_private = val, UTCTIMEURL_PropertyName);
            }
        }
        public static string UTCTIMEURL_PropertyName = "UTCTIMEURL";
        
        private bool? ISOUTOFPOOLWEEKDELETEENABLED_private;
        /// <summary>
        /// This nullable bool has three states: null when unset, true or false.
        /// </summary>
        [Column("ISOUTOFPOOLWEEKDELETEENABLED")]
        public bool? ISOUTOFPOOLWEEKDELETEENABLED
        {
            get { return this.ISOUTOFPOOLWEEKDELETEENABLED_private; }
            set
            {
                SetProperty(this.ISOUTOFPOOLWEEKDELETEENABLED_private, value, (val) => this.ISOUTOFPOOLWEEKDELETEENABLED_private = val, ISOUTOFPOOLWEEKDELETEENABLED_PropertyName);
            }
        }
        public static string ISOUTOFPOOLWEEKDELETEENABLED_PropertyName = "ISOUTOFPOOLWEEKDELETEENABLED";
        
        public override string ToString()
        {
            // Emits the thirteen columns in declaration order, each followed by '|'. A null column
            // leaves an empty field so positions stay fixed. For example, an object with only ID 1
            // set and SYNCINTERVAL 0 prints "1|||||||||0||||".
            var b = new StringBuilder();
            b.Append(this.ID.ToString());
            b.Append('|');
            if (this.ANDROID_VERSION != null)
            {
                b.Append(this.ANDROID_VERSION);
            }
            b.Append('|');
            if (this.IOS_VERSION != null)
            {
                b.Append(this.IOS_VERSION);
            }
            b.Append('|');
            // Each read of CREATION_DATE reparses CREATION_DATE_raw, so the date is parsed once
            // for the HasValue test and again for the append.
            if (this.CREATION_DATE.HasValue)
            {
                b.Append(FSA_CONFIGURATION.CREATION_DATE_ConvertToString(this.CREATION_DATE));
            }
            b.Append('|');
            if (this.CREATED_BY != null)
            {
                b.Append(this.CREATED_BY);
            }
            b.Append('|');
            if (this.LAST_UPDATE_DATE.HasValue)
            {
                b.Append(FSA_CONFIGURATION.LAST_UPDATE_DATE_ConvertToString(this.LAST_UPDATE_DATE));
            }
            b.Append('|');
            if (this.LAST_UPDATED_BY != null)
            {
                b.Append(this.LAST_UPDATED_BY);
            }
            b.Append('|');
            if (this.IOS_BUILD_NUMBER != null)
            {
                b.Append(this.IOS_BUILD_NUMBER);
            }
            b.Append('|');
            if (this.ANDROID_BUILD_NUMBER != null)
            {
                b.Append(this.ANDROID_BUILD_NUMBER);
            }
            b.Append('|');
            // SYNCINTERVAL needs no null check and always prints a number, including 0.
            b.Append(this.SYNCINTERVAL.ToString());
            b.Append('|');
            if (this.DEFAULTBARCODESCANNER != null)
            {
                b.Append(this.DEFAULTBARCODESCANNER);
            }
            b.Append('|');
            if (this.UTCTIMEURL != null)
            {
                b.Append(this.UTCTIMEURL);
            }
            b.Append('|');
            // Skipped when null, which leaves an empty field.
            if (this.ISOUTOFPOOLWEEKDELETEENABLED.HasValue)
            {
                // When set, this prints "True" or "False", which is bool's own ToString text.
                b.Append(this.ISOUTOFPOOLWEEKDELETEENABLED.ToString());
            }
            b.Append('|');
            return b.ToString();
        }
    }
}
