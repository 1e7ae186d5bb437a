/*
 * Maps one row of the FSA_PARTNER_DETAIL SQLite table through sqlite-net attributes, and each
 * typed property's setter passes through the inherited SetProperty helper along with the column's
 * name. Dates and decimals are not stored in their own types. Each has a public raw column
 * property (a string or a long) that the database reads and writes, plus an [Ignore]d typed
 * property that converts to and from it on every access. Dates become fixed-format text and
 * decimals become longs scaled by one million, so both views share one backing value and stay in
 * step. ToString joins each column, in declaration order, into one pipe-delimited line.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using SQLite;

namespace FoodSafety.Models
{
    /// <summary>
    /// The Table attribute binds this class to the FSA_PARTNER_DETAIL table. Only public properties
    /// without [Ignore] become columns, so every typed date or decimal property reaches storage
    /// only through its _raw twin.
    /// </summary>
    [Table("FSA_PARTNER_DETAIL")]
    public class FSA_PARTNER_DETAIL : BaseModel
    {

        /// <summary>
        /// A parameterless constructor is what sqlite-net calls to build an instance before it
        /// fills in columns read from the database.
        /// </summary>
        public FSA_PARTNER_DETAIL()
        {
            // This turns off an inherited flag in BaseModel before any property is assigned. Its
            // effect lives in the base class, so check BaseModel before changing or removing this
            // line.
            NotifyIfPropertiesChange = false;
        }


        /// <summary>
        /// Each column has a public static name string like this one, equal to its Column name,
        /// which the setter hands to SetProperty. These fields are not readonly, so reassigning one
        /// changes the name every later setter reports.
        /// </summary>
        public static string PARTNER_DETAILID_PropertyName = "PARTNER_DETAILID";
        private int PARTNER_DETAILID_private;
        /// <summary>
        /// The auto-increment primary key lets the database generate the value when the row is
        /// inserted, so new records normally leave this at its default.
        /// </summary>
        [Column("PARTNER_DETAILID")][AutoIncrement][NotNull][PrimaryKey]
        public int PARTNER_DETAILID 
        {
            get { return this.PARTNER_DETAILID_private;  }
            // SetProperty receives the current value, the new value, a lambda that writes the
            // backing field, and the property name. Every simple property in this class follows
            // this pattern, so the field changes only when that lambda runs.
            set { SetProperty<int>(PARTNER_DETAILID_private, value, val => { PARTNER_DETAILID_private = val; },     PARTNER_DETAILID_PropertyName); }
        }


        public static string PARTNER_ID_PropertyName = "PARTNER_ID";
        private int PARTNER_ID_private;
        [Column("PARTNER_ID")][NotNull]
        public int PARTNER_ID
        {
            get { return this.PARTNER_ID_private;  }
            set { SetProperty<int>(PARTNER_ID_private, value, val => { PARTNER_ID_private = val; },     PARTNER_ID_PropertyName); }
        }


        public static string DSA_RANCHNAME_PropertyName = "DSA_RANCHNAME";
        /// <summary>
        /// Optional text columns start as null. ToString writes a null one as nothing between two
        /// separators.
        /// </summary>
        private string DSA_RANCHNAME_private = null;
        [Column("DSA_RANCHNAME")]
        public string DSA_RANCHNAME
        {
            get { return this.DSA_RANCHNAME_private;  }
            set { SetProperty<string>(DSA_RANCHNAME_private, value, val => { DSA_RANCHNAME_private = val; },     DSA_RANCHNAME_PropertyName); }
        }


        public static string FECHA_PropertyName = "FECHA";
        /// <summary>
        /// The date is kept in the database as text, and NotNull makes the column required. The
        /// typed FECHA getter below fills this in on first read when it is still null.
        /// </summary>
        [Column("FECHA")][NotNull]
        public string FECHA_raw
        {
            get;
            set;
        }
        /// <summary>
        /// The format keeps only whole milliseconds, so a round trip through this text drops any
        /// sub-millisecond ticks. For example, 2024-03-05 14:07:09.1234567 is stored as "2024-03-05
        /// 14:07:09.123". No offset or kind is written, so the value is read back with an
        /// unspecified kind.
        /// </summary>
        public static string FECHA_ConvertToString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
        } 
        /// <summary>
        /// [Ignore] keeps this typed view out of the table. All of its state lives in FECHA_raw.
        /// </summary>
        [Ignore]
        public DateTime FECHA
        {
            get
            {
                // Reading this property can write to it. When FECHA_raw is null, the getter
                // assigns DateTime.Now through the setter, which stores the formatted text. It
                // then returns the assigned DateTime.Now itself, not the reparsed text, so the
                // first read returns full precision and later reads return it truncated to
                // milliseconds. Otherwise it parses the stored text with DateTime.Parse, which
                // accepts the yyyy-MM-dd HH:mm:ss.fff form written by the setter.
                return
                    FECHA_raw == null ? FECHA = DateTime.Now :
                    DateTime.Parse(FECHA_raw);
            }
            set
            {
                // The value is formatted before SetProperty sees it, so the old and new values
                // compared are both strings at millisecond precision.
                SetProperty<string>(FECHA_raw, FECHA_ConvertToString(value), val => { FECHA_raw = val; }, FECHA_PropertyName);
            }
        }


        public static string PRODUCTCO_PropertyName = "PRODUCTCO";
        private string PRODUCTCO_private = null;
        [Column("PRODUCTCO")]
        public string PRODUCTCO
        {
            get { return this.PRODUCTCO_private;  }
            set { SetProperty<string>(PRODUCTCO_private, value, val => { PRODUCTCO_private = val; },     PRODUCTCO_PropertyName); }
        }


        /// <summary>
        /// The scale is 10^6 = 1,000,000, so the long column holds the decimal with six fixed
        /// fraction digits.
        /// </summary>
        static readonly long _DOSIS_scale = (long) Math.Pow(10, 6);
        public static string DOSIS_PropertyName = "DOSIS";
        [Column("DOSIS")]
        public long? DOSIS_raw
        {
            get;
            set;
        }

        /// <summary>
        /// The function multiplies by the scale in decimal, converts to double, and floors toward
        /// negative infinity. For example, 2.5 becomes 2,500,000, and 1.2345678 becomes 1,234,567.8
        /// and then 1,234,567, which reads back as 1.234567. Negative values also floor downward:
        /// -0.0000005 becomes -0.5 and then -1, which reads back as -0.000001. A decimal too large
        /// to multiply by the scale throws OverflowException from the decimal multiplication.
        /// </summary>
        public static long? DOSIS_ConvertToInt(decimal? arg_DOSIS)
        {
            // Null passes through as null, so a cleared decimal is stored as a null column rather
            // than zero.
            if (arg_DOSIS == null) return null;
            else return (long) Math.Floor((double) (arg_DOSIS.Value * _DOSIS_scale));
        } 
        [Ignore]
        public decimal? DOSIS
        {
            get
            {
                if (DOSIS_raw == null) return null;
                // Division is done in decimal, so the stored integer maps back exactly. For
                // example, 2,500,000 gives 2.5.
                return ((decimal) DOSIS_raw.Value) / _DOSIS_scale;
            }
            set
            {
                // The setter stores the scaled and floored long, so a value with more than six
                // fraction digits never reads back unchanged. Setting 0.1234569 stores 123,456 and
                // reads 0.123456.
                SetProperty<long?>(DOSIS_raw, DOSIS_ConvertToInt(value), val => { DOSIS_raw = val; }, DOSIS_PropertyName);
            }
        }


        /// <summary>
        /// UNIT uses the same six-digit fixed-point scheme as DOSIS, with its own scale field of
        /// 1,000,000.
        /// </summary>
        static readonly long _UNIT_scale = (long) Math.Pow(10, 6);
        public static string UNIT_PropertyName = "UNIT";
        [Column("UNIT")]
        public long? UNIT_raw
        {
            get;
            set;
        }

        /// <summary>
        /// This matches DOSIS_ConvertToInt: multiply by 1,000,000, floor through double, and map
        /// null to null.
        /// </summary>
        public static long? UNIT_ConvertToInt(decimal? arg_UNIT)
        {
            if (arg_UNIT == null) return null;
            else return (long) Math.Floor((double) (arg_UNIT.Value * _UNIT_scale));
        } 
        [Ignore]
        public decimal? UNIT
        {
            get
            {
                if (UNIT_raw == null) return null;
                return ((decimal) UNIT_raw.Value) / _UNIT_scale;
            }
            set
            {
                SetProperty<long?>(UNIT_raw, UNIT_ConvertToInt(value), val => { UNIT_raw = val; }, UNIT_PropertyName);
            }
        }


        public static string METRICS_PropertyName = "METRICS";
        private string METRICS_private = null;
        [Column("METRICS")]
        public string METRICS
        {
            get { return this.METRICS_private;  }
            set { SetProperty<string>(METRICS_private, value, val => { METRICS_private = val; },     METRICS_PropertyName); }
        }


        public static string BLOQUES_PropertyName = "BLOQUES";
        private string BLOQUES_private = null;
        [Column("BLOQUES")]
        public string BLOQUES
        {
            get { return this.BLOQUES_private;  }
            set { SetProperty<string>(BLOQUES_private, value, val => { BLOQUES_private = val; },     BLOQUES_PropertyName); }
        }


        /// <summary>
        /// ACRES is another six-digit fixed-point column. A value of 12.75 is stored as 12,750,000.
        /// </summary>
        static readonly long _ACRES_scale = (long) Math.Pow(10, 6);
        public static string ACRES_PropertyName = "ACRES";
        [Column("ACRES")]
        public long? ACRES_raw
        {
            get;
            set;
        }

        /// <summary>
        /// Conversion floors, so 0.0000019 acres is stored as 1 and reads back as 0.000001.
        /// </summary>
        public static long? ACRES_ConvertToInt(decimal? arg_ACRES)
        {
            if (arg_ACRES == null) return null;
            else return (long) Math.Floor((double) (arg_ACRES.Value * _ACRES_scale));
        } 
        [Ignore]
        public decimal? ACRES
        {
            get
            {
                if (ACRES_raw == null) return null;
                return ((decimal) ACRES_raw.Value) / _ACRES_scale;
            }
            set
            {
                SetProperty<long?>(ACRES_raw, ACRES_ConvertToInt(value), val => { ACRES_raw = val; }, ACRES_PropertyName);
            }
        }


        public static string CREATION_DATE_PropertyName = "CREATION_DATE";
        /// <summary>
        /// This is a required text date column with the same format and first-read stamping as
        /// FECHA.
        /// </summary>
        [Column("CREATION_DATE")][NotNull]
        public string CREATION_DATE_raw
        {
            get;
            set;
        }
        public static string CREATION_DATE_ConvertToString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
        } 
        [Ignore]
        public DateTime CREATION_DATE
        {
            get
            {
                // When the column is still null, the first read stamps the current time into
                // CREATION_DATE_raw. As a result, a record's creation time is the moment it was
                // first read or set, not necessarily the moment the object was constructed.
                return
                    CREATION_DATE_raw == null ? CREATION_DATE = DateTime.Now :
                    DateTime.Parse(CREATION_DATE_raw);
            }
            set
            {
                SetProperty<string>(CREATION_DATE_raw, CREATION_DATE_ConvertToString(value), val => { CREATION_DATE_raw = val; }, CREATION_DATE_PropertyName);
            }
        }


        public static string CREATED_BY_PropertyName = "CREATED_BY";
        private string CREATED_BY_private;
        /// <summary>
        /// This NotNull string column has no initializer and no typed wrapper. Callers must assign
        /// it before insert, and ToString appends it without a null check.
        /// </summary>
        [Column("CREATED_BY")][NotNull]
        public string CREATED_BY
        {
            get { return this.CREATED_BY_private;  }
            set { SetProperty<string>(CREATED_BY_private, value, val => { CREATED_BY_private = val; },     CREATED_BY_PropertyName); }
        }


        public static string LAST_UPDATE_DATE_PropertyName = "LAST_UPDATE_DATE";
        /// <summary>
        /// This is a required text date column, handled the same way as FECHA and CREATION_DATE.
        /// </summary>
        [Column("LAST_UPDATE_DATE")][NotNull]
        public string LAST_UPDATE_DATE_raw
        {
            get;
            set;
        }
        public static string LAST_UPDATE_DATE_ConvertToString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
        } 
        [Ignore]
        public DateTime LAST_UPDATE_DATE
        {
            get
            {
                // As with the other required dates, a null raw value is replaced by DateTime.Now
                // on first read. Any code path that reads this property, including ToString, can
                // therefore set it.
                return
                    LAST_UPDATE_DATE_raw == null ? LAST_UPDATE_DATE = DateTime.Now :
                    DateTime.Parse(LAST_UPDATE_DATE_raw);
            }
            set
            {
                SetProperty<string>(LAST_UPDATE_DATE_raw, LAST_UPDATE_DATE_ConvertToString(value), val => { LAST_UPDATE_DATE_raw = val; }, LAST_UPDATE_DATE_PropertyName);
            }
        }


        public static string LAST_UPDATED_BY_PropertyName = "LAST_UPDATED_BY";
        private string LAST_UPDATED_BY_private;
        /// <summary>
        /// LAST_UPDATED_BY has the same required, uninitialized shape as CREATED_BY.
        /// </summary>
        [Column("LAST_UPDATED_BY")][NotNull]
        public string LAST_UPDATED_BY
        {
            get { return this.LAST_UPDATED_BY_private;  }
            set { SetProperty<string>(LAST_UPDATED_BY_private, value, val => { LAST_UPDATED_BY_private = val; },     LAST_UPDATED_BY_PropertyName); }
        }


        public static string METRICS2_PropertyName = "METRICS2";
        private string METRICS2_private = null;
        [Column("METRICS2")]
        public string METRICS2
        {
            get { return this.METRICS2_private;  }
            set { SetProperty<string>(METRICS2_private, value, val => { METRICS2_private = val; },     METRICS2_PropertyName); }
        }


        public static string VARIEDAD_PropertyName = "VARIEDAD";
        private string VARIEDAD_private = null;
        [Column("VARIEDAD")]
        public string VARIEDAD
        {
            get { return this.VARIEDAD_private;  }
            set { SetProperty<string>(VARIEDAD_private, value, val => { VARIEDAD_private = val; },     VARIEDAD_PropertyName); }
        }


        public static string PLAGA_PropertyName = "PLAGA";
        private string PLAGA_private = null;
        [Column("PLAGA")]
        public string PLAGA
        {
            get { return this.PLAGA_private;  }
            set { SetProperty<string>(PLAGA_private, value, val => { PLAGA_private = val; },     PLAGA_PropertyName); }
        }


        public static string METODO_PropertyName = "METODO";
        private string METODO_private = null;
        [Column("METODO")]
        public string METODO
        {
            get { return this.METODO_private;  }
            set { SetProperty<string>(METODO_private, value, val => { METODO_private = val; },     METODO_PropertyName); }
        }


        public static string MACUINARIA_PropertyName = "MACUINARIA";
        private string MACUINARIA_private = null;
        [Column("MACUINARIA")]
        public string MACUINARIA
        {
            get { return this.MACUINARIA_private;  }
            set { SetProperty<string>(MACUINARIA_private, value, val => { MACUINARIA_private = val; },     MACUINARIA_PropertyName); }
        }


        public static string INTERVALO_DE_ENTRADA_PropertyName = "INTERVALO_DE_ENTRADA";
        private string INTERVALO_DE_ENTRADA_private = null;
        [Column("INTERVALO_DE_ENTRADA")]
        public string INTERVALO_DE_ENTRADA
        {
            get { return this.INTERVALO_DE_ENTRADA_private;  }
            set { SetProperty<string>(INTERVALO_DE_ENTRADA_private, value, val => { INTERVALO_DE_ENTRADA_private = val; },     INTERVALO_DE_ENTRADA_PropertyName); }
        }


        /// <summary>
        /// This day count is stored as free text, not a number, so no numeric conversion or
        /// validation happens here.
        /// </summary>
        public static string DIAS_A_COSECHA_PropertyName = "DIAS_A_COSECHA";
        private string DIAS_A_COSECHA_private = null;
        [Column("DIAS_A_COSECHA")]
        public string DIAS_A_COSECHA
        {
            get { return this.DIAS_A_COSECHA_private;  }
            set { SetProperty<string>(DIAS_A_COSECHA_private, value, val => { DIAS_A_COSECHA_private = val; },     DIAS_A_COSECHA_PropertyName); }
        }


        public static string STARTTIME_PropertyName = "STARTTIME";
        /// <summary>
        /// Unlike the full dates, this column stores only a time of day as text. It is nullable,
        /// with no default stamping.
        /// </summary>
        [Column("STARTTIME")]
        public string STARTTIME_raw
        {
            get;
            set;
        }
        /// <summary>
        /// The format keeps the hour, minutes, seconds and seven fraction digits, dropping the date
        /// part. For example, 06:30:15.5000000 is stored for 6:30:15.5 on any day.
        /// </summary>
        public static string STARTTIME_ConvertToString(DateTime? date)
        {
            if (date == null) return null;
            else return date.Value.ToString("HH:mm:ss.fffffff");
        } 
        [Ignore]
        public DateTime? STARTTIME
        {
            get
            {
                // A null raw value stays null here, unlike the required date columns, which stamp
                // DateTime.Now.
                if (STARTTIME_raw == null) return null;
                // The stored text has no date, so DateTime.Parse fills in the current date. A
                // value saved on one day and read on another returns the same clock time on the
                // reading day.
                return DateTime.Parse(STARTTIME_raw);
            }
            set
            {
                SetProperty<string>(STARTTIME_raw, STARTTIME_ConvertToString(value), val => { STARTTIME_raw = val; }, STARTTIME_PropertyName);
            }
        }


        public static string ENDTIME_PropertyName = "ENDTIME";
        [Column("ENDTIME")]
        public string ENDTIME_raw
        {
            get;
            set;
        }
        /// <summary>
        /// ENDTIME is formatted as a time of day only, the same as STARTTIME_ConvertToString.
        /// </summary>
        public static string ENDTIME_ConvertToString(DateTime? date)
        {
            if (date == null) return null;
            else return date.Value.ToString("HH:mm:ss.fffffff");
        } 
        [Ignore]
        public DateTime? ENDTIME
        {
            get
            {
                if (ENDTIME_raw == null) return null;
                // As with STARTTIME, the parsed result carries the date the property is read, not
                // the date it was written.
                return DateTime.Parse(ENDTIME_raw);
            }
            set
            {
                SetProperty<string>(ENDTIME_raw, ENDTIME_ConvertToString(value), val => { ENDTIME_raw = val; }, ENDTIME_PropertyName);
            }
        }


        public static string PESTICIDE_PropertyName = "PESTICIDE";
        private string PESTICIDE_private = null;
        [Column("PESTICIDE")]
        public string PESTICIDE
        {
            get { return this.PESTICIDE_private;  }
            set { SetProperty<string>(PESTICIDE_private, value, val => { PESTICIDE_private = val; },     PESTICIDE_PropertyName); }
        }


        /// <summary>
        /// These report times are plain string columns with no conversion, unlike STARTTIME and
        /// ENDTIME, so their format is whatever callers store.
        /// </summary>
        public static string REPORT_STARTTIME_PropertyName = "REPORT_STARTTIME";
        private string REPORT_STARTTIME_private = null;
        [Column("REPORT_STARTTIME")]
        public string REPORT_STARTTIME
        {
            get { return this.REPORT_STARTTIME_private;  }
            set { SetProperty<string>(REPORT_STARTTIME_private, value, val => { REPORT_STARTTIME_private = val; },     REPORT_STARTTIME_PropertyName); }
        }


        public static string REPORT_ENDTIME_PropertyName = "REPORT_ENDTIME";
        private string REPORT_ENDTIME_private = null;
        [Column("REPORT_ENDTIME")]
        public string REPORT_ENDTIME
        {
            get { return this.REPORT_ENDTIME_private;  }
            set { SetProperty<string>(REPORT_ENDTIME_private, value, val => { REPORT_ENDTIME_private = val; },     REPORT_ENDTIME_PropertyName); }
        }


        public static string TECHNICIAN_NAME_PropertyName = "TECHNICIAN_NAME";
        private string TECHNICIAN_NAME_private = null;
        [Column("TECHNICIAN_NAME")]
        public string TECHNICIAN_NAME
        {
            get { return this.TECHNICIAN_NAME_private;  }
            set { SetProperty<string>(TECHNICIAN_NAME_private, value, val => { TECHNICIAN_NAME_private = val; },     TECHNICIAN_NAME_PropertyName); }
        }


        public static string TEMPERATURE_PropertyName = "TEMPERATURE";
        /// <summary>
        /// A nullable int maps directly to an integer column. Null means no reading, not zero.
        /// </summary>
        private int? TEMPERATURE_private = null;
        [Column("TEMPERATURE")]
        public int? TEMPERATURE
        {
            get { return this.TEMPERATURE_private;  }
            set { SetProperty<int?>(TEMPERATURE_private, value, val => { TEMPERATURE_private = val; },     TEMPERATURE_PropertyName); }
        }


        public static string WEATHER_CONDITION_PropertyName = "WEATHER_CONDITION";
        private string WEATHER_CONDITION_private = null;
        [Column("WEATHER_CONDITION")]
        public string WEATHER_CONDITION
        {
            get { return this.WEATHER_CONDITION_private;  }
            set { SetProperty<string>(WEATHER_CONDITION_private, value, val => { WEATHER_CONDITION_private = val; },     WEATHER_CONDITION_PropertyName); }
        }


        public static string OPERATOR_NAME_PropertyName = "OPERATOR_NAME";
        private string OPERATOR_NAME_private = null;
        [Column("OPERATOR_NAME")]
        public string OPERATOR_NAME
        {
            get { return this.OPERATOR_NAME_private;  }
            set { SetProperty<string>(OPERATOR_NAME_private, value, val => { OPERATOR_NAME_private = val; },     OPERATOR_NAME_PropertyName); }
        }


        public static string FINALIDAD_PropertyName = "FINALIDAD";
        private string FINALIDAD_private = null;
        [Column("FINALIDAD")]
        public string FINALIDAD
        {
            get { return this.FINALIDAD_private;  }
            set { SetProperty<string>(FINALIDAD_private, value, val => { FINALIDAD_private = val; },     FINALIDAD_PropertyName); }
        }


        public static string ENDDATE_PropertyName = "ENDDATE";
        /// <summary>
        /// ENDDATE is a required date column. It takes the same millisecond-precision text and
        /// first-read stamping as FECHA.
        /// </summary>
        [Column("ENDDATE")][NotNull]
        public string ENDDATE_raw
        {
            get;
            set;
        }
        public static string ENDDATE_ConvertToString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss.fff");
        } 
        [Ignore]
        public DateTime ENDDATE
        {
            get
            {
                // When the raw text is null, reading ENDDATE writes the current time, so ENDDATE
                // can never read as unset.
                return
                    ENDDATE_raw == null ? ENDDATE = DateTime.Now :
                    DateTime.Parse(ENDDATE_raw);
            }
            set
            {
                SetProperty<string>(ENDDATE_raw, ENDDATE_ConvertToString(value), val => { ENDDATE_raw = val; }, ENDDATE_PropertyName);
            }
        }


        public static string NOAPLICACION_PropertyName = "NOAPLICACION";
        /// <summary>
        /// A nullable bool distinguishes unset (null) from an explicit false. ToString writes
        /// "True", "False" or nothing.
        /// </summary>
        private bool? NOAPLICACION_private = null;
        [Column("NOAPLICACION")]
        public bool? NOAPLICACION
        {
            get { return this.NOAPLICACION_private;  }
            set { SetProperty<bool?>(NOAPLICACION_private, value, val => { NOAPLICACION_private = val; },     NOAPLICACION_PropertyName); }
        }


        public static string POOLWEEKSTARTDATE_PropertyName = "POOLWEEKSTARTDATE";
        /// <summary>
        /// This optional full date has the same text format as FECHA, but null stays null and no
        /// default is stamped.
        /// </summary>
        [Column("POOLWEEKSTARTDATE")]
        public string POOLWEEKSTARTDATE_raw
        {
            get;
            set;
        }
        public static string POOLWEEKSTARTDATE_ConvertToString(DateTime? date)
        {
            if (date == null) return null;
            else return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
        } 
        [Ignore]
        public DateTime? POOLWEEKSTARTDATE
        {
            get
            {
                // This getter only reads. Null raw text gives null and never triggers a write, in
                // contrast to the required date getters.
                if (POOLWEEKSTARTDATE_raw == null) return null;
                return DateTime.Parse(POOLWEEKSTARTDATE_raw);
            }
            set
            {
                SetProperty<string>(POOLWEEKSTARTDATE_raw, POOLWEEKSTARTDATE_ConvertToString(value), val => { POOLWEEKSTARTDATE_raw = val; }, POOLWEEKSTARTDATE_PropertyName);
            }
        }


        public static string POOLWEEKENDDATE_PropertyName = "POOLWEEKENDDATE";
        [Column("POOLWEEKENDDATE")]
        public string POOLWEEKENDDATE_raw
        {
            get;
            set;
        }
        public static string POOLWEEKENDDATE_ConvertToString(DateTime? date)
        {
            if (date == null) return null;
            else return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
        } 
        [Ignore]
        public DateTime? POOLWEEKENDDATE
        {
            get
            {
                if (POOLWEEKENDDATE_raw == null) return null;
                return DateTime.Parse(POOLWEEKENDDATE_raw);
            }
            set
            {
                SetProperty<string>(POOLWEEKENDDATE_raw, POOLWEEKENDDATE_ConvertToString(value), val => { POOLWEEKENDDATE_raw = val; }, POOLWEEKENDDATE_PropertyName);
            }
        }


        public static string ISRANCHAVAILABLE_PropertyName = "ISRANCHAVAILABLE";
        private bool? ISRANCHAVAILABLE_private = null;
        [Column("ISRANCHAVAILABLE")]
        public bool? ISRANCHAVAILABLE
        {
            get { return this.ISRANCHAVAILABLE_private;  }
            set { SetProperty<bool?>(ISRANCHAVAILABLE_private, value, val => { ISRANCHAVAILABLE_private = val; },     ISRANCHAVAILABLE_PropertyName); }
        }


        public static string ALTERNATIVERANCHIDENTIFIER_PropertyName = "ALTERNATIVERANCHIDENTIFIER";
        private string ALTERNATIVERANCHIDENTIFIER_private = null;
        [Column("ALTERNATIVERANCHIDENTIFIER")]
        public string ALTERNATIVERANCHIDENTIFIER
        {
            get { return this.ALTERNATIVERANCHIDENTIFIER_private;  }
            set { SetProperty<string>(ALTERNATIVERANCHIDENTIFIER_private, value, val => { ALTERNATIVERANCHIDENTIFIER_private = val; },     ALTERNATIVERANCHIDENTIFIER_PropertyName); }
        }


        public static string LANDTYPE_PropertyName = "LANDTYPE";
        private string LANDTYPE_private = null;
        [Column("LANDTYPE")]
        public string LANDTYPE
        {
            get { return this.LANDTYPE_private;  }
            set { SetProperty<string>(LANDTYPE_private, value, val => { LANDTYPE_private = val; },     LANDTYPE_PropertyName); }
        }


        public static string DSA_SUBMISSION_DATE_PropertyName = "DSA_SUBMISSION_DATE";
        /// <summary>
        /// DSA_SUBMISSION_DATE is an optional full date, stored as millisecond-precision text and
        /// null until assigned.
        /// </summary>
        [Column("DSA_SUBMISSION_DATE")]
        public string DSA_SUBMISSION_DATE_raw
        {
            get;
            set;
        }
        public static string DSA_SUBMISSION_DATE_ConvertToString(DateTime? date)
        {
            if (date == null) return null;
            else return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
        } 
        [Ignore]
        public DateTime? DSA_SUBMISSION_DATE
        {
            get
            {
                if (DSA_SUBMISSION_DATE_raw == null) return null;
                return DateTime.Parse(DSA_SUBMISSION_DATE_raw);
            }
            set
            {
                SetProperty<string>(DSA_SUBMISSION_DATE_raw, DSA_SUBMISSION_DATE_ConvertToString(value), val => { DSA_SUBMISSION_DATE_raw = val; }, DSA_SUBMISSION_DATE_PropertyName);
            }
        }


        public static string LASTSTATUS_CHANGED_DATETIME_PropertyName = "LASTSTATUS_CHANGED_DATETIME";
        /// <summary>
        /// LASTSTATUS_CHANGED_DATETIME is also an optional date: null stays null, and a set value
        /// is truncated to milliseconds.
        /// </summary>
        [Column("LASTSTATUS_CHANGED_DATETIME")]
        public string LASTSTATUS_CHANGED_DATETIME_raw
        {
            get;
            set;
        }
        public static string LASTSTATUS_CHANGED_DATETIME_ConvertToString(DateTime? date)
        {
            if (date == null) return null;
            else return date.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
        } 
        [Ignore]
        public DateTime? LASTSTATUS_CHANGED_DATETIME
        {
            get
            {
                if (LASTSTATUS_CHANGED_DATETIME_raw == null) return null;
                return DateTime.Parse(LASTSTATUS_CHANGED_DATETIME_raw);
            }
            set
            {
                SetProperty<string>(LASTSTATUS_CHANGED_DATETIME_raw, LASTSTATUS_CHANGED_DATETIME_ConvertToString(value), val => { LASTSTATUS_CHANGED_DATETIME_raw = val; }, LASTSTATUS_CHANGED_DATETIME_PropertyName);
            }
        }


        public static string LAST_RESPONSE_PropertyName = "LAST_RESPONSE";
        private string LAST_RESPONSE_private = null;
        [Column("LAST_RESPONSE")]
        public string LAST_RESPONSE
        {
            get { return this.LAST_RESPONSE_private;  }
            set { SetProperty<string>(LAST_RESPONSE_private, value, val => { LAST_RESPONSE_private = val; },     LAST_RESPONSE_PropertyName); }
        }


        public static string ERRORMESSAGE_PropertyName = "ERRORMESSAGE";
        private string ERRORMESSAGE_private = null;
        [Column("ERRORMESSAGE")]
        public string ERRORMESSAGE
        {
            get { return this.ERRORMESSAGE_private;  }
            set { SetProperty<string>(ERRORMESSAGE_private, value, val => { ERRORMESSAGE_private = val; },     ERRORMESSAGE_PropertyName); }
        }


        public static string TIMEZONE_PropertyName = "TIMEZONE";
        private string TIMEZONE_private = null;
        [Column("TIMEZONE")]
        public string TIMEZONE
        {
            get { return this.TIMEZONE_private;  }
            set { SetProperty<string>(TIMEZONE_private, value, val => { TIMEZONE_private = val; },     TIMEZONE_PropertyName); }
        }


        public static string LAST_STATUSCODE_PropertyName = "LAST_STATUSCODE";
        private string LAST_STATUSCODE_private = null;
        [Column("LAST_STATUSCODE")]
        public string LAST_STATUSCODE
        {
            get { return this.LAST_STATUSCODE_private;  }
            set { SetProperty<string>(LAST_STATUSCODE_private, value, val => { LAST_STATUSCODE_private = val; },     LAST_STATUSCODE_PropertyName); }
        }


        /// <summary>
        /// HECTARE uses the same one-million scale, so 3.2 hectares is stored as 3,200,000.
        /// </summary>
        static readonly long _HECTARE_scale = (long) Math.Pow(10, 6);
        public static string HECTARE_PropertyName = "HECTARE";
        [Column("HECTARE")]
        public long? HECTARE_raw
        {
            get;
            set;
        }

        /// <summary>
        /// Flooring through double applies here too. 0.0000009 hectares is stored as 0 and reads
        /// back as 0, not null.
        /// </summary>
        public static long? HECTARE_ConvertToInt(decimal? arg_HECTARE)
        {
            if (arg_HECTARE == null) return null;
            else return (long) Math.Floor((double) (arg_HECTARE.Value * _HECTARE_scale));
        } 
        [Ignore]
        public decimal? HECTARE
        {
            get
            {
                if (HECTARE_raw == null) return null;
                return ((decimal) HECTARE_raw.Value) / _HECTARE_scale;
            }
            set
            {
                SetProperty<long?>(HECTARE_raw, HECTARE_ConvertToInt(value), val => { HECTARE_raw = val; }, HECTARE_PropertyName);
            }
        }


        /// <summary>
        /// DOSE_PER_HECTARE uses the same one-million fixed-point scale as the other decimal
        /// columns.
        /// </summary>
        static readonly long _DOSE_PER_HECTARE_scale = (long) Math.Pow(10, 6);
        public static string DOSE_PER_HECTARE_PropertyName = "DOSE_PER_HECTARE";
        [Column("DOSE_PER_HECTARE")]
        public long? DOSE_PER_HECTARE_raw
        {
            get;
            set;
        }

        public static long? DOSE_PER_HECTARE_ConvertToInt(decimal? arg_DOSE_PER_HECTARE)
        {
            if (arg_DOSE_PER_HECTARE == null) return null;
            else return (long) Math.Floor((double) (arg_DOSE_PER_HECTARE.Value * _DOSE_PER_HECTARE_scale));
        } 
        [Ignore]
        public decimal? DOSE_PER_HECTARE
        {
            get
            {
                if (DOSE_PER_HECTARE_raw == null) return null;
                // Exact decimal division recovers the stored value. For example, 1,500,000 gives
                // 1.5.
                return ((decimal) DOSE_PER_HECTARE_raw.Value) / _DOSE_PER_HECTARE_scale;
            }
            set
            {
                SetProperty<long?>(DOSE_PER_HECTARE_raw, DOSE_PER_HECTARE_ConvertToInt(value), val => { DOSE_PER_HECTARE_raw = val; }, DOSE_PER_HECTARE_PropertyName);
            }
        }


        public static string ISSYNCED_PropertyName = "ISSYNCED";
        /// <summary>
        /// ISSYNCED is a three-state flag: null, true or false. It maps straight to the column.
        /// </summary>
        private bool? ISSYNCED_private = null;
        [Column("ISSYNCED")]
        public bool? ISSYNCED
        {
            get { return this.ISSYNCED_private;  }
            set { SetProperty<bool?>(ISSYNCED_private, value, val => { ISSYNCED_private = val; },     ISSYNCED_PropertyName); }
        }


        public static string PRODUCT_PropertyName = "PRODUCT";
        private string PRODUCT_private = null;
        [Column("PRODUCT")]
        public string PRODUCT
        {
            get { return this.PRODUCT_private;  }
            set { SetProperty<string>(PRODUCT_private, value, val => { PRODUCT_private = val; },     PRODUCT_PropertyName); }
        }


        /// <summary>
        /// Builds one line with every column in declaration order, each followed by "|", including
        /// the last, so a row with n columns yields n separators. Null optional values leave an
        /// empty slot, and fields are never quoted. Because it goes through the typed getters,
        /// calling this on a row whose required date text is null stamps DateTime.Now into that
        /// row.
        /// </summary>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();

            // The ints are always written, so an unsaved row shows 0 for its identifiers.
            b.Append(PARTNER_DETAILID.ToString());
            b.Append("|");
            b.Append(PARTNER_ID.ToString());
            b.Append("|");
            if (DSA_RANCHNAME != null) b.Append(DSA_RANCHNAME);
            b.Append("|");
            // Reading FECHA here may write DateTime.Now into FECHA_raw, and the value is
            // reformatted to millisecond text before it is appended.
            b.Append(FECHA_ConvertToString(FECHA));
            b.Append("|");
            if (PRODUCTCO != null) b.Append(PRODUCTCO);
            b.Append("|");
            // Decimals are appended through their default, culture-dependent ToString, so the
            // decimal separator depends on the current culture.
            if (DOSIS != null) b.Append(DOSIS);
            b.Append("|");
            if (UNIT != null) b.Append(UNIT);
            b.Append("|");
            if (METRICS != null) b.Append(METRICS);
            b.Append("|");
            if (BLOQUES != null) b.Append(BLOQUES);
            b.Append("|");
            if (ACRES != null) b.Append(ACRES);
            b.Append("|");
            b.Append(CREATION_DATE_ConvertToString(CREATION_DATE));
            b.Append("|");
            // No null check is needed here, since StringBuilder.Append with a null string appends
            // nothing, leaving an empty slot like the checked fields.
            b.Append(CREATED_BY);
            b.Append("|");
            b.Append(LAST_UPDATE_DATE_ConvertToString(LAST_UPDATE_DATE));
            b.Append("|");
            b.Append(LAST_UPDATED_BY);
            b.Append("|");
            if (METRICS2 != null) b.Append(METRICS2);
            b.Append("|");
            if (VARIEDAD != null) b.Append(VARIEDAD);
            b.Append("|");
            if (PLAGA != null) b.Append(PLAGA);
            b.Append("|");
            if (METODO != null) b.Append(METODO);
            b.Append("|");
            if (MACUINARIA != null) b.Append(MACUINARIA);
            b.Append("|");
            if (INTERVALO_DE_ENTRADA != null) b.Append(INTERVALO_DE_ENTRADA);
            b.Append("|");
            if (DIAS_A_COSECHA != null) b.Append(DIAS_A_COSECHA);
            b.Append("|");
            // Time-only columns are reformatted as hours to seven fraction digits, dropping the
            // date that the getter's parse added.
            if (STARTTIME != null) b.Append(STARTTIME_ConvertToString(STARTTIME));
            b.Append("|");
            if (ENDTIME != null) b.Append(ENDTIME_ConvertToString(ENDTIME));
            b.Append("|");
            if (PESTICIDE != null) b.Append(PESTICIDE);
            b.Append("|");
            if (REPORT_STARTTIME != null) b.Append(REPORT_STARTTIME);
            b.Append("|");
            if (REPORT_ENDTIME != null) b.Append(REPORT_ENDTIME);
            b.Append("|");
            if (TECHNICIAN_NAME != null) b.Append(TECHNICIAN_NAME);
            b.Append("|");
            if (TEMPERATURE != null) b.Append(TEMPERATURE);
            b.Append("|");
            if (WEATHER_CONDITION != null) b.Append(WEATHER_CONDITION);
            b.Append("|");
            if (OPERATOR_NAME != null) b.Append(OPERATOR_NAME);
            b.Append("|");
            if (FINALIDAD != null) b.Append(FINALIDAD);
            b.Append("|");
            b.Append(ENDDATE_ConvertToString(ENDDATE));
            b.Append("|");
            // Nullable bools are boxed and appended as "True" or "False".
            if (NOAPLICACION != null) b.Append(NOAPLICACION);
            b.Append("|");
            // Optional dates use their own formatter, so a null value leaves an empty slot instead
            // of stamping a default.
            if (POOLWEEKSTARTDATE != null) b.Append(POOLWEEKSTARTDATE_ConvertToString(POOLWEEKSTARTDATE));
            b.Append("|");
            if (POOLWEEKENDDATE != null) b.Append(POOLWEEKENDDATE_ConvertToString(POOLWEEKENDDATE));
            b.Append("|");
            if (ISRANCHAVAILABLE != null) b.Append(ISRANCHAVAILABLE);
            b.Append("|");
            if (ALTERNATIVERANCHIDENTIFIER != null) b.Append(ALTERNATIVERANCHIDENTIFIER);
            b.Append("|");
            if (LANDTYPE != null) b.Append(LANDTYPE);
            b.Append("|");
            if (DSA_SUBMISSION_DATE != null) b.Append(DSA_SUBMISSION_DATE_ConvertToString(DSA_SUBMISSION_DATE));
            b.Append("|");
            if (LASTSTATUS_CHANGED_DATETIME != null) b.Append(LASTSTATUS_CHANGED_DATETIME_ConvertToString(LASTSTATUS_CHANGED_DATETIME));
            b.Append("|");
            if (LAST_RESPONSE != null) b.Append(LAST_RESPONSE);
            b.Append("|");
            if (ERRORMESSAGE != null) b.Append(ERRORMESSAGE);
            b.Append("|");
            if (TIMEZONE != null) b.Append(TIMEZONE);
            b.Append("|");
            if (LAST_STATUSCODE != null) b.Append(LAST_STATUSCODE);
            b.Append("|");
            if (HECTARE != null) b.Append(HECTARE);
            b.Append("|");
            if (DOSE_PER_HECTARE != null) b.Append(DOSE_PER_HECTARE);
            b.Append("|");
            if (ISSYNCED != null) b.Append(ISSYNCED);
            b.Append("|");
            if (PRODUCT != null) b.Append(PRODUCT);
            // The trailing separator is written on purpose for the last field too, so splitting
            // the result on "|" gives one more element than there are columns.
            b.Append("|");

            return b.ToString();
        }
    }
}
