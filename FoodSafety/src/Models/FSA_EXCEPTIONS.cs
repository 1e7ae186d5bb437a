/*
 * Maps one row of the FSA_EXCEPTIONS SQLite table onto an object using sqlite-net attributes. Each
 * mapped property keeps its value in a private field and routes every assignment through the base
 * class's SetProperty, passing the matching *_PropertyName string. The three date columns are
 * stored as text in *_raw properties. A companion DateTime? property marked [Ignore] is left out
 * of the table mapping and converts to and from that text on every access. ToString flattens the
 * row into one pipe-separated line.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Serialization;
using SQLite;

namespace FoodSafety.Models
{
	[Table("FSA_EXCEPTIONS")]
	public class FSA_EXCEPTIONS : BaseModel
	{
		/// <summary>
		/// Sets the base class's NotifyIfPropertiesChange flag to false before any property is
		/// assigned, so every new instance starts with it off.
		/// </summary>
		public FSA_EXCEPTIONS()
		{
			this.NotifyIfPropertiesChange = false;
		}
 		


		/// <summary>
		/// Name string handed to SetProperty by the ID setter. Each *_PropertyName field below
		/// plays the same role for its own property. They are public static fields, so every
		/// instance shares them.
		/// </summary>
		public static string ID_PropertyName = "ID";
		int ID_private;
		/// <summary>
		/// sqlite-net fills this key on insert. Until then it holds the int default of 0.
		/// </summary>
		[AutoIncrement]
		[Column("ID")]
		[NotNull]
		[PrimaryKey]
		public int ID
		{
    			get { return ID_private; }
    			set { SetProperty(ID_private, value, val => ID_private = val, ID_PropertyName); }
		}
		
		public static string PARTNER_ID_PropertyName = "PARTNER_ID";
		int? PARTNER_ID_private;
		[Column("PARTNER_ID")]
		public int? PARTNER_ID
		{
    			get { return PARTNER_ID_private; }
    			set { SetProperty(PARTNER_ID_private, value, val => PARTNER_ID_private = val, PARTNER_ID_PropertyName); }
		}
		
		/// <summary>
		/// REC_DEL_DATE has no private field. The mapped column is the string REC_DEL_DATE_raw, and
		/// assigning REC_DEL_DATE_raw directly does not go through SetProperty.
		/// </summary>
		public static string REC_DEL_DATE_PropertyName = "REC_DEL_DATE";
		[Column("REC_DEL_DATE")]
		public string REC_DEL_DATE_raw { get; set; }
		
		/// <summary>
		/// [Ignore] keeps this out of the table mapping. Each read runs DateTime.Parse on the raw
		/// text: null text gives null, and text Parse cannot read throws FormatException. Each
		/// write formats the value and stores the text through SetProperty.
		/// </summary>
		[Ignore]
		public DateTime? REC_DEL_DATE
		{
    			get
    			{
        			return REC_DEL_DATE_raw == null ? (DateTime?)null : DateTime.Parse( REC_DEL_DATE_raw );
    			}
    			set
    			{
        			SetProperty(REC_DEL_DATE_raw, REC_DEL_DATE_ConvertToString( value), val => REC_DEL_DATE_raw = val, REC_DEL_DATE_PropertyName );
    			}
		}
		/// <summary>
		/// Null stays null. Otherwise a time of 2:05:09.25 pm is written as 14:05:09.250 after the
		/// date part, which keeps milliseconds and drops finer ticks. No zone or Kind is written,
		/// so a value read back through DateTime.Parse has Kind Unspecified.
		/// </summary>
		public static string REC_DEL_DATE_ConvertToString( DateTime? date )
		{
    			return date == null ? null : date.Value.ToString( "yyyy-MM-dd HH:mm:ss.fff" );
		}

		
		public static string MESSAGE_PropertyName = "MESSAGE";
		string MESSAGE_private;
		[Column("MESSAGE")]
		public string MESSAGE
		{
    			get { return MESSAGE_private; }
    			set { SetProperty(MESSAGE_private, value, val => MESSAGE_private = val, MESSAGE_PropertyName); }
		}
		
		public static string DSA_RANCH_PropertyName = "DSA_RANCH";
		string DSA_RANCH_private;
		[Column("DSA_RANCH")]
		public string DSA_RANCH
		{
    			get { return DSA_RANCH_private; }
    			set { SetProperty(DSA_RANCH_private, value, val => DSA_RANCH_private = val, DSA_RANCH_PropertyName); }
		}
		
		public static string NOAPPLICACION_PropertyName = "NOAPPLICACION";
		bool? NOAPPLICACION_private;
		[Column("NOAPPLICACION")]
		public bool? NOAPPLICACION
		{
    			get { return NOAPPLICACION_private; }
    			set { SetProperty(NOAPPLICACION_private, value, val => NOAPPLICACION_private = val, NOAPPLICACION_PropertyName); }
		}
		
		/// <summary>
		/// Stored and converted the same way as REC_DEL_DATE, through CREATION_DATE_raw and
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

		
		public static string CREATED_BY_PropertyName = "CREATED_BY";
		string CREATED_BY_private;
		[Column("CREATED_BY")]
		public string CREATED_BY
		{
    			get { return CREATED_BY_private; }
    			set { SetProperty(CREATED_BY_private, value, val => CREATED_BY_private = val, CREATED_BY_PropertyName); }
		}
		
		/// <summary>
		/// Same text-backed pattern, using LAST_UPDATE_DATE_raw and
		/// LAST_UPDATE_DATE_ConvertToString.
		/// </summary>
		public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";
		[Column("LAST_UPDATE_DATE")]
		public string LAST_UPDATE_DATE_raw { get; set; }
		
		[Ignore]
		public DateTime? LAST_UPDATE_DATE
		{
    			get
    			{
        			return LAST_UPDATE_DATE_raw == null ? (DateTime?)null : DateTime.Parse( LAST_UPDATE_DATE_raw );
    			}
    			set
    			{
        			SetProperty(LAST_UPDATE_DATE_raw, LAST_UPDATE_DATE_ConvertToString( value), val => LAST_UPDATE_DATE_raw = val, LAST_UPDATE_DATE_PropertyName );
    			}
		}
		public static string LAST_UPDATE_DATE_ConvertToString( DateTime? date )
		{
    			return date == null ? null : date.Value.ToString( "yyyy-MM-dd HH:mm:ss.fff" );
		}

		
		public static string LAST_UPDATED_By_PropertyName = "LAST_UPDATED_By";
		string LAST_UPDATED_By_private;
		[Column("LAST_UPDATED_By")]
		public string LAST_UPDATED_By
		{
    			get { return LAST_UPDATED_By_private; }
    			set { SetProperty(LAST_UPDATED_By_private, value, val => LAST_UPDATED_By_private = val, LAST_UPDATED_By_PropertyName); }
		}
		
		public static string TIMEZONEOFFSET_PropertyName = "TIMEZONEOFFSET";
		string TIMEZONEOFFSET_private;
		[Column("TIMEZONEOFFSET")]
		public string TIMEZONEOFFSET
		{
    			get { return TIMEZONEOFFSET_private; }
    			set { SetProperty(TIMEZONEOFFSET_private, value, val => TIMEZONEOFFSET_private = val, TIMEZONEOFFSET_PropertyName); }
		}
		
		public static string TIMEZONE_PropertyName = "TIMEZONE";
		string TIMEZONE_private;
		[Column("TIMEZONE")]
		public string TIMEZONE
		{
    			get { return TIMEZONE_private; }
    			set { SetProperty(TIMEZONE_private, value, val => TIMEZONE_private = val, TIMEZONE_PropertyName); }
		}
		
		
		/// <summary>
		/// Writes the fields in declaration order, each followed by a pipe. The pipe append is a
		/// separate statement after each if, so a null field leaves an empty slot. The result
		/// therefore always holds 12 pipes and ends with one: with ID 5 and everything else null it
		/// is 5 followed by twelve pipes.
		/// </summary>
		public override string ToString()
		{
    			//Pipe-separated fields
    			StringBuilder b = new StringBuilder();
    			b.Append(ID.ToString()); b.Append("|");
			if(PARTNER_ID != null) b.Append(PARTNER_ID);  b.Append("|");
			// The date is parsed from the raw text and formatted again, so the output uses the
			// fixed format even if the raw column holds another layout Parse accepts.
			if(REC_DEL_DATE != null) b.Append(REC_DEL_DATE_ConvertToString(REC_DEL_DATE));  b.Append("|");
			if(MESSAGE != null) b.Append(MESSAGE);  b.Append("|");
			if(DSA_RANCH != null) b.Append(DSA_RANCH);  b.Append("|");
			// A bool? goes through Append(object) and appears as True or False.
			if(NOAPPLICACION != null) b.Append(NOAPPLICACION);  b.Append("|");
			if(CREATION_DATE != null) b.Append(CREATION_DATE_ConvertToString(CREATION_DATE));  b.Append("|");
			if(CREATED_BY != null) b.Append(CREATED_BY);  b.Append("|");
			if(LAST_UPDATE_DATE != null) b.Append(LAST_UPDATE_DATE_ConvertToString(LAST_UPDATE_DATE));  b.Append("|");
			if(LAST_UPDATED_By != null) b.Append(LAST_UPDATED_By);  b.Append("|");
			if(TIMEZONEOFFSET != null) b.Append(TIMEZONEOFFSET);  b.Append("|");
			if(TIMEZONE != null) b.Append(TIMEZONE);  b.Append("|");
    			return b.ToString();
		}
	}
}
