/*
 * Data record for one CMS file: remote locators with their local copies and thumbnails,
 * timestamps, size and sync flags, keyed by the inherited Id.
 */
using System;

namespace Fentavio.WelviTo.Fma.Mvx.Cms
{
    public class CmsFile : Data.ObjectBase
    {
        public string ValueName { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Locator { get; set; }

        public string LocalFileName { get; set; }

        public string LocalLocator { get; set; }

        public string ThumbnailLocator { get; set; }

        public string LocalThumbnailFileName { get; set; }

        public string LocalThumbnailLocator { get; set; }

        public string HlsLocator { get; set; }

        public string SmLocator { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Stored as an int, so a size above int.MaxValue cannot be held.
        /// </summary>
        public int Size { get; set; }

        public bool Syncable { get; set; }

        public bool FilesSynced { get; set; }
    }
}
