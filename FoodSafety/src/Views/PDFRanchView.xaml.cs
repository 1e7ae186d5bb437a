/*
 * Page that binds to an injected view model, exposes itself through BindablePage, and forwards
 * Initialize to that view model.
 */
using System.Threading.Tasks;
using FoodSafety.ViewModels;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Xamarin.Forms.Xaml;

namespace FoodSafety.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFRanchView : IPDFRanchView
    {
        private readonly IPDFRanchViewModel _pdfRanchViewModel;

        public PDFRanchView(IPDFRanchViewModel pdfRanchViewModel)
        {
            InitializeComponent();
            // The same instance serves as binding source and as the target of Initialize.
            BindingContext = _pdfRanchViewModel = pdfRanchViewModel;
            BindablePage = this;
        }

        public Xamarin.Forms.Page BindablePage { get; }

        public async Task Initialize()
        {
            // Callers' awaits finish only after the view model's initialization does, and its
            // exceptions reach them.
            await _pdfRanchViewModel.Initialize();
        }
    }
}
