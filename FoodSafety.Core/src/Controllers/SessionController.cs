/*
 * Holds the user's details, company list, feature flags and UI state in one lazily created shared
 * instance. ReplicationController reads AllowTargetTab and ManagerDate from it and toggles
 * IsLoading around login and fetches. The properties are plain storage with no checks.
 */
using System;
using System.Collections.Generic;
using Cirrious.CrossCore.Platform;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Messages;
using FoodSafety.Core.Services;
using FoodSafety.Core.ViewModels;
using FoodSafety.Core.Entities;

namespace FoodSafety.Core.Controllers
{
	public sealed class SessionController
	{
		private static readonly Lazy<SessionController> lazy = new Lazy <SessionController>(() => new SessionController());

		public static SessionController Instance {get {return lazy.Value;} }

		public string Name { get; set;}

		public string UserName {get; set;}

		public string Employee {get; set;}

		public string Initials { get; set;}

		public string Company { get; set;}

		public List<string> Companies { get; set;}

		/// <summary>
		/// Defaults to the moment the instance is first created and keeps that value until it is
		/// set.
		/// </summary>
		private DateTime managerDate = DateTime.Now;
		public DateTime ManagerDate
		{
			get { return managerDate; }
			set { managerDate = value; }
		}

		public bool IsLoading { get; set;}

		public bool IsManager { get; set;}

		public bool SupportsManagerComments { get; set;}

		public bool SupportsMultipleManagerSignOff { get; set;}

		public bool AllowTargetTab { get; set;}

		public bool SupportsExtendedStepComments { get; set; }

		public BaseViewModel CurrentViewModel { get; set; }

		public bool IsLoggedIn { get; set;}

		/// <summary>
		/// Defaults to 30; nothing here enforces the limit.
		/// </summary>
		private int maxStepValueLength = 30;
		public int MaxStepValueLength
		{
			get { return maxStepValueLength; }
			set { maxStepValueLength = value; }
		}
	}
}
