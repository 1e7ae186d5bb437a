/*
 * Contract for the report-request view model. It holds a main email address, a collection of extra
 * emails with add and delete commands, a from and to date range, and the selected ranches held as
 * one string.
 */
using FoodSafety.Common;
using FoodSafety.Entities;
using System;
using System.Collections.ObjectModel;

namespace FoodSafety.ViewModels.Interfaces
{
    public interface IPDFReportViewModel : IViewModel, IBaseViewModel
    {
        string EmailText { get; }
        string Email { get; set; }
        string FromDateText { get; }
        string ToDateText { get; }
        string GenerateReportText { get; }
        DateTime FromDate { get; set; }
        DateTime ToDate { get; set; }
        string RanchText { get; }
        string SelectedRanches { get; set; }
        AsyncRelayCommand SelectRanchCommand { get; }
        AsyncRelayCommand GenerateReportCommand { get; }
        AsyncRelayCommand AddEmailCommand { get; }
        AsyncRelayCommand DeleteEmailCommand { get; }
        string DateText { get; }
        /// <summary>
        /// IsDateVisible can be set from outside, while IsGenerateButtonEnabled is read-only and
        /// left wholly to the implementation.
        /// </summary>
        bool IsDateVisible { get; set; }
        bool IsGenerateButtonEnabled { get; }
        string SelectRanchText { get; }
        string RanchLabelText { get; }
        ObservableCollection<EmailEntity> AdditionalEmails { get; set; }
        string AddEmailText { get; }
    }
}
