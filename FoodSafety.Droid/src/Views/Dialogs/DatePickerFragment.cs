/*
 * Wraps a calendar-style DatePickerDialog that opens on dateValue and reports the picked date to
 * the callback given to NewInstance.
 */
using System;
using Android.OS;
using Android.App;
using Android.Widget;

namespace FoodSafety.Droid.Views.Dialogs
{
    [Obsolete]
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {

        public static readonly string TAG = "X:" + typeof (DatePickerFragment).Name.ToUpper();

        public DateTime dateValue;

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected)
        {
            return new DatePickerFragment {_dateSelectedHandler = onDateSelected};
        }

        [Obsolete]
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {

            // Android months are zero-based, so March (Month 3) opens as 2. dateValue must be set
            // before showing, because the default DateTime would open the picker on 1 January of
            // year 1.
            var dialog = new DatePickerDialog(Activity, this, dateValue.Year, dateValue.Month - 1, dateValue.Day);

            dialog.DatePicker.SpinnersShown = false;
            dialog.DatePicker.CalendarViewShown = true;
            // Don't show week numbers
            dialog.DatePicker.CalendarView.ShowWeekNumber = false;

            return dialog;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Converts back to .NET months, so a picked monthOfYear of 2 becomes March.
            _dateSelectedHandler(new DateTime(year, monthOfYear + 1, dayOfMonth));
        }

        private Action<DateTime> _dateSelectedHandler = (d => { });
    }
}
