using System.Collections.Generic;
using System.Linq;

using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.Plugins.Messenger;

using FoodSafety.Core.Messages;

using Newtonsoft.Json;
using ZXing.Mobile;

namespace FoodSafety.Core.Models
{
    /// <summary>
    /// One step of a task. A drop-down step offers Values, a text step takes any value; either way
    /// the captured value is SelectedValue. A scannable step is done once its Barcode is scanned.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TaskField
    {
        /// <summary>
        /// The "nothing chosen yet" entry a drop-down starts with; it never counts as a value.
        /// </summary>
        public const string DefaultDropDownString = "Please Select";

        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("required")]
        public bool Required { get; set; }
        [JsonProperty("isDropDown")]
        public bool IsDropDown { get; set; }
        [JsonProperty("values")]
        public List<TaskValue> Values { get; set; } = new List<TaskValue>();
        [JsonProperty("selectedValue")]
        public TaskValue SelectedValue { get; set; } = new TaskValue();
        [JsonProperty("comment")]
        public string Comment { get; set; }
        [JsonProperty("scannableStep")]
        public bool ScannableStep { get; set; }
        [JsonProperty("barcode")]
        public string Barcode { get; set; }
        [JsonProperty("scanned")]
        public bool Scanned { get; set; }

        public MvxColor BackgroundColor { get; set; }

        public bool PassesRequirements()
        {
            if (ScannableStep && !Scanned)
                return false;
            var value = SelectedValue?.Value;
            return !Required || (!string.IsNullOrWhiteSpace(value) && value != DefaultDropDownString);
        }

        /// <summary>
        /// Scans a QR code and marks the step scanned when it matches Barcode (trimmed,
        /// case-sensitive, as a task's target barcode); a cancelled or wrong scan is a bad scan.
        /// </summary>
        public async System.Threading.Tasks.Task ScanFieldBarcode()
        {
            var options = new MobileBarcodeScanningOptions
            {
                AutoRotate = true,
                TryHarder = true,
                PossibleFormats = new List<ZXing.BarcodeFormat>() { ZXing.BarcodeFormat.QR_CODE }
            };
            var result = await new MobileBarcodeScanner().Scan(options);
            if (result != null && result.Text.Trim() == (Barcode ?? "").Trim())
                Scanned = true;
            else
                Mvx.Resolve<IMvxMessenger>().Publish(new BadBarcodeScanMessage(this));
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class TaskValue
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
