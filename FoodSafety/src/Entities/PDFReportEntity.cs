/*
 * Plain filter values for a PDF report: an optional date range, a ranch and a recipient email.
 */
using System;

namespace FoodSafety.Entities
{
    /// <summary>
    /// PDF report.
    /// </summary>
    public class PDFReportEntity
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string Ranch { get; set; }
        public string Email { get; set; }
    }
}
