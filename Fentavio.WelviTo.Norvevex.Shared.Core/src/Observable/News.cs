/*
 * Observable news item built on a Business.News base. Each property is set through SetProperty
 * with its name as a string. ModifiedDate also announces two display strings derived from it.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class News : ObservableBase<Business.News>
    {
        private DateTime _modifiedDate;
        private DateTime _createdDate;
        private string _title = string.Empty;
        private string _text = string.Empty;
        private string _shortText = string.Empty;
        private string _category = string.Empty;

		public News()
		{ }

		public string Title
        {
	        get { return _title; }
	        // The name passed to SetProperty is a literal, so renaming the property means updating
	        // this string too.
	        set { SetProperty(ref _title, value, "Title"); }
        }

        public string ShortText 
        {
	        get { return _shortText; }
	        set { SetProperty(ref _shortText, value, "ShortText"); }
        }

        public string Text
        {
	        get { return _text; }
	        set { SetProperty(ref _text, value, "Text"); }
        }

		public string Category
		{
			get { return _category; }
			set { SetProperty(ref _category, value, "Category"); }
		}

        public DateTime CreatedDate
        {
	        get { return _createdDate; }
	        set { SetProperty(ref _createdDate, value, "CreatedDate"); }
        }

        public DateTime ModifiedDate
        {
	        get { return _modifiedDate; }
	        set 
	        { 
		        SetProperty(ref _modifiedDate, value, "ModifiedDate");
                // These two strings are computed from ModifiedDate and have no setters, so they
                // are announced here.
                RaisePropertyChanged(() => ModifiedDateAsTimeString);
                RaisePropertyChanged(() => ModifiedDateAsDateString);
            }
        }

        public string ModifiedDateAsTimeString
        {
            // ToLocalTime treats an Unspecified kind as UTC, so 14:05 UTC shows as "16:05" on a
            // UTC+2 device.
            get { return ModifiedDate.ToLocalTime().ToString("HH:mm"); }
        }

        public string ModifiedDateAsDateString
        {
            // MMMM gives the full month name in the current culture.
            get { return ModifiedDate.ToLocalTime().ToString("dd MMMM yyyy"); }
        }
    }
}
