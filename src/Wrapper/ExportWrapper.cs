using System;
using System.Text;
using System.Runtime.InteropServices;
using QueAPI_Managed.Types;

namespace QueAPI_Managed.Wrapper
{
    class ExportWrapper
    {
        #region Common Functions

        /************************************************************
        * Function: QueLaunchApp
        *
        * notes: This function launches the appropriate Que
        * application.
        *
        * Returns:	QE_NOERROR if no error happened, the error number otherwise
        *	see QueTypes.h for the different errors.
        *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueLaunchApp(QueAppT8 app);

        /************************************************************
        * Function: QueAPIOpen
        *
        * notes: This function must be called to initialize the 
        *  API.
        *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueAPIOpen(QueNotificationCallback callback);

        /************************************************************
        * Function: QueAPIClose
        *
        * notes: This function must be called to deinitialize the 
        *  API.
        *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueAPIClose(QueNotificationCallback callback);

        /****************************************************************
        * Function: QueGetAPIVersion	
        *
        * This function gets the API version number without creating 
        * the free hand input window.
        *
        * Returns: the APi version number.
        ****************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern UInt16 QueGetAPIVersion();

        #endregion

        #region Via and POI functions

        /************************************************************
         * Function: QueClosePoint
         *
         * Parameters:
         *      point [in] identifier of the point to close
         *
         * Returns:	QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * notes: This function close a point (Via or center of an area)
         * and releases the resources allocated to it.   It is 
         * applications responsibility to call this and release all its 
         * resources before it terminates thus ensuring all the resources 
         * are freed.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueClosePoint(UInt32 point);

        /************************************************************
         * Function: QueCreatePointFromAddress
         *
         * Parameters:
         *		addr [in] the address structure describing the address to 
         *				create the point of.
         *		point[out] the identifier of the open point, 0 if it 
         *				fails to open.
         *
         * Returns:	QE_NOERROR if no error happened, the error number otherwise
         *			see QueTypes.h for the different errors.
         * 
         * notes: This function creates a point from an address.   The
         * point is not routed to;  it just instatiates a point with the
         * given address.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueCreatePointFromAddress(ref _QueSelectAddressType addr, 
            out UInt32 point);

        /************************************************************
         * Function: QueGetPointInfo
         *
         * Parameters:
         *      point [in] identifier of the point to get the information 
         *              from.
         *      point_data[out] The point info structure containing the 
         *                  point's information.
         *
         * Returns:	QE_NOERROR if no error happend, the error number 
         *          otherwise.
         *			see QueTypes.h for the different errors.
         *
         * notes: This function get the id, symbol and position of a point.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueGetPointInfo(UInt32 point, out _QuePointType point_data);

        /************************************************************
         * Function: QueGetStringFromLocation
         *
         * Parameters:
         *		aPosn[in] the position from which to get a string
         *		aString[in/out] the buffer to create the name of the point
         *		aStringLen[in] the length of aString to copy
         *
         * Returns:	QE_NOERROR if no error happend, the error number
         *          otherwise.
         *			see QueTypes.h for the different errors.
         *
         * notes: This function get the position in HD Dec and a string will be
         * made resulting in coordinates in DMS. Example: 43 30 3.4N 80 32 43.4W
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern unsafe QueErrT16 QueGetStringFromLocation(ref QuePositionDataType aPosn, char *aString, Int16 aStringLen);

        /************************************************************
         * Function: QueSelectPointFromFind
         *
         * Parameters: parent [in] A handle to the parent window (Used for modal properties).
         *             point[out] The point selected.
         *
         * Returns:	QE_NOERROR if no error happend, the error number
         *          otherwise.
         *			see QueTypes.h for the different errors.
         * 
         * notes: This function brings up the POI Search dialog for selecting a Point of Interest.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueSelectPointFromFind(System.IntPtr parent, out UInt32 point);

        /****************************************************
        *
        *		QueViewPointDetails
        *
        * shows the Point details dialog.
        *
        *Returns: QE_NOERROR if no error happened, QE_ERROR otherwise.
        ******************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueViewPointDetails(UInt32 point);
        
        /****************************************************
        *
        *		QueRouteToPoint
        *
        * routes to a point.
        *
        *Returns: QE_NOERROR if no error happened, QE_ERROR otherwise.
        ******************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueRouteToPoint(UInt32 point);

		/************************************************************
		 * Function: QueSelectPointFromMap
		 *
		 * Parameters: parent [in] A handle to the parent window (Used 
         *                  for modal properties).
         *             orig[in] The original point for initial screen.
		 *             point[out] The point selected.
		 *
		 * Returns:	QE_NOERROR if no error happend, the error number
		 *          otherwise.
		 *			see QueTypes.h for the different errors.
		 * 
		 * notes: This function brings up the Map Search dialog for selecting a 
         * location.
		 *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueSelectPointFromMap(System.IntPtr parent,
            UInt32 orig, out UInt32 point);

        /************************************************************
         * Function: QueViewPointOnMap
         *
         * Parameters: point [in] The point to view.
         *
         * Returns:	QE_NOERROR if no error happend, the error number
         *          otherwise.
         *			see QueTypes.h for the different errors.
         * 
         * notes: This function brings up the Map Search dialog with the 
         * viewing the location optionally performing a route to.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueViewPointOnMap(UInt32 point);

		/************************************************************
		 * Function: QueRouteIsActive
		 *
		 * Parameters:
		 *      aIsActive[out] return TRUE if active
		 *
		 * Returns:	QE_NOERROR if no error happend, the error number
		 *          otherwise.
		 *			see QueTypes.h for the different errors.
		 *
		 * notes: This function returns TRUE if a Route is active ( there
         * are waypoints to travel to, and automatic routing ).
		 *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueRouteIsActive(out UInt16 aIsActive);

        #endregion

        #region GPS Functions
        /* The number of visible satellites is represented by the identifier GPSMaxSatellites.  The maximum 
         * number of satellates can be determined, using which the correct array size can be used.*/

        /************************************************************
         * Function: GPSGetMaxSatellites
         *
         * Parameter:   
         *
         * Returns: Always returns the same value.  Use this to determine the 
         * correct size array to use.
         *
         * Notes: This function returns the maximum number of satellites
         * the GPS module supports.  It determines how large a buffer is needed to 
         * retrieve satellite info for all supported satellites.  In current implementation
         * it is equal to GPS_SATELLITE_COUNT.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern Byte GPSGetMaxSatellites();

        /************************************************************
         * Function: GPSGetPosition
         *
         * Parameter:   position [out] structure that holds a stright fix
         *              position.
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: This function returns the latitude, longitude in degree minute Hddd 
         * ( hundred thousand ) format and the height in meters ( to the nearest meter ).
         * This is the same functionality as when you call NavQueryPosition.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSGetPosition(out GPSPositionDataType position);

        /************************************************************
         * Function: GPSGetPVT
         *
         * Parameter:   pvt [out] structure that stores NMEA position
         *              velocity, and time data for Garmin GPS 17, and 18 
         *              products including heading, motion, east velocity, 
         *              north velocity, up velocity, and pdop
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors.
         * 
         * notes: Returns PVT Data without enabling Garmin GPS HLU.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSGetPVT(out GPSPVTDataType pvt);

        /************************************************************
         * Function: GPSGetSatellites
         *
         * Parameter:   sat [out] structure to hold the satellite
         *              information. Refer to GPSSatelliteDataType for 
         *              more information.
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: Returns Satellite Data.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSGetSatellites(IntPtr sat);

        /************************************************************
         * Function: GPSGetStatus
         *
         * Parameter:   status [out] structure which stores the data retrieved.
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: Retrieves GPS Status.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSGetStatus(out GPSStatusDataType status);

        /************************************************************
         * Function: GPSGetTime
         *
         * Parameter:   time [out] structure for holding the time retrieved.
         *              Refer to GPSTimeDataType for more information.
         *              
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors
         *
         * Notes: This function returns the date and time.  The actual time returned
         * depends on the current position of the receiver, thus it may not be in the
         * day light savings time as one may expect.  The time should be accurate (not
         * ellapsed time), however, there is no guarentee the time is accurate to the
         * second.  This will depend on the GPS receiver performing the operation in the
         * current hardware configuration, for example is it in a room where it can pick 
         * up the satellites properly.
         * 
         * The data is the same format as that refered to as the INTERNET_FORMAT in the
         * legacy codebase (see QueTime.c which calls QueConvertTimeFmt() to convert
         * the time format data.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSGetTime(out GPSTimeDataType time);

        /************************************************************
         * Function: GPSGetVelocity
         *
         * Parameter:   velocity [out] structure to hold the velocity retrieved.
         *              Refer to GPSVelocityDataType for more information.
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: Returns Velocity Data.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSGetVelocity(out GPSVelocityDataType velocity);

        /************************************************************
         * Function: GPSSetMode
         *
         * Parameter:   mode [in] is the mode to set.  Currently 
         *              only the GPSFix2DOnlyMode and GPSFix3DMode is 
         *              supported.
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: Sets Garmin Tracking Mode (2D / 3D Fix). Changes from the default
         *          mode.  2D Mode no altitude tracking is performed.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSSetMode(GPSModeT8 mode);

        /************************************************************
         * Function: GPSGetCPOPositionData
         *
         * Parameter:   position [out] the position to refer to.  Refer to
         *              the structure GPSCarrierPhaseOutputPositionDataType for
         *              more information.
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: GPS CPO POSITION DATA (Calculated by Garmin GPS).
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSGetCPOPositionData(out GPSCarrierPhaseOutputPositionDataType position);

        /************************************************************
         * Function: GPSGetSatelliteInstRecordData
         *
         * Parameter:   rcvr_tow [out] receiver tow, time of week indicates the
         *              time value delta since the beginning of week ( Sunday).
         *              It is the offset in seconds from midnight.
         *
         *              rcvr_wn [out] receiver week number, the week in which the
         *              first satellite was placed in operation.  
         *
         *              sats_inst [out] an array of structures to hold the 
         *              satellite instant record data.
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: SATELLITE INSTANT RECORD DATA.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSGetSatelliteInstRecordData(out double rcvr_tow, out ushort rcvr_wn,
            IntPtr sats_inst);

        /************************************************************
         * Function: GPSGetSatelliteEphInstData
         *
         * Parameter:   eph_inst [out] an array of structures to hold the 
         *              satellite ephemerisis.  How large to create this array
         *              is determined by the defined type GPSMaxNumSatOfEph.
         *              Refer to GPSSatelliteEphInstDataType for more information.
         *
         *              valid_sats [out] represents the number of satellites that
         *              are valid in the eph_inst array.  This can be 0 on particularly
         *              clear day.
         *
         * Returns: QE_NOERROR if no error happened, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: SATELLITE EPHEMERISIS INSTANT DATA (represents the rate changes that
         * occur for each satellite).
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 GPSGetSatelliteEphInstData(IntPtr eph_inst, 
            out byte valid_sats);

        #endregion

        #region Route and Point abstractions

        /************************************************************
         * Function: QueGetNearestAddress
         *
         * Parameter:   aAddress[in] the address structure describing the address to 
         *				find the nearest address to.  The structure will be populated with 
         *				the nearest address found.
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: This function returns a complete address structure that gives the nearest address to
         * the current position.    
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueGetNearestAddress(ref QueAddressType aAddress);

        /************************************************************
         * Function: QueGetAddressString
         *
         * Parameter:   aString[out] the address string from the nearest 
         *              address to the current position.
         *              aStringLen[in] the length of the string buffer passed in.
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: This function returns a string for an address parameter.  The string
         *			returned is the nearest address to the current position.   
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueGetAddressString(StringBuilder aString, UInt16 aStringLen);

        /************************************************************
         * Function: QueGetDrvRteStatusString
         *
         * Parameter:   aString[out] the string to return.
         *              aStringLen[in] the length of the string buffer.
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: This function returns a string for the status bar area for drive and route.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueGetDrvRteStatusString(StringBuilder aString, UInt16 aStringLen);

        /************************************************************
         * Function: QueGetSunRiseSet
         *
         * Parameter:   aPosition is the latitude, longitude to get the
         *              Sunrise and Sunset times from on the desired date.
         *
         *              aDate is the date to get the sunrise and sunset from.
         *              The value represents the number of days from January 1, 1801
         *              (provides for valid dates of January 1, 1801 - November 17,
         *              2117).
         *
         *              aRiseSet[out] the data structure to hold the response.
         *              (the hour and minute at which the nearest sunrise or sunset
         *              event occurs.  The Rise and Set members will be -1 if not available.
         *              A NoEvent field will be set to TRUE if there is no sunrise (or 
         *              sunset).
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: Get Sunrise, Sunset times. 
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueGetSunRiseSet(ref QuePositionDataType aPosition, ref UInt32 aDate,
            out QueRiseSetType aRiseSet);

        /************************************************************
         * Function: QueGetMoonRiseSet
         *
         * Parameter:   aPosition is the latitude, longitude to get the
         *              Moonrise and Moonset times from on the desired date.
         *
         *              aDate is the date to get the moonrise and moonset from.
         *              The value represents the number of days from January 1, 1801
         *              (provides for valid dates of January 1, 1801 - November 17,
         *              2117).   
         *
         *              aRiseSet[out] the data structure to hold the response.
         *              (the hour and minute at which the nearest moonrise or moonset
         *              event occurs.  The Rise and Set members will be -1 if not available.
         *              A NoEvent field will be set to TRUE if there is no moonrise (or 
         *              moonset).
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: Get Moonrise, Moonset times. 
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueGetMoonRiseSet(ref QuePositionDataType aPosition, ref UInt32 aDate,
            out QueRiseSetType aRiseSet);

        /************************************************************
         * Function: QueGetRouteInformation
         *
         * Parameters: aRouteInformation [out] a structure to hold the information about
         *                          the route.
         *
         *
         * Returns: QE_NOERROR if no error happend, the error number
         *          otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: Give information about the current route summary.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueGetRouteInformation(ref QueRouteInfoType aRouteInformation);

        #endregion

        #region Core Functions

        /************************************************************
        * Function: QueConvertGarminToSystemTime
        *
        * Parameter:   input [in] the garmin time to convert to system time.
        *              
        *              output [out] the data structure to hold the system time that
        *              the garmin time was converted to. 
        *
        * Returns: QE_NOERROR if no error happened, the error number otherwise.
        *			see QueTypes.h for the different errors.
        *
        * Notes: Convert a Garmin time to a system time format, i.e. SYSTEMTIME structure.
        *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueConvertGarminToSystemTime(UInt32 input, 
            ref SYSTEMTIME output);

        /************************************************************
        * Function: QueConvertSystemToGarminTime
        *
        * Parameter:   input [in] the system time to convert to a garmin time format.
        *              
        *              output [out] the data structure that will hold the garmin time.
        *
        * Returns: QE_NOERROR if no error happended, the error number otherwise.
        *			see QueTypes.h for the different errors.
        *
        * Notes: Convert a system SYSTEMTIME time to a Garmin time format.
        *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueConvertSystemToGarminTime(ref SYSTEMTIME input, 
            out UInt32 output);

        /************************************************************
         * Function: QueCreatePoint
         *
         * Parameter:   point_data [in] the structure holding the point
         *              information to create a point from.
         *
         *              point [out] the identifier of the open point, or 0
         *              if it fails to open.
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: This function opens a point without routing to the point (Via or 
         * center of an area depending on the type of point being created).  It is 
         * applications responsibility to call this and release all its resources
         * before it terminates thus ensuring all the resources are freed.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueCreatePoint(ref _QuePointType point_data, out UInt32 point);

        /************************************************************
         * Function: QueSerializePoint
         *
         * Parameter:   point [in] identifier of the open point to store.
         *
         *              point_data [in] pointer to a byte array where to store the point data to.
         *
         *              point_data_sz [in] size of the byte array point_data, as allocated by the 
         *              user application.  It should be at least 49 bytes (each structure holds
         *              49 bytes of information).
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: This function fills point_data with a byte stream that represents the current route.
         * It then the user application will store that byte stream in a file or such, and at a later
         * date will serialize the point.  Thus we can serialize routes (user created text input).
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static unsafe extern uint QueSerializePoint(UInt32 point, void* point_data, 
            UInt32 point_data_sz);

        /************************************************************
         * Function: QueDeserializePoint
         *
         * Parameter:   point_data [in] the byte array storing the point data.
         *
         *              point_data_sz [in] the size of the point_data array.
         *
         *              point [out] the identifier of the open point.  Use
         *              with other methods that require the point identifier.
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: This function create a new point for the passed in byte stream which is produced by
         * QueSerializePoint.  Thus you can restore a point stored in memory or in file - ie Route
         * OnBoard, My Routes are implemented with this functionality.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static unsafe extern QueErrT16 QueDeserializePoint(void* point_data, UInt32 point_data_sz,
            out UInt32 point);

        /************************************************************
         * Function: QueRouteDetour
         *
         * Parameter:   aDistance [in] the distance value to detour 
         *              around or for a given route.  The value is
         *              measured in miles.  For a Route Detour operation,
         *              use the minimum value of 5.0 as a starting point.
         *
         * Returns: QE_NOERROR if no error happended, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: This function tells routing to create an alternate route to the destination
         * by skipping a road system identified at the current position.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueRouteDetour(float aDistance);

        /************************************************************
         * Function: QueRouteStop
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: This function stops any active routes.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueRouteStop();

        /************************************************************
         * Function: QueRouteToVias
         *
         * Parameter:   points [in] an array of point identifiers that we will
         *              route to.
         *              
         *              point_count [in] the maximum number of points to 
         *              route to, corresponds to the passed in points array.
         *
         * Returns: QE_NOERROR if no error happend, the error number otherwise.
         *			see QueTypes.h for the different errors.
         *
         * Notes: Route To Location functionality - creates a route to a given location.
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueRouteToVias(IntPtr points, UInt32 point_count,
            QueRouteSortT8 sort_type);

        #endregion

        #region Common LocalFind Functions


        /************************************************************
         * Function: QueSelectAddressFromFind
         *
         * Parameters:
         *      parent [in] A handle to the parent window (Used for modal properties).
         *
         *      addrType [in/out] the data structure holding a point to the
         *                  applications window data structure.  The structure will
         *                  be populated with the address chosen from the user.
         *
         *      point[out] The point selected.
         *
         * Returns:	QE_NOERROR if no error happend, the error number 
         *          otherwise.
         *			see QueTypes.h for the different errors.
         * 
         * notes: This function brings up the address search dialog for 
         * selecting an address. 
         *************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueSelectAddressFromFind(IntPtr parent, 
            ref _QueSelectAddressType addrType, out UInt32 point);

        #endregion

        #region Trip Computer and Fuel Economy Functions

        /****************************************************************
         * Function: QueGetTripInfo	
         *
         * This function gets the trip information.
         *
         * Returns: QE_NOERROR  if successful
         *          QE_ERROR	if an error occurs, GetLastError() can 
         *                               be called get more detailed error 
         *                               information
         ****************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueGetTripInfo(out QueTripInfoType tripInfo);

        /****************************************************************
         * Function: QueResetTripComputer	
         *
         * This function resets the trip compter, where the user has 
            specified the type of reset to perform for each of the 
            trip computers.						
         *
         * Returns: QE_NOERROR  if successful
         *          QE_ERROR	if an error occurs, GetLastError() can be 
         *                called get more detailed error information
         ****************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueResetTripComputer(
            QueTripComputerResetT8 resetType);

        #endregion

        #region Configure Functions

        /****************************************************************
         * Function: QueSetOnlinePromptType	
         *
         * This function sets the value for a specified online prompt type.	
         *
         * Returns: QE_NOERROR  if successful
         *           QE_ERROR	if an error occurs, GetLastError() can be called get 
         *                  more detailed error information
         ****************************************************************/
        [DllImport("QueAPI.dll")]
        public static extern QueErrT16 QueSetOnlinePromptType(QueAPIOverrideTypeT32 overrideType, 
            QueOnlinePromptTypeT8 promptType);

        #endregion
    }
}
