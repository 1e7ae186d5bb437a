/*
 * Maps one row of the FSA_MOBJOBS SQLite table, which records a JOB with DSARANCH, LANDTYPE,
 * BLOCK, VARIETY, APPLICATION, TIMING and COMPANY, an optional ORGANICNUMBER and PRODUCT, an
 * ISVISIBLE flag and four audit columns. Every column other than ORGANICNUMBER and PRODUCT is
 * declared NOT NULL, so all of those strings and both raw date texts need values before an insert.
 * Each setter hands its value to SetProperty from BaseModel under the matching name constant. The
 * audit dates are stored as text in the *_raw columns, and the ignored DateTime properties parse
 * that text. Reading a date that is still null stamps it with the current time, and ToString makes
 * such a read.
 */
using System;
using System.Text;
using SQLite;

namespace FoodSafety.Models
{
	/// <summary>
	/// FSA_MOBJOBS
	/// </summary>
	[Table(@"FSA_MOBJOBS")]
	public class FSA_MOBJOBS : BaseModel
	{
	#region Properties
		// Field name constants
		public static string ID_PropertyName = "ID";
		/// <summary>
		/// Each constant equals both its property and its column name, and is what the matching
		/// setter passes to SetProperty.
		/// </summary>
		public static string JOB_PropertyName = "JOB";
		public static string DSARANCH_PropertyName = "DSARANCH";
		public static string LANDTYPE_PropertyName = "LANDTYPE";
		public static string ORGANICNUMBER_PropertyName = "ORGANICNUMBER";
		public static string BLOCK_PropertyName = "BLOCK";
		public static string VARIETY_PropertyName = "VARIETY";
		public static string APPLICATION_PropertyName = "APPLICATION";
		public static string TIMING_PropertyName = "TIMING";
		public static string COMPANY_PropertyName = "COMPANY";
		public static string CREATION_DATE_PropertyName = "CREATION_DATE";
		public static string CREATED_BY_PropertyName = "CREATED_BY";
		public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";
		public static string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";
		public static string ISVISIBLE_PropertyName = "ISVISIBLE";
		public static string PRODUCT_PropertyName = "PRODUCT";

		/// <summary>
		/// ID
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private int ID_private;
		/// <summary>
		/// AutoIncrement leaves numbering to SQLite; before an insert the ID stays at the int
		/// default of 0, which ToString prints as 0.
		/// </summary>
		[Column("ID"),
		NotNull,
		AutoIncrement, PrimaryKey]
		public int ID
		{
			get { return ID_private; }
			set { SetProperty(ref ID_private, value, private_val => ID_private = private_val, ID_PropertyName); }
		}
		/// <summary>
		/// JOB
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string JOB_private;
		/// <summary>
		/// The setter accepts null; only the NOT NULL column declaration stands against storing it,
		/// and the same holds for the other required text columns.
		/// </summary>
		[Column("JOB"),
		NotNull]
		public string JOB
		{
			get { return JOB_private; }
			set { SetProperty(ref JOB_private, value, private_val => JOB_private = private_val, JOB_PropertyName); }
		}
		/// <summary>
		/// DSARANCH
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string DSARANCH_private;
		[Column("DSARANCH"),
		NotNull]
		public string DSARANCH
		{
			get { return DSARANCH_private; }
			set { SetProperty(ref DSARANCH_private, value, private_val => DSARANCH_private = private_val, DSARANCH_PropertyName); }
		}
		/// <summary>
		/// LANDTYPE
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string LANDTYPE_private;
		[Column("LANDTYPE"),
		NotNull]
		public string LANDTYPE
		{
			get { return LANDTYPE_private; }
			set { SetProperty(ref LANDTYPE_private, value, private_val => LANDTYPE_private = private_val, LANDTYPE_PropertyName); }
		}
		/// <summary>
		/// ORGANICNUMBER
		/// </summary>
		private string ORGANICNUMBER_private;
		/// <summary>
		/// ORGANICNUMBER is one of only two optional text columns, the other being PRODUCT, and
		/// ToString guards both against null.
		/// </summary>
		[Column("ORGANICNUMBER")]
		public string ORGANICNUMBER
		{
			get { return ORGANICNUMBER_private; }
			set { SetProperty(ref ORGANICNUMBER_private, value, private_val => ORGANICNUMBER_private = private_val, ORGANICNUMBER_PropertyName); }
		}
		/// <summary>
		/// BLOCK
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string BLOCK_private;
		[Column("BLOCK"),
		NotNull]
		public string BLOCK
		{
			get { return BLOCK_private; }
			set { SetProperty(ref BLOCK_private, value, private_val => BLOCK_private = private_val, BLOCK_PropertyName); }
		}
		/// <summary>
		/// VARIETY
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string VARIETY_private;
		[Column("VARIETY"),
		NotNull]
		public string VARIETY
		{
			get { return VARIETY_private; }
			set { SetProperty(ref VARIETY_private, value, private_val => VARIETY_private = private_val, VARIETY_PropertyName); }
		}
		/// <summary>
		/// APPLICATION
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string APPLICATION_private;
		[Column("APPLICATION"),
		NotNull]
		public string APPLICATION
		{
			get { return APPLICATION_private; }
			set { SetProperty(ref APPLICATION_private, value, private_val => APPLICATION_private = private_val, APPLICATION_PropertyName); }
		}
		/// <summary>
		/// TIMING
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string TIMING_private;
		[Column("TIMING"),
		NotNull]
		public string TIMING
		{
			get { return TIMING_private; }
			set { SetProperty(ref TIMING_private, value, private_val => TIMING_private = private_val, TIMING_PropertyName); }
		}
		/// <summary>
		/// COMPANY
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string COMPANY_private;
		[Column("COMPANY"),
		NotNull]
		public string COMPANY
		{
			get { return COMPANY_private; }
			set { SetProperty(ref COMPANY_private, value, private_val => COMPANY_private = private_val, COMPANY_PropertyName); }
		}
		/// <summary>
		/// The stored creation date text; because it is NOT NULL it must be set, directly, by
		/// assigning CREATION_DATE or by reading CREATION_DATE once, before an insert.
		/// </summary>
		[Column("CREATION_DATE")]
		[NotNull]
		public string CREATION_DATE_raw {get;set;}
		/// <summary>
		/// CREATION_DATE
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		[Ignore]
		public DateTime CREATION_DATE
		{
		  	get
            {
                // A null raw value is replaced by DateTime.Now through the setter, so this getter
                // writes state; the returned value keeps full precision, while later reads give
                // the stored text cut to milliseconds.
                if (CREATION_DATE_raw == null) return CREATION_DATE = DateTime.Now;
                // DateTime.Parse throws FormatException on unreadable text; the stored format has
                // no offset, so the parsed value is of unspecified kind.
                return DateTime.Parse(CREATION_DATE_raw);
            }
			// SetProperty gets a local copy of the raw text, and the final assignment writes that
			// copy back to CREATION_DATE_raw.
			set { var raw = CREATION_DATE_raw; SetProperty(ref raw, CREATION_DATE_ConvertToString(value), private_val => CREATION_DATE_raw = private_val, CREATION_DATE_PropertyName); CREATION_DATE_raw = raw; }
		}
		/// <summary>
		/// CREATED_BY
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string CREATED_BY_private;
		[Column("CREATED_BY"),
		NotNull]
		public string CREATED_BY
		{
			get { return CREATED_BY_private; }
			set { SetProperty(ref CREATED_BY_private, value, private_val => CREATED_BY_private = private_val, CREATED_BY_PropertyName); }
		}
		[Column("LAST_UPDATE_DATE")]
		[NotNull]
		public string LAST_UPDATE_DATE_raw {get;set;}
		/// <summary>
		/// LAST_UPDATE_DATE
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		[Ignore]
		public DateTime LAST_UPDATE_DATE
		{
		  	get
            {
                // This is the same stamping as CREATION_DATE, but the two dates are filled
                // independently, so the first reads of each can differ by the time that passes
                // between them.
                if (LAST_UPDATE_DATE_raw == null) return LAST_UPDATE_DATE = DateTime.Now;
                return DateTime.Parse(LAST_UPDATE_DATE_raw);
            }
			// As with CREATION_DATE, the local copy is written back to LAST_UPDATE_DATE_raw after
			// SetProperty returns.
			set { var raw = LAST_UPDATE_DATE_raw; SetProperty(ref raw, LAST_UPDATE_DATE_ConvertToString(value), private_val => LAST_UPDATE_DATE_raw = private_val, LAST_UPDATE_DATE_PropertyName); LAST_UPDATE_DATE_raw = raw; }
		}
		/// <summary>
		/// LAST_UPDATED_BY
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string LAST_UPDATED_BY_private;
		[Column("LAST_UPDATED_BY"),
		NotNull]
		public string LAST_UPDATED_BY
		{
			get { return LAST_UPDATED_BY_private; }
			set { SetProperty(ref LAST_UPDATED_BY_private, value, private_val => LAST_UPDATED_BY_private = private_val, LAST_UPDATED_BY_PropertyName); }
		}
		/// <summary>
		/// ISVISIBLE
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private bool ISVISIBLE_private;
		/// <summary>
		/// Being a bool, the flag is false until set and can never be null.
		/// </summary>
		[Column("ISVISIBLE"),
		NotNull]
		public bool ISVISIBLE
		{
			get { return ISVISIBLE_private; }
			set { SetProperty(ref ISVISIBLE_private, value, private_val => ISVISIBLE_private = private_val, ISVISIBLE_PropertyName); }
		}
		/// <summary>
		/// PRODUCT
		/// </summary>
		private string PRODUCT_private;
		[Column("PRODUCT")]
		public string PRODUCT
		{
			get { return PRODUCT_private; }
			set { SetProperty(ref PRODUCT_private, value, private_val => PRODUCT_private = private_val, PRODUCT_PropertyName); }
		}
	#endregion
		/// <summary>
		/// Every new instance starts with NotifyIfPropertiesChange set to false.
		/// </summary>
		public FSA_MOBJOBS()
		{
			NotifyIfPropertiesChange = false;
		}
		/// <summary>
		/// Writes year-month-day and 24-hour time to the millisecond, the text the date getters
		/// parse back; e.g. 14:07:03.9876543 becomes 14:07:03.987.
		/// </summary>
		public static string CREATION_DATE_ConvertToString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
        
		public static string LAST_UPDATE_DATE_ConvertToString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
        
		/// <summary>
		/// Builds one line of all sixteen properties in declaration order, each followed by a pipe,
		/// so the result always has sixteen pipes and ends in one.
		/// </summary>
		public override string ToString()
        {
            StringBuilder s_ = new StringBuilder();
            s_.Append(ID.ToString());
            s_.Append("|");
            // The required strings are appended without a check; a null one still adds nothing, so
            // it shows as an empty slot just like the guarded optional fields.
            s_.Append(JOB);
            s_.Append("|");
            s_.Append(DSARANCH);
            s_.Append("|");
            s_.Append(LANDTYPE);
            s_.Append("|");
			
            if (ORGANICNUMBER != null)
				s_.Append(ORGANICNUMBER);
            s_.Append("|");
            s_.Append(BLOCK);
            s_.Append("|");
            s_.Append(VARIETY);
            s_.Append("|");
            s_.Append(APPLICATION);
            s_.Append("|");
            s_.Append(TIMING);
            s_.Append("|");
            s_.Append(COMPANY);
            s_.Append("|");
            // Reading the dates here stamps unset ones with the current time, so printing a fresh
            // job fills CREATION_DATE_raw and LAST_UPDATE_DATE_raw.
            s_.Append(CREATION_DATE_ConvertToString(CREATION_DATE));
            s_.Append("|");
            s_.Append(CREATED_BY);
            s_.Append("|");
            s_.Append(LAST_UPDATE_DATE_ConvertToString(LAST_UPDATE_DATE));
            s_.Append("|");
            s_.Append(LAST_UPDATED_BY);
            s_.Append("|");
            // bool.ToString prints the flag as True or False.
            s_.Append(ISVISIBLE.ToString());
            s_.Append("|");
			
            if (PRODUCT != null)
				s_.Append(PRODUCT);
            s_.Append("|");

            return s_.ToString();
        }
	}
}
