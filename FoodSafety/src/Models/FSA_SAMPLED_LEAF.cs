/*
 * Maps rows of the FSA_SAMPLED_LEAF SQLite table onto a BaseModel subclass: English and Spanish
 * description and acronym text, plus audit columns. Each stored value sits in a private field or
 * raw string. Setters change it only through the assignment callback handed to SetProperty,
 * together with the matching name constant. Dates live as text columns and are exposed through
 * [Ignore]d DateTime? wrappers that parse on every read and format on every write with the
 * matching ConvertToString helper. ToString flattens the row into a pipe-terminated line in
 * declaration order.
 */
using System;
using System.Linq;
using System.Text;
using SQLite;
using System.Runtime.CompilerServices;

namespace FoodSafety.Models
{
	///<summary>
	///Table name: FSA_SAMPLED_LEAF
	///</summary>
	[Table("FSA_SAMPLED_LEAF")]
	public class FSA_SAMPLED_LEAF : BaseModel
	{
		
		/// <summary>
		/// Every new instance starts with the BaseModel flag NotifyIfPropertiesChange cleared; the
		/// setters below still route every change through SetProperty.
		/// </summary>
		public FSA_SAMPLED_LEAF ()
		{
			NotifyIfPropertiesChange = false;
		}

		/// <summary>
		/// With PrimaryKey and AutoIncrement the database chooses the key on insert, so an object
		/// that was never saved keeps the int default of 0.
		/// </summary>
		public static string ID_PropertyName="ID";
		private int ID_private;
		[PrimaryKey, AutoIncrement, NotNull, Column ("ID")]
		public int ID { 
			get {
				return ID_private;
			}
			set {
				// The field is written only inside this lambda, so SetProperty receives the old
				// value, the new value and the name before anything is stored.
				SetProperty(ID_private, value, (val) => {
					ID_private = val;
				}, ID_PropertyName);
			}
		}
		
		public static string LEAF_DESCRIPTION_EN_PropertyName="LEAF_DESCRIPTION_EN";
		private string LEAF_DESCRIPTION_EN_private;
		[Column ("LEAF_DESCRIPTION_EN")]
		public string LEAF_DESCRIPTION_EN { 
			get {
				return LEAF_DESCRIPTION_EN_private;
			}
			set {
				SetProperty(LEAF_DESCRIPTION_EN_private, value, (val) => {
					LEAF_DESCRIPTION_EN_private = val;
				}, LEAF_DESCRIPTION_EN_PropertyName);
			}
		}
		
		public static string LEAF_ACRONYM_EN_PropertyName="LEAF_ACRONYM_EN";
		private string LEAF_ACRONYM_EN_private;
		[Column ("LEAF_ACRONYM_EN")]
		public string LEAF_ACRONYM_EN { 
			get {
				return LEAF_ACRONYM_EN_private;
			}
			set {
				SetProperty(LEAF_ACRONYM_EN_private, value, (val) => {
					LEAF_ACRONYM_EN_private = val;
				}, LEAF_ACRONYM_EN_PropertyName);
			}
		}
		
		public static string LEAF_DESCRIPTION_ES_PropertyName="LEAF_DESCRIPTION_ES";
		private string LEAF_DESCRIPTION_ES_private;
		[Column ("LEAF_DESCRIPTION_ES")]
		public string LEAF_DESCRIPTION_ES { 
			get {
				return LEAF_DESCRIPTION_ES_private;
			}
			set {
				SetProperty(LEAF_DESCRIPTION_ES_private, value, (val) => {
					LEAF_DESCRIPTION_ES_private = val;
				}, LEAF_DESCRIPTION_ES_PropertyName);
			}
		}
		
		public static string LEAF_ACRONYM_ES_PropertyName="LEAF_ACRONYM_ES";
		private string LEAF_ACRONYM_ES_private;
		[Column ("LEAF_ACRONYM_ES")]
		public string LEAF_ACRONYM_ES { 
			get {
				return LEAF_ACRONYM_ES_private;
			}
			set {
				SetProperty(LEAF_ACRONYM_ES_private, value, (val) => {
					LEAF_ACRONYM_ES_private = val;
				}, LEAF_ACRONYM_ES_PropertyName);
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
		/// The column holds text, and sqlite-net reads and writes this plain auto-property
		/// directly, so loading a row never passes through SetProperty.
		/// </summary>
		[Column ("CREATION_DATE")]
		public string CREATION_DATE_raw { get; set; }

		/// <summary>
		/// [Ignore] keeps this typed view out of the table mapping; it has no field of its own and
		/// reparses CREATION_DATE_raw on each get.
		/// </summary>
		[Ignore]
		public DateTime? CREATION_DATE {
			get {
				if (CREATION_DATE_raw == null) {
					return null;
				}
				// DateTime.Parse uses the current culture and throws FormatException on text it
				// cannot read; the result has Kind Unspecified because the stored pattern carries
				// no offset.
				return DateTime.Parse(CREATION_DATE_raw);
			}
			set {
				// The value is formatted before SetProperty sees it, so any comparison there is on
				// the string form, and assigning null clears the column.
				SetProperty(CREATION_DATE_raw, CREATION_DATE_ConvertToString(value), (val) => {
					CREATION_DATE_raw = val;
				}, CREATION_DATE_PropertyName);
			}

		}
		/// <summary>
		/// Fixed pattern with millisecond precision, so ticks below a millisecond are dropped and a
		/// value written then read back can differ by under 1 ms; the ':' in a custom pattern is
		/// the current culture's time separator.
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
		
		/// <summary>
		/// Same text-backed scheme as CREATION_DATE: a raw string column, parsed on get, formatted
		/// on set.
		/// </summary>
		public static string LAST_UPDATED_DATE_PropertyName="LAST_UPDATED_DATE";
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
        /// Appends each column in declaration order with a '|' after each one and nothing for
        /// nulls, so a new instance with ID 0 and every other field null gives "0" followed by nine
        /// pipes.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ID.ToString());
            sb.Append("|");
		if (LEAF_DESCRIPTION_EN != null)
			{
				sb.Append(LEAF_DESCRIPTION_EN);
			}
            sb.Append("|");
		if (LEAF_ACRONYM_EN != null)
			{
				sb.Append(LEAF_ACRONYM_EN);
			}
            sb.Append("|");
		if (LEAF_DESCRIPTION_ES != null)
			{
				sb.Append(LEAF_DESCRIPTION_ES);
			}
            sb.Append("|");
		if (LEAF_ACRONYM_ES != null)
			{
				sb.Append(LEAF_ACRONYM_ES);
			}
            sb.Append("|");
		if (CREATED_BY != null)
			{
				sb.Append(CREATED_BY);
			}
            sb.Append("|");
		// The date is read through the typed getter and formatted again, so stored text that
		// DateTime.Parse rejects makes ToString throw, and readable text in another shape comes
		// out in the fixed pattern.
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
