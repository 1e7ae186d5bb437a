/*
 * Maps the FSA_PURPOSE table: a PURPOSEOFAPP text with creator, updater and two timestamps, all
 * marked NotNull. Dates are stored as text and exposed as non-nullable DateTime wrappers. Reading
 * a date whose raw text is still null stamps the current time through the setter, so the first
 * read, including one made by ToString, fills the stored column.
 */
using SQLite;
using System;
using System.Text;

namespace FoodSafety.Models
{
	[Table("FSA_PURPOSE")]
	public class FSA_PURPOSE : BaseModel
	{
		public FSA_PURPOSE()
		{
			NotifyIfPropertiesChange = false;
		}

		public static string ID_PropertyName = "ID";
		private int ID_private;
		[PrimaryKey, AutoIncrement, NotNull, Column("ID")]
		public int ID
		{
			get
			{
				return ID_private; 
			}
			set
			{
				SetProperty(ID_private, value, val => ID_private = val, ID_PropertyName);
			}
		}

		public static string PURPOSEOFAPP_PropertyName = "PURPOSEOFAPP";
		private string PURPOSEOFAPP_private;
		/// <summary>
		/// NotNull makes an insert or update fail while this is null; the property itself still
		/// accepts null.
		/// </summary>
		[NotNull, Column("PURPOSEOFAPP")]
		public string PURPOSEOFAPP
		{
			get
			{
				return PURPOSEOFAPP_private;
			}
			set
			{
				SetProperty(PURPOSEOFAPP_private, value, val => PURPOSEOFAPP_private = val, PURPOSEOFAPP_PropertyName);
			}
		}

		public static string CREATION_DATE_PropertyName = "CREATION_DATE";
		[NotNull, Column("CREATION_DATE")]
		public string CREATION_DATE_raw {get; set;}
		[Ignore]
		public DateTime CREATION_DATE
		{
			get
			{
				// Assigning DateTime.Now through the setter writes the raw text and returns the
				// full-precision value. Later reads return the parsed copy, which has lost its
				// sub-millisecond ticks.
				if(CREATION_DATE_raw == null) return CREATION_DATE = DateTime.Now;
				// Text that Parse cannot read throws here on every access.
				return DateTime.Parse(CREATION_DATE_raw);
			}
			set
			{
				// Because DateTime cannot be null, every write stores text, and this property
				// cannot clear the column.
				SetProperty(CREATION_DATE_raw,CREATION_DATE_ConvertToString(value), val => CREATION_DATE_raw = val, CREATION_DATE_PropertyName);
			}
		}

		public static string CREATED_BY_PropertyName = "CREATED_BY";
		private string CREATED_BY_private;
		[NotNull, Column("CREATED_BY")]
		public string CREATED_BY
		{
			get
			{
				return CREATED_BY_private;
			}
			set
			{
				SetProperty(CREATED_BY_private, value, val => CREATED_BY_private = val, CREATED_BY_PropertyName);
			}
		}

		public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";
		[NotNull, Column("LAST_UPDATE_DATE")]
		public string LAST_UPDATE_DATE_raw {get; set;}
		[Ignore]
		public DateTime LAST_UPDATE_DATE
		{
			get
			{
				// This lazy stamp is separate from CREATION_DATE's, so the two dates can differ by
				// the time between their first reads.
				if(LAST_UPDATE_DATE_raw == null) return LAST_UPDATE_DATE = DateTime.Now;
				return DateTime.Parse(LAST_UPDATE_DATE_raw);
			}
			set
			{
				SetProperty(LAST_UPDATE_DATE_raw,LAST_UPDATE_DATE_ConvertToString(value), val => LAST_UPDATE_DATE_raw = val, LAST_UPDATE_DATE_PropertyName);
			}
		}

		public static string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";
		private string LAST_UPDATED_BY_private;
		[NotNull, Column("LAST_UPDATED_BY")]
		public string LAST_UPDATED_BY
		{
			get
			{
				return LAST_UPDATED_BY_private;
			}
			set
			{
				SetProperty(LAST_UPDATED_BY_private, value, val => LAST_UPDATED_BY_private = val, LAST_UPDATED_BY_PropertyName);
			}
		}


		#region ValueConverters #helper
		/// <summary>
		/// DateTime cannot be null, so no null branch is needed; the output keeps milliseconds
		/// only.
		/// </summary>
		public static string CREATION_DATE_ConvertToString (DateTime date)
		{
			return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

		public static string LAST_UPDATE_DATE_ConvertToString (DateTime date)
		{
			return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

		#endregion

		/// <summary>
		/// Unlike the other model, nothing is null-checked here. Appending a null string adds
		/// nothing, so a null text field leaves an empty slot, and the date getters stamp the
		/// current time into any unset column as a side effect.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(this.ID.ToString());
			builder.Append("|");
			builder.Append(PURPOSEOFAPP);
			builder.Append("|");
			builder.Append(CREATION_DATE_ConvertToString(CREATION_DATE));
			builder.Append("|");
			builder.Append(CREATED_BY);
			builder.Append("|");
			builder.Append(LAST_UPDATE_DATE_ConvertToString(LAST_UPDATE_DATE));
			builder.Append("|");
			builder.Append(LAST_UPDATED_BY);
			builder.Append("|");
			return builder.ToString();
		}
	}
}
