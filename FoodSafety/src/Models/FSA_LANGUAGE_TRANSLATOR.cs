/*
 * Maps one row of the FSA_LANGUAGE_TRANSLATOR SQLite table: an auto-numbered ID, ENGLISH_TEXT,
 * SPANISH_TEXT, APPLICATION and PAGENAME strings, and four audit columns. Each mapped setter hands
 * its backing field, the new value, an assignment lambda and its name constant to SetProperty from
 * BaseModel. The two audit dates are stored as text in the *_raw columns. The DateTime properties
 * are marked Ignore and convert to and from that text using a shared millisecond format. Reading a
 * date that is still unset stamps it with the current time, so the first read of CREATION_DATE or
 * LAST_UPDATE_DATE writes to its raw column, and ToString makes such a read.
 */
using System;
using System.Text;
using SQLite;

namespace FoodSafety.Models
{
	/// <summary>
	/// FSA_LANGUAGE_TRANSLATOR
	/// </summary>
	[Table(@"FSA_LANGUAGE_TRANSLATOR")]
	public class FSA_LANGUAGE_TRANSLATOR : BaseModel
	{
	#region Properties
		// Field name constants
		public static string ID_PropertyName = "ID";
		/// <summary>
		/// Each constant equals its property name, including LAST_UPDATED_BY whose column name
		/// differs, and is the name the matching setter passes to SetProperty.
		/// </summary>
		public static string ENGLISH_TEXT_PropertyName = "ENGLISH_TEXT";
		public static string SPANISH_TEXT_PropertyName = "SPANISH_TEXT";
		public static string APPLICATION_PropertyName = "APPLICATION";
		public static string PAGENAME_PropertyName = "PAGENAME";
		public static string CREATION_DATE_PropertyName = "CREATION_DATE";
		public static string CREATED_BY_PropertyName = "CREATED_BY";
		public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";
		public static string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";

		/// <summary>
		/// ID
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private int ID_private;
		/// <summary>
		/// AutoIncrement leaves the numbering to SQLite; until an insert the ID stays at the int
		/// default of 0.
		/// </summary>
		[Column("ID"),
		AutoIncrement,
		NotNull, PrimaryKey]
		public int ID
		{
			get { return ID_private; }
			set { SetProperty(ref ID_private, value, private_val => ID_private = private_val, ID_PropertyName); }
		}
		/// <summary>
		/// ENGLISH_TEXT
		/// </summary>
		private string ENGLISH_TEXT_private;
		[Column("ENGLISH_TEXT")]
		public string ENGLISH_TEXT
		{
			get { return ENGLISH_TEXT_private; }
			set { SetProperty(ref ENGLISH_TEXT_private, value, private_val => ENGLISH_TEXT_private = private_val, ENGLISH_TEXT_PropertyName); }
		}
		/// <summary>
		/// SPANISH_TEXT
		/// </summary>
		private string SPANISH_TEXT_private;
		[Column("SPANISH_TEXT")]
		public string SPANISH_TEXT
		{
			get { return SPANISH_TEXT_private; }
			set { SetProperty(ref SPANISH_TEXT_private, value, private_val => SPANISH_TEXT_private = private_val, SPANISH_TEXT_PropertyName); }
		}
		/// <summary>
		/// APPLICATION
		/// </summary>
		private string APPLICATION_private;
		[Column("APPLICATION")]
		public string APPLICATION
		{
			get { return APPLICATION_private; }
			set { SetProperty(ref APPLICATION_private, value, private_val => APPLICATION_private = private_val, APPLICATION_PropertyName); }
		}
		/// <summary>
		/// PAGENAME
		/// </summary>
		private string PAGENAME_private;
		[Column("PAGENAME")]
		public string PAGENAME
		{
			get { return PAGENAME_private; }
			set { SetProperty(ref PAGENAME_private, value, private_val => PAGENAME_private = private_val, PAGENAME_PropertyName); }
		}
		/// <summary>
		/// Only this string is stored for the creation date, since the DateTime property below is
		/// ignored by the mapping; the column is NOT NULL, so the text must be filled, by setting
		/// CREATION_DATE or reading it once, before the row is inserted.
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
                // An unset date is assigned DateTime.Now through the setter, which writes the
                // formatted text to CREATION_DATE_raw; the value returned here keeps full tick
                // precision, but later reads parse the stored text cut to milliseconds, e.g.
                // 10:15:30.1234567 is returned now and 10:15:30.123 afterwards.
                if (CREATION_DATE_raw == null) return CREATION_DATE = DateTime.Now;
                // DateTime.Parse throws FormatException if the stored text cannot be read, and the
                // text carries no offset, so the result comes back with an unspecified kind.
                return DateTime.Parse(CREATION_DATE_raw);
            }
			// SetProperty works on a local copy of the raw text, and the final assignment writes
			// that copy back, so CREATION_DATE_raw ends with whatever SetProperty left in the
			// local.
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
                if (LAST_UPDATE_DATE_raw == null) return LAST_UPDATE_DATE = DateTime.Now;
                return DateTime.Parse(LAST_UPDATE_DATE_raw);
            }
			set { var raw = LAST_UPDATE_DATE_raw; SetProperty(ref raw, LAST_UPDATE_DATE_ConvertToString(value), private_val => LAST_UPDATE_DATE_raw = private_val, LAST_UPDATE_DATE_PropertyName); LAST_UPDATE_DATE_raw = raw; }
		}
		/// <summary>
		/// LAST_UPDATED_BY
		/// <para>
		/// Required
		/// </para>
		/// </summary>
		private string LAST_UPDATED_BY_private;
		/// <summary>
		/// The column name differs from the property name; both LAST_UPDATED_BY_PropertyName and change
		/// notifications use the property name, not "LAST_UPDATED-BY".
		/// </summary>
		[Column("LAST_UPDATED-BY"),
		NotNull]
		public string LAST_UPDATED_BY
		{
			get { return LAST_UPDATED_BY_private; }
			set { SetProperty(ref LAST_UPDATED_BY_private, value, private_val => LAST_UPDATED_BY_private = private_val, LAST_UPDATED_BY_PropertyName); }
		}
	#endregion
		/// <summary>
		/// Every new instance starts with NotifyIfPropertiesChange set to false.
		/// </summary>
		public FSA_LANGUAGE_TRANSLATOR()
		{
			NotifyIfPropertiesChange = false;
		}
		/// <summary>
		/// Four-digit year, 24-hour clock and milliseconds: the same text the getter parses back,
		/// with anything finer than a millisecond dropped.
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
		/// Joins all nine properties in declaration order with a pipe after each one, the last
		/// included; e.g. ID 7 with only ENGLISH_TEXT "Yes" set gives 7|Yes|||| followed by a date,
		/// an empty CREATED_BY slot, another date and an empty final slot.
		/// </summary>
		public override string ToString()
        {
            StringBuilder s_ = new StringBuilder();
            s_.Append(ID.ToString());
            s_.Append("|");
			
            if (ENGLISH_TEXT != null)
				s_.Append(ENGLISH_TEXT);
            s_.Append("|");
			
            if (SPANISH_TEXT != null)
				s_.Append(SPANISH_TEXT);
            s_.Append("|");
			
            if (APPLICATION != null)
				s_.Append(APPLICATION);
            s_.Append("|");
			
            if (PAGENAME != null)
				s_.Append(PAGENAME);
            s_.Append("|");
			
            // Reading CREATION_DATE here stamps an unset date with the current time, so printing a
            // fresh object changes its raw column.
            s_.Append(CREATION_DATE_ConvertToString(CREATION_DATE));
            s_.Append("|");
            // CREATED_BY has no null check, but appending a null string adds nothing, so a null
            // still shows as an empty slot like the guarded fields.
            s_.Append(CREATED_BY);
            s_.Append("|");
            s_.Append(LAST_UPDATE_DATE_ConvertToString(LAST_UPDATE_DATE));
            s_.Append("|");
            s_.Append(LAST_UPDATED_BY);
            s_.Append("|");

            return s_.ToString();
        }
	}
}
