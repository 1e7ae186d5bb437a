/*
 * Maps one row of the FSA_PLAGUES_DISEASES SQLite table to an object through sqlite-net
 * attributes, with text, fixed-point and date fields. Six decimal fields are stored as long
 * columns holding the value times 100000. Two dates are stored as text columns. Typed wrappers
 * marked Ignore convert on each read and write, so only the _raw members reach the table. Each
 * typed setter passes the old stored value, the converted new value, an assignment lambda and a
 * property name to the inherited SetProperty. ToString joins all sixteen fields into one
 * pipe-delimited line.
 */
using SQLite;
using System;
using System.Text;

namespace FoodSafety.Models
{
	/// <summary>
	/// Table binds the class to FSA_PLAGUES_DISEASES; columns come from the Column attributes, and
	/// members marked Ignore are not mapped at all.
	/// </summary>
	[Table("FSA_PLAGUES_DISEASES")]
	public class FSA_PLAGUES_DISEASES : BaseModel
	{
		/// <summary>
		/// The constructor runs before callers or the library fill any property, so the flag is
		/// already false when SetProperty first runs.
		/// </summary>
		public FSA_PLAGUES_DISEASES()
		{
			NotifyIfPropertiesChange = false;
		}

		/// <summary>
		/// Each *_PropertyName string is the name this class hands to SetProperty for the matching
		/// property.
		/// </summary>
		public static new string ID_PropertyName = "ID";
		private int ID_private;
		/// <summary>
		/// AutoIncrement leaves key assignment to SQLite, so a new object holds 0 here until the
		/// library writes back the key assigned on insert.
		/// </summary>
		[PrimaryKey, AutoIncrement, NotNull, Column("ID")]
		public int ID
		{
			get
			{
				return ID_private; 
			}
			set
			{
				// The setter does not assign directly; SetProperty gets the current value, the new
				// value, a lambda that performs the assignment, and the name, and decides there
				// what happens.
				SetProperty(ID_private, value, val => ID_private = val, ID_PropertyName);
			}
		}

		public static new string DESCRIPTION_EN_PropertyName = "DESCRIPTION_EN";
		private string DESCRIPTION_EN_private;
		[Column("DESCRIPTION_EN")]
		public string DESCRIPTION_EN
		{
			get
			{
				return DESCRIPTION_EN_private;
			}
			set
			{
				SetProperty(DESCRIPTION_EN_private, value, val => DESCRIPTION_EN_private = val, DESCRIPTION_EN_PropertyName);
			}
		}

		public static new string DESCRIPTION_ES_PropertyName = "DESCRIPTION_ES";
		private string DESCRIPTION_ES_private;
		[Column("DESCRIPTION_ES")]
		public string DESCRIPTION_ES
		{
			get
			{
				return DESCRIPTION_ES_private;
			}
			set
			{
				SetProperty(DESCRIPTION_ES_private, value, val => DESCRIPTION_ES_private = val, DESCRIPTION_ES_PropertyName);
			}
		}

		public static new string SCIENTIFIC_NAME_PropertyName = "SCIENTIFIC_NAME";
		private string SCIENTIFIC_NAME_private;
		[Column("SCIENTIFIC_NAME")]
		public string SCIENTIFIC_NAME
		{
			get
			{
				return SCIENTIFIC_NAME_private;
			}
			set
			{
				SetProperty(SCIENTIFIC_NAME_private, value, val => SCIENTIFIC_NAME_private = val, SCIENTIFIC_NAME_PropertyName);
			}
		}

		public static new string IMPACT_CALCULATION_PropertyName = "IMPACT_CALCULATION";
		private string IMPACT_CALCULATION_private;
		[Column("IMPACT_CALCULATION")]
		public string IMPACT_CALCULATION
		{
			get
			{
				return IMPACT_CALCULATION_private;
			}
			set
			{
				SetProperty(IMPACT_CALCULATION_private, value, val => IMPACT_CALCULATION_private = val, IMPACT_CALCULATION_PropertyName);
			}
		}

		public static new string LOW_IMPACT_PropertyName = "LOW_IMPACT";
		/// <summary>
		/// A scale of 100000 fixes five decimal places, so a stored 250000 reads back as 2.5.
		/// Math.Pow returns a double, and the cast yields the long 100000.
		/// </summary>
		private static readonly long _LOW_IMPACT_scale = (long)Math.Pow(10, 5);
		/// <summary>
		/// Only this raw long is mapped to the column. It is a plain auto-property, so assigning it
		/// directly, as the library does when loading a row, bypasses SetProperty.
		/// </summary>
		[Column("LOW_IMPACT")]
		public long? LOW_IMPACT_raw {get; set;}
		[Ignore]
		public decimal? LOW_IMPACT
		{
			get
			{
				// A null column stays null rather than becoming 0.
				if (!LOW_IMPACT_raw.HasValue) return null;
				// The division is done in decimal, so the stored integer comes back exactly: 12345
				// reads as 0.12345.
				return (decimal)LOW_IMPACT_raw.Value / _LOW_IMPACT_scale; 
			}
			set
			{
				// The value is rounded down to five places before it reaches SetProperty, so the
				// getter can return less than what was set; see LOW_IMPACT_ConvertToInt.
				SetProperty(LOW_IMPACT_raw, LOW_IMPACT_ConvertToInt(value), val => LOW_IMPACT_raw = val, LOW_IMPACT_PropertyName);
			}
		}

		/// <summary>
		/// MEDIUM_IMPACT uses the same fixed-point storage as LOW_IMPACT, with its own scale field
		/// and converter.
		/// </summary>
		public static new string MEDIUM_IMPACT_PropertyName = "MEDIUM_IMPACT";
		private static readonly long _MEDIUM_IMPACT_scale = (long)Math.Pow(10, 5);
		[Column("MEDIUM_IMPACT")]
		public long? MEDIUM_IMPACT_raw {get; set;}
		[Ignore]
		public decimal? MEDIUM_IMPACT
		{
			get
			{
				if (!MEDIUM_IMPACT_raw.HasValue) return null;
				return (decimal)MEDIUM_IMPACT_raw.Value / _MEDIUM_IMPACT_scale; 
			}
			set
			{
				SetProperty(MEDIUM_IMPACT_raw, MEDIUM_IMPACT_ConvertToInt(value), val => MEDIUM_IMPACT_raw = val, MEDIUM_IMPACT_PropertyName);
			}
		}

		public static new string HIGH_IMPACT_PropertyName = "HIGH_IMPACT";
		private static readonly long _HIGH_IMPACT_scale = (long)Math.Pow(10, 5);
		[Column("HIGH_IMPACT")]
		public long? HIGH_IMPACT_raw {get; set;}
		[Ignore]
		public decimal? HIGH_IMPACT
		{
			get
			{
				if (!HIGH_IMPACT_raw.HasValue) return null;
				return (decimal)HIGH_IMPACT_raw.Value / _HIGH_IMPACT_scale; 
			}
			set
			{
				SetProperty(HIGH_IMPACT_raw, HIGH_IMPACT_ConvertToInt(value), val => HIGH_IMPACT_raw = val, HIGH_IMPACT_PropertyName);
			}
		}

		public static new string SEVERITY_CALCULATION_PropertyName = "SEVERITY_CALCULATION";
		private string SEVERITY_CALCULATION_private;
		[Column("SEVERITY_CALCULATION")]
		public string SEVERITY_CALCULATION
		{
			get
			{
				return SEVERITY_CALCULATION_private;
			}
			set
			{
				SetProperty(SEVERITY_CALCULATION_private, value, val => SEVERITY_CALCULATION_private = val, SEVERITY_CALCULATION_PropertyName);
			}
		}

		/// <summary>
		/// The three severity bounds repeat the impact pattern exactly: a long raw column, a scale
		/// of 100000, and a decimal wrapper.
		/// </summary>
		public static new string LOW_SEVERITY_PropertyName = "LOW_SEVERITY";
		private static readonly long _LOW_SEVERITY_scale = (long)Math.Pow(10, 5);
		[Column("LOW_SEVERITY")]
		public long? LOW_SEVERITY_raw {get; set;}
		[Ignore]
		public decimal? LOW_SEVERITY
		{
			get
			{
				if (!LOW_SEVERITY_raw.HasValue) return null;
				return (decimal)LOW_SEVERITY_raw.Value / _LOW_SEVERITY_scale; 
			}
			set
			{
				SetProperty(LOW_SEVERITY_raw, LOW_SEVERITY_ConvertToInt(value), val => LOW_SEVERITY_raw = val, LOW_SEVERITY_PropertyName);
			}
		}

		public static new string MEDIUM_SEVERITY_PropertyName = "MEDIUM_SEVERITY";
		private static readonly long _MEDIUM_SEVERITY_scale = (long)Math.Pow(10, 5);
		[Column("MEDIUM_SEVERITY")]
		public long? MEDIUM_SEVERITY_raw {get; set;}
		[Ignore]
		public decimal? MEDIUM_SEVERITY
		{
			get
			{
				if (!MEDIUM_SEVERITY_raw.HasValue) return null;
				return (decimal)MEDIUM_SEVERITY_raw.Value / _MEDIUM_SEVERITY_scale; 
			}
			set
			{
				SetProperty(MEDIUM_SEVERITY_raw, MEDIUM_SEVERITY_ConvertToInt(value), val => MEDIUM_SEVERITY_raw = val, MEDIUM_SEVERITY_PropertyName);
			}
		}

		public static new string HIGH_SEVERITY_PropertyName = "HIGH_SEVERITY";
		private static readonly long _HIGH_SEVERITY_scale = (long)Math.Pow(10, 5);
		[Column("HIGH_SEVERITY")]
		public long? HIGH_SEVERITY_raw {get; set;}
		[Ignore]
		public decimal? HIGH_SEVERITY
		{
			get
			{
				if (!HIGH_SEVERITY_raw.HasValue) return null;
				return (decimal)HIGH_SEVERITY_raw.Value / _HIGH_SEVERITY_scale; 
			}
			set
			{
				SetProperty(HIGH_SEVERITY_raw, HIGH_SEVERITY_ConvertToInt(value), val => HIGH_SEVERITY_raw = val, HIGH_SEVERITY_PropertyName);
			}
		}

		public static new string CREATED_BY_PropertyName = "CREATED_BY";
		private string CREATED_BY_private;
		[Column("CREATED_BY")]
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

		public static new string CREATION_DATE_PropertyName = "CREATION_DATE";
		/// <summary>
		/// The date is stored as text in the format written by CREATION_DATE_ConvertToString; the
		/// DateTime wrapper below is never stored itself.
		/// </summary>
		[Column("CREATION_DATE")]
		public string CREATION_DATE_raw {get; set;}
		[Ignore]
		public DateTime? CREATION_DATE
		{
			get
			{
				// A null column means no date.
				if(CREATION_DATE_raw == null) return null;
				// Parse reads back the text the setter wrote. Column text that Parse cannot read
				// throws on every access.
				return DateTime.Parse(CREATION_DATE_raw);
			}
			set
			{
				// Converting before storing drops ticks finer than a millisecond and the DateTime
				// Kind, so a read returns a value with less detail than the one set.
				SetProperty(CREATION_DATE_raw,CREATION_DATE_ConvertToString(value), val => CREATION_DATE_raw = val, CREATION_DATE_PropertyName);
			}
		}

		public static new string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";
		private string LAST_UPDATED_BY_private;
		[Column("LAST_UPDATED_BY")]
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

		public static new string LAST_UPDATED_DATE_PropertyName = "LAST_UPDATED_DATE";
		/// <summary>
		/// LAST_UPDATED_DATE uses the same text storage, parsing and precision loss as
		/// CREATION_DATE.
		/// </summary>
		[Column("LAST_UPDATED_DATE")]
		public string LAST_UPDATED_DATE_raw {get; set;}
		[Ignore]
		public DateTime? LAST_UPDATED_DATE
		{
			get
			{
				if(LAST_UPDATED_DATE_raw == null) return null;
				return DateTime.Parse(LAST_UPDATED_DATE_raw);
			}
			set
			{
				SetProperty(LAST_UPDATED_DATE_raw,LAST_UPDATED_DATE_ConvertToString(value), val => LAST_UPDATED_DATE_raw = val, LAST_UPDATED_DATE_PropertyName);
			}
		}


		#region ValueConverters #helper
		/// <summary>
		/// The converter scales by 100000 and rounds toward negative infinity. For example,
		/// 1.234567 becomes 123456.7, floors to 123456 and reads back as 1.23456; -0.000001 becomes
		/// -0.1, floors to -1 and reads back as -0.00001.
		/// </summary>
		public static long? LOW_IMPACT_ConvertToInt (decimal? arg_LOW_IMPACT)
		{
			if(!arg_LOW_IMPACT.HasValue) return null;
			// The multiplication happens in decimal, so an input beyond about 7.9e23 overflows and
			// throws before the double conversion and Math.Floor.
			return (long)Math.Floor((double)(arg_LOW_IMPACT.Value * _LOW_IMPACT_scale));
		}

		/// <summary>
		/// This converter and the four after it repeat the LOW_IMPACT one exactly, each using its
		/// own scale field.
		/// </summary>
		public static long? MEDIUM_IMPACT_ConvertToInt (decimal? arg_MEDIUM_IMPACT)
		{
			if(!arg_MEDIUM_IMPACT.HasValue) return null;
			return (long)Math.Floor((double)(arg_MEDIUM_IMPACT.Value * _MEDIUM_IMPACT_scale));
		}

		public static long? HIGH_IMPACT_ConvertToInt (decimal? arg_HIGH_IMPACT)
		{
			if(!arg_HIGH_IMPACT.HasValue) return null;
			return (long)Math.Floor((double)(arg_HIGH_IMPACT.Value * _HIGH_IMPACT_scale));
		}

		public static long? LOW_SEVERITY_ConvertToInt (decimal? arg_LOW_SEVERITY)
		{
			if(!arg_LOW_SEVERITY.HasValue) return null;
			return (long)Math.Floor((double)(arg_LOW_SEVERITY.Value * _LOW_SEVERITY_scale));
		}

		public static long? MEDIUM_SEVERITY_ConvertToInt (decimal? arg_MEDIUM_SEVERITY)
		{
			if(!arg_MEDIUM_SEVERITY.HasValue) return null;
			return (long)Math.Floor((double)(arg_MEDIUM_SEVERITY.Value * _MEDIUM_SEVERITY_scale));
		}

		public static long? HIGH_SEVERITY_ConvertToInt (decimal? arg_HIGH_SEVERITY)
		{
			if(!arg_HIGH_SEVERITY.HasValue) return null;
			return (long)Math.Floor((double)(arg_HIGH_SEVERITY.Value * _HIGH_SEVERITY_scale));
		}

		/// <summary>
		/// Null maps to null. Otherwise the value is formatted down to milliseconds with no Kind or
		/// offset marker, and this same text is what the getter later parses.
		/// </summary>
		public static string CREATION_DATE_ConvertToString (DateTime? date)
		{
			if(!date.HasValue) return null;
			return date.GetValueOrDefault().ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

		public static string LAST_UPDATED_DATE_ConvertToString (DateTime? date)
		{
			if(!date.HasValue) return null;
			return date.GetValueOrDefault().ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

		#endregion

		/// <summary>
		/// ToString emits the sixteen fields in declaration order, each followed by a pipe, so the
		/// line ends with a pipe and a null field leaves an empty slot between two pipes.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(this.ID.ToString());
			builder.Append("|");
			if (DESCRIPTION_EN != null) {builder.Append(DESCRIPTION_EN);}
			builder.Append("|");
			if (DESCRIPTION_ES != null) {builder.Append(DESCRIPTION_ES);}
			builder.Append("|");
			if (SCIENTIFIC_NAME != null) {builder.Append(SCIENTIFIC_NAME);}
			builder.Append("|");
			if (IMPACT_CALCULATION != null) {builder.Append(IMPACT_CALCULATION);}
			builder.Append("|");
			// Decimals print through their getters, so they show the five-place stored value, not
			// the value originally assigned.
			if (LOW_IMPACT.HasValue) {builder.Append(LOW_IMPACT);}
			builder.Append("|");
			if (MEDIUM_IMPACT.HasValue) {builder.Append(MEDIUM_IMPACT);}
			builder.Append("|");
			if (HIGH_IMPACT.HasValue) {builder.Append(HIGH_IMPACT);}
			builder.Append("|");
			if (SEVERITY_CALCULATION != null) {builder.Append(SEVERITY_CALCULATION);}
			builder.Append("|");
			if (LOW_SEVERITY.HasValue) {builder.Append(LOW_SEVERITY);}
			builder.Append("|");
			if (MEDIUM_SEVERITY.HasValue) {builder.Append(MEDIUM_SEVERITY);}
			builder.Append("|");
			if (HIGH_SEVERITY.HasValue) {builder.Append(HIGH_SEVERITY);}
			builder.Append("|");
			if (CREATED_BY != null) {builder.Append(CREATED_BY);}
			builder.Append("|");
			// Dates are reformatted with the storage converter, so they appear in the same text
			// form held in the column.
			if (CREATION_DATE.HasValue) {builder.Append(CREATION_DATE_ConvertToString(CREATION_DATE));}
			builder.Append("|");
			if (LAST_UPDATED_BY != null) {builder.Append(LAST_UPDATED_BY);}
			builder.Append("|");
			if (LAST_UPDATED_DATE.HasValue) {builder.Append(LAST_UPDATED_DATE_ConvertToString(LAST_UPDATED_DATE));}
			builder.Append("|");
			return builder.ToString();
		}
	}
}
