/*
 * Observable position record for a participant: an id, coordinates, a timestamp and the segment it
 * belongs to. Each one is raised by name through SetProperty.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class ParticipantLocation : ObservableBase
    {
		private int _id;
		private double _lat;
		private double _lng;
		private DateTime _timestamp;
		/// <summary>
		/// Starts as a fresh Segment, so readers get an instance until a null is assigned.
		/// </summary>
		private Segment _segment = new Segment();

		public int Id
		{
			get { return _id; }
			set { SetProperty(ref _id, value, "Id"); }
		}

		/// <summary>
		/// Lat and Lng are stored as given, with no range check.
		/// </summary>
		public double Lat
		{
			get { return _lat; }
			set { SetProperty(ref _lat, value, "Lat"); }
		}

		public double Lng
		{
			get { return _lng; }
			set { SetProperty(ref _lng, value, "Lng"); }
		}

		public DateTime Timestamp
		{
			get { return _timestamp; }
			set { SetProperty(ref _timestamp, value, "Timestamp"); }
		}

		public Segment Segment
		{
			get { return _segment; }
			set { SetProperty(ref _segment, value, "Segment"); }
		}
	}
}
