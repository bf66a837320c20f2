/*
 * Copies a domain CmsFile into an observable CmsFile. Map builds a new observable, and
 * UpdateDestination refreshes an existing one. Both run the base mapper first and then the same
 * field-by-field copy, so the two paths always set the same thirteen fields.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Mappers
{
    public class CmsFileMapper : BaseObjectMapper<CmsFile, Observable.CmsFile>
    {
        /// <summary>
        /// Lets the base create the destination, then copies each field by hand, so the result has
        /// them set whatever the base mapping covered.
        /// </summary>
        public override Observable.CmsFile Map(CmsFile source)
        {
            Observable.CmsFile destination = base.Map(source);

            Update(source, destination);

            return destination;
        }

        /// <summary>
        /// Applies the same manual copy after the base update, so an existing observable ends up
        /// matching a freshly mapped one.
        /// </summary>
        public override void UpdateDestination(CmsFile source, Observable.CmsFile destination)
        {
            base.UpdateDestination(source, destination);

            Update(source, destination);
        }

        private static void Update(CmsFile source, Observable.CmsFile destination)
        {
            // If either side is null, nothing is copied and no exception is thrown here.
            if (source != null && destination != null)
            {
                destination.Id = source.Id;
                destination.CreatedDate = source.CreatedDate;
                destination.Description = source.Description;
                destination.HlsLocator = source.HlsLocator;
                destination.LocalLocator = source.LocalLocator;
                destination.LocalThumbnailLocator = source.LocalThumbnailLocator;
                destination.Locator = source.Locator;
                destination.ModifiedDate = source.ModifiedDate;
                destination.Name = source.Name;
                destination.SmLocator = source.SmLocator;
                destination.Syncable = source.Syncable;
                destination.ThumbnailLocator = source.ThumbnailLocator;
                destination.ValueName = source.ValueName;
            }
        }
    }
}
