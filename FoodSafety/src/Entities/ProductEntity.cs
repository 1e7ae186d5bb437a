/*
 * Represents one product line within an application, and most of its edits notify bound views.
 * Setting TotalAmount recomputes Dose from the Hectare already stored on the product.
 * ApplicationDetailEntity can also set Dose and Hectare directly when its own hectare changes.
 * Label text comes from the injected display text service.
 */
using FoodSafety.Common;
using FoodSafety.Services.Interfaces;

namespace FoodSafety.Entities
{
    /// <summary>
    /// Product entity
    /// </summary>
    public class ProductEntity : BaseNotifyPropertyChanged
    {
        private readonly IDisplayTextService _displayTextService;

        public ProductEntity(IDisplayTextService displayTextService)
        {
            _displayTextService = displayTextService;
        }

        public string TradeName
        {
            get { return _tradeName; }
            set { _tradeName = value; OnPropertyChanged(nameof(TradeName)); }
        }

        public string TotalAmount
        {
            get { return _totalAmount; }
            set
            {
                _totalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));

                // Hectare is only read here and raises no notification, so it must be set before
                // TotalAmount; setting it afterwards does not recompute Dose.
                var ta = TotalAmount == null ? (decimal?)null : Helpers.ConvertStringToDecimalSafe(TotalAmount);
                var ha = Hectare == null ? (decimal?)null : Helpers.ConvertStringToDecimalSafe(Hectare);

                // A null value counts as nonzero, so the lifted division gives a null Dose, while
                // a zero in either value clears Dose. Example: TotalAmount "9" with Hectare "2"
                // gives 4.5, formatted N2.
                if (ta != 0 && ha != 0)
                {
                    Dose = (ta / ha)?.ToString("N2");
                }
                else
                {
                    Dose = null;
                }
            }
        }

        public string Dose
        {
            get
            {
                return _dose;
            }
            set
            {
                _dose = value;
                OnPropertyChanged(nameof(Dose));
            }
        }
        public string PestReason
        {
            get { return _pestReason; }
            set { _pestReason = value; OnPropertyChanged(nameof(PestReason)); }
        }
        public string MeasureUnit1
        {
            get { return _measureUnit1; }
            set { _measureUnit1 = value; OnPropertyChanged(nameof(MeasureUnit1)); }
        }
        public string MeasureUnit2
        {
            get { return _measureUnit2; }
            // Setting the second unit also overwrites the first with the same value, which raises
            // MeasureUnit1's notification too. Setting MeasureUnit1 alone leaves MeasureUnit2
            // untouched.
            set { _measureUnit2 = value; OnPropertyChanged(nameof(MeasureUnit2)); MeasureUnit1 = value; }
        }
        /// <summary>
        /// This property raises no notification. ApplicationDetailEntity writes it when the
        /// application's hectare changes.
        /// </summary>
        public string Hectare { get; set; }
        public string ActiveIngredient { get; set; }
        public string ReEntryInterval { get; set; }
        public string PreHarvestInterval { get; set; }
        public bool AddToProductListOnSave { get; set; }

        #region Bind Text
        /// <summary>
        /// Label properties return the service's current text on every read and raise no
        /// notification of their own.
        /// </summary>
        public string TradeNameText
        {
            get
            {
                return _displayTextService.TradeName;
            }
        }
        public string DoseText
        {
            get
            {
                return _displayTextService.DoseShortText;
            }
        }
        public string TotalAmountText
        {
            get
            {
                return _displayTextService.TotalAmount;
            }
        }
        public string MeasureUnitText
        {
            get
            {
                return _displayTextService.MeasureUnit1Text;
            }
        }
        #endregion

        private string _tradeName;
        private string _totalAmount;
        private string _dose;
        private string _pestReason;
        private string _measureUnit1;
        private string _measureUnit2;
    }
}
