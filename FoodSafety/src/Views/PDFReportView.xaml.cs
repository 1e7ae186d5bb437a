/*
 * Compiled-XAML page whose bindings resolve against an injected view model; its Initialize method
 * only awaits that view model's own Initialize.
 */
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FoodSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFReportView : ContentPage, IPDFReportView
    {
        private readonly IPDFReportViewModel _pdfReportViewModel;

        public PDFReportView(IPDFReportViewModel pdfReportViewModel)
        {
            InitializeComponent();
            // One chained assignment makes the XAML bindings and Initialize use the same view
            // model instance.
            BindingContext = _pdfReportViewModel = pdfReportViewModel;
            // Exposes the page itself through the interface.
            BindablePage = this;
        }

        public Page BindablePage { get; }

        public async Task Initialize()
        {
            await _pdfReportViewModel.Initialize();
        }
    }
}
