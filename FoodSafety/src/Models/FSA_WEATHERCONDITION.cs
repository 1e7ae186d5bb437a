/*
 * Maps rows of FSA_WEATHERCONDITION onto a BaseModel subclass: a condition held in two required
 * text columns, CONDITION_ES and CONDITION_MX, plus audit columns. Setters route every change
 * through SetProperty with a callback and a name constant. The two dates are stored as formatted
 * text and exposed through parsed DateTime? wrappers. ToString writes the seven columns in this
 * class's own declaration order as a pipe-terminated line.
 */
using System;
using System.Linq;
using System.Text;
using SQLite;
using System.Runtime.CompilerServices;

namespace FoodSafety.Models
{
	///<summary>
	///Table name: FSA_WEATHERCONDITION
	///</summary>
	[Table("FSA_WEATHERCONDITION")]
	public class FSA_WEATHERCONDITION : BaseModel
	{
		
		/// <summary>
		/// Each instance begins with NotifyIfPropertiesChange set to false.
		/// </summary>
		public FSA_WEATHERCONDITION ()
		{
			NotifyIfPropertiesChange = false;
		}

		/// <summary>
		/// The database assigns this key on insert; unsaved objects keep 0.
		/// </summary>
		public static string ID_PropertyName="ID";
		private int ID_private;
		[PrimaryKey, AutoIncrement, NotNull, Column ("ID")]
		public int ID { 
			get {
				return ID_private;
			}
			set {
				SetProperty(ID_private, value, (val) => {
					ID_private = val;
				}, ID_PropertyName);
			}
		}
		
		public static string CONDITION_ES_PropertyName="CONDITION_ES";
		private string CONDITION_ES_private;
		/// <summary>
		/// NotNull makes sqlite-net create the column NOT NULL, so inserting a row whose
		/// CONDITION_ES is null fails, even though the property accepts null in memory.
		/// </summary>
		[NotNull, Column ("CONDITION_ES")]
		public string CONDITION_ES { 
			get {
				return CONDITION_ES_private;
			}
			set {
				SetProperty(CONDITION_ES_private, value, (val) => {
					CONDITION_ES_private = val;
				}, CONDITION_ES_PropertyName);
			}
		}
		
		public static string CONDITION_MX_PropertyName="CONDITION_MX";
		private string CONDITION_MX_private;
		/// <summary>
		/// Same NOT NULL rule as CONDITION_ES: both columns must hold text before an insert.
		/// </summary>
		[NotNull, Column ("CONDITION_MX")]
		public string CONDITION_MX { 
			get {
				return CONDITION_MX_private;
			}
			set {
				SetProperty(CONDITION_MX_private, value, (val) => {
					CONDITION_MX_private = val;
				}, CONDITION_MX_PropertyName);
			}
		}
		
		public static string CREATION_DATE_PropertyName="CREATION_DATE";
		/// <summary>
		/// Text column behind CREATION_DATE, set directly by sqlite-net when rows load.
		/// </summary>
		[Column ("CREATION_DATE")]
		public string CREATION_DATE_raw { get; set; }

		[Ignore]
		public DateTime? CREATION_DATE {
			get {
				if (CREATION_DATE_raw == null) {
					return null;
				}
				// DateTime.Parse throws FormatException on unreadable stored text.
				return DateTime.Parse(CREATION_DATE_raw);
			}
			set {
				SetProperty(CREATION_DATE_raw, CREATION_DATE_ConvertToString(value), (val) => {
					CREATION_DATE_raw = val;
				}, CREATION_DATE_PropertyName);
			}

		}
		/// <summary>
		/// Millisecond pattern: sub-millisecond ticks are dropped, and ':' is the culture's time
		/// separator.
		/// </summary>
		public static string CREATION_DATE_ConvertToString(DateTime? date) {
			if (date == null) {
				return null;
			}
			return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}
		
		public static string CREATED_BY_PropertyName="CREATED_BY";
		private string CREATED_BY_private;
		[Column ("CREATED_BY")]
		public string CREATED_BY { 
			get {
				return CREATED_BY_private;
			}
			set {
				SetProperty(CREATED_BY_private, value, (val) => {
					CREATED_BY_private = val;
				}, CREATED_BY_PropertyName);
			}
		}
		
		/// <summary>
		/// This table spells the column LAST_UPDATE_DATE, unlike LAST_UPDATED_DATE in the other
		/// models, and its name constant and helper follow that spelling.
		/// </summary>
		public static string LAST_UPDATE_DATE_PropertyName="LAST_UPDATE_DATE";
		[Column ("LAST_UPDATE_DATE")]
		public string LAST_UPDATE_DATE_raw { get; set; }

		[Ignore]
		public DateTime? LAST_UPDATE_DATE {
			get {
				if (LAST_UPDATE_DATE_raw == null) {
					return null;
				}
				return DateTime.Parse(LAST_UPDATE_DATE_raw);
			}
			set {
				SetProperty(LAST_UPDATE_DATE_raw, LAST_UPDATE_DATE_ConvertToString(value), (val) => {
					LAST_UPDATE_DATE_raw = val;
				}, LAST_UPDATE_DATE_PropertyName);
			}

		}
		public static string LAST_UPDATE_DATE_ConvertToString(DateTime? date) {
			if (date == null) {
				return null;
			}
			return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}
		
		public static string LAST_UPDATED_BY_PropertyName="LAST_UPDATED_BY";
		private string LAST_UPDATED_BY_private;
		[Column ("LAST_UPDATED_BY")]
		public string LAST_UPDATED_BY { 
			get {
				return LAST_UPDATED_BY_private;
			}
			set {
				SetProperty(LAST_UPDATED_BY_private, value, (val) => {
					LAST_UPDATED_BY_private = val;
				}, LAST_UPDATED_BY_PropertyName);
			}
		}

        /// <summary>
        /// The order follows this class's declarations, so CREATION_DATE comes before CREATED_BY
        /// here; ID 2 with conditions "a" and "b" and nothing else gives "2|a|b|||||".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ID.ToString());
            sb.Append("|");
		// The null checks are kept because NotNull is enforced only by the database, not on the
		// object.
		if (CONDITION_ES != null)
			{
				sb.Append(CONDITION_ES);
			}
            sb.Append("|");
		if (CONDITION_MX != null)
			{
				sb.Append(CONDITION_MX);
			}
            sb.Append("|");
		if (CREATION_DATE != null)
			{
				sb.Append(CREATION_DATE_ConvertToString(CREATION_DATE));
			}
            sb.Append("|");
		if (CREATED_BY != null)
			{
				sb.Append(CREATED_BY);
			}
            sb.Append("|");
		if (LAST_UPDATE_DATE != null)
			{
				sb.Append(LAST_UPDATE_DATE_ConvertToString(LAST_UPDATE_DATE));
			}
            sb.Append("|");
		if (LAST_UPDATED_BY != null)
			{
				sb.Append(LAST_UPDATED_BY);
			}
            sb.Append("|");
            return (sb.ToString());
        }

	}

		
}
