/*
 * Holds a file record whose image locators prefer a local copy over the remote one. Setting a
 * local locator raises change notifications for itself and for its derived Image property, so
 * bound views refresh both. CheckLocators fills blank local locators with a fallback.
 */
using System;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{

	public class CmsFile : ObservableBase
	{
		private string _localLocator = string.Empty;
		private string _localThumbnailLocator = string.Empty;

		public int Id { get; set; }

		public string ValueName { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string Locator { get; set; }

		public string LocalLocator
		{
			get { return _localLocator; }
			set
			{
			    // A null value is ignored, so the previous locator stays and no notification is
			    // raised.
			    if (value == null) return;
				_localLocator = value;
			    RaisePropertyChanged(() => LocalLocator);
                // ImageLocator is computed from LocalLocator, so it has to be announced here too.
                RaisePropertyChanged(() => ImageLocator);
			}
		}

		public string ThumbnailLocator { get; set; }

		public string LocalThumbnailLocator
		{
			get { return _localThumbnailLocator; }
			set
			{
			    if (value == null) return;
				_localThumbnailLocator = value;
			    RaisePropertyChanged(() => LocalThumbnailLocator);
                RaisePropertyChanged(() => ImageThumbnailLocator);
			}
		}

		public string ImageLocator
		{
			get
			{
				// Blank or whitespace-only local locators fall back to the remote Locator.
				if (!string.IsNullOrWhiteSpace(LocalLocator))
				{
					return LocalLocator;
				}

				return Locator;
			}
		}

		public string ImageThumbnailLocator
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(LocalThumbnailLocator))
				{
					return LocalThumbnailLocator;
				}

				return ThumbnailLocator;
			}
		}

		public string HlsLocator { get; set; }

		public string SmLocator { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime ModifiedDate { get; set; }

		public bool Syncable { get; set; }

		/// <summary>
		/// This goes through the setters, so notifications fire. Afterwards, blank locals hold the
		/// default, and ImageLocator returns it instead of Locator. A null default is dropped by
		/// the setters.
		/// </summary>
		public void CheckLocators(string defaultImageLocator)
		{
			if (string.IsNullOrWhiteSpace(LocalLocator))
			{
				LocalLocator = defaultImageLocator;
			}

			if (string.IsNullOrWhiteSpace(LocalThumbnailLocator))
			{
				LocalThumbnailLocator = defaultImageLocator;
			}
		}
	}
}
