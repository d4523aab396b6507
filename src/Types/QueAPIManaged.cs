using System;
using System.Runtime.InteropServices;
using QueAPI_Managed.Types;

namespace QueAPI_Managed.Types {
	public enum QueOnlinePromptTypeT8 : byte
    {
        queFollowAppSettings = 0,
        queAlwaysAccess,
        queAsk,
        queAccessDisabled
    };

    /// <summary>
    /// The values follow declaration order from 0. Inserting or reordering members changes the
    /// numbers the native side sends.
    /// </summary>
    public enum QueNotificationT8 : byte {
        /// <summary>
        /// The vehicle's current location has changed.
        /// </summary>
        queLocationChange,
        /// <summary>
        /// GPS module status message changed, i.e. either fix or mode changed
        /// </summary>
        queStatusChange,
        /// <summary>
        /// No fix is available
        /// </summary>
        queLostFix,
        /// <summary>
        /// A change has been made to the GPS sat data.
        /// </summary>
        queSatDataChange,
        /// <summary>
        /// The GPS operation mode has changed.
        /// </summary>
        queModeChange,
        /// <summary>
        /// Event Notification has been sent. Retrieve the appropriate information.
        /// </summary>
        queEvent,
        /// <summary>
        /// A QueGetPositionCPO() call will yield updated information.
        /// </summary>
        queCPOPositionChange,
        /// <summary>
        /// QueGetSatelliteInst() call will yield updated information.
        /// </summary>
        queSatelliteInstChange,
        /// <summary>
        /// QueNavigationEventNotification() will yield updated information
        /// </summary>
        queNavigationEvent,
        /// <summary>
        /// GPS mode was changed to off by external means like the owner app exiting
        /// </summary>
        queTerminationEvent,
        /// <summary>
        /// Alway the last value. Used to compute NotificationType array sizes.
        /// </summary>
        queUserNotificationCount
    };

	/// <summary>
	/// The delegate passed to native code must stay referenced for as long as it is registered, or
	/// the GC may collect it.
	/// </summary>
	internal delegate void QueNotificationCallback(QueNotificationT8 notification);

    /// <summary>
    /// The values follow declaration order from 0, so a new code may only be added at the end.
    /// </summary>
    public enum QueErrT16 : ushort {
        queErrOK = 0,        // no error
        queErrNotOpen,        // module is not initialized
        queErrBadArg,        // Illegal argument
        queErrMemory,        // low memory condition
        queErrNoData,        // all data requested may not be available
        queErrAlreadyOpen,        // QueAPI initialization already called once
        queErrInvalidVersion,    // version mismatch between header & binaries
        queErrComm,         // communication problems to Sub processor
        queErrCmndUnavail,    // command currently unavailable
        queErrStillOpen,      // QUE App may still be running
        queErrFail,     // Query failed
        queErrCancel,      // Cancel was pressed
        queErrRelaunchNeeded   // Que App has been launched and souce App 
        // needs to quit and allow Que App to get 
        // focus back
    };

    /// <summary>
    /// These match QueErrT16 up to gpsErrCmndUnavail but are one byte wide. Convert between the two
    /// types by value with care.
    /// </summary>
    public enum GPSErrT8 : byte {
        gpsErrNone = 0,
        gpsErrNotOpen,
        gpsErrBadArg,
        gpsErrMemory,
        gpsErrNoData,
        gpsErrAlreadyOpen,
        gpsErrInvalidVersion,
        gpsErrComm,
        gpsErrCmndUnavail
    };

    public enum QueAPIOverrideTypeT32 : uint { /* used for API override mask */
        queOverrideRouteTo = 0x00000001,    /* override route to */
        queOverrideAllMask = 0xFFFFFFFF    /* Override everything */
    };

     /// <summary>
     /// 1e+25 marks an altitude that is not available. Compare altitude fields against it before
     /// using them.
     /// </summary>
     public struct FConstants {
        public const float queInvalidAltitude = 1e+25f;
         public const float gpsInvalidAltitude = 1e+25f;

     };

    public enum GPSModeT8 : byte {
        gpsModeOff,
        gpsModeNormal,
        gpsModeBatSaver,
        gpsModeSim,
        gpsModeExternal,
        gpsModeCount
    };

    /// <summary>
    /// These values are fixed explicitly because fix quality is stored as a byte in
    /// GPSStatusDataType.
    /// </summary>
    public enum GPSFixT8 : byte {
        gpsFixUnusable = 0,
        gpsFixInvalid = 1,
        gpsFix2D = 2,
        gpsFix3D = 3,
        gpsFix2DDiff = 4,
        gpsFix3DDiff = 5,
        gpsFixCount = 6
    }

    /// <summary>
    /// Sequential layout keeps field order and offsets matching the native struct. Reordering,
    /// adding or removing a field breaks marshaling.
    /// </summary>
    [StructLayout (LayoutKind.Sequential)]
    public struct GPSStatusDataType 
    {
        public GPSModeT8 mode;
        public GPSFixT8 fix;
        /// <summary>
        /// Pads the two one-byte enums out to four bytes, so the float fields stay at their natural
        /// alignment.
        /// </summary>
        public short filler2;
        public float epe;
        public float eph;
        public float epv;
    }
    [StructLayout (LayoutKind.Sequential)]
    public struct GPSTimeDataType {
        public UInt32 seconds;
        public UInt32 fracSeconds;
    }
    [StructLayout (LayoutKind.Sequential)]
    public struct GPSPositionDataType {
        public Int32 lat;
        public Int32 lon;
        public float altMSL;
        public float altWGS84;
    }
    [StructLayout (LayoutKind.Sequential)]
    public struct GPSVelocityDataType {
        public float east;
        public float north;
        public float up;
        public float track;
        public float speed;
    }

    /// <summary>
    /// Each flag sits at its own bit, given by the matching shift. A status byte can carry several
    /// flags, so test them with a mask, for example (status &amp; satUsed) != 0, rather than
    /// comparing for equality.
    /// </summary>
    public enum GPSSatDataTypeStatusBitfield {
         satEphShift = 0, /* shift value */
         satNoEph = 0 << satEphShift,
         satEph = 1 << satEphShift,
     
         satDifShift = 1, /* shift value */
         satNoDif = 0 << satDifShift,
         satDif = 1 << satDifShift,
     
         satUsedShift = 2, /* shift value */
         satNotUsed = 0 << satUsedShift,
         satUsed = 1 << satUsedShift,
     
         satRisingShift = 3, /* shift value */
         satSetting = 0 << satRisingShift,
         satRising = 1 << satRisingShift
     };
    [StructLayout (LayoutKind.Sequential)]
    public struct GPSSatDataType 
    { 
         public byte svid;
         /// <summary>
         /// Read this byte as flags from GPSSatDataTypeStatusBitfield. It is kept as a byte because
         /// that enum is int-sized and would change the struct layout.
         /// </summary>
         public byte status; // == GPSSatDataTypeStatusBitfield
         public short snr;
         public float azimuth;
         public float elevation;
    } ;
    [StructLayout (LayoutKind.Sequential)]
    public struct GPSPVTDataType {
        public GPSStatusDataType status;
        public GPSPositionDataType position;
        public GPSVelocityDataType velocity;
        public GPSTimeDataType time;
    }

    [StructLayout (LayoutKind.Sequential)]
    public struct GPSSatelliteInstRecordDataType {
        public double pr;
        public UInt32 cycles;
        public ushort phse;
        public byte svid;
        public byte snr_dbhz;
        /// <summary>
        /// A bool field marshals as a four-byte value by default, which sets the size and alignment
        /// of this struct.
        /// </summary>
        public bool slp_dtct;
        public bool valid;
    }

    [StructLayout (LayoutKind.Sequential)]
    public struct GPSSatelliteEphInstDataType {
        public Int32 epoch;
        public UInt32 wrd;
        public byte svid;
    }

    [StructLayout (LayoutKind.Sequential)]
    public  struct GPSCarrierPhaseOutputPositionDataType {
        public double lat; 
        public double lon;
        public double tow;
        public float alt;
        public float epe;
        public float eph;
        public float epv;
        public float msl;
        public float east;
        public float north;
        public float up;
        public UInt32 pelmefen_days;
        public ushort fix;
        public ushort leap_scnds;
    } ;

    [StructLayout (LayoutKind.Sequential)]
    public struct QuePositionDataType { 
        public Int32 lat;
        public Int32 lon;
        public float altMSL;
    } ;

    public enum Constants {
        firstQueAPIErr = 0x01,
        queAPIVersion = 0x00A5,
        quePointIdLen = 0x19,
        QUE_ADDR_BUF_LENGTH = 50,
        QUE_POST_BUF_LENGTH = 11,
        QUE_HEADING_BUF_LENGTH = 8,
        gpsInvalidSVID = 255,
        /// <summary>
        /// snrRng equals snrMax minus snrMin (5000 - 3000 = 2000).
        /// </summary>
        snrMax = 5000,
        snrMin = 3000,
        snrRng = 2000
    };

    /// <summary>
    /// Needs unsafe code because of the fixed buffers. Each char is two bytes in this layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public unsafe struct QueAddressType {
        /// <summary>
        /// Each buffer holds the string length plus one slot, so a 50-character field is 51 chars.
        /// Changing a length constant changes the struct size and the offset of every field after
        /// it.
        /// </summary>
        public fixed char streetAddress[(int)Constants.QUE_ADDR_BUF_LENGTH + 1];
        public fixed char city[(int)Constants.QUE_ADDR_BUF_LENGTH + 1];
        public fixed char state[(int)Constants.QUE_ADDR_BUF_LENGTH + 1];
        public fixed char country[(int)Constants.QUE_ADDR_BUF_LENGTH + 1];
        public fixed char postalCode[(int)Constants.QUE_POST_BUF_LENGTH + 1];
    };
    
    public enum QueAppT8 : byte {
        queAppMap = 0,                  /* launch QUE Map page */
        queAppWhereTo,                /* launch QUE WhereTo Hub Page */
        queAppGps,                /* launch QUE Detailed GPS page */
        queAppTurns,              /* launch QUE Turns Page */
        queAppTrip,               /* launch QUE Trip Info Page */
        queAppSettings,               /* launch QUE Settings page */
        queAppGpsSettings,            /* launch QUE GPS Settings page */
        queAppMarkWaypoint,           /* launch "Mark Waypoint" function */
        queAppMenu,               /* launch QUE Menu page */
        queAppLaunchBackground,       /* launch QUE App in Background */
        queAppCloseBackground,        /* close QUE App in Background */
        queAppCloseBackgroundDelay,       /* close QUE App in Background with a delay in seconds */
        /// <summary>
        /// Set to 0xFF rather than following the list, so adding a page value does not move it.
        /// </summary>
        queAppInvalid = 0xFF,           /* must always be the last value */
    };

    public enum QueRouteStatusT8 : byte {
        queRouteStatusNone = 0,
        queRouteStatusActive,
        queRouteStatusOffRoute,
        queRouteStatusArrived,
        queRouteStatusCalculating,
        queRouteStatusCanceled,
        queRouteStatusInvalidStart,
        queRouteStatusInvalidEnd,
        queRouteStatusFailed,
    };

    /// <summary>
    /// The nonzero values are 1 with bit 2 (value 2) and/or bit 3 (value 4) added. For example, 7 =
    /// 1 | 2 | 4 gives IgnoreStartAndDest.
    /// </summary>
    public enum QueRouteSortT8 : byte {
        queRouteSortNone = 0,
        queRouteSortAll = 1,
        queRouteSortIgnoreDest = 3,
        queRouteSortIgnoreStart = 5,
        queRouteSortIgnoreStartAndDest = 7
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct QueRiseSetType {
        public uint rise;
        public uint set;
        public byte isDay;
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public unsafe struct QueRouteInfoType {
        public QueRouteStatusT8 routeStatus;
        public float distanceToTurn;
        public float distanceToDest;
        public UInt32 timeOfTurn;
        public UInt32 timeOfArrival;
        /// <summary>
        /// A fixed 41-char buffer, so the destination name fits in at most 40 characters plus a
        /// terminator.
        /// </summary>
        public fixed char destName[41];
    };

}
