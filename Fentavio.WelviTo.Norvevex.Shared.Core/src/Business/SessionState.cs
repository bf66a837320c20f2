/*
 * Holds app-wide session settings as static properties that read and write one shared Config
 * object. InitializeShared sets up every business cache and presentation singleton at startup,
 * then loads the default images if no image paths are stored yet. Setting a property only changes
 * the in-memory Config. Nothing is written until Persist or SaveDefaultImagesLocation hands the
 * whole Config to ConfigurationManager.
 */
using Fentavio.WelviTo.Fma.Mvx.Configuration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using System.Collections;

using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Newtonsoft.Json;

using Melrivan.Uncommon;

using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;

using Fentavio.WelviTo.Norvevex.Shared.Core.Configuration;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public abstract class SessionState
    {
        /// <summary>
        /// Starts as a fresh Config, so the properties can be read before any saved settings are
        /// assigned through the Config setter.
        /// </summary>
        private static Config _config = new Config();
        protected static Config Config
        {
            get { return _config; }
            set { _config = value; }
        }

        /// <summary>
        /// Must be assigned through this protected setter before Persist or
        /// SaveDefaultImagesLocation is called, because both of them call it.
        /// </summary>
        protected static ConfigurationManager ConfigurationManager { get; set; }
        protected static async Task InitializeShared()
        {
            CmsFile.Initialize();
            BaseListBusinessGenKey<Route, Domain.Route, IRouteService>.Initialize();
            BaseSingleBusiness<About, Domain.About, IAboutService>.Initialize();
            BaseSingleBusiness<Alert, Domain.Alert, IAlertService>.Initialize();
            BaseListBusiness<Almanac, Domain.Almanac, IAlmanacService>.Initialize();
            BaseListBusiness<Friend, Domain.Friend, IFriendService>.Initialize();
            BaseListBusiness<News, Domain.News, INewsService>.Initialize();
            BaseListBusiness<RouteInformation, Domain.RouteInformation, IRouteInformationService>.Initialize();
            BaseListBusiness<Weather, Domain.Weather, IWeatherService>.Initialize();
            BaseListBusinessGenKey<Poi, Domain.Poi, IPoiService>.Initialize();
            BaseListBusiness<NorvevexDay, Domain.NorvevexDay, INorvevexDayService>.Initialize();
            BaseListBusiness<StartBlock, Domain.StartBlock, IStartBlockService>.Initialize();

            // Presentation singletons are initialized only after all of the business caches above
            // have been initialized.
            InitializeSharedPresentation();

            // Default images are loaded only when both paths are blank. If either path is already
            // stored, loading is skipped.
            if (string.IsNullOrWhiteSpace(DefaultImagePath) && string.IsNullOrWhiteSpace(DefaultImageThumbnailPath))
            {
                await DefaultImageLoader.InitializeDefaultImagesAsync();
            }
        }

        private static void InitializeSharedPresentation()
        {
            //Initialize your singletons
            SingletonBase<Presentation.Almanac>.Instance.Initialize();
            SingletonBase<Presentation.Friend>.Instance.Initialize();
            SingletonBase<Presentation.News>.Instance.Initialize();
            SingletonBase<Presentation.RouteInformation>.Instance.Initialize();
            SingletonBase<Presentation.Weather>.Instance.Initialize();
            SingletonBase<Presentation.NorvevexDay>.Instance.Initialize();
        }

        protected static string DefaultImagePath
        {
            get
            {
                return Config.ImagePath;
            }

            set
            {
                Config.ImagePath = value;
            }
        }

        protected static string DefaultImageThumbnailPath
        {
            get
            {
                return Config.ImageThumbnailPath;
            }

            set
            {
                Config.ImageThumbnailPath = value;
            }
        }
        
        public static IList<Domain.Enums.ERouteType> SelectedRouteTypes
        {
            get
            {
                return Config.SelectedRouteTypes;
            }
            set
            {
                Config.SelectedRouteTypes = value;
            }
        }

        public static IList<Domain.Enums.EPoiType> SelectedPoiTypes
        {
            get
            {
                return Config.SelectedPoiTypes;
            }
            set
            {
                Config.SelectedPoiTypes = value;
            }
        }

        public static ELocalizedLanguageCode LocalizedLanguageCode
        {
            get { return Config.LocalizedLanguageCode; }
            set{ Config.LocalizedLanguageCode = value; }
        }

        public static EAppType App
        {
            get
            {
                return Config.App;
            }
            set
            {
                Config.App = value;
            }
        }

        public static ERouteType RouteType
        {
            get
            {
                return Config.RouteType;
            }
            set
            {
                Config.RouteType = value;
            }
        }

        public static DateTime? LastRouteSyncDate
        {
            get
            {
                return Config.LastRouteSyncDate;
            }
            set
            {
                Config.LastRouteSyncDate = value;
            }
        }

        public static DateTime LastSyncDate
        {
            get
            {
                return Config.LastSyncDate;
            }
            set
            {
                Config.LastSyncDate = value;
            }
        }

        public static DateTime LastPartialSyncDate
        {
            get
            {
                return Config.LastPartialSyncDate;
            }
            set
            {
                Config.LastPartialSyncDate = value;
            }
        }

        public static bool ShouldShowHelpOverlay
        {
            get { return Config.ShouldShowHelpOverlay; }
            set { Config.ShouldShowHelpOverlay = value; }
        }

        public static string RegisteredParticipantWalkNumber
        {
            get{ return Config.RegisteredParticipantWalkNumber; }
            set{ Config.RegisteredParticipantWalkNumber = value; }
        }

        /// <summary>
        /// An instance property, but it reads the same static Config, so every instance sees the
        /// same value.
        /// </summary>
        public bool FollowerAppActive
        {
            get{ return Config.FollowerAppActive; }
            set{ Config.FollowerAppActive = value; }
        }

        /// <summary>
        /// Like FollowerAppActive, this instance property is backed by the shared static Config.
        /// </summary>
        public int RegisteredParticipantId
        {
            get{ return Config.RegisteredParticipantId; }
            set{ Config.RegisteredParticipantId = value; }
        }

        public static async Task SaveDefaultImagesLocation(string imagePath, string imageThumbnailPath)
        {
            DefaultImagePath = imagePath;
            DefaultImageThumbnailPath = imageThumbnailPath;

            // Persists the whole Config, so any other unsaved property changes are written too.
            await ConfigurationManager.PersistAsync(Config);
        }

        public static async Task Persist()
        {
            // ConfigureAwait(false) means the work after the await is not guaranteed to resume on
            // the caller's context.
            await ConfigurationManager.PersistAsync(Config).ConfigureAwait(false);
        }
    }
}
