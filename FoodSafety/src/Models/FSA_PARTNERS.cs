/*
 * Maps one row of the FSA_PARTNERS SQLite table to an object whose property setters all call the
 * base class's SetProperty with the old value, the new value, a lambda that writes the backing
 * field, and the column name held in a static string. The two date columns are stored as text in
 * *_raw columns. Wrappers marked [Ignore] parse and format that text with one shared millisecond
 * pattern. ToString flattens every column into a single pipe-delimited line.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using System.Linq.Expressions;
using System.Text;

namespace FoodSafety.Models
{
    [Table("FSA_PARTNERS")]
    public class FSA_PARTNERS : BaseModel
	{
		#region Fields
		public static string PARTNERID_PropertyName = "PARTNERID";
		private int PARTNERID_private;

		public static string PRODUCTOR_PropertyName = "PRODUCTOR";
		private string PRODUCTOR_private;

		public static string PASSWORD_PropertyName = "PASSWORD";
		private string PASSWORD_private;

		public static string EMAILADDRESS_PropertyName = "EMAILADDRESS";
		private string EMAILADDRESS_private;

		public static string RANCHO_PropertyName = "RANCHO";
		private string RANCHO_private;

		public static string DE_RANCH_PropertyName = "DE_RANCH";
		private string DE_RANCH_private;

		public static string CREATION_DATE_PropertyName = "CREATION_DATE";

		public static string CREATED_BY_PropertyName = "CREATED_BY";
		private string CREATED_BY_private;

		public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";

		public static string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";
		private string LAST_UPDATED_BY_private;

		public static string CIUDAD_PropertyName = "CIUDAD";
		private string CIUDAD_private;

		public static string ESTADO_PropertyName = "ESTADO";
		private string ESTADO_private;

		#endregion

		#region Properties
		/// <summary>
		/// [AutoIncrement, PrimaryKey] lets SQLite assign the id when a row is inserted.
		/// </summary>
		[NotNull]
		[AutoIncrement, PrimaryKey]
		[Column("PARTNERID")]
		public int PARTNERID
		{
			get { return PARTNERID_private; }
			set { SetProperty(PARTNERID_private, value, (val) => PARTNERID_private = val, PARTNERID_PropertyName); }
		}


		[NotNull]
		[Column("PRODUCTOR")]
		public string PRODUCTOR
		{
			get { return PRODUCTOR_private; }
			set { SetProperty(PRODUCTOR_private, value, (val) => PRODUCTOR_private = val, PRODUCTOR_PropertyName); }
		}


		[NotNull]
		[Column("PASSWORD")]
		public string PASSWORD
		{
			get { return PASSWORD_private; }
			set { SetProperty(PASSWORD_private, value, (val) => PASSWORD_private = val, PASSWORD_PropertyName); }
		}


		[NotNull]
		[Column("EMAILADDRESS")]
		public string EMAILADDRESS
		{
			get { return EMAILADDRESS_private; }
			set { SetProperty(EMAILADDRESS_private, value, (val) => EMAILADDRESS_private = val, EMAILADDRESS_PropertyName); }
		}


		[NotNull]
		[Column("RANCHO")]
		public string RANCHO
		{
			get { return RANCHO_private; }
			set { SetProperty(RANCHO_private, value, (val) => RANCHO_private = val, RANCHO_PropertyName); }
		}


		[NotNull]
		[Column("DE_RANCH")]
		public string DE_RANCH
		{
			get { return DE_RANCH_private; }
			set { SetProperty(DE_RANCH_private, value, (val) => DE_RANCH_private = val, DE_RANCH_PropertyName); }
		}


		/// <summary>
		/// This text column is what the table stores. The [Ignore]d DateTime below is only a typed
		/// view over it.
		/// </summary>
		[NotNull]
		[Column("CREATION_DATE")]
		public string CREATION_DATE_raw { get; set; }
		[Ignore]
		public DateTime CREATION_DATE { 
			get {
				// A null raw value means no date has been set yet. The getter assigns DateTime.Now
				// through the setter and returns that same full-precision value. Later reads parse
				// the formatted text, which keeps only milliseconds.
				if(CREATION_DATE_raw == null) 
				{
					return CREATION_DATE = DateTime.Now;
				}
				else
				{
					// DateTime.Parse throws a FormatException if the stored text cannot be read as
					// a date.
					return DateTime.Parse(CREATION_DATE_raw);
				}
			}
			// The value is formatted before SetProperty sees it, so old and new are compared as
			// strings. Two times that differ only below a millisecond produce the same text.
			set { SetProperty(CREATION_DATE_raw, CREATION_DATE_ConvertToString(value), (val) => CREATION_DATE_raw = val, CREATION_DATE_PropertyName); }
		}


		[NotNull]
		[Column("CREATED_BY")]
		public string CREATED_BY
		{
			get { return CREATED_BY_private; }
			set { SetProperty(CREATED_BY_private, value, (val) => CREATED_BY_private = val, CREATED_BY_PropertyName); }
		}


		[NotNull]
		[Column("LAST_UPDATE_DATE")]
		public string LAST_UPDATE_DATE_raw { get; set; }
		[Ignore]
		public DateTime LAST_UPDATE_DATE { 
			get {
				// Same null-means-now rule as CREATION_DATE, applied to the last-update column.
				if(LAST_UPDATE_DATE_raw == null) 
				{
					return LAST_UPDATE_DATE = DateTime.Now;
				}
				else
				{
					return DateTime.Parse(LAST_UPDATE_DATE_raw);
				}
			}
			set { SetProperty(LAST_UPDATE_DATE_raw, LAST_UPDATE_DATE_ConvertToString(value), (val) => LAST_UPDATE_DATE_raw = val, LAST_UPDATE_DATE_PropertyName); }
		}


		[NotNull]
		[Column("LAST_UPDATED_BY")]
		public string LAST_UPDATED_BY
		{
			get { return LAST_UPDATED_BY_private; }
			set { SetProperty(LAST_UPDATED_BY_private, value, (val) => LAST_UPDATED_BY_private = val, LAST_UPDATED_BY_PropertyName); }
		}


		/// <summary>
		/// CIUDAD and ESTADO are the only columns without [NotNull], so they may be null.
		/// </summary>
		[Column("CIUDAD")]
		public string CIUDAD
		{
			get { return CIUDAD_private; }
			set { SetProperty(CIUDAD_private, value, (val) => CIUDAD_private = val, CIUDAD_PropertyName); }
		}


		[Column("ESTADO")]
		public string ESTADO
		{
			get { return ESTADO_private; }
			set { SetProperty(ESTADO_private, value, (val) => ESTADO_private = val, ESTADO_PropertyName); }
		}

		#endregion

		public FSA_PARTNERS()
		{
			// The constructor starts every instance with BaseModel's NotifyIfPropertiesChange flag
			// set to false.
			this.NotifyIfPropertiesChange = false;
		}

		/// <summary>
		/// Formats to the millisecond. For example, 2:05:09.1234567 PM becomes "14:05:09.123" in
		/// the time part.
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
		/// Builds twelve fields, each followed by "|", so the result ends with a trailing pipe.
		/// </summary>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();
			b.Append(PARTNERID.ToString());
			b.Append("|");
			b.Append(PRODUCTOR);
			b.Append("|");
			b.Append(PASSWORD);
			b.Append("|");
			b.Append(EMAILADDRESS);
			b.Append("|");
			b.Append(RANCHO);
			b.Append("|");
			b.Append(DE_RANCH);
			b.Append("|");
			// Reading CREATION_DATE here can assign the current time if no date was set, and the
			// same applies to LAST_UPDATE_DATE below.
			b.Append(CREATION_DATE_ConvertToString(CREATION_DATE));
			b.Append("|");
			b.Append(CREATED_BY);
			b.Append("|");
			b.Append(LAST_UPDATE_DATE_ConvertToString(LAST_UPDATE_DATE));
			b.Append("|");
			b.Append(LAST_UPDATED_BY);
			b.Append("|");
			// A null CIUDAD or ESTADO leaves its field empty, but its separator is still written,
			// so the field count stays at twelve.
			if(CIUDAD != null) 
			{
				b.Append(CIUDAD);
			}
			b.Append("|");
			if(ESTADO != null) 
			{
				b.Append(ESTADO);
			}
			b.Append("|");
			return b.ToString();
		}
	}
}
