/*
 * Copies title, image, id and business from one observable route information object onto another
 * through UpdateSource.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Mappers
{
	public class ObservableRouteInformationMapper : BaseObjectMapper<Observable.RouteInformation, Observable.RouteInformation>
	{
		/// <summary>
		/// Values move from the parameter named destination into the one named source.
		/// </summary>
		public override void UpdateSource(Observable.RouteInformation destination, Observable.RouteInformation source)
		{
			Update(destination, source);
		}

		static void Update(Observable.RouteInformation destination, Observable.RouteInformation source)
		{
			// Skips silently when either side is null.
			if (source != null && destination != null)
			{
				source.Title = destination.Title;
				source.Image = destination.Image;
				source.Id = destination.Id;
				source.Business = destination.Business;
			}
		}
	}
}
