/*
 * Checks the task model's display rules and the server formatting helpers on plain objects,
 * without starting the app. The tests cover the status colour and the missing-report text as flags
 * change, the created and completed text, the manager sign-off text and per-category counts, and
 * step requirements, including a step that has to be scanned. They also cover the time text and
 * how a signature string is split into chunks.
 */
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore.UI;
using FoodSafety.Core.Models;
using FoodSafety.Core.Utilities;
using Xunit;

namespace FoodSafety.Tests.Core
{
    public class TaskRulesTests
    {
        /// <summary>
        /// Starts with an empty Fields list, so that tests can add steps to it with AddRange.
        /// </summary>
        static Task NewTask() => new Task { Fields = new List<TaskField>() };

        [Fact]
        public void StatusColourFollowsPriorityAndNamesMissingReports()
        {
            var task = NewTask();
            task.Inprogress = true;
            task.Invalid = true;
            task.CorrectiveActionReportRequired = true;
            task.RootCauseAnalysisRequired = true;
            // With every flag set, Inprogress decides the colour, and the report text names both
            // missing reports, each one followed by a space.
            Assert.Equal(new MvxColor(51, 181, 225), task.BackgroundColor);
            Assert.Equal("Corrective action report required Root cause analysis required ", task.RequiredReportsText);

            task.Inprogress = false;
            // Once the task is no longer in progress, Invalid decides the colour and the report
            // text is empty.
            Assert.Equal(MvxColors.DarkGray, task.BackgroundColor);
            Assert.Equal("", task.RequiredReportsText);

            task.Invalid = false;
            task.Missed = true;
            // A missed task that needs a corrective action report names only that report, and this
            // time with no trailing space.
            Assert.Equal(new MvxColor(255, 68, 68), task.BackgroundColor);
            Assert.Equal("Corrective action report required", task.RequiredReportsText);

            task.Missed = false;
            task.Corrective = true;
            Assert.Equal(new MvxColor(170, 102, 204), task.BackgroundColor);
            // A completion time changes the colour even though Corrective is still set.
            task.CompletedTime = "101500";
            Assert.Equal(new MvxColor(153, 204, 0), task.BackgroundColor);
        }

        [Fact]
        public void CreateCompleteTextPrefersCompletionAndLabelsInvalidation()
        {
            var task = NewTask();
            Assert.Equal("", task.CreateCompleteText);

            // Dates are given as yyyyMMdd and times as HHmm. So 0005 reads as 12:05 AM and 1200 as
            // 12:00 PM, and four spaces separate the two parts.
            task.CreatedDate = "20140218";
            task.CreatedTime = "0005";
            task.CompleteByDate = "20140219";
            task.CompleteByTime = "1200";
            Assert.Equal("Created 2/18/2014 12:05 AM    Complete by 2/19/2014 12:00 PM", task.CreateCompleteText);

            task.CompletedDate = "20140219";
            // A completed time carries seconds: 133000 is shown as 1:30 PM. With Invalid set, the
            // second part reads Invalidated at that time instead of Complete by.
            task.CompletedTime = "133000";
            task.Invalid = true;
            Assert.Equal("Created 2/18/2014 12:05 AM    Invalidated 2/19/2014 1:30 PM", task.CreateCompleteText);
        }

        [Fact]
        public void ManagerSignOffIsShownAsDateWhoAndCount()
        {
            var task = NewTask();
            task.ManagerSigned = true;
            // The value is yyyyMMddHHmmss, so 20140218134405 is shown as 2/18/2014 1:44 PM, with
            // the seconds dropped.
            task.ManagerSignedWhen = "20140218134405";
            task.ManagerSignedWhom = "Mary Manager";
            Assert.Equal("Signed off 2/18/2014 1:44 PM by Mary Manager", task.SignedOffText);

            // A value too short to read as a date gives empty text rather than an error.
            task.ManagerSignedWhen = "2014";
            Assert.Equal("", task.SignedOffText);

            var category = new Category("101", "Food");
            Assert.False(category.ManagerSigned);
            Assert.Equal("", category.SignedOffText);
            category.Add(task);
            category.Add(NewTask());
            // The category counts its signed tasks, 1 of 2 here. MarkManagerSigned(true) then
            // signs every task, which makes the category itself signed.
            Assert.Equal("(1/2 signed off)", category.SignedOffText);
            Assert.False(category.ManagerSigned);
            category.MarkManagerSigned(true);
            Assert.True(category.ManagerSigned);
            Assert.Equal("(2/2 signed off)", category.SignedOffText);
        }

        [Fact]
        public async System.Threading.Tasks.Task FieldsMustHoldAChosenValueAndScannedSteps()
        {
            // The required drop-down still holds the default placeholder, so it fails. The text
            // step is optional. The scannable step fails until its barcode has been scanned.
            var dropDown = new TaskField { Required = true, IsDropDown = true, SelectedValue = new TaskValue { Value = TaskField.DefaultDropDownString } };
            var text = new TaskField { Required = false };
            var scan = new TaskField { ScannableStep = true, Barcode = "STEP-1" };
            var task = NewTask();
            task.Fields.AddRange(new[] { dropDown, text, scan });
            Assert.False(task.PassesRequirements());

            dropDown.SelectedValue = new TaskValue { Value = "Yes" };
            Assert.False(task.PassesRequirements());

            ZXing.Mobile.MobileBarcodeScanner.Present(" STEP-1 ");
            await scan.ScanFieldBarcode();
            Assert.True(task.PassesRequirements());
        }

        [Fact]
        public void TimesAndSignatureChunksAreFormattedForTheServer()
        {
            // Morning times keep a leading zero (0905 becomes 09:05 am), afternoon times do not
            // (1430 becomes 2:30 pm), noon is pm, and null gives an empty string.
            Assert.Equal("09:05 am", TimeUtilities.ParseTime("0905"));
            Assert.Equal("2:30 pm", TimeUtilities.ParseTime("1430"));
            Assert.Equal("12:00 pm", TimeUtilities.ParseTime("1200"));
            Assert.Equal("", TimeUtilities.ParseTime(null));

            // A string of 6001 characters is cut into pieces of 3000, giving lengths 3000, 3000
            // and 1. A null string gives a single empty piece.
            var chunks = StringUtilities.GenerateImageJArray(new string('a', 6001)).Select(t => t.ToString()).ToList();
            Assert.Equal(new[] { 3000, 3000, 1 }, chunks.Select(c => c.Length));
            Assert.Equal(new[] { "" }, StringUtilities.GenerateImageJArray(null).Select(t => t.ToString()));
        }
    }
}
