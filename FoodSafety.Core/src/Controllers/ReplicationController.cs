/*
 * Runs background synchronisation of tasks with the server through one shared controller.
 * StartReplicating arms a one-shot timer whose callback calls Replicate. Replicate either reports
 * being offline, queues itself behind a running pass, or logs in again if needed and then uploads
 * locally modified tasks or downloads tasks. Upload passes loop back through ContinueReplicating,
 * and download passes hand DoneReplicating to the fetch as its completion callback, which runs any
 * queued pass and publishes ReplicationCompleteMessage. The flags isReplicating, queuedReplication
 * and queuedValidation carry state between these calls.
 */
using System;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Entities;
using FoodSafety.Core.Services;
using FoodSafety.Core.Utilities;
using FoodSafety.Core.Messages;

namespace FoodSafety.Core.Controllers
{
	public class ReplicationController : IDisposable
	{
		// A one-shot timer built on Task.Delay; disposing it cancels the pending callback.
		internal sealed class Timer : System.Threading.CancellationTokenSource, IDisposable
		{
			/// <summary>
			/// The callback runs at most once. The continuation is limited to a delay that ran to
			/// completion, so cancelling the token before dueTime elapses drops it. The callback
			/// and its state reach the continuation as a tuple in the state argument.
			/// </summary>
			internal Timer(TimerCallback callback, object state, int dueTime, int period)
			{
				// Start the timer
				Task.Delay(dueTime, Token).ContinueWith(
					(t,s) => {
						var tuple = (Tuple<TimerCallback,object>)s;
						tuple.Item1(tuple.Item2);
					}, Tuple.Create(callback,state),
					System.Threading.CancellationToken.None, 
					TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
			}

			public void Dispose()
			{
				Cancel();
			}
		}

		internal delegate void TimerCallback(object state);

		private FoodSafety.Core.Services.IDataService dataService;
		private FoodSafety.Core.Services.IConnectionStatusService connectionStatusService;
		private IMvxMessenger messenger;
		private IIndicatorService indicator;
		private ISecurePersistance securePersistance;
		private Timer timer;
		/// <summary>
		/// isReplicating marks a pass in progress. queuedReplication asks DoneReplicating for one
		/// more pass. queuedValidation is set while offline and makes the next online pass log in
		/// again first.
		/// </summary>
		private bool isReplicating = false;
		private bool queuedReplication = false;
		private bool queuedValidation = false;
		private bool stopTimer = false;

		/// <summary>
		/// Lazy with a factory defaults to thread-safe creation, so Instance builds one controller
		/// on first access.
		/// </summary>
		private static readonly Lazy<ReplicationController> lazy = new Lazy<ReplicationController>(() => new ReplicationController());

		public static ReplicationController Instance { get { return lazy.Value; } }

		/// <summary>
		/// Each service property resolves its interface from the Mvx container on first use and
		/// caches it in the backing field.
		/// </summary>
		private IDataService DataService
		{
			get
			{
				dataService = dataService ?? Mvx.Resolve<IDataService>();
				return dataService;
			}
		}

		private IConnectionStatusService ConnectionStatusService
		{
			get
			{
				connectionStatusService = connectionStatusService ?? Mvx.Resolve<IConnectionStatusService>();
				return connectionStatusService;
			}
		}

		private IMvxMessenger Messenger
		{
			get
			{
				messenger = messenger ?? Mvx.Resolve<IMvxMessenger>();
				return messenger;
			}
		}

		private IIndicatorService Indicator
		{
			get
			{
				indicator = indicator ?? Mvx.Resolve<IIndicatorService>();
				return indicator;
			}
		}

		private ISecurePersistance SecurePersistance
		{
			get
			{
				securePersistance = securePersistance ?? Mvx.Resolve<ISecurePersistance>();
				return securePersistance;
			}
		}

		public void StartReplicating()
		{
			isReplicating = false;
			stopTimer = false;

			TimerCallback tcb = OnTimerCallback;

			IAppSettings appSettings = Mvx.Resolve<IAppSettings>();

			// Schedules a single Replicate call after IAppSettings.ReplicationInterval
			// milliseconds.
			timer = new Timer(tcb, null, appSettings.ReplicationInterval, System.Threading.Timeout.Infinite);
		}

		private async void OnTimerCallback(object state)
		{
			// The callback may still fire after the timer was stopped.
			if (!stopTimer)
			{
				try
				{
					await Replicate(state);
				}
				catch (TaskCanceledException e)
				{
					Mvx.Trace(e.StackTrace);
				}
			}

		}



		private async Task Replicate(object state)
		{
			await Replicate();
		}

		public async Task Replicate ()
		{
			// When offline, the user sees a connection error, and the re-login is deferred to the
			// next online pass.
			if (!ConnectionStatusService.IsOnline())
			{
				Messenger.Publish(new ConnectionErrorMessage(this));
				queuedValidation = true;
			}

			else if (isReplicating)
			{
				queuedReplication = true;
			}

				

			else
			{
				// Set before the re-login is awaited, so a call meanwhile is queued behind this pass.
				isReplicating = true;
				if (queuedValidation)
				{
					Indicator.ShowIndicator("Logging in", "Loading...");
					SessionController.Instance.IsLoading = true;
					await new LoginEntity().LoginRequest(SecurePersistance.Value("username"), SecurePersistance.Value("password"), Messenger);

					SessionController.Instance.IsLoading = false;
					Indicator.HideIndicator();

					queuedValidation = false;
				}


				// done is passed to the task fetch as its completion callback and is also called
				// in the catch below, so both paths finish through DoneReplicating.
				Action done = async ()  =>
				{
					await DoneReplicating();
				};

				try
				{
					Indicator.ShowIndicator("Loading", "Retrieving tasks...");
					SessionController.Instance.IsLoading = true;

					// With no local edits the pass downloads: targets first when the target tab is
					// allowed, then tasks for ManagerDate formatted as year, month and day digits
					// with no separators.
					if (DataService.ModifiedTasks().Count == 0)
					{
						if (SessionController.Instance.AllowTargetTab)
						{
							await new TargetEntity().GetTargets(null);
						}
						await new TasksEntity().GetTasks(SessionController.Instance.ManagerDate.ToString("yyyyMMdd"), done);
					}

					else
					{
						// After the upload, ContinueReplicating starts a fresh pass, which
						// downloads once ModifiedTasks is empty.
						Action completed = async () =>
						{
							await ContinueReplicating();
						};


						await new TaskOfflineChangesEntity().SendOfflineChanges(DataService.ModifiedTasks(), completed);


					}
				}
					

				catch (Exception e)
				{
					Mvx.Trace(e.StackTrace);

					done();
				}
			}
		}

		public void StopReplicating()
		{
			// stopTimer is set before cancelling, so a callback already past the delay still
			// returns without replicating.
			stopTimer = true;
			timer.Dispose();
		}

		public async Task ContinueReplicating()
		{
			try
			{
				SessionController.Instance.IsLoading = true;
				// Cleared first so the nested Replicate call runs instead of being queued behind
				// this pass.
				isReplicating = false;
				await Replicate();
			}
			catch(Exception e)
			{
				Mvx.Trace(e.StackTrace);
			}
		}

		private async Task DoneReplicating()
		{
			try
			{
				// Cleared before the queued check so the queued Replicate proceeds. The indicator
				// is hidden and the completion message sent only after that queued call returns.
				isReplicating = false;

				if(queuedReplication)
				{
					queuedReplication = false;
					await Replicate();
				}
				SessionController.Instance.IsLoading = false;
				Indicator.HideIndicator();
				Messenger.Publish<ReplicationCompleteMessage>(new ReplicationCompleteMessage(this));
			}

			catch (Exception e)
			{
				Mvx.Trace(e.StackTrace);
			}
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
