/*
 * Maps rows of FSA_USERROLE onto a BaseModel subclass: a role name, an optional integer PARTNERID,
 * and created and updated audit columns. Setters pass the old value, the new value, an assignment
 * callback and a name constant to SetProperty. The two dates live as text columns with parsed
 * DateTime? views. ToString joins the seven columns into a pipe-terminated line.
 */
using System;
using System.Linq;
using System.Text;
using SQLite;
using System.Runtime.CompilerServices;

namespace FoodSafety.Models
{
	///<summary>
	///Table name: FSA_USERROLE
	///</summary>
	[Table("FSA_USERROLE")]
	public class FSA_USERROLE : BaseModel
	{
		
		/// <summary>
		/// Clears NotifyIfPropertiesChange for every new instance.
		/// </summary>
		public FSA_USERROLE ()
		{
			NotifyIfPropertiesChange = false;
		}

		/// <summary>
		/// The auto-increment primary key is assigned by the database on insert and stays 0 until
		/// then.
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
		
		public static string PARTNERID_PropertyName="PARTNERID";
		/// <summary>
		/// Nullable&lt;int&gt; maps to a nullable integer column, so a role with no partner stores
		/// NULL rather than 0.
		/// </summary>
		private Nullable<int> PARTNERID_private;
		[Column ("PARTNERID")]
		public Nullable<int> PARTNERID { 
			get {
				return PARTNERID_private;
			}
			set {
				SetProperty(PARTNERID_private, value, (val) => {
					PARTNERID_private = val;
				}, PARTNERID_PropertyName);
			}
		}
		
		public static string ROLENAME_PropertyName="ROLENAME";
		private string ROLENAME_private;
		[Column ("ROLENAME")]
		public string ROLENAME { 
			get {
				return ROLENAME_private;
			}
			set {
				SetProperty(ROLENAME_private, value, (val) => {
					ROLENAME_private = val;
				}, ROLENAME_PropertyName);
			}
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
		
		public static string CREATION_DATE_PropertyName="CREATION_DATE";
		/// <summary>
		/// Raw text behind CREATION_DATE, written by sqlite-net directly; null here means the typed
		/// getter returns null.
		/// </summary>
		[Column ("CREATION_DATE")]
		public string CREATION_DATE_raw { get; set; }

		[Ignore]
		public DateTime? CREATION_DATE {
			get {
				if (CREATION_DATE_raw == null) {
					return null;
				}
				// Throws FormatException for text that the current culture cannot parse as a date.
				return DateTime.Parse(CREATION_DATE_raw);
			}
			set {
				// SetProperty receives the already formatted strings, so two DateTimes equal to
				// the millisecond look identical to it.
				SetProperty(CREATION_DATE_raw, CREATION_DATE_ConvertToString(value), (val) => {
					CREATION_DATE_raw = val;
				}, CREATION_DATE_PropertyName);
			}

		}
		/// <summary>
		/// Millisecond pattern: finer ticks are lost, and ':' follows the current culture's time
		/// separator.
		/// </summary>
		public static string CREATION_DATE_ConvertToString(DateTime? date) {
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
		
		public static string LAST_UPDATED_DATE_PropertyName="LAST_UPDATED_DATE";
		/// <summary>
		/// Same scheme as CREATION_DATE: a text column, parsed on get, formatted on set.
		/// </summary>
		[Column ("LAST_UPDATED_DATE")]
		public string LAST_UPDATED_DATE_raw { get; set; }

		[Ignore]
		public DateTime? LAST_UPDATED_DATE {
			get {
				if (LAST_UPDATED_DATE_raw == null) {
					return null;
				}
				return DateTime.Parse(LAST_UPDATED_DATE_raw);
			}
			set {
				SetProperty(LAST_UPDATED_DATE_raw, LAST_UPDATED_DATE_ConvertToString(value), (val) => {
					LAST_UPDATED_DATE_raw = val;
				}, LAST_UPDATED_DATE_PropertyName);
			}

		}
		public static string LAST_UPDATED_DATE_ConvertToString(DateTime? date) {
			if (date == null) {
				return null;
			}
			return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

        /// <summary>
        /// Seven fields, each followed by '|'; for example, ID 1 with PARTNERID 5 and nothing else
        /// gives "1|5||||||".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ID.ToString());
            sb.Append("|");
		// HasValue guards the nullable; Append of the boxed int? writes just its number, such as
		// 5.
		if (PARTNERID.HasValue)
			{
				sb.Append(PARTNERID);
			}
            sb.Append("|");
		if (ROLENAME != null)
			{
				sb.Append(ROLENAME);
			}
            sb.Append("|");
		if (CREATED_BY != null)
			{
				sb.Append(CREATED_BY);
			}
            sb.Append("|");
		if (CREATION_DATE != null)
			{
				sb.Append(CREATION_DATE_ConvertToString(CREATION_DATE));
			}
            sb.Append("|");
		if (LAST_UPDATED_BY != null)
			{
				sb.Append(LAST_UPDATED_BY);
			}
            sb.Append("|");
		if (LAST_UPDATED_DATE != null)
			{
				sb.Append(LAST_UPDATED_DATE_ConvertToString(LAST_UPDATED_DATE));
			}
            sb.Append("|");
            return (sb.ToString());
        }

	}

		
}
