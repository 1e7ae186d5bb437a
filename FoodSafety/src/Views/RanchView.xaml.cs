/*
 * Ties a ranch page to its injected view model, which is both stored and set as the binding
 * context. Only the overload taking a command does work, by passing that command on to the view
 * model.
 */
using System;
using System.Threading.Tasks;
using FoodSafety.Common;
using FoodSafety.ViewModels.Interfaces;
using FoodSafety.Views.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FoodSafety.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RanchView : IRanchView
	{
		private readonly IRanchViewModel _ranchViewModel;

		public RanchView(IRanchViewModel ranchViewModel)
		{
			InitializeComponent();

			BindingContext = _ranchViewModel = ranchViewModel;

			BindablePage = this;
		}

		public Page BindablePage { get; }

		public Task Initialize()
		{
			// Returns an already completed task without touching the view model.
			return Task.CompletedTask;
		}

		public async Task Initialize(AsyncRelayCommand updateSelectedRanchCommand)
		{
			await _ranchViewModel.Initialize(updateSelectedRanchCommand);
		}
	}
}
