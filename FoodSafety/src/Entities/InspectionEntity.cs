/*
 * Holds one inspection record as a bindable object. Each settable property writes its backing
 * field and then raises a change notification. Read-only values that depend on other properties
 * (IsAlternateRanch, IsNotEditable, InspectionDateTime) are raised from the setters they depend
 * on. The IsDSARanch setter keeps Ranch and AltRanch from both holding values, while label texts
 * are read from an injected display-text service on every get. Copy builds a new instance over the
 * same service and replays every value through its setters.
 */
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using System;

namespace FoodSafety.Entities
{
    /// <summary>
    /// Inspection entity.
    /// </summary>
    public class InspectionEntity : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Copy hands this same instance to each copy, so a source and its copies always read their
        /// labels from one service.
        /// </summary>
        private readonly IDisplayTextService _displayTextService;

        /// <summary>
        /// Every Bind Text property reads from this service, so it must not be null when those
        /// properties are bound.
        /// </summary>
        public InspectionEntity(IDisplayTextService displayTextService)
        {
            _displayTextService = displayTextService;
        }

        /// <summary>
        /// Copy carries this value over unchanged, so an inspection and its copy have the same id.
        /// </summary>
        public int InspectionId
        {
            get
            {
                return _inspectionId;
            }
            set
            {
                _inspectionId = value;
                OnPropertyChanged(nameof(InspectionId));
            }
        }

        public string Valve
        {
            get
            {
                return _valve;
            }
            set
            {
                _valve = value;
                OnPropertyChanged(nameof(Valve));
            }
        }
        public string Hoop
        {
            get
            {
                return _hoop;
            }
            set
            {
                _hoop = value;
                OnPropertyChanged(nameof(Hoop));
            }
        }
        public string SamplePoint
        {
            get
            {
                return _samplePoint;
            }
            set
            {
                _samplePoint = value;
                OnPropertyChanged(nameof(SamplePoint));
            }
        }
        public bool IsDSARanch
        {
            get
            {
                return _isDsaRanch;
            }
            set
            {
                // The field is stored and both flags are raised before the other ranch field is
                // cleared, so a handler for IsDSARanch still sees the old Ranch and AltRanch
                // values. There is no equality check: setting true twice clears AltRanch both
                // times. The field starts as false without clearing Ranch, so both ranch fields
                // can hold values until this setter first runs.
                _isDsaRanch = value;
                OnPropertyChanged(nameof(IsDSARanch));
                OnPropertyChanged(nameof(IsAlternateRanch));

                // Only the ranch field that matches the chosen type is kept. Switching the type
                // clears the other field.
                if (IsDSARanch)
                    AltRanch = null;
                else
                    Ranch = null;
            }
        }
        /// <summary>
        /// This has no setter and no backing field, so it changes only through IsDSARanch, whose
        /// setter raises it.
        /// </summary>
        public bool IsAlternateRanch
        {
            get
            {
                return !IsDSARanch;
            }
        }
        public string SampledLeaf
        {
            get
            {
                return _sampledLeaf;
            }
            set
            {
                _sampledLeaf = value;
                OnPropertyChanged(nameof(SampledLeaf));
            }
        }
        public string PlagaOrDisease
        {
            get
            {
                return _plagaOrDisease;
            }
            set
            {
                _plagaOrDisease = value;
                OnPropertyChanged(nameof(PlagaOrDisease));
            }
        }
        public string Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }
        public string TotalSampleCount
        {
            get
            {
                return _totalSampleCount;
            }
            set
            {
                _totalSampleCount = value;
                OnPropertyChanged(nameof(TotalSampleCount));
            }
        }
        /// <summary>
        /// Setting this does not touch IsDSARanch. A value set here while IsDSARanch is true stays
        /// only until the next IsDSARanch assignment clears it.
        /// </summary>
        public string AltRanch
        {
            get
            {
                return _altRanch;
            }
            set
            {
                _altRanch = value;
                OnPropertyChanged(nameof(AltRanch));
            }
        }
        /// <summary>
        /// The IsDSARanch setter clears this whenever IsDSARanch is set to false, even if it was
        /// already false.
        /// </summary>
        public string Ranch
        {
            get
            {
                return _ranch;
            }
            set
            {
                _ranch = value;
                OnPropertyChanged(nameof(Ranch));
            }
        }
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                OnPropertyChanged(nameof(Comment));
            }
        }
        /// <summary>
        /// While this is null, InspectionDateTime returns an empty string whatever the date holds.
        /// </summary>
        public TimeSpan? InspectionTime
        {
            get
            {
                return _inspectionTime;
            }
            set
            {
                _inspectionTime = value;
                OnPropertyChanged(nameof(InspectionTime));
                // InspectionDateTime combines date and time, so a change to either one must
                // refresh it.
                OnPropertyChanged(nameof(InspectionDateTime));
            }
        }
        public DateTime? InspectionDate
        {
            get
            {
                return _inspectionDate;
            }
            set
            {

                _inspectionDate = value;
                OnPropertyChanged(nameof(InspectionDate));
                // Raised for the same reason as in InspectionTime.
                OnPropertyChanged(nameof(InspectionDateTime));
            }
        }

        /// <summary>
        /// The setter keeps the array reference it is given. Changing bytes inside that array
        /// raises no notification, and every copy made by Copy sees the change.
        /// </summary>
        public byte[] Photo
        {
            get
            {
                return _photo;
            }
            set
            {
                _photo = value;
                OnPropertyChanged(nameof(Photo));
            }
        }

        /// <summary>
        /// The field defaults to false, so a new instance reads as not editable and IsNotEditable
        /// as true until this is set.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                _isEditable = value;
                OnPropertyChanged(nameof(IsEditable));
                // IsNotEditable is derived from this flag and is raised with it.
                OnPropertyChanged(nameof(IsNotEditable));
            }
        }

        /// <summary>
        /// This is rebuilt from InspectionDate and InspectionTime on every get and has no setter.
        /// It is refreshed only through the notifications those two setters raise. The "/" and "tt"
        /// parts follow the current culture, so a culture with no AM/PM designator shows no suffix.
        /// </summary>
        public string InspectionDateTime
        {
            get
            {
                // Stays empty until both a date and a time are set.
                if (InspectionDate == null || InspectionTime == null)
                    return string.Empty;
                else
                {
                    // Only the date part of InspectionDate is used, and a time of one day or more
                    // rolls into later days. "hh" is a zero-padded 12-hour clock, so 14:05 shows
                    // as 02:05 with the culture's PM designator.
                    return (InspectionDate.Value.Date + (TimeSpan)InspectionTime).ToString("M/d/yyyy hh:mm tt");
                }
            }
        }
        public bool IsNotEditable
        {
            get
            {
                return !IsEditable;
            }
        }

        #region Bind Text
        /// <summary>
        /// Each label here is read from the service on every get and raises no notification. A text
        /// that changes inside the service shows only when a binding reads it again.
        /// </summary>
        public string ValveText
        {
            get
            {
                return _displayTextService.Valve;
            }
        }
        public string SamplePointText
        {
            get
            {
                return _displayTextService.SamplePoint;
            }
        }
        public string PlagaText
        {
            get
            {
                return _displayTextService.Plaga;
            }
        }
        public string QuantityText
        {
            get
            {
                return _displayTextService.Quantity;
            }
        }
        public string RanchText
        {
            get
            {
                return _displayTextService.Ranch;
            }
        }
        public string InspectionDateText
        {
            get
            {
                return _displayTextService.InspectionDate;
            }
        }
        /// <summary>
        /// Uses the same short alternative-ranch text as ApplicationDetailEntity.
        /// </summary>
        public string AltRanchText
        {
            get
            {
                return _displayTextService.AlternativeRanchIdentifierShortText;
            }
        }
        public string CommentText
        {
            get
            {
                return _displayTextService.Comment;
            }
        }
        #endregion

        /// <summary>
        /// Every initializer assignment goes through its setter, so the new instance raises a
        /// notification for each property while it is built. Because InspectionDate and
        /// InspectionTime are both assigned, InspectionDateTime is raised twice.
        /// </summary>
        public InspectionEntity Copy()
        {
            // Initializer assignments run in the order written. IsDSARanch comes after Ranch and
            // AltRanch, so its setter clears whichever ranch field does not match the type in the
            // copy. Photo is an array, so the copy refers to the same bytes as the source.
            return new InspectionEntity(_displayTextService)
            {
                Hoop = Hoop,
                Valve = Valve,
                Ranch = Ranch,
                Photo = Photo,
                Comment = Comment,
                AltRanch = AltRanch,
                Quantity = Quantity,
                IsDSARanch = IsDSARanch,
                IsEditable = IsEditable,
                SamplePoint = SamplePoint,
                SampledLeaf = SampledLeaf,
                InspectionId = InspectionId,
                InspectionDate = InspectionDate,
                InspectionTime = InspectionTime,
                PlagaOrDisease = PlagaOrDisease,
                TotalSampleCount = TotalSampleCount
            };
        }

        /// <summary>
        /// Backing fields start at their defaults: zero for the id, null for strings, dates, time
        /// and photo, and false for both flags.
        /// </summary>
        private int _inspectionId;
        private string _valve;
        private string _hoop;
        private string _samplePoint;
        private bool _isDsaRanch;
        private string _sampledLeaf;
        private string _plagaOrDisease;
        private string _quantity;
        private string _totalSampleCount;
        private string _altRanch;
        private string _ranch;
        private string _comment;
        private TimeSpan? _inspectionTime;
        private DateTime? _inspectionDate;
        private byte[] _photo;
        private bool _isEditable;
    }
}
