/*
 * Maps one row of the FSA_PESTICIDE SQLite table to an object, with each setter passing the new
 * value, a write-back lambda and the matching *_PropertyName key to the inherited SetProperty.
 * Seventeen columns are mapped: an auto-increment key, required name, description and audit
 * fields, and optional text and integer columns. CREATION_DATE and LAST_UPDATE_DATE are stored as
 * text in their *_raw properties and reached through DateTime wrappers marked Ignore that parse on
 * read and format on write. ToString writes every column into one pipe-delimited line, leaving
 * empty slots for absent optional values.
 */
using System;
using System.Linq;
using System.Text;
using SQLite;

namespace FoodSafety.Models
{
	[Table("FSA_PESTICIDE")]
	public class FSA_PESTICIDE: BaseModel
	{
		/// <summary>
		/// Private backing fields for the mapped properties below; sqlite-net reads and writes the
		/// public properties, not these fields.
		/// </summary>
		private int PESTICIDEID_private;

		private string PESTICIDE_NAME_private;

		private string PESTICIDE_DESC_private;

		/// <summary>
		/// Auto-property, so loading a row sets it directly without SetProperty; the text must be
		/// readable by DateTime.Parse or the CREATION_DATE getter throws FormatException.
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
					// Assigning inside the return stores the formatted current time through the
					// setter; the caller gets full-precision DateTime.Now, while every later read
					// parses the millisecond-precision text, so the two can differ by less than a
					// millisecond.
					return this.CREATION_DATE = DateTime.Now;
				}
				else
				{
					return DateTime.Parse(this.CREATION_DATE_raw);
				}
			}
			set
			{
                SetProperty (CREATION_DATE_raw, FSA_PESTICIDE.CREATION_DATE_ConvertToString(value),  val => CREATION_DATE_raw = val, CREATION_DATE_PropertyName, null, null);
              }
		}
		private string CREATED_BY_private;

		[NotNull, Column("LAST_UPDATE_DATE")]
		public string LAST_UPDATE_DATE_raw { get; set; }

		/// <summary>
		/// Follows the same rule as CREATION_DATE: a null raw value is replaced by the current time
		/// on first read.
		/// </summary>
		[Ignore]
		public DateTime LAST_UPDATE_DATE
		{
			get
			{
				if (LAST_UPDATE_DATE_raw == null)
				{
					// Like the CREATION_DATE getter, a read here can write LAST_UPDATE_DATE_raw,
					// so merely inspecting the object can change what is later saved.
					return this.LAST_UPDATE_DATE = DateTime.Now;
				}
				else
				{
					return DateTime.Parse(this.LAST_UPDATE_DATE_raw);
				}
			}
			set
			{
                SetProperty (LAST_UPDATE_DATE_raw, FSA_PESTICIDE.LAST_UPDATE_DATE_ConvertToString(value),  val => LAST_UPDATE_DATE_raw = val, LAST_UPDATE_DATE_PropertyName, null, null);
              }
		}
		private string LAST_UPDATED_BY_private;

		/// <summary>
		/// The optional text columns from here to MEASURING_UNIT2 have no NotNull attribute and no
		/// default, so each stays null until set.
		/// </summary>
		private string PLAGA_private;

		private string INTERVALO_DE_ENTRADA_private;

		private string DIAS_A_COSECHA_private;

		private string PERMITIDO_PARA_private;

		private string PERMITIDO_PARA1_private;

		private string METHOD_OF_APPLICATION_private;

		/// <summary>
		/// Nullable so a missing dose stays NULL rather than becoming 0.
		/// </summary>
		private int? MAX_DOSE_PER_APP_private;

		private string MEASURING_UNIT1_private;

		private int? MAX_DOSE_PER_SEASON_private;

		private string MEASURING_UNIT2_private;

		/// <summary>
		/// Key column: the value is 0 on a new object, and the database assigns the real key on
		/// insert because of AutoIncrement.
		/// </summary>
		[Column("PESTICIDEID"), AutoIncrement, NotNull, PrimaryKey]
		public int PESTICIDEID
		{
			get
			{
				return PESTICIDEID_private;
			}
			set
			{
                SetProperty (PESTICIDEID_private,value,  val => PESTICIDEID_private = val, PESTICIDEID_PropertyName, null, null);
              }
		}

		/// <summary>
		/// NotNull in the table, but the setter accepts null, so a null name is only rejected when
		/// the row is written.
		/// </summary>
		[NotNull, Column("PESTICIDE_NAME")]
		public string PESTICIDE_NAME
		{
			get
			{
				return PESTICIDE_NAME_private;
			}
			set
			{
				SetProperty (PESTICIDE_NAME_private,value,  val => PESTICIDE_NAME_private = val, PESTICIDE_NAME_PropertyName, null, null);
			}
		}

		[NotNull, Column("PESTICIDE_DESC")]
		public string PESTICIDE_DESC
		{
			get
			{
				return PESTICIDE_DESC_private;
			}
			set
			{
				SetProperty (PESTICIDE_DESC_private,value,  val => PESTICIDE_DESC_private = val, PESTICIDE_DESC_PropertyName, null, null);
			}
		}

		/// <summary>
		/// Year-first format with milliseconds; this is the only form the class writes into
		/// CREATION_DATE_raw.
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

		/// <summary>
		/// Same format as CREATION_DATE_ConvertToString, so both audit dates are stored alike.
		/// </summary>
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

		[Column("PLAGA")]
		public string PLAGA
		{
			get
			{
				return PLAGA_private;
			}
			set
			{
				SetProperty (PLAGA_private,value,  val => PLAGA_private = val, PLAGA_PropertyName, null, null);
			}
		}

		[Column("INTERVALO_DE_ENTRADA")]
		public string INTERVALO_DE_ENTRADA
		{
			get
			{
				return INTERVALO_DE_ENTRADA_private;
			}
			set
			{
				SetProperty (INTERVALO_DE_ENTRADA_private,value,  val => INTERVALO_DE_ENTRADA_private = val, INTERVALO_DE_ENTRADA_PropertyName, null, null);
			}
		}

		[Column("DIAS_A_COSECHA")]
		public string DIAS_A_COSECHA
		{
			get
			{
				return DIAS_A_COSECHA_private;
			}
			set
			{
				SetProperty (DIAS_A_COSECHA_private,value,  val => DIAS_A_COSECHA_private = val, DIAS_A_COSECHA_PropertyName, null, null);
			}
		}

		[Column("PERMITIDO_PARA")]
		public string PERMITIDO_PARA
		{
			get
			{
				return PERMITIDO_PARA_private;
			}
			set
			{
				SetProperty (PERMITIDO_PARA_private,value,  val => PERMITIDO_PARA_private = val, PERMITIDO_PARA_PropertyName, null, null);
			}
		}

		[Column("PERMITIDO_PARA1")]
		public string PERMITIDO_PARA1
		{
			get
			{
				return PERMITIDO_PARA1_private;
			}
			set
			{
				SetProperty (PERMITIDO_PARA1_private,value,  val => PERMITIDO_PARA1_private = val, PERMITIDO_PARA1_PropertyName, null, null);
			}
		}

		[Column("METHOD_OF_APPLICATION")]
		public string METHOD_OF_APPLICATION
		{
			get
			{
				return METHOD_OF_APPLICATION_private;
			}
			set
			{
				SetProperty (METHOD_OF_APPLICATION_private,value,  val => METHOD_OF_APPLICATION_private = val, METHOD_OF_APPLICATION_PropertyName, null, null);
			}
		}

		/// <summary>
		/// An integer dose with its unit held apart in MEASURING_UNIT1; ToString prints them in
		/// adjacent slots.
		/// </summary>
		[Column("MAX_DOSE_PER_APP")]
		public int? MAX_DOSE_PER_APP
		{
			get
			{
				return MAX_DOSE_PER_APP_private;
			}
			set
			{
				SetProperty (MAX_DOSE_PER_APP_private,value,  val => MAX_DOSE_PER_APP_private = val, MAX_DOSE_PER_APP_PropertyName, null, null);
			}
		}

		[Column("MEASURING_UNIT1")]
		public string MEASURING_UNIT1
		{
			get
			{
				return MEASURING_UNIT1_private;
			}
			set
			{
				SetProperty (MEASURING_UNIT1_private,value,  val => MEASURING_UNIT1_private = val, MEASURING_UNIT1_PropertyName, null, null);
			}
		}

		/// <summary>
		/// An integer dose paired with MEASURING_UNIT2 the same way MAX_DOSE_PER_APP is paired with
		/// MEASURING_UNIT1.
		/// </summary>
		[Column("MAX_DOSE_PER_SEASON")]
		public int? MAX_DOSE_PER_SEASON
		{
			get
			{
				return MAX_DOSE_PER_SEASON_private;
			}
			set
			{
				SetProperty (MAX_DOSE_PER_SEASON_private,value,  val => MAX_DOSE_PER_SEASON_private = val, MAX_DOSE_PER_SEASON_PropertyName, null, null);
			}
		}

		[Column("MEASURING_UNIT2")]
		public string MEASURING_UNIT2
		{
			get
			{
				return MEASURING_UNIT2_private;
			}
			set
			{
				SetProperty (MEASURING_UNIT2_private,value,  val => MEASURING_UNIT2_private = val, MEASURING_UNIT2_PropertyName, null, null);
			}
		}

		/// <summary>
		/// Every instance, including those sqlite-net creates with this parameterless constructor
		/// when loading rows, starts with the inherited NotifyIfPropertiesChange flag set to false.
		/// </summary>
		public FSA_PESTICIDE()
		{
			this.NotifyIfPropertiesChange = false;
		}

		/// <summary>
		/// Every field is followed by a pipe, so the line holds seventeen pipes and ends with one;
		/// a record with only required fields, for example ID 4, name n, description d, dates C and
		/// U, prints as 4|n|d|C|cb|U|ub|||||||||||.
		/// </summary>
		public override string ToString ()
		{
			StringBuilder sb = new StringBuilder ();
			sb.Append (this.PESTICIDEID.ToString());
			sb.Append ("|");
			sb.Append (PESTICIDE_NAME);
			sb.Append ("|");
			sb.Append (PESTICIDE_DESC);
			sb.Append ("|");
			// Reading CREATION_DATE can store the current time when CREATION_DATE_raw was null, so
			// this call may change the object.
			sb.Append (FSA_PESTICIDE.CREATION_DATE_ConvertToString(this.CREATION_DATE) );
			sb.Append ("|");
			sb.Append (this.CREATED_BY);
			sb.Append ("|");
			sb.Append (FSA_PESTICIDE.LAST_UPDATE_DATE_ConvertToString(this.LAST_UPDATE_DATE) );
			sb.Append ("|");
			sb.Append (this.LAST_UPDATED_BY);
			sb.Append ("|");
			// A null text column and an empty string both leave the slot empty, so the output
			// cannot tell them apart.
			if (this.PLAGA != null) {
				sb.Append (this.PLAGA);
			}
			sb.Append ("|");
			if (this.INTERVALO_DE_ENTRADA != null) {
				sb.Append (this.INTERVALO_DE_ENTRADA);
			}
			sb.Append ("|");
			if (this.DIAS_A_COSECHA != null) {
				sb.Append (this.DIAS_A_COSECHA);
			}
			sb.Append ("|");
			if (this.PERMITIDO_PARA != null) {
				sb.Append (this.PERMITIDO_PARA);
			}
			sb.Append ("|");
			if (this.PERMITIDO_PARA1 != null) {
				sb.Append (this.PERMITIDO_PARA1);
			}
			sb.Append ("|");
			if (this.METHOD_OF_APPLICATION != null) {
				sb.Append (this.METHOD_OF_APPLICATION);
			}
			sb.Append ("|");
			// The nullable int is appended as an object, so a present value prints as its plain
			// number.
			if (this.MAX_DOSE_PER_APP.HasValue) {
				sb.Append ( this.MAX_DOSE_PER_APP );
			}
			sb.Append ("|");
			if (this.MEASURING_UNIT1 != null) {
				sb.Append (this.MEASURING_UNIT1);
			}
			sb.Append ("|");
			if (this.MAX_DOSE_PER_SEASON.HasValue) {
				sb.Append ( this.MAX_DOSE_PER_SEASON );
			}
			sb.Append ("|");
			if (this.MEASURING_UNIT2 != null) {
				sb.Append (this.MEASURING_UNIT2);
			}
			sb.Append ("|");
			return sb.ToString ();
		}

		/// <summary>
		/// These hide base members of the same names; each value equals its column name and serves
		/// as the key passed to SetProperty.
		/// </summary>
		new public static string PESTICIDEID_PropertyName = "PESTICIDEID";
		new public static string PESTICIDE_NAME_PropertyName = "PESTICIDE_NAME";
		new public static string PESTICIDE_DESC_PropertyName = "PESTICIDE_DESC";
		new public static string CREATION_DATE_PropertyName = "CREATION_DATE";
		new public static string CREATED_BY_PropertyName = "CREATED_BY";
		new public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";
		new public static string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";
		new public static string PLAGA_PropertyName = "PLAGA";
		new public static string INTERVALO_DE_ENTRADA_PropertyName = "INTERVALO_DE_ENTRADA";
		new public static string DIAS_A_COSECHA_PropertyName = "DIAS_A_COSECHA";
		new public static string PERMITIDO_PARA_PropertyName = "PERMITIDO_PARA";
		new public static string PERMITIDO_PARA1_PropertyName = "PERMITIDO_PARA1";
		new public static string METHOD_OF_APPLICATION_PropertyName = "METHOD_OF_APPLICATION";
		new public static string MAX_DOSE_PER_APP_PropertyName = "MAX_DOSE_PER_APP";
		new public static string MEASURING_UNIT1_PropertyName = "MEASURING_UNIT1";
		new public static string MAX_DOSE_PER_SEASON_PropertyName = "MAX_DOSE_PER_SEASON";
		new public static string MEASURING_UNIT2_PropertyName = "MEASURING_UNIT2";
	}
}
