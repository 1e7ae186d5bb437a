/*
 * Maps rows of the FSA_ERRORTABLE SQLite table. Each row holds error details as text (message,
 * stack trace, source, class, method and line number) along with a user id, a timestamp and app
 * and OS version strings. Apart from the auto-incrementing ID, every column is either nullable
 * text or a nullable date. Property writes go through the inherited SetProperty as in the other
 * models. The DATETIME timestamp is kept as formatted text in DATETIME_raw and parsed back on each
 * read. ToString lays the thirteen columns out as one pipe-delimited line.
 */
namespace FoodSafety.Models
{
    using System;
    using Newtonsoft.Json;
    using SQLite;
    using System.Text;
    
    
    [SQLite.TableAttribute("FSA_ERRORTABLE")]
    public class FSA_ERRORTABLE : BaseModel
    {
        /// <summary>
        /// Turns off the inherited flag before any property is assigned, as the other models do.
        /// </summary>
        public FSA_ERRORTABLE()
        {
            NotifyIfPropertiesChange = false;
        }
        
        private int ID_private;
        /// <summary>
        /// This is the same key as in the other tables with the attributes listed in a different
        /// order, which does not change the mapping.
        /// </summary>
        [Column("ID")]
        [AutoIncrement]
        [NotNull]
        [PrimaryKey]
        public int ID
        {
            get { return this.ID_private; }
            set
            {
                SetProperty(this.ID_private, value, (val) => this.ID_private = val, ID_PropertyName);
            }
        }
        public static string ID_PropertyName = "ID";
        
        private string MESSAGE_private;
        /// <summary>
        /// MESSAGE has no [NotNull], so a row may be stored with no message. The same holds for
        /// every column below.
        /// </summary>
        [Column("MESSAGE")]
        public string MESSAGE
        {
            get { return this.MESSAGE_private; }
            set
            {
                SetProperty(this.MESSAGE_private, value, (val) => this.MESSAGE_private = val, MESSAGE_PropertyName);
            }
        }
        public static string MESSAGE_PropertyName = "MESSAGE";
        
        private string STACKTRACE_private;
        [Column("STACKTRACE")]
        public string STACKTRACE
        {
            get { return this.STACKTRACE_private; }
            set
            {
                SetProperty(this.STACKTRACE_private, value, (val) => this.STACKTRACE_private = val, STACKTRACE_PropertyName);
            }
        }
        public static string STACKTRACE_PropertyName = "STACKTRACE";
        
        private string SOURCE_private;
        [Column("SOURCE")]
        public string SOURCE
        {
            get { return this.SOURCE_private; }
            set
            {
                SetProperty(this.SOURCE_private, value, (val) => this.SOURCE_private = val, SOURCE_PropertyName);
            }
        }
        public static string SOURCE_PropertyName = "SOURCE";
        
        private string CLASS_private;
        [Column("CLASS")]
        public string CLASS
        {
            get { return this.CLASS_private; }
            set
            {
                SetProperty(this.CLASS_private, value, (val) => this.CLASS_private = val, CLASS_PropertyName);
            }
        }
        public static string CLASS_PropertyName = "CLASS";
        
        private string METHOD_private;
        [Column("METHOD")]
        public string METHOD
        {
            get { return this.METHOD_private; }
            set
            {
                SetProperty(this.METHOD_private, value, (val) => this.METHOD_private = val, METHOD_PropertyName);
            }
        }
        public static string METHOD_PropertyName = "METHOD";
        
        private string LINENUMBER_private;
        /// <summary>
        /// The line number is held as a string, not an int, so any text fits and ToString prints it
        /// exactly as given.
        /// </summary>
        [Column("LINENUMBER")]
        public string LINENUMBER
        {
            get { return this.LINENUMBER_private; }
            set
            {
                SetProperty(this.LINENUMBER_private, value, (val) => this.LINENUMBER_private = val, LINENUMBER_PropertyName);
            }
        }
        public static string LINENUMBER_PropertyName = "LINENUMBER";
        
        private string USERID_private;
        [Column("USERID")]
        public string USERID
        {
            get { return this.USERID_private; }
            set
            {
                SetProperty(this.USERID_private, value, (val) => this.USERID_private = val, USERID_PropertyName);
            }
        }
        public static string USERID_PropertyName = "USERID";
        /// <summary>
        /// The timestamp is stored as text in the same millisecond format as the other models' date
        /// columns.
        /// </summary>
        [Column("DATETIME")]
        public string DATETIME_raw { get; set; }
        
        [Ignore]
        public DateTime? DATETIME
        {
            get 
            { 
                // A null raw string reads as null and is not replaced by the current time.
                if (this.DATETIME_raw == null) return null;
                // Throws FormatException on text that DateTime.Parse cannot read. The result has
                // DateTimeKind.Unspecified.
                return DateTime.Parse(this.DATETIME_raw); 
            }
            set
            {
                // Assigning null stores a null raw string, because DATETIME_ConvertToString passes
                // null through.
                SetProperty(this.DATETIME_raw, FSA_ERRORTABLE.DATETIME_ConvertToString(value), (val) => this.DATETIME_raw = val, DATETIME_PropertyName);
            }
        }
        /// <summary>
        /// Returns null for a missing value. Otherwise it returns 24-hour text with millisecond
        /// precision, and finer ticks are lost.
        /// </summary>
        public static string DATETIME_ConvertToString(DateTime? date)
        {
            if (!date.HasValue) return null;
            return date.Value.ToString(@"yyyy-MM-dd HH:mm:ss.fff");
        }
        
        public static string DATETIME_PropertyName = "DATETIME";
        
        private string APP_VERSION_private;
        [Column("APP_VERSION")]
        public string APP_VERSION
        {
            get { return this.APP_VERSION_private; }
            set
            {
                SetProperty(this.APP_VERSION_private, value, (val) => this.APP_VERSION_private = val, APP_VERSION_PropertyName);
            }
        }
        public static string APP_VERSION_PropertyName = "APP_VERSION";
        
        private string OS_private;
        [Column("OS")]
        public string OS
        {
            get { return this.OS_private; }
            set
            {
                SetProperty(this.OS_private, value, (val) => this.OS_private = val, OS_PropertyName);
            }
        }
        public static string OS_PropertyName = "OS";
        
        private string OS_VERSION_private;
        [Column("OS_VERSION")]
        public string OS_VERSION
        {
            get { return this.OS_VERSION_private; }
            set
            {
                SetProperty(this.OS_VERSION_private, value, (val) => this.OS_VERSION_private = val, OS_VERSION_PropertyName);
            }
        }
        public static string OS_VERSION_PropertyName = "OS_VERSION";
        
        private string BUILD_NUMBER_private;
        [Column("BUILD_NUMBER")]
        public string BUILD_NUMBER
        {
            get { return this.BUILD_NUMBER_private; }
            set
            {
                SetProperty(this.BUILD_NUMBER_private, value, (val) => this.BUILD_NUMBER_private = val, BUILD_NUMBER_PropertyName);
            }
        }
        public static string BUILD_NUMBER_PropertyName = "BUILD_NUMBER";
        
        public override string ToString()
        {
            // Values are appended without any escaping, so a MESSAGE or STACKTRACE that contains
            // '|' or line breaks carries those characters straight into the output.
            var b = new StringBuilder();
            b.Append(this.ID.ToString());
            b.Append('|');
            if (this.MESSAGE != null)
            {
                b.Append(this.MESSAGE);
            }
            b.Append('|');
            if (this.STACKTRACE != null)
            {
                b.Append(this.STACKTRACE);
            }
            b.Append('|');
            if (this.SOURCE != null)
            {
                b.Append(this.SOURCE);
            }
            b.Append('|');
            if (this.CLASS != null)
            {
                b.Append(this.CLASS);
            }
            b.Append('|');
            if (this.METHOD != null)
            {
                b.Append(this.METHOD);
            }
            b.Append('|');
            if (this.LINENUMBER != null)
            {
                b.Append(this.LINENUMBER);
            }
            b.Append('|');
            if (this.USERID != null)
            {
                b.Append(this.USERID);
            }
            b.Append('|');
            // DATETIME is parsed twice here, once for HasValue and once for the append, because
            // each read reparses DATETIME_raw.
            if (this.DATETIME.HasValue)
            {
                b.Append(FSA_ERRORTABLE.DATETIME_ConvertToString(this.DATETIME));
            }
            b.Append('|');
            if (this.APP_VERSION != null)
            {
                b.Append(this.APP_VERSION);
            }
            b.Append('|');
            if (this.OS != null)
            {
                b.Append(this.OS);
            }
            b.Append('|');
            if (this.OS_VERSION != null)
            {
                b.Append(this.OS_VERSION);
            }
            b.Append('|');
            if (this.BUILD_NUMBER != null)
            {
                b.Append(this.BUILD_NUMBER);
            }
            // This trailing separator after BUILD_NUMBER makes the line end with '|', so splitting
            // it on '|' gives fourteen pieces with the last one empty.
            b.Append('|');
            return b.ToString();
        }
    }
}
