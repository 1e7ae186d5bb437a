/*
 * Maps one row of the FSA_INSPECTION_RECORDS SQLite table onto an object through sqlite-net
 * attributes. The pattern matches FSA_EXCEPTIONS: a private field per column, setters that call
 * the base class's SetProperty with a static name string, and dates kept as text columns with
 * [Ignore] DateTime? wrappers that parse and format on each access. Several column names differ in
 * spelling from FSA_EXCEPTIONS, such as DSARANCH, LAST_UPDATED_BY and LAST_UPDATED_DATE. Code that
 * works with both tables has to use each class's own names. ToString turns the row into a
 * pipe-separated line.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Serialization;
using SQLite;

namespace FoodSafety.Models
{
	[Table("FSA_INSPECTION_RECORDS")]
	public class FSA_INSPECTION_RECORDS : BaseModel
	{
		/// <summary>
		/// Turns off the base class's NotifyIfPropertiesChange flag for each new instance before
		/// any property is set.
		/// </summary>
		public FSA_INSPECTION_RECORDS()
		{
			this.NotifyIfPropertiesChange = false;
		}
 		


		/// <summary>
		/// Each *_PropertyName string is passed to SetProperty by its setter and equals the
		/// property's own name. These are shared static fields, not per row.
		/// </summary>
		public static string ID_PropertyName = "ID";
		int ID_private;
		/// <summary>
		/// Auto-increment primary key assigned by sqlite-net on insert. A record not yet inserted
		/// has ID 0.
		/// </summary>
		[Column("ID")]
		[AutoIncrement]
		[NotNull]
		[PrimaryKey]
		public int ID
		{
    			get { return ID_private; }
    			set { SetProperty(ID_private, value, val => ID_private = val, ID_PropertyName); }
		}
		
		public static string DSARANCH_PropertyName = "DSARANCH";
		string DSARANCH_private;
		[Column("DSARANCH")]
		public string DSARANCH
		{
    			get { return DSARANCH_private; }
    			set { SetProperty(DSARANCH_private, value, val => DSARANCH_private = val, DSARANCH_PropertyName); }
		}
		
		/// <summary>
		/// The database column is this text property. Writing INSPECTIONDATE_raw directly bypasses
		/// SetProperty, while writing INSPECTIONDATE goes through it.
		/// </summary>
		public static string INSPECTIONDATE_PropertyName = "INSPECTIONDATE";
		[Column("INSPECTIONDATE")]
		public string INSPECTIONDATE_raw { get; set; }
		
		/// <summary>
		/// Excluded from mapping by [Ignore]. A read parses the raw text each time and returns null
		/// when the text is null. A write converts the value with INSPECTIONDATE_ConvertToString
		/// and stores the text through SetProperty.
		/// </summary>
		[Ignore]
		public DateTime? INSPECTIONDATE
		{
    			get
    			{
        			return INSPECTIONDATE_raw == null ? (DateTime?)null : DateTime.Parse( INSPECTIONDATE_raw );
    			}
    			set
    			{
        			SetProperty(INSPECTIONDATE_raw, INSPECTIONDATE_ConvertToString( value), val => INSPECTIONDATE_raw = val, INSPECTIONDATE_PropertyName );
    			}
		}
		/// <summary>
		/// Null maps to null. Otherwise the value is formatted down to milliseconds, so an
		/// inspection at 9:30:00.5 am ends in 09:30:00.500. Ticks below a millisecond and the
		/// DateTime Kind are not kept.
		/// </summary>
		public static string INSPECTIONDATE_ConvertToString( DateTime? date )
		{
    			return date == null ? null : date.Value.ToString( "yyyy-MM-dd HH:mm:ss.fff" );
		}

		
		public static string VALVE_PropertyName = "VALVE";
		string VALVE_private;
		[Column("VALVE")]
		public string VALVE
		{
    			get { return VALVE_private; }
    			set { SetProperty(VALVE_private, value, val => VALVE_private = val, VALVE_PropertyName); }
		}
		
		/// <summary>
		/// HOOP, SAMPLING_POINT, QUANTITY_OR_VALUE and TOTAL_SAMPLE_COUNT are int? and map to
		/// nullable integer columns, so a missing value stays null rather than becoming 0.
		/// </summary>
		public static string HOOP_PropertyName = "HOOP";
		int? HOOP_private;
		[Column("HOOP")]
		public int? HOOP
		{
    			get { return HOOP_private; }
    			set { SetProperty(HOOP_private, value, val => HOOP_private = val, HOOP_PropertyName); }
		}
		
		public static string SAMPLING_POINT_PropertyName = "SAMPLING_POINT";
		int? SAMPLING_POINT_private;
		[Column("SAMPLING_POINT")]
		public int? SAMPLING_POINT
		{
    			get { return SAMPLING_POINT_private; }
    			set { SetProperty(SAMPLING_POINT_private, value, val => SAMPLING_POINT_private = val, SAMPLING_POINT_PropertyName); }
		}
		
		public static string SAMPLED_LEAF_PropertyName = "SAMPLED_LEAF";
		string SAMPLED_LEAF_private;
		[Column("SAMPLED_LEAF")]
		public string SAMPLED_LEAF
		{
    			get { return SAMPLED_LEAF_private; }
    			set { SetProperty(SAMPLED_LEAF_private, value, val => SAMPLED_LEAF_private = val, SAMPLED_LEAF_PropertyName); }
		}
		
		public static string PLAGUE_DISEASE_OR_CONDITION_PropertyName = "PLAGUE_DISEASE_OR_CONDITION";
		string PLAGUE_DISEASE_OR_CONDITION_private;
		[Column("PLAGUE_DISEASE_OR_CONDITION")]
		public string PLAGUE_DISEASE_OR_CONDITION
		{
    			get { return PLAGUE_DISEASE_OR_CONDITION_private; }
    			set { SetProperty(PLAGUE_DISEASE_OR_CONDITION_private, value, val => PLAGUE_DISEASE_OR_CONDITION_private = val, PLAGUE_DISEASE_OR_CONDITION_PropertyName); }
		}
		
		public static string QUANTITY_OR_VALUE_PropertyName = "QUANTITY_OR_VALUE";
		int? QUANTITY_OR_VALUE_private;
		[Column("QUANTITY_OR_VALUE")]
		public int? QUANTITY_OR_VALUE
		{
    			get { return QUANTITY_OR_VALUE_private; }
    			set { SetProperty(QUANTITY_OR_VALUE_private, value, val => QUANTITY_OR_VALUE_private = val, QUANTITY_OR_VALUE_PropertyName); }
		}
		
		public static string TOTAL_SAMPLE_COUNT_PropertyName = "TOTAL_SAMPLE_COUNT";
		int? TOTAL_SAMPLE_COUNT_private;
		[Column("TOTAL_SAMPLE_COUNT")]
		public int? TOTAL_SAMPLE_COUNT
		{
    			get { return TOTAL_SAMPLE_COUNT_private; }
    			set { SetProperty(TOTAL_SAMPLE_COUNT_private, value, val => TOTAL_SAMPLE_COUNT_private = val, TOTAL_SAMPLE_COUNT_PropertyName); }
		}
		
		/// <summary>
		/// Raw image bytes stored as a SQLite blob column. The getter returns the stored array
		/// itself, not a copy.
		/// </summary>
		public static string PHOTO_PropertyName = "PHOTO";
		byte[] PHOTO_private;
		[Column("PHOTO")]
		public byte[] PHOTO
		{
    			get { return PHOTO_private; }
    			set { SetProperty(PHOTO_private, value, val => PHOTO_private = val, PHOTO_PropertyName); }
		}
		
		public static string CREATED_BY_PropertyName = "CREATED_BY";
		string CREATED_BY_private;
		[Column("CREATED_BY")]
		public string CREATED_BY
		{
    			get { return CREATED_BY_private; }
    			set { SetProperty(CREATED_BY_private, value, val => CREATED_BY_private = val, CREATED_BY_PropertyName); }
		}
		
		/// <summary>
		/// Text-backed date like INSPECTIONDATE, using CREATION_DATE_raw and
		/// CREATION_DATE_ConvertToString.
		/// </summary>
		public static string CREATION_DATE_PropertyName = "CREATION_DATE";
		[Column("CREATION_DATE")]
		public string CREATION_DATE_raw { get; set; }
		
		[Ignore]
		public DateTime? CREATION_DATE
		{
    			get
    			{
        			return CREATION_DATE_raw == null ? (DateTime?)null : DateTime.Parse( CREATION_DATE_raw );
    			}
    			set
    			{
        			SetProperty(CREATION_DATE_raw, CREATION_DATE_ConvertToString( value), val => CREATION_DATE_raw = val, CREATION_DATE_PropertyName );
    			}
		}
		public static string CREATION_DATE_ConvertToString( DateTime? date )
		{
    			return date == null ? null : date.Value.ToString( "yyyy-MM-dd HH:mm:ss.fff" );
		}

		
		public static string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";
		string LAST_UPDATED_BY_private;
		[Column("LAST_UPDATED_BY")]
		public string LAST_UPDATED_BY
		{
    			get { return LAST_UPDATED_BY_private; }
    			set { SetProperty(LAST_UPDATED_BY_private, value, val => LAST_UPDATED_BY_private = val, LAST_UPDATED_BY_PropertyName); }
		}
		
		/// <summary>
		/// Text-backed date through LAST_UPDATED_DATE_raw and LAST_UPDATED_DATE_ConvertToString.
		/// </summary>
		public static string LAST_UPDATED_DATE_PropertyName = "LAST_UPDATED_DATE";
		[Column("LAST_UPDATED_DATE")]
		public string LAST_UPDATED_DATE_raw { get; set; }
		
		[Ignore]
		public DateTime? LAST_UPDATED_DATE
		{
    			get
    			{
        			return LAST_UPDATED_DATE_raw == null ? (DateTime?)null : DateTime.Parse( LAST_UPDATED_DATE_raw );
    			}
    			set
    			{
        			SetProperty(LAST_UPDATED_DATE_raw, LAST_UPDATED_DATE_ConvertToString( value), val => LAST_UPDATED_DATE_raw = val, LAST_UPDATED_DATE_PropertyName );
    			}
		}
		public static string LAST_UPDATED_DATE_ConvertToString( DateTime? date )
		{
    			return date == null ? null : date.Value.ToString( "yyyy-MM-dd HH:mm:ss.fff" );
		}

		
		public static string ALTERNATIVE_RANCH_PropertyName = "ALTERNATIVE_RANCH";
		string ALTERNATIVE_RANCH_private;
		[Column("ALTERNATIVE_RANCH")]
		public string ALTERNATIVE_RANCH
		{
    			get { return ALTERNATIVE_RANCH_private; }
    			set { SetProperty(ALTERNATIVE_RANCH_private, value, val => ALTERNATIVE_RANCH_private = val, ALTERNATIVE_RANCH_PropertyName); }
		}
		
		/// <summary>
		/// Nullable, so a row can hold true, false or no answer, and ToString writes an empty slot
		/// for the last.
		/// </summary>
		public static string ISRANCHAVAILABLE_PropertyName = "ISRANCHAVAILABLE";
		bool? ISRANCHAVAILABLE_private;
		[Column("ISRANCHAVAILABLE")]
		public bool? ISRANCHAVAILABLE
		{
    			get { return ISRANCHAVAILABLE_private; }
    			set { SetProperty(ISRANCHAVAILABLE_private, value, val => ISRANCHAVAILABLE_private = val, ISRANCHAVAILABLE_PropertyName); }
		}
		
		public static string COMMENTS_PropertyName = "COMMENTS";
		string COMMENTS_private;
		[Column("COMMENTS")]
		public string COMMENTS
		{
    			get { return COMMENTS_private; }
    			set { SetProperty(COMMENTS_private, value, val => COMMENTS_private = val, COMMENTS_PropertyName); }
		}
		
		
		/// <summary>
		/// Emits the 18 fields in declaration order, each followed by a pipe. The pipe is appended
		/// whether or not the field is null, so the line always has 18 pipes, ends with one, and
		/// keeps every field at a fixed position. A new record with only ID set gives 0 followed by
		/// eighteen pipes.
		/// </summary>
		public override string ToString()
		{
    			//Pipe-separated fields
    			StringBuilder b = new StringBuilder();
    			b.Append(ID.ToString()); b.Append("|");
			if(DSARANCH != null) b.Append(DSARANCH);  b.Append("|");
			// The date is read by parsing INSPECTIONDATE_raw and then formatted again, so text
			// that Parse cannot read throws here as well.
			if(INSPECTIONDATE != null) b.Append(INSPECTIONDATE_ConvertToString(INSPECTIONDATE));  b.Append("|");
			if(VALVE != null) b.Append(VALVE);  b.Append("|");
			// The int? is boxed to its int value and written as plain decimal digits.
			if(HOOP != null) b.Append(HOOP);  b.Append("|");
			if(SAMPLING_POINT != null) b.Append(SAMPLING_POINT);  b.Append("|");
			if(SAMPLED_LEAF != null) b.Append(SAMPLED_LEAF);  b.Append("|");
			if(PLAGUE_DISEASE_OR_CONDITION != null) b.Append(PLAGUE_DISEASE_OR_CONDITION);  b.Append("|");
			if(QUANTITY_OR_VALUE != null) b.Append(QUANTITY_OR_VALUE);  b.Append("|");
			if(TOTAL_SAMPLE_COUNT != null) b.Append(TOTAL_SAMPLE_COUNT);  b.Append("|");
			// The array goes to Append(object), which writes the array's type name. No photo
			// bytes appear in this text.
			if(PHOTO != null) b.Append(PHOTO);  b.Append("|");
			if(CREATED_BY != null) b.Append(CREATED_BY);  b.Append("|");
			if(CREATION_DATE != null) b.Append(CREATION_DATE_ConvertToString(CREATION_DATE));  b.Append("|");
			if(LAST_UPDATED_BY != null) b.Append(LAST_UPDATED_BY);  b.Append("|");
			if(LAST_UPDATED_DATE != null) b.Append(LAST_UPDATED_DATE_ConvertToString(LAST_UPDATED_DATE));  b.Append("|");
			if(ALTERNATIVE_RANCH != null) b.Append(ALTERNATIVE_RANCH);  b.Append("|");
			// Written as True or False through Append(object).
			if(ISRANCHAVAILABLE != null) b.Append(ISRANCHAVAILABLE);  b.Append("|");
			// COMMENTS is appended as-is, so any pipe inside the text adds an extra separator to
			// the line.
			if(COMMENTS != null) b.Append(COMMENTS);  b.Append("|");
    			return b.ToString();
		}
	}
}
