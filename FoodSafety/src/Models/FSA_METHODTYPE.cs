/*
 * Maps one row of the FSA_METHODTYPE SQLite table: an auto-numbered ID, MACHINERY and DESCRIPTION
 * strings and four audit columns, none of them declared NOT NULL apart from the key. The audit
 * dates are stored as text in the *_raw columns and exposed as nullable DateTime properties that
 * the mapping ignores. Null on either side converts to null on the other, so, unlike FSA_MOBJOBS,
 * reading an unset date leaves it unset. Setters pass their value to SetProperty from BaseModel
 * under the matching name constant, and ToString joins all seven properties with pipes.
 */
using System;
using System.Text;
using SQLite;

namespace FoodSafety.Models
{
	/// <summary>
	/// FSA_METHODTYPE
	/// </summary>
	[Table(@"FSA_METHODTYPE")]
	public class FSA_METHODTYPE : BaseModel
	{
	#region Properties
		// Field name constants
		public static string ID_PropertyName = "ID";
		public static string MACHINERY_PropertyName = "MACHINERY";
		public static string DESCRIPTION_PropertyName = "DESCRIPTION";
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
		[Column("ID"),
		NotNull,
		AutoIncrement, PrimaryKey]
		public int ID
		{
			get { return ID_private; }
			set { SetProperty(ref ID_private, value, private_val => ID_private = private_val, ID_PropertyName); }
		}
		/// <summary>
		/// MACHINERY
		/// </summary>
		private string MACHINERY_private;
		[Column("MACHINERY")]
		public string MACHINERY
		{
			get { return MACHINERY_private; }
			set { SetProperty(ref MACHINERY_private, value, private_val => MACHINERY_private = private_val, MACHINERY_PropertyName); }
		}
		/// <summary>
		/// DESCRIPTION
		/// </summary>
		private string DESCRIPTION_private;
		[Column("DESCRIPTION")]
		public string DESCRIPTION
		{
			get { return DESCRIPTION_private; }
			set { SetProperty(ref DESCRIPTION_private, value, private_val => DESCRIPTION_private = private_val, DESCRIPTION_PropertyName); }
		}
		/// <summary>
		/// Holds the stored creation date text; it may be null, which the nullable property below
		/// reports as null rather than as a current time.
		/// </summary>
		[Column("CREATION_DATE")]
		public string CREATION_DATE_raw {get;set;}
		/// <summary>
		/// CREATION_DATE
		/// </summary>
		[Ignore]
		public DateTime? CREATION_DATE
		{
		  	get
            {
                // A null column gives a null date; any other text goes to DateTime.Parse, which
                // throws FormatException on text it cannot read.
                if (CREATION_DATE_raw == null) return null;
                return DateTime.Parse(CREATION_DATE_raw);
            }
			// Assigning null stores null, because CREATION_DATE_ConvertToString returns null for
			// it; a value is stored as millisecond text, e.g. 08:05:09.4567891 reads back as
			// 08:05:09.456. The local copy is written back to the raw property after SetProperty
			// returns.
			set { var raw = CREATION_DATE_raw; SetProperty(ref raw, CREATION_DATE_ConvertToString(value), private_val => CREATION_DATE_raw = private_val, CREATION_DATE_PropertyName); CREATION_DATE_raw = raw; }
		}
		/// <summary>
		/// CREATED_BY
		/// </summary>
		private string CREATED_BY_private;
		[Column("CREATED_BY")]
		public string CREATED_BY
		{
			get { return CREATED_BY_private; }
			set { SetProperty(ref CREATED_BY_private, value, private_val => CREATED_BY_private = private_val, CREATED_BY_PropertyName); }
		}
		[Column("LAST_UPDATE_DATE")]
		public string LAST_UPDATE_DATE_raw {get;set;}
		/// <summary>
		/// LAST_UPDATE_DATE
		/// </summary>
		[Ignore]
		public DateTime? LAST_UPDATE_DATE
		{
		  	get
            {
                if (LAST_UPDATE_DATE_raw == null) return null;
                return DateTime.Parse(LAST_UPDATE_DATE_raw);
            }
			set { var raw = LAST_UPDATE_DATE_raw; SetProperty(ref raw, LAST_UPDATE_DATE_ConvertToString(value), private_val => LAST_UPDATE_DATE_raw = private_val, LAST_UPDATE_DATE_PropertyName); LAST_UPDATE_DATE_raw = raw; }
		}
		/// <summary>
		/// LAST_UPDATED_BY
		/// </summary>
		private string LAST_UPDATED_BY_private;
		[Column("LAST_UPDATED_BY")]
		public string LAST_UPDATED_BY
		{
			get { return LAST_UPDATED_BY_private; }
			set { SetProperty(ref LAST_UPDATED_BY_private, value, private_val => LAST_UPDATED_BY_private = private_val, LAST_UPDATED_BY_PropertyName); }
		}
	#endregion
		public FSA_METHODTYPE()
		{
			NotifyIfPropertiesChange = false;
		}
		/// <summary>
		/// Returns null for a missing date so the raw column can be cleared; otherwise it writes
		/// the same format the getter parses.
		/// </summary>
		public static string CREATION_DATE_ConvertToString(DateTime? date)
        {
            if (!date.HasValue) return null;
            return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
        
		public static string LAST_UPDATE_DATE_ConvertToString(DateTime? date)
        {
            if (!date.HasValue) return null;
            return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
        
		/// <summary>
		/// Joins the seven properties with a pipe after each, leaving an empty slot for every null;
		/// e.g. ID 3 with only MACHINERY "M" set gives 3|M||||||.
		/// </summary>
		public override string ToString()
        {
            StringBuilder s_ = new StringBuilder();
            s_.Append(ID.ToString());
            s_.Append("|");
			
            if (MACHINERY != null)
				s_.Append(MACHINERY);
            s_.Append("|");
			
            if (DESCRIPTION != null)
				s_.Append(DESCRIPTION);
            s_.Append("|");
			
            // Each read of the date property parses the raw text again, so this check and the
            // conversion parse it twice; a null date is simply skipped.
            if (CREATION_DATE != null)
				s_.Append(CREATION_DATE_ConvertToString(CREATION_DATE));
            s_.Append("|");
			
            if (CREATED_BY != null)
				s_.Append(CREATED_BY);
            s_.Append("|");
			
            if (LAST_UPDATE_DATE != null)
				s_.Append(LAST_UPDATE_DATE_ConvertToString(LAST_UPDATE_DATE));
            s_.Append("|");
			
            if (LAST_UPDATED_BY != null)
				s_.Append(LAST_UPDATED_BY);
            s_.Append("|");

            return s_.ToString();
        }
	}
}
