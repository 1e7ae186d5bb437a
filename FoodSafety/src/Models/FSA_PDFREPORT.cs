/*
 * Maps one row of the FSA_PDFREPORT SQLite table to an object whose property setters all pass the
 * new value, a write-back lambda and the matching *_PropertyName key to the inherited SetProperty.
 * The date columns are persisted as text in the *_raw properties, and the typed DateTime wrappers
 * marked Ignore are kept out of the table mapping. Those wrappers parse the text with
 * DateTime.Parse on read and format it with the *_ConvertToString helpers on write, so both views
 * hold one value. CREATION_DATE and LAST_UPDATE_DATE fill themselves with the current time when
 * read while empty. ToString flattens all fourteen columns into one pipe-delimited line.
 */
using System;
using System.Linq;
using System.Text;
using SQLite;

namespace FoodSafety.Models
{
	[Table("FSA_PDFREPORT")]
	public class FSA_PDFREPORT: BaseModel
	{
		/// <summary>
		/// Backing fields for the plain columns; only the public properties carry column
		/// attributes, so these private fields are not mapped themselves.
		/// </summary>
		private int ID_private;

		private int USER_ID_private;

		private string USERNAME_private;

		private string EMAIL_private;

		/// <summary>
		/// Auto-property, so rows loaded from the database fill it directly without passing through
		/// SetProperty; null means no start date, and non-null text that DateTime.Parse cannot read
		/// makes the FROMDATE getter throw FormatException.
		/// </summary>
		[Column("FROMDATE")]
		public string FROMDATE_raw { get; set; }

		[Ignore]
		public DateTime? FROMDATE
		{
			get
			{
				// A missing raw value yields null rather than a default date, so an absent bound
				// stays distinct from a real one.
				if (FROMDATE_raw == null)
				{
					return null;
				}
				else
				{
					return DateTime.Parse(this.FROMDATE_raw);
				}
			}
			set
			{
                // The value is converted before SetProperty is called, so assigning null stores a
                // null raw string and the column stays NULL.
                SetProperty (FROMDATE_raw, FSA_PDFREPORT.FROMDATE_ConvertToString(value),  val => FROMDATE_raw = val, FROMDATE_PropertyName, null, null);
              }
		}
		private string TODATE_private;

		private string RANCH_private;

		/// <summary>
		/// Declared NotNull, yet nothing here fills it except reading CREATION_DATE, which stores
		/// the current time when this is still null.
		/// </summary>
		[NotNull, Column("CREATION_DATE")]
		public string CREATION_DATE_raw { get; set; }

		[Ignore]
		public DateTime CREATION_DATE
		{
			get
			{
				if (CREATION_DATE_raw == null)
				{
					// Reading stores the current time through the setter as a side effect; the
					// value returned is the full-precision DateTime.Now, while later reads parse
					// the stored text, which keeps only milliseconds, so the first and second
					// reads can differ by less than a millisecond.
					return this.CREATION_DATE = DateTime.Now;
				}
				else
				{
					return DateTime.Parse(this.CREATION_DATE_raw);
				}
			}
			set
			{
                SetProperty (CREATION_DATE_raw, FSA_PDFREPORT.CREATION_DATE_ConvertToString(value),  val => CREATION_DATE_raw = val, CREATION_DATE_PropertyName, null, null);
              }
		}
		private string CREATED_BY_private;

		[NotNull, Column("LAST_UPDATE_DATE")]
		public string LAST_UPDATE_DATE_raw { get; set; }

		[Ignore]
		public DateTime LAST_UPDATE_DATE
		{
			get
			{
				if (LAST_UPDATE_DATE_raw == null)
				{
					// Same fill-on-first-read rule as CREATION_DATE, with the same sub-millisecond
					// gap between the first read and later ones.
					return this.LAST_UPDATE_DATE = DateTime.Now;
				}
				else
				{
					return DateTime.Parse(this.LAST_UPDATE_DATE_raw);
				}
			}
			set
			{
                SetProperty (LAST_UPDATE_DATE_raw, FSA_PDFREPORT.LAST_UPDATE_DATE_ConvertToString(value),  val => LAST_UPDATE_DATE_raw = val, LAST_UPDATE_DATE_PropertyName, null, null);
              }
		}
		private string LAST_UPDATED_BY_private;

		private bool? PROCESSED_private;

		private int? LANGUAGE_private;

		private string TIMEZONE_private;

		/// <summary>
		/// Primary key with AutoIncrement: a new object holds 0 until the database assigns the key
		/// on insert.
		/// </summary>
		[PrimaryKey, NotNull, Column("ID"), AutoIncrement]
		public int ID
		{
			get
			{
				return ID_private;
			}
			set
			{
                SetProperty (ID_private,value,  val => ID_private = val, ID_PropertyName, null, null);
              }
		}

		[NotNull, Column("USER_ID")]
		public int USER_ID
		{
			get
			{
				return USER_ID_private;
			}
			set
			{
				SetProperty (USER_ID_private,value,  val => USER_ID_private = val, USER_ID_PropertyName, null, null);
			}
		}

		[NotNull, Column("USERNAME")]
		public string USERNAME
		{
			get
			{
				return USERNAME_private;
			}
			set
			{
				SetProperty (USERNAME_private,value,  val => USERNAME_private = val, USERNAME_PropertyName, null, null);
			}
		}

		[NotNull, Column("EMAIL")]
		public string EMAIL
		{
			get
			{
				return EMAIL_private;
			}
			set
			{
				SetProperty (EMAIL_private,value,  val => EMAIL_private = val, EMAIL_PropertyName, null, null);
			}
		}

		/// <summary>
		/// Writes year-first with milliseconds, which is the text that FROMDATE_raw holds; null
		/// maps to null so the optional column stays NULL.
		/// </summary>
		public static string FROMDATE_ConvertToString(DateTime? date)
		{
			if (date == null)
			{
				return null;
			}
			else
			{
				return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
			}
		}

		/// <summary>
		/// Same storage rule as FROMDATE_raw: null means no end date.
		/// </summary>
		[Column("TODATE")]
		public string TODATE_raw { get; set; }

		[Ignore]
		public DateTime? TODATE
		{
			get
			{
				if (TODATE_raw == null)
				{
					return null;
				}
				else
				{
					return DateTime.Parse(this.TODATE_raw);
				}
			}
			set
			{
                SetProperty (TODATE_raw, FSA_PDFREPORT.TODATE_ConvertToString(value),  val => TODATE_raw = val, TODATE_PropertyName, null, null);
              }
		}

		/// <summary>
		/// Uses the same format as FROMDATE_ConvertToString, so both bounds of a range are stored
		/// alike.
		/// </summary>
		public static string TODATE_ConvertToString(DateTime? date)
		{
			if (date == null)
			{
				return null;
			}
			else
			{
				return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
			}
		}

		[Column("RANCH")]
		public string RANCH
		{
			get
			{
				return RANCH_private;
			}
			set
			{
				SetProperty (RANCH_private,value,  val => RANCH_private = val, RANCH_PropertyName, null, null);
			}
		}

		/// <summary>
		/// Takes a non-nullable date, so unlike the FROMDATE and TODATE helpers it never returns
		/// null.
		/// </summary>
		public static string CREATION_DATE_ConvertToString(DateTime date)
		{
			return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

		[NotNull, Column("CREATED_BY")]
		public string CREATED_BY
		{
			get
			{
				return CREATED_BY_private;
			}
			set
			{
				SetProperty (CREATED_BY_private,value,  val => CREATED_BY_private = val, CREATED_BY_PropertyName, null, null);
			}
		}

		public static string LAST_UPDATE_DATE_ConvertToString(DateTime date)
		{
			return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

		[NotNull, Column("LAST_UPDATED_BY")]
		public string LAST_UPDATED_BY
		{
			get
			{
				return LAST_UPDATED_BY_private;
			}
			set
			{
				SetProperty (LAST_UPDATED_BY_private,value,  val => LAST_UPDATED_BY_private = val, LAST_UPDATED_BY_PropertyName, null, null);
			}
		}

		[Column("PROCESSED")]
		public bool? PROCESSED
		{
			get
			{
				return PROCESSED_private;
			}
			set
			{
				SetProperty (PROCESSED_private,value,  val => PROCESSED_private = val, PROCESSED_PropertyName, null, null);
			}
		}

		[Column("LANGUAGE")]
		public int? LANGUAGE
		{
			get
			{
				return LANGUAGE_private;
			}
			set
			{
				SetProperty (LANGUAGE_private,value,  val => LANGUAGE_private = val, LANGUAGE_PropertyName, null, null);
			}
		}

		[Column("TIMEZONE")]
		public string TIMEZONE
		{
			get
			{
				return TIMEZONE_private;
			}
			set
			{
				SetProperty (TIMEZONE_private,value,  val => TIMEZONE_private = val, TIMEZONE_PropertyName, null, null);
			}
		}

		/// <summary>
		/// Every instance, including those sqlite-net builds through this parameterless constructor
		/// when loading rows, starts with the inherited NotifyIfPropertiesChange flag set to false.
		/// </summary>
		public FSA_PDFREPORT()
		{
			this.NotifyIfPropertiesChange = false;
		}

		/// <summary>
		/// Each field is followed by a pipe, so the line always ends with one and empty optionals
		/// leave empty slots: with ID 7, USER_ID 3, USERNAME u, EMAIL e, no range, no ranch, and
		/// dates C and U, the result is 7|3|u|e||||C|cb|U|ub||||.
		/// </summary>
		public override string ToString ()
		{
			StringBuilder sb = new StringBuilder ();
			sb.Append (this.ID.ToString());
			sb.Append ("|");
			sb.Append (this.USER_ID.ToString ());
			sb.Append ("|");
			sb.Append (USERNAME);
			sb.Append ("|");
			sb.Append (EMAIL);
			sb.Append ("|");
			if (this.FROMDATE.HasValue) {
				sb.Append (FSA_PDFREPORT.FROMDATE_ConvertToString(this.FROMDATE) );
			}
			sb.Append ("|");
			if (this.TODATE.HasValue) {
				sb.Append (FSA_PDFREPORT.TODATE_ConvertToString(this.TODATE) );
			}
			sb.Append ("|");
			if (this.RANCH != null) {
				sb.Append (this.RANCH);
			}
			sb.Append ("|");
			// Reading CREATION_DATE here can store the current time into CREATION_DATE_raw when it
			// was empty, so ToString can change the object.
			sb.Append (FSA_PDFREPORT.CREATION_DATE_ConvertToString(this.CREATION_DATE) );
			sb.Append ("|");
			sb.Append (this.CREATED_BY);
			sb.Append ("|");
			sb.Append (FSA_PDFREPORT.LAST_UPDATE_DATE_ConvertToString(this.LAST_UPDATE_DATE) );
			sb.Append ("|");
			sb.Append (this.LAST_UPDATED_BY);
			sb.Append ("|");
			// The nullable bool is appended as an object, so it prints True or False.
			if (this.PROCESSED.HasValue) {
				sb.Append ( this.PROCESSED );
			}
			sb.Append ("|");
			if (this.LANGUAGE.HasValue) {
				sb.Append ( this.LANGUAGE );
			}
			sb.Append ("|");
			if (this.TIMEZONE != null) {
				sb.Append (this.TIMEZONE);
			}
			sb.Append ("|");
			return sb.ToString ();
		}

		/// <summary>
		/// These hide base members of the same names; each value equals its column name and is
		/// passed to SetProperty as the key for that property.
		/// </summary>
		new public static string ID_PropertyName = "ID";
		new public static string USER_ID_PropertyName = "USER_ID";
		new public static string USERNAME_PropertyName = "USERNAME";
		new public static string EMAIL_PropertyName = "EMAIL";
		new public static string FROMDATE_PropertyName = "FROMDATE";
		new public static string TODATE_PropertyName = "TODATE";
		new public static string RANCH_PropertyName = "RANCH";
		new public static string CREATION_DATE_PropertyName = "CREATION_DATE";
		new public static string CREATED_BY_PropertyName = "CREATED_BY";
		new public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";
		new public static string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";
		new public static string PROCESSED_PropertyName = "PROCESSED";
		new public static string LANGUAGE_PropertyName = "LANGUAGE";
		new public static string TIMEZONE_PropertyName = "TIMEZONE";
	}
}
