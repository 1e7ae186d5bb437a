/*
 * Maps one row of the FSA_ACTIVEINGREDIENT SQLite table, which links an ingredient name to a
 * PESTICIDEID integer and records who created and last updated the row and when. Each mapped
 * property except the two raw date strings writes through the inherited SetProperty, passing its
 * backing field, a lambda that stores the new value and its matching *_PropertyName string. Dates
 * are kept as text in the *_raw columns, and the [Ignore]d DateTime properties convert from and to
 * that text on every read and write using one fixed format. ToString flattens all seven columns
 * into a pipe-delimited line.
 */
namespace FoodSafety.Models
{
    using System;
    using Newtonsoft.Json;
    using SQLite;
    using System.Text;
    
    
    [SQLite.TableAttribute("FSA_ACTIVEINGREDIENT")]
    public class FSA_ACTIVEINGREDIENT : BaseModel
    {
        /// <summary>
        /// Sets the inherited NotifyIfPropertiesChange flag to false before any property is
        /// assigned, so every SetProperty call made later in this class sees it false unless
        /// something changes it afterwards.
        /// </summary>
        public FSA_ACTIVEINGREDIENT()
        {
            NotifyIfPropertiesChange = false;
        }
        
        private int ID_private;
        /// <summary>
        /// This is the table's integer key, and it is the only column declared with PrimaryKey and
        /// AutoIncrement.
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
        
        private int PESTICIDEID_private;
        [NotNull]
        [Column("PESTICIDEID")]
        public int PESTICIDEID
        {
            get { return this.PESTICIDEID_private; }
            set
            {
                SetProperty(this.PESTICIDEID_private, value, (val) => this.PESTICIDEID_private = val, PESTICIDEID_PropertyName);
            }
        }
        public static string PESTICIDEID_PropertyName = "PESTICIDEID";
        
        private string ACTIVEINGREDIENT_private;
        [NotNull]
        [Column("ACTIVEINGREDIENT")]
        public string ACTIVEINGREDIENT
        {
            get { return this.ACTIVEINGREDIENT_private; }
            set
            {
                SetProperty(this.ACTIVEINGREDIENT_private, value, (val) => this.ACTIVEINGREDIENT_private = val, ACTIVEINGREDIENT_PropertyName);
            }
        }
        public static string ACTIVEINGREDIENT_PropertyName = "ACTIVEINGREDIENT";
        /// <summary>
        /// The date is mapped as a text column, and only this raw string reaches SQLite; the
        /// DateTime property below is computed from it.
        /// </summary>
        [NotNull]
        [Column("CREATION_DATE")]
        public string CREATION_DATE_raw { get; set; }
        
        [Ignore]
        public DateTime CREATION_DATE
        {
            get 
            { 
                // When the raw value is null, reading the property assigns DateTime.Now through
                // the setter, so a plain read (from ToString as well) fills in the date. That
                // first read returns DateTime.Now itself at full tick precision, while later reads
                // return the parsed text cut to milliseconds.
                if (this.CREATION_DATE_raw == null) return CREATION_DATE = DateTime.Now;
                // DateTime.Parse throws FormatException on text it cannot read. Because the stored
                // format carries no offset, the result has DateTimeKind.Unspecified.
                return DateTime.Parse(this.CREATION_DATE_raw); 
            }
            set
            {
                SetProperty(this.CREATION_DATE_raw, FSA_ACTIVEINGREDIENT.CREATION_DATE_ConvertToString(value), (val) => this.CREATION_DATE_raw = val, CREATION_DATE_PropertyName);
            }
        }
        /// <summary>
        /// Uses a 24-hour clock with three fractional digits. Ticks below one millisecond and the
        /// DateTime Kind are dropped, so a round trip through the raw column loses anything finer
        /// than a millisecond.
        /// </summary>
        public static string CREATION_DATE_ConvertToString(DateTime date)
        {
            return date.ToString(@"yyyy-MM-dd HH:mm:ss.fff");
        }
        
        public static string CREATION_DATE_PropertyName = "CREATION_DATE";
        
        private string CREATED_BY_private;
        [NotNull]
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
        [NotNull]
        [Column("LAST_UPDATE_DATE")]
        public string LAST_UPDATE_DATE_raw { get; set; }
        
        [Ignore]
        public DateTime LAST_UPDATE_DATE
        {
            get 
            { 
                // This getter uses the same fill-in as CREATION_DATE, so a null raw value becomes
                // DateTime.Now on the first read.
                if (this.LAST_UPDATE_DATE_raw == null) return LAST_UPDATE_DATE = DateTime.Now;
                return DateTime.Parse(this.LAST_UPDATE_DATE_raw); 
            }
            set
            {
                SetProperty(this.LAST_UPDATE_DATE_raw, FSA_ACTIVEINGREDIENT.LAST_UPDATE_DATE_ConvertToString(value), (val) => this.LAST_UPDATE_DATE_raw = val, LAST_UPDATE_DATE_PropertyName);
            }
        }
        public static string LAST_UPDATE_DATE_ConvertToString(DateTime date)
        {
            return date.ToString(@"yyyy-MM-dd HH:mm:ss.fff");
        }
        
        public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";
        
        private string LAST_UPDATED_BY_private;
        [NotNull]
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
        
        public override string ToString()
        {
            // Writes the seven columns in declaration order, each followed by '|', so the result
            // ends with a separator. A null string appends nothing and leaves an empty field,
            // which keeps the field positions fixed.
            var b = new StringBuilder();
            b.Append(this.ID.ToString());
            b.Append('|');
            b.Append(this.PESTICIDEID.ToString());
            b.Append('|');
            b.Append(this.ACTIVEINGREDIENT);
            b.Append('|');
            // Reading CREATION_DATE here can write DateTime.Now into the raw column if it was
            // null, and the same holds for LAST_UPDATE_DATE below.
            b.Append(FSA_ACTIVEINGREDIENT.CREATION_DATE_ConvertToString(this.CREATION_DATE));
            b.Append('|');
            b.Append(this.CREATED_BY);
            b.Append('|');
            b.Append(FSA_ACTIVEINGREDIENT.LAST_UPDATE_DATE_ConvertToString(this.LAST_UPDATE_DATE));
            b.Append('|');
            b.Append(this.LAST_UPDATED_BY);
            b.Append('|');
            return b.ToString();
        }
    }
}
