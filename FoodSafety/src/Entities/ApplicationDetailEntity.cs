/*
 * Holds one application record for data binding. Most editable fields raise change notifications
 * through the base class, and a few read-only values are derived from other fields. Dosis is
 * computed as TotalAmount divided by Hectare. Setting Hectare also pushes a recomputed dose and
 * the new hectare value into each product in ProductList. Labels come from the display text
 * service passed to the constructor. Setters that feed a derived property raise a notification for
 * that property too, so bound views refresh both values.
 */
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;
using System;
using System.Collections.ObjectModel;

namespace FoodSafety.Entities
{
    /// <summary>
    /// Represents the table 'FieldApplicationDetail'
    /// </summary>
    public class ApplicationDetailEntity : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Source of the label text for the Bind Text properties; it is read on every get and never
        /// cached here.
        /// </summary>
        private readonly IDisplayTextService _displayTextService;

        public ApplicationDetailEntity(IDisplayTextService displayTextService)
        {
            _displayTextService = displayTextService;
        }

        /// <summary>
        /// Auto-properties such as this one raise no change notification, so bound views are not
        /// told when they change after binding.
        /// </summary>
        public string Pesticide { get; set; }
        public string Productco
        {
            get
            {
                return _productco;
            }
            set
            {
                _productco = value;
                OnPropertyChanged(nameof(Productco));
            }
        }

        private string _hectare;
        /// <summary>
        /// Read-only dose per hectare, recomputed on every read with no backing field. Both strings
        /// go through Helpers.ConvertStringToDecimalSafe, and a null string stays null. For
        /// TotalAmount "10" and Hectare "4" the division gives 2.5, which N2 formats with two
        /// decimals, such as "2.50".
        /// </summary>
        public string Dosis
        {
            get
            {
                var ta = TotalAmount == null ? (decimal?)null : Helpers.ConvertStringToDecimalSafe(TotalAmount);
                var ha = Hectare == null ? (decimal?)null : Helpers.ConvertStringToDecimalSafe(Hectare);
                // A zero in either value returns an empty string, which also avoids a division by
                // zero. A null value does not equal 0, so it falls through, the lifted division
                // yields null, and the result is null rather than empty.
                if (ta == 0 || ha == 0)
                    return string.Empty;

                return ((ta / ha)?.ToString("N2"));
            }
        }
        public string TotalAmount
        {
            get
            {
                return _totalAmount;
            }
            set
            {
                // Dosis is notified as well, because it is derived from this value.
                _totalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));
                OnPropertyChanged(nameof(Dosis));
            }
        }
        public string Hectare
        {
            get
            {
                return _hectare;
            }
            set
            {
                // The order matters: the field is stored first, because
                // UpdateProductsOnHectareChange reads Hectare to recompute each product's dose.
                _hectare = value;
                OnPropertyChanged(nameof(Hectare));
                OnPropertyChanged(nameof(Dosis));
                UpdateProductsOnHectareChange();
            }
        }
        public string TechnicianName { get; set; }
        public string Plaga
        {
            get
            {
                return _plaga;
            }
            set
            {
                _plaga = value;
                OnPropertyChanged(nameof(Plaga));
            }
        }
        public string Temperature { get; set; }
        public string IntervaloDeEntrada
        {
            get
            {
                return _intervaloDeEntrada;
            }
            set
            {
                _intervaloDeEntrada = value;
                OnPropertyChanged(nameof(IntervaloDeEntrada));
            }
        }
        public string OperatorName { get; set; }
        public string DiasACosecha
        {
            get
            {
                return _diasACosecha;
            }
            set
            {
                _diasACosecha = value;
                OnPropertyChanged(nameof(DiasACosecha));
            }
        }
        public string Macuinaria { get; set; }
        public bool IsNotAnApplication
        {
            get
            {
                return _isNotAnApplication;
            }
            set
            {
                _isNotAnApplication = value;
                // IsAnApplication has no setter of its own, so it is refreshed only through this
                // notification.
                OnPropertyChanged(nameof(IsNotAnApplication));
                OnPropertyChanged(nameof(IsAnApplication));
            }
        }
        public DateTime EndDate { get; set; }
        public string SecondMetrics { get; set; }
        public string Variedad { get; set; }
        public int PartnerDetailId { get; set; }
        public DateTime StartDate { get; set; }
        public bool IsDSARanch
        {
            get
            {
                return _isDsaRanch;
            }
            set
            {
                // IsAlternateRanch is the inverse of this flag, so it is notified whenever the
                // flag is set.
                _isDsaRanch = value;
                OnPropertyChanged(nameof(IsDSARanch));
                OnPropertyChanged(nameof(IsAlternateRanch));
            }
        }
        public string AlternativeRanchIdentifier
        {
            get
            {
                return _alternativeRanchIdentifier;
            }
            set
            {
                _alternativeRanchIdentifier = value;
                OnPropertyChanged(nameof(AlternativeRanchIdentifier));
            }
        }
        public string DsaRanchName
        {
            get
            {
                return _dsaRanchName;
            }
            set
            {
                _dsaRanchName = value;
                OnPropertyChanged(nameof(DsaRanchName));
            }
        }
        public string Metrics { get; set; }
        public string Bloques { get; set; }
        public string Metodo
        {
            get
            {
                return _metodo;
            }
            set
            {
                _metodo = value;
                OnPropertyChanged(nameof(Metodo));
            }
        }
        public DateTime? StartDateTime
        {
            get
            {
                return _startDateTime;
            }
            set
            {
                _startDateTime = value;
                OnPropertyChanged(nameof(StartDateTime));
            }
        }
        public DateTime? EndDateTime
        {
            get
            {
                return _endDateTime;
            }
            set
            {
                _endDateTime = value;
                OnPropertyChanged(nameof(EndDateTime));
            }
        }
        public string WeatherCondition
        {
            get
            {
                return _weatherCondition;
            }
            set
            {
                _weatherCondition = value;
                OnPropertyChanged(nameof(WeatherCondition));
            }
        }
        public string Finalidad
        {
            get
            {
                return _finalidad;
            }
            set
            {
                _finalidad = value;
                OnPropertyChanged(nameof(Finalidad));
            }
        }

        public string StartDateString
        {
            get
            {
                // Month and day appear without leading zeros. In a .NET custom format, '/' becomes
                // the current culture's date separator.
                return StartDate.ToString("M/d/yyyy");
            }
        }
        public string EndDateString
        {
            get
            {
                return EndDate.ToString("M/d/yyyy");
            }
        }

        public ObservableCollection<ProductEntity> ProductList
        {
            // When no list has been assigned, each read returns a new empty collection that is not
            // kept in the field, so items added to it are not retained until a list is set through
            // the setter.
            get { return _productList ?? new ObservableCollection<ProductEntity>(); }
            set { _productList = value; OnPropertyChanged(nameof(ProductList)); }
        }
        public bool IsAlternateRanch
        {
            get
            {
                // This value is computed on each read and has no setter.
                return !IsDSARanch;
            }
        }
        public bool IsAnApplication
        {
            get
            {
                return !IsNotAnApplication;
            }
        }

        #region Bind Text
        public string NoApplicationText
        {
            get
            {
                // Each label property returns the service's current text on every read and raises
                // no notification of its own.
                return _displayTextService.NoApplication;
            }
        }
        public string RanchText
        {
            get
            {
                return _displayTextService.Ranch;
            }
        }
        public string StartDateText
        {
            get
            {
                return _displayTextService.StartDate;
            }
        }
        public string StartTimeText
        {
            get
            {
                return _displayTextService.StartTime;
            }
        }
        public string TradeNameText
        {
            get
            {
                return _displayTextService.TradeName;
            }
        }
        public string AlternativeRanchIdentifierShortText
        {
            get
            {
                return _displayTextService.AlternativeRanchIdentifierShortText;
            }
        }
        #endregion

        /// <summary>
        /// Update products on hectare change.
        /// </summary>
        private void UpdateProductsOnHectareChange()
        {
            // Count goes through the ProductList getter, so when no list has been assigned the
            // loop sees an empty collection and does nothing.
            if (ProductList.Count > 0)
            {
                foreach (var item in ProductList)
                {
                    if (item != null)
                    {
                        // Both values are parsed again for each product. A null string stays null,
                        // and null does not equal 0 in the check below.
                        var itemTa = item.TotalAmount == null ? (decimal?)null : Helpers.ConvertStringToDecimalSafe(item.TotalAmount);
                        var ha = Hectare == null ? (decimal?)null : Helpers.ConvertStringToDecimalSafe(Hectare);
                        // A product whose total parses to zero, or a hectare that parses to zero,
                        // is skipped entirely and keeps its old Dose and Hectare.
                        if (itemTa != 0 && ha != 0)
                        {
                            // Example: a product TotalAmount of "6" with Hectare "3" sets Dose to
                            // 2, formatted N2. If either value is null, Dose becomes null.
                            item.Dose = (itemTa / ha)?.ToString("N2");
                            // Copying the hectare lets the product's own TotalAmount setter later
                            // recompute its dose against the same area.
                            item.Hectare = Hectare;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These are the backing fields for the notifying properties above. _hectare is declared
        /// earlier, next to Dosis.
        /// </summary>
        private string _productco;
        private string _totalAmount;
        private string _plaga;
        private string _intervaloDeEntrada;
        private string _diasACosecha;
        private bool _isNotAnApplication;
        private bool _isDsaRanch;
        private string _alternativeRanchIdentifier;
        private string _dsaRanchName;
        private string _metodo;
        private DateTime? _startDateTime;
        private DateTime? _endDateTime;
        private string _weatherCondition;
        private string _finalidad;
        private ObservableCollection<ProductEntity> _productList;
    }
}
