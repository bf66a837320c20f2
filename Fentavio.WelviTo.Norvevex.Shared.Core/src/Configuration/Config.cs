/*
 * Holds the app's settings and the registered participant's details as plain properties. Each
 * property reads or writes its private field directly, with no checks, conversion or side effects.
 * App is the one static member, so its value is shared by the whole process. The rest belong to
 * one Config instance and keep their field defaults until something assigns them.
 */
using System;
using System.Collections.Generic;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Configuration;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Configuration
{
    public class Config
    {
        /// <summary>
        /// These string fields start as empty strings rather than null, so a read before any
        /// assignment returns an empty string.
        /// </summary>
        private string _imagePath = string.Empty;
        private string _imageThumbnailPath = string.Empty;
        private string _registeredParticipant = string.Empty;
        /// <summary>
        /// Defaults to 0 until assigned.
        /// </summary>
        private int _registeredParticipantId;
        private string _registeredParticipantWalkNumber = string.Empty;
        /// <summary>
        /// Nullable, so it stays null until assigned. LastSyncDate and LastPartialSyncDate are not
        /// nullable and start at DateTime.MinValue instead.
        /// </summary>
        private DateTime? _lastRouteSyncDate;
        private DateTime _lastSyncDate;
        private DateTime _lastPartialSyncDate;
        /// <summary>
        /// Neither selection list has an initializer, so both are null until assigned and must be
        /// checked before enumerating.
        /// </summary>
        private IList<ERouteType> _selectedRouteTypes;
        private IList<EPoiType> _selectedPoiTypes;
        private bool _shouldShowHelpOverlay;
        private ELocalizedLanguageCode _localizedLanguageCode;
        /// <summary>
        /// Not nullable, so an unset date of birth reads as DateTime.MinValue.
        /// </summary>
        private DateTime _dateOfBirth;
        /// <summary>
        /// Static, so one app type is shared by every Config instance and by code that holds no
        /// instance.
        /// </summary>
        private static EAppType _app;
        private string _mobilePhoneNumber = string.Empty;
        /// <summary>
        /// Explicitly false; for a bool field this is the same as the default.
        /// </summary>
        private bool _followerAppActive = false;
        private ERouteType _routeType;

        public string ImagePath
        {
            get { return _imagePath; }
            set { _imagePath = value; }
        }
        
        public string ImageThumbnailPath
        {
            get { return _imageThumbnailPath; }
            set { _imageThumbnailPath = value; }
        }

        public string RegisteredParticipant
        {
            get { return _registeredParticipant; }
            set { _registeredParticipant = value; }
        }

        public int RegisteredParticipantId
        {
            get { return _registeredParticipantId; }
            set { _registeredParticipantId = value; }
        }

        public DateTime? LastRouteSyncDate
        {
            get { return _lastRouteSyncDate; }
            set { _lastRouteSyncDate = value; }
        }

        public DateTime LastSyncDate
        {
            get { return _lastSyncDate; }
            set { _lastSyncDate = value; }
        }

        public DateTime LastPartialSyncDate
        {
            get { return _lastPartialSyncDate; }
            set { _lastPartialSyncDate = value; }
        }

        public IList<ERouteType> SelectedRouteTypes
        {
            get { return _selectedRouteTypes; }
            // Stores the caller's list reference as given, so later changes the caller makes to
            // that list show through this property.
            set { _selectedRouteTypes = value; }
        }

        public IList<EPoiType> SelectedPoiTypes
        {
            get { return _selectedPoiTypes; }
            set { _selectedPoiTypes = value; }
        }

        public ELocalizedLanguageCode LocalizedLanguageCode
        {
            get { return _localizedLanguageCode; }
            set { _localizedLanguageCode = value; }
        }

        public string RegisteredParticipantWalkNumber
        {
            get { return _registeredParticipantWalkNumber; }
            set { _registeredParticipantWalkNumber = value; }
        }

        public bool ShouldShowHelpOverlay
        {
            get { return _shouldShowHelpOverlay; }
            set { _shouldShowHelpOverlay = value; }
        }

        public bool FollowerAppActive
        {
            get { return _followerAppActive; }
            set { _followerAppActive = value; }
        }

        /// <summary>
        /// A static property with a static backing field: setting it through any code path changes
        /// it for all readers.
        /// </summary>
        public static EAppType App
        {
            get { return _app; }
            set { _app = value; }
        }

        public DateTime DateOfBirth
        {
            get { return _dateOfBirth; }
            set { _dateOfBirth = value; }
        }

        public string MobilePhoneNumber
        {
            get { return _mobilePhoneNumber; }
            set { _mobilePhoneNumber = value; }
        }

        public ERouteType RouteType
        {
            get { return _routeType; }
            set { _routeType = value; }
        }
    }
}
