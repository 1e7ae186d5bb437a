/*
 * Wraps one per-user SQLite database and its Zumero sync. Each insert, update, delete or load runs
 * in its own transaction, which commits on success and rolls back and rethrows on failure. The
 * connection is opened again whenever the application context reports a new UserDatabasePath, so
 * these calls need that property to be set first. Until then LoadAll returns null. Sync checks its
 * preconditions, purges out-of-window records, syncs on a worker thread, logs timing to App Center
 * Analytics, then marks records synced and stores the last sync time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Zumero;
using Xamarin.Forms.Internals;
using FoodSafety.Common;
using FoodSafety.Models;
using FoodSafety.Services.Interfaces;
using FoodSafety.Wrappers.Interface;
using Microsoft.AppCenter.Analytics;
using Plugin.Toasts;
using SQLite;
using CommonServiceLocator;

namespace FoodSafety.Wrappers
{
	public class UserDataWrapper : IUserDataWrapper, IDataWrapper
	{
		#region Protected Members

		private readonly IApplicationContextService _applicationContextService;
		private readonly INetworkService _networkService;
		private readonly ISyncService _syncService;
		private SQLiteConnection _connection;

		#endregion

		public UserDataWrapper(IApplicationContextService applicationContextService,
			INetworkService networkService,
			ISyncService syncService)
		{
			_applicationContextService = applicationContextService;
			_networkService = networkService;
			_syncService = syncService;

			// Each change to the database path closes the current connection and opens a new one
			// on the new path.
			_applicationContextService.PropertyChanged += (sender, args) =>
			{
				if (args?.PropertyName == nameof(IApplicationContextService.UserDatabasePath))
				{
					Initialize();
				}
			};
		}

		#region Wrapper

		public void Delete(object item)
		{
			StartWriteTransaction();
			try
			{
				_connection?.Delete(item);
				Commit();
			}
			catch (Exception)
			{
				Rollback();
				throw;
			}
		}

		/// <summary>
		/// Uses a deferred transaction, so the lock is taken only when the read starts.
		/// </summary>
		public IList<T> LoadAll<T>() where T : new()
		{
			StartReadTransaction();
			try
			{
				var all = _connection?.Table<T>().ToList();
				Commit();

				return all;
			}
			catch (Exception)
			{
				Rollback();
				throw;
			}
		}

		public void Update(object item)
		{
			StartWriteTransaction();
			try
			{
				_connection?.Update(item);
				Commit();
			}
			catch (Exception)
			{
				Rollback();
				throw;
			}
		}

		public void Insert(object item)
		{
			StartWriteTransaction();
			try
			{
				_connection?.Insert(item);
				Commit();
			}
			catch (Exception)
			{
				Rollback();
				throw;
			}
		}

		public int InsertAndGetId(object item)
		{
			StartWriteTransaction();
			try
			{
				_connection?.Insert(item);
				Commit();
				// The ID is read after the insert, and only FSA_INSPECTION_RECORDS report one. Any
				// other type returns 0.
				return (item as FSA_INSPECTION_RECORDS)?.ID ?? 0;
			}
			catch (Exception)
			{
				Rollback();
				throw;
			}
		}

		#endregion

		#region Syning Wrapper

		public async Task<bool> Sync(SyncParams syncParams, bool syncNow)
		{
			try
			{
				// Every failed precondition returns false without syncing, so false can mean
				// "skipped" as well as "nothing deleted".
				if (!syncNow) return false;

				if (!_networkService.IsNetworkConnected) return false;

				if (string.IsNullOrWhiteSpace(_applicationContextService.UserDatabasePath))
					return false;

				if (string.IsNullOrWhiteSpace(syncParams.User) ||
					string.IsNullOrWhiteSpace(syncParams.Password))
					return false;

				// The purge runs before the sync. If it removed anything, the user is shown an
				// error toast.
				var isThereAnyRecordsOutOfPoolWeek =
					await _syncService.DeleteRecordsOutOfPoolWeek(_applicationContextService.UserDatabasePath);

				if (isThereAnyRecordsOutOfPoolWeek)
				{
					var displayTextService = ServiceLocator.Current.GetInstance<IDisplayTextService>();

					var message = displayTextService.RecordsDeleted;

					ServiceLocator.Current.GetInstance<IDialogService>()
						.ShowMessage(displayTextService.Sync, message,
							ToastNotificationType.Error);
				}

				// The finally block clears this flag again, so it is reset even if the Zumero sync
				// throws.
				_applicationContextService.IsForegroundSyncing = true;
				var syncStartTime = _applicationContextService.CurrentDateTime;

				await Task.Run(() =>
				{
					// The sync blocks, so it runs on a worker thread to keep the caller's thread
					// free while awaiting.
					ZumeroClient.Sync(_applicationContextService.UserDatabasePath, string.Empty,
						SyncParams.URL,
						SyncParams.DBFile, SyncParams.Scheme, syncParams.User,
						syncParams.Password);
				});

				var syncFinishTime = _applicationContextService.CurrentDateTime;
				TrackSyncEvent(syncParams.User, syncStartTime, syncFinishTime);

				_applicationContextService.IsForegroundSyncing = false;
				_syncService.UpdateSyncedStatus(_applicationContextService.UserDatabasePath);

				Common.Helpers.UpdateLastSyncedTime(syncParams.User, syncParams.Password);

				// The result reports whether out-of-window records were deleted, not whether the
				// sync succeeded.
				return isThereAnyRecordsOutOfPoolWeek;
			}
			finally
			{
				_applicationContextService.IsForegroundSyncing = false;
			}
		}

		private void TrackSyncEvent(string user, DateTime startTime, DateTime endTime)
		{
			// Both times use the en-US "F" full date/time pattern, so the logged text does not
			// depend on the device culture.
			Analytics.TrackEvent("Syncing Time in ForeGround", new Dictionary<string, string>
			{
				{
					"Start Time",
					startTime.ToString("F",
						CultureInfo.CreateSpecificCulture("en-US"))
				},
				{
					"End Time",
					endTime.ToString("F",
						CultureInfo.CreateSpecificCulture("en-US"))
				},
				{"Total Seconds", (endTime - startTime).TotalSeconds.ToString("G")},
				{"User", user},
				{"Active Connection Types", _networkService.ActiveConnectionTypes},
				{"Network Type", _networkService.GetNetworkType()}
			});
		}

		#endregion

		#region Protected

		private void Initialize()
		{
			if (string.IsNullOrWhiteSpace(_applicationContextService.UserDatabasePath)) return;

			// Fixes a path that was built with an empty user name. Example: "/d/files/.db3" is cut
			// at "/." to give "/d/files", then becomes "/d/files/u1.db3" for user "u1". The
			// "/Library/" check below does the same for the other path form.
			if (_applicationContextService.UserDatabasePath.Contains("/files/.db3"))
				_applicationContextService.UserDatabasePath =
					_applicationContextService.UserDatabasePath?.Substring(0,
						_applicationContextService.UserDatabasePath
							.IndexOf("/.", StringComparison.Ordinal)) + "/" +
					_applicationContextService.LoggedInUser?.UserName + ".db3";

			if (_applicationContextService.UserDatabasePath.Contains("/Library/.db3"))
				_applicationContextService.UserDatabasePath =
					_applicationContextService.UserDatabasePath?.Substring(0,
						_applicationContextService.UserDatabasePath
							.IndexOf("/.", StringComparison.Ordinal)) + "/" +
					_applicationContextService.LoggedInUser?.UserName + ".db3";

			// The previous connection is closed before it is replaced, so the old database is not
			// left open.
			_connection?.Close();
			_connection = new SQLiteConnection(_applicationContextService.UserDatabasePath, true);
			// journal_mode returns a row, so it is run with ExecuteScalar. Foreign keys and
			// recursive triggers are turned on for each new connection.
			_connection?.ExecuteScalar<string>(@"PRAGMA journal_mode=WAL");
			_connection?.Execute(@"PRAGMA foreign_keys=ON");
			_connection?.Execute(@"PRAGMA recursive_triggers=ON");
		}

		private void StartReadTransaction()
		{
			_connection?.Execute(@"BEGIN TRANSACTION");
		}

		/// <summary>
		/// BEGIN IMMEDIATE takes the write lock at the start, so a conflict surfaces here instead
		/// of partway through the write.
		/// </summary>
		private void StartWriteTransaction()
		{
			var transactionStarted = false;
			while (!transactionStarted)
				try
				{
					// If this connection already has an open transaction, the loop checks again at
					// once, with no pause, until that transaction ends.
					if (_connection.IsInTransaction) continue;

					_connection?.Execute(@"BEGIN IMMEDIATE TRANSACTION");
					transactionStarted = true;
				}
				catch (SQLiteException sqliteException)
				{
					// On Busy or Locked the loop waits 100 ms and tries again, with no limit on
					// retries. Any other SQLite error is passed to the caller.
					if (sqliteException.Result == SQLite3.Result.Busy ||
						sqliteException.Result == SQLite3.Result.Locked)
						Task.Delay(TimeSpan.FromMilliseconds(100)).Wait();
					else throw;
				}
		}

		private void Commit()
		{
			_connection?.Execute(@"COMMIT");
		}

		private void Rollback()
		{
			_connection?.Execute(@"ROLLBACK");
		}
		#endregion
	}
}
