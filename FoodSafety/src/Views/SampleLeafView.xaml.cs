/*
 * A Xamarin.Forms page whose bindings resolve against an injected view model, with initialization
 * that takes a command passed on to that view model.
 */
using FoodSafety.Common;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FoodSafety.Views
{
	public partial class SampleLeafView : ContentPage, ISampleLeafView
	{
		private readonly ISampleLeafViewModel _sampleLeafViewModel;
		
		public SampleLeafView(ISampleLeafViewModel sampleLeafViewModel)
		{
			InitializeComponent();
			// The same instance backs the bindings and the later Initialize call.
			BindingContext = _sampleLeafViewModel = sampleLeafViewModel;
			BindablePage = this;
		}

		public Page BindablePage { get; }
		/// <summary>
		/// Parameterless initialization finishes at once without touching the view model.
		/// </summary>
		public Task Initialize() => Task.CompletedTask;

		public async Task Initialize(AsyncRelayCommand updateSelectedSampleLeafCommand)
		{
			await _sampleLeafViewModel.Initialize(updateSelectedSampleLeafCommand);
		}
	}
}
