// Stand-in for the SignaturePad component (namespace SignaturePad): a pad on the Android stand-in
// that has no touch screen, so a caller hands it the strokes a finger would draw (AddStroke).
// IsBlank, Clear and GetImage (the strokes drawn into a bitmap of the asked size) work on those.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Color = Android.Graphics.Color;

namespace SignaturePad
{
    public class SignaturePadView : RelativeLayout
    {
        // The pad's drawing area on the stand-in's landscape screen, in pixels.
        const float PadWidth = 1800, PadHeight = 600;
        readonly List<PointF[]> strokes = new List<PointF[]>();

        public SignaturePadView(Context context) : this(context, null)
        {
        }

        public SignaturePadView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            ClearLabel = new TextView(context) { Text = "Clear" };
            ClearLabel.Click += (sender, e) => Clear();
            AddView(ClearLabel);
        }

        public Color BackgroundColor { get; set; } = Color.White;
        public Color StrokeColor { get; set; } = Color.Black;
        public float StrokeWidth { get; set; } = 2;
        public TextView ClearLabel { get; }
        public bool IsBlank => strokes.Count == 0;

        /// <summary>One stroke of the finger, as points on the pad (0..1800 x 0..600).</summary>
        public void AddStroke(params PointF[] points)
        {
            if (points.Length > 0)
                strokes.Add(points);
        }

        public void Clear() => strokes.Clear();

        /// <summary>
        /// The strokes drawn in strokeColor on fillColor into an image of the given size: the pad
        /// (or, when cropping, the strokes' bounds) is scaled to fit it.
        /// </summary>
        public Bitmap GetImage(Color strokeColor, Color fillColor, SizeF size, bool shouldCrop)
        {
            var image = Bitmap.CreateBitmap((int)size.Width, (int)size.Height, Bitmap.Config.Argb8888);
            image.EraseColor(fillColor);
            var points = strokes.SelectMany(s => s).ToList();
            var area = shouldCrop && points.Count > 0
                ? RectangleF.FromLTRB(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y))
                : new RectangleF(0, 0, PadWidth, PadHeight);
            float scale = Math.Min(size.Width / Math.Max(area.Width, 1), size.Height / Math.Max(area.Height, 1));
            float radius = Math.Max(0.5f, StrokeWidth * scale / 2);
            foreach (var stroke in strokes)
            {
                for (int i = 0; i < stroke.Length; i++)
                {
                    var from = stroke[Math.Max(0, i - 1)];
                    var to = stroke[i];
                    float length = Math.Max(Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y)) * scale;
                    for (float t = 0; t <= 1; t += 1 / Math.Max(1, length * 2))
                        Dot(image, (from.X + (to.X - from.X) * t - area.X) * scale, (from.Y + (to.Y - from.Y) * t - area.Y) * scale, radius, strokeColor);
                }
            }
            return image;
        }

        static void Dot(Bitmap image, float cx, float cy, float radius, Color color)
        {
            for (int y = (int)Math.Floor(cy - radius); y <= (int)Math.Ceiling(cy + radius); y++)
                for (int x = (int)Math.Floor(cx - radius); x <= (int)Math.Ceiling(cx + radius); x++)
                    if ((x - cx) * (x - cx) + (y - cy) * (y - cy) <= radius * radius)
                        image.SetPixel(x, y, color);
        }
    }
}
