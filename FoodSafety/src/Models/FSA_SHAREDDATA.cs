/*
 * Maps rows of the FSA_SHAREDDATA SQLite table onto a BaseModel subclass: a username, password
 * text and two timestamps. Text setters go through SetProperty callbacks keyed by the name
 * constants. LASTLOGGEDIN and LASTSYNCTIME are stored as formatted text and read back through
 * parsed DateTime? wrappers. ToString joins the five columns into a pipe-terminated line.
 */
using System;
using System.Linq;
using System.Text;
using SQLite;
using System.Runtime.CompilerServices;

namespace FoodSafety.Models
{
	///<summary>
	///Table name: FSA_SHAREDDATA
	///</summary>
	[Table("FSA_SHAREDDATA")]
	public class FSA_SHAREDDATA : BaseModel
	{
		
		/// <summary>
		/// Starts with NotifyIfPropertiesChange false, as the other table models here do.
		/// </summary>
		public FSA_SHAREDDATA ()
		{
			NotifyIfPropertiesChange = false;
		}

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
		
		public static string USERNAME_PropertyName="USERNAME";
		private string USERNAME_private;
		[Column ("USERNAME")]
		public string USERNAME { 
			get {
				return USERNAME_private;
			}
			set {
				SetProperty(USERNAME_private, value, (val) => {
					USERNAME_private = val;
				}, USERNAME_PropertyName);
			}
		}
		
		public static string PASSWORD_PropertyName="PASSWORD";
		private string PASSWORD_private;
		[Column ("PASSWORD")]
		public string PASSWORD { 
			get {
				return PASSWORD_private;
			}
			set {
				SetProperty(PASSWORD_private, value, (val) => {
					PASSWORD_private = val;
				}, PASSWORD_PropertyName);
			}
		}
		
		public static string LASTLOGGEDIN_PropertyName="LASTLOGGEDIN";
		/// <summary>
		/// Text column behind LASTLOGGEDIN, filled by sqlite-net without SetProperty; when it is
		/// null, the typed getter returns null.
		/// </summary>
		[Column ("LASTLOGGEDIN")]
		public string LASTLOGGEDIN_raw { get; set; }

		[Ignore]
		public DateTime? LASTLOGGEDIN {
			get {
				if (LASTLOGGEDIN_raw == null) {
					return null;
				}
				// Throws FormatException if the stored text is not a date that DateTime.Parse
				// accepts under the current culture.
				return DateTime.Parse(LASTLOGGEDIN_raw);
			}
			set {
				SetProperty(LASTLOGGEDIN_raw, LASTLOGGEDIN_ConvertToString(value), (val) => {
					LASTLOGGEDIN_raw = val;
				}, LASTLOGGEDIN_PropertyName);
			}

		}
		/// <summary>
		/// Writes "yyyy-MM-dd HH:mm:ss.fff", so sub-millisecond ticks and the DateTime Kind are not
		/// kept.
		/// </summary>
		public static string LASTLOGGEDIN_ConvertToString(DateTime? date) {
			if (date == null) {
				return null;
			}
			return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}
		
		public static string LASTSYNCTIME_PropertyName="LASTSYNCTIME";
		/// <summary>
		/// Same raw-text storage as LASTLOGGEDIN, and its typed getter fails the same way on
		/// unreadable text.
		/// </summary>
		[Column ("LASTSYNCTIME")]
		public string LASTSYNCTIME_raw { get; set; }

		[Ignore]
		public DateTime? LASTSYNCTIME {
			get {
				if (LASTSYNCTIME_raw == null) {
					return null;
				}
				return DateTime.Parse(LASTSYNCTIME_raw);
			}
			set {
				SetProperty(LASTSYNCTIME_raw, LASTSYNCTIME_ConvertToString(value), (val) => {
					LASTSYNCTIME_raw = val;
				}, LASTSYNCTIME_PropertyName);
			}

		}
		public static string LASTSYNCTIME_ConvertToString(DateTime? date) {
			if (date == null) {
				return null;
			}
			return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}

        /// <summary>
        /// Five fields, each followed by '|'; for example, ID 3 with only USERNAME "a" set gives
        /// "3|a||||". Both dates are reparsed from their raw text on the way.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ID.ToString());
            sb.Append("|");
		if (USERNAME != null)
			{
				sb.Append(USERNAME);
			}
            sb.Append("|");
		if (PASSWORD != null)
			{
				sb.Append(PASSWORD);
			}
            sb.Append("|");
		if (LASTLOGGEDIN != null)
			{
				sb.Append(LASTLOGGEDIN_ConvertToString(LASTLOGGEDIN));
			}
            sb.Append("|");
		if (LASTSYNCTIME != null)
			{
				sb.Append(LASTSYNCTIME_ConvertToString(LASTSYNCTIME));
			}
            sb.Append("|");
            return (sb.ToString());
        }

	}

		
}
