/*
 * Copies news fields from one observable news object onto another of the same type. Only
 * UpdateSource is overridden, so the work happens only when one existing instance is refreshed
 * from another.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.Fma.Mvx.Observable;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Mappers
{
	public class ObservableNewsMapper : BaseObjectMapper<Observable.News, Observable.News>
    {
        /// <summary>
        /// Despite the parameter names, data flows from the argument called destination into the
        /// one called source.
        /// </summary>
        public override void UpdateSource(Observable.News destination, Observable.News source)
        {
            Update(destination, source);
        }

		/// <summary>
		/// If either object is null nothing is copied, and no exception is raised.
		/// </summary>
		static void Update(Observable.News destination, Observable.News source)
        {
            if (source != null && destination != null)
            {
                source.Category = destination.Category;
                source.CreatedDate = destination.CreatedDate;
                source.ModifiedDate = destination.ModifiedDate;
                source.ShortText = destination.ShortText;
                source.Text = destination.Text;
                source.Title = destination.Title;
                // Id and Business are copied along with the content, so the target takes on the
                // identity and business value of the other object.
                source.Id = destination.Id;
                source.Business = destination.Business;
            }
        }
    }
}
