using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Melrivan.Uncommon.Collections;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels
{
	/// <summary>
	///     The weather overview
	/// </summary>
	public class WeatherOverviewViewModel : BaseViewModel
	{
		/// <summary>
		///     Event called after the view is created
		/// </summary>
		public WeatherOverviewViewModel()
		{
		}

		/// <summary>
		///     Gets or sets the weatherObservables.
		/// </summary>
		/// <value>
		///     The weatherObservables.
		/// </value>
		public ISortedObservableCollection<Weather> WeatherObservables
		{
			get { return Presentation.Weather.Instance.Observables; }
			set
			{
				Presentation.Weather.Instance.Observables = value;
				RaisePropertyChanged(() => WeatherObservables);
			}
		}

		/// <summary>
		///     Gets or sets the weather.
		/// </summary>
		/// <value>
		///     The weather.
		/// </value>
		public Weather WeatherTodayObservable
		{
			get { return Presentation.Weather.Instance.TodaysWeatherObservable; }
			set
			{
				Presentation.Weather.Instance.TodaysWeatherObservable = value;
				RaisePropertyChanged(() => WeatherTodayObservable);
				// NorvevexDayAsString depends on today's weather, so both properties are raised
				// together.
				RaisePropertyChanged(() => NorvevexDayAsString);
			}
		}

		/// <summary>
		///     Text part of the day the current Today's Weather belongs
		/// </summary>
		public string NorvevexDayAsString
		{
			// The text key is the day name plus "Label", for example "Day2Label". This throws when
			// no weather for today is set.
			get { return TextSource.GetText(string.Format("{0}Label", WeatherTodayObservable.NorvevexDay.ToString("G"))); }
		}

		/// <summary>
		///     Status of weather loading, used for showing loader
		/// </summary>
		public bool IsLoading
		{
			get { return Presentation.Weather.Instance.IsLoading; }
			set
			{
				Presentation.Weather.Instance.IsLoading = value;
				RaisePropertyChanged(() => IsLoading);
			}
		}
	}
}
