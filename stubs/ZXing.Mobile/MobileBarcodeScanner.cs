// Stand-in for ZXing.Net.Mobile's phone camera scanner. There is no camera: a scan returns the
// text a caller handed the stand-in camera with Present, or null (cancelled) when none is waiting.
// BarcodeFormat and Result come from the real ZXing.Net package.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool AutoRotate { get; set; }
        public bool TryHarder { get; set; }
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }

    public class MobileBarcodeScanner
    {
        static readonly ConcurrentQueue<string> held = new ConcurrentQueue<string>();

        /// <summary>Puts a code in front of the stand-in camera; the next scan reads it.</summary>
        public static void Present(string text) => held.Enqueue(text);

        public static void Initialize(object application)
        {
        }

        public Task<Result> Scan(MobileBarcodeScanningOptions options = null)
        {
            var format = options?.PossibleFormats.Count > 0 ? options.PossibleFormats[0] : BarcodeFormat.QR_CODE;
            return Task.FromResult(held.TryDequeue(out var text) ? new Result(text, null, null, format) : null);
        }
    }
}
