/*
 * Holds one day's forecast as bindable properties: a weather type, the event day it belongs to,
 * temperature, date, text and rain chance, plus two display strings derived from the number
 * fields. Each setter goes through SetProperty. The setters of Degrees and RainChance also raise a
 * change for their derived string, because those getters have no setter of their own to announce a
 * new value.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Observable;
using System;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class Weather : ObservableBase<Business.Weather>
    {
        private EWeatherType _weatherType;
        private ENorvevexDay _norvevexDay;
        private double _degrees;
        private DateTime _date;
        private string _text;
        private int _rainChance;

        public Weather() {}

        public EWeatherType WeatherType
        {
            get { return _weatherType; }
            set { SetProperty(ref _weatherType, value); }
        }

        public ENorvevexDay NorvevexDay
        {
            get { return _norvevexDay; }
            set { SetProperty(ref _norvevexDay, value); }
        }

        public double Degrees
        {
            get { return _degrees; }
            // Without this second notification, a view bound to DegreesString would keep showing
            // the old temperature after Degrees changes.
            set { SetProperty(ref _degrees, value); RaisePropertyChanged(() => DegreesString); }
        }

        public DateTime Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value); }
        }

        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }

        public int RainChance
        {
            get { return _rainChance; }
            set { SetProperty(ref _rainChance, value); RaisePropertyChanged(() => RainChanceString); }
        }

        public string DegreesString
        {
            // For Degrees 21.5 this yields "21.5°C". String interpolation formats with the current
            // culture, so the decimal separator may be a comma.
            get { return $"{Degrees}°C"; }
        }

        public string RainChanceString
        {
            get { return $"{RainChance}%"; }
        }
    }
}
