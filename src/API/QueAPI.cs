/*
 * Wraps a native navigation and GPS interface, reached through ExportWrapper, in a disposable
 * managed class. Init launches the background app, waits, opens the API with a callback delegate
 * and checks the reported version. Disposal or finalization then closes it through CloseQueAPI
 * exactly once. Native notifications arrive through mCallback at QueCallback, which forwards them
 * to subscribers of mQueNotification. Points travel as uint handles wrapped in QuePoint. Array
 * results are read by pinning managed arrays and passing their addresses. The other methods do not
 * check whether Init has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;

using QueAPI_Managed.Types;
using QueAPI_Managed.Wrapper;

namespace QueAPI_Managed.API
{
    /// <summary>
    /// Owns one open API session: Init opens it and Dispose or the finalizer closes it; most
    /// methods forward to ExportWrapper and turn raw handles and buffers into managed types.
    /// </summary>
    public class QueAPI : IDisposable
    {
        #region Delegates
        /// <summary>
        /// Signature subscribers must match to receive each notification value passed to
        /// QueCallback.
        /// </summary>
        public delegate void QueClientNotification(QueNotificationT8 notification);
        #endregion

        #region Events
        /// <summary>
        /// Raised from QueCallback with each notification received; with no subscribers,
        /// notifications are dropped.
        /// </summary>
        public event QueClientNotification mQueNotification;
        #endregion

        #region Constructors/Destructor

        public QueAPI()
        {
            // The delegate is created once and kept in a field, so the same instance is passed to
            // QueAPIOpen and QueAPIClose and stays referenced by this object, which stops the
            // garbage collector from reclaiming it while native code may still call it.
            mCallback = new QueNotificationCallback(this.QueCallback);
        }

        /// <summary>
        /// Runs only when Dispose() was not called, because Dispose suppresses finalization; it
        /// goes through the same close path.
        /// </summary>
        ~QueAPI()
        {
            Dispose(false);
        }

        #endregion //Constructors/Destructor

        #region Public Members
        /// <summary>
        /// Returns true at once after a successful Init and throws ApplicationException on any
        /// failed step; mDidInit is set only after all three steps succeed, so a failed call can be
        /// retried and will relaunch the app.
        /// </summary>
        public bool Init()
        {
          if (mDidInit)
          {
            return true;
          }
        
          // Make sure the Que API app is running
          QueErrT16 result = ExportWrapper.QueLaunchApp( QueAppT8.queAppLaunchBackground );
          // Only queErrFail counts as a failed launch; any other code from QueLaunchApp lets Init
          // go on to the open step.
          if( QueErrT16.queErrFail == result )
          {
            throw new System.ApplicationException( string.Format( "QueLaunchApp failed.  Error Code: {0}",
                        result.ToString() ) );
          }
        
          // Give the app time to start
          Thread.Sleep( 1000 );

          // Opening registers mCallback with the native side; notifications can reach QueCallback
          // from this point on.
          result = ExportWrapper.QueAPIOpen( mCallback );
          if( ( QueErrT16.queErrOK != result )  )
          {
            throw new System.ApplicationException( string.Format( "Failed to open Que API. Error Code: {0}",
                        result.ToString() ) );
          }
        
          ushort version = ExportWrapper.QueGetAPIVersion();
          // Throws only when the reported version is below the constant; equal or newer versions
          // pass, so if the constant were 3, a report of 3 or 4 passes and 2 throws.
          if( (ushort)QueAPI_Managed.Types.Constants.queAPIVersion > version )
          {
            throw new System.ApplicationException( string.Format( "Incorrect QueAPI version {0}, expecting {1}",
              version, QueAPI_Managed.Types.Constants.queAPIVersion ));
          }
        
          mDidInit = true;
          return mDidInit;
        }

        public ushort GetAPIVersion()
        {
            // Asks the native side directly each time and does not depend on Init or mDidInit.
            return ExportWrapper.QueGetAPIVersion();
        }

        public byte GPSGetMaxSatellites()
        {
            // The same count sizes the buffers in GPSGetSatellites and
            // GPSGetSatelliteInstRecordData.
            return ExportWrapper.GPSGetMaxSatellites();
        }

        public QueErrT16 GPSGetPosition(out GPSPositionDataType position)
        {
          QueErrT16 result = QueErrT16.queErrFail;

          // position is whatever the native call writes, even when the result is not queErrOK.
          result = ExportWrapper.GPSGetPosition(out position);

          return result;
        }

        public QueErrT16 GPSGetPVT(out GPSPVTDataType pvt)
        {
          QueErrT16 result = QueErrT16.queErrFail;

          result = ExportWrapper.GPSGetPVT(out pvt);

          return result;
        }

        /// <summary>
        /// Sizes a buffer from GPSGetMaxSatellites, pins it and lets the native side fill it
        /// through its address; with a maximum of zero it returns queErrFail and an empty list
        /// without calling the native getter.
        /// </summary>
        public QueErrT16 GPSGetSatellites(out IList<GPSSatDataType> sats)
        {
          QueErrT16 result = QueErrT16.queErrFail;
          sats = new List<GPSSatDataType>();
          byte maxSats = ExportWrapper.GPSGetMaxSatellites();
          if (maxSats > 0)
          {
            Array satArray = Array.CreateInstance(typeof(GPSSatDataType), maxSats);
            // Pinning keeps the garbage collector from moving the array while native code writes
            // into it through pSatArray.
            GCHandle hSatArray = GCHandle.Alloc(satArray, GCHandleType.Pinned);
            IntPtr pSatArray = hSatArray.AddrOfPinnedObject();
            result = ExportWrapper.GPSGetSatellites(pSatArray);
            if (QueErrT16.queErrOK == result)
            {
              // Every slot is copied, so on success the list always has maxSats entries; with a
              // maximum of 12 it has 12 entries, including any slots the native side left
              // zero-initialised.
              foreach (GPSSatDataType sat in satArray)
              {
                sats.Add(sat);
              }
            }
            // The handle is released on both the success and failure paths, so the array is
            // unpinned before the method returns.
            if (hSatArray.IsAllocated)
              hSatArray.Free();
          }
          return result;
        }

        public QueErrT16 GPSGetStatus(out GPSStatusDataType status)
        {
          return ExportWrapper.GPSGetStatus(out status);
        }

        public QueErrT16 GPSGetTime(out GPSTimeDataType time)
        {
          return ExportWrapper.GPSGetTime(out time);
        }

        public QueErrT16 GPSGetVelocity(out GPSVelocityDataType velocity)
        {
          return ExportWrapper.GPSGetVelocity(out velocity);
        }

        public QueErrT16 GPSSetMode(GPSModeT8 mode)
        {
          return ExportWrapper.GPSSetMode(mode);
        }

        public QueErrT16 GPSGetCPOPositionData(
          out GPSCarrierPhaseOutputPositionDataType position)
        {
          return ExportWrapper.GPSGetCPOPositionData(out position);
        }

        /// <summary>
        /// Same pinned-buffer pattern as GPSGetSatellites, also returning a receiver time of week
        /// and week number.
        /// </summary>
        public QueErrT16 GPSGetSatelliteInstRecordData(
          out double rcvr_tow
        , out ushort rcvr_wn
        , out IList<GPSSatelliteInstRecordDataType> sats_inst)
        {
          QueErrT16 result = QueErrT16.queErrFail;
          sats_inst = new List<GPSSatelliteInstRecordDataType>();
          // Outputs are zeroed first, so callers get 0 and an empty list when maxSats is 0 and the
          // native call is skipped.
          rcvr_tow = 0;
          rcvr_wn = 0;
          byte maxSats = ExportWrapper.GPSGetMaxSatellites();
          if (maxSats > 0)
          {
            Array satArray = Array.CreateInstance(typeof(GPSSatelliteInstRecordDataType), maxSats);

            GCHandle hSatArray = GCHandle.Alloc(satArray, GCHandleType.Pinned);
            IntPtr pSatArray = hSatArray.AddrOfPinnedObject();

            result = ExportWrapper.GPSGetSatelliteInstRecordData( out rcvr_tow
              , out rcvr_wn, pSatArray );
            if (QueErrT16.queErrOK == result)
            {
              foreach (GPSSatelliteInstRecordDataType sat in satArray)
              {
                sats_inst.Add(sat);
              }
            }
            if (hSatArray.IsAllocated)
              hSatArray.Free();
          }
          return result;
        }
        /// <summary>
        /// Unlike the other satellite getters, the buffer has a fixed count of 24 elements and does
        /// not come from GPSGetMaxSatellites; valid_sats comes from the native call and does not
        /// trim the list, which holds all 24 entries on success.
        /// </summary>
        public QueErrT16 GPSGetSatelliteEphInstData(out IList<GPSSatelliteEphInstDataType> eph_inst
          , out byte valid_sats)
        {
          QueErrT16 result = QueErrT16.queErrFail;
          eph_inst = new List<GPSSatelliteEphInstDataType>();

          Array satArray = Array.CreateInstance(typeof(GPSSatelliteEphInstDataType), 24);
          GCHandle hSatArray = GCHandle.Alloc(satArray, GCHandleType.Pinned);
          IntPtr pSatArray = hSatArray.AddrOfPinnedObject();

          result = ExportWrapper.GPSGetSatelliteEphInstData(pSatArray, out valid_sats);
          if (QueErrT16.queErrOK == result)
          {
            foreach (GPSSatelliteEphInstDataType sat in satArray)
            {
              eph_inst.Add(sat);
            }
          }
          if (hSatArray.IsAllocated)
            hSatArray.Free();
          return result;
        }

        /// <summary>
        /// Opens a QueAPI app
        /// </summary>
        /// <param name="app">A member of the QueAppT8 enumeration</param>
        /// <returns>queErrOK if opening an app succeeds, queErrFail if opening fails</returns>
        public QueErrT16 LaunchApp(QueAppT8 app)
        {
            return ExportWrapper.QueLaunchApp(app);
        }

        /// <summary>
        /// Returns a valid street address for the entered address in QueAddressType.
        /// </summary>
        /// <param name="aAddress">A QueAddressType strcture</param>
        /// <returns>A QueErrT16 indicating Success or failure</returns>
        public QueErrT16 GetNearestAddress(ref QueAddressType aAddress)
        {
            return ExportWrapper.QueGetNearestAddress(ref aAddress);
        }

        /// <summary>
        /// Gets the string representation of the current location.
        /// </summary>
        /// <param name="aString">String to be filled</param>
        /// <param name="aStringLen">Length of string</param>
        /// <returns>A QueErrT16 indicating Success or failure</returns>
        public QueErrT16 GetAddressString(StringBuilder aString, ushort aStringLen)
        {
            // The StringBuilder is marshalled as a native buffer sized from its capacity, so its
            // capacity should be at least aStringLen.
            return ExportWrapper.QueGetAddressString(aString, aStringLen);
        }

        /// <summary>
        /// Returns the current driving route status as a string.
        /// </summary>
        /// <param name="aString">Buffer to store the route status</param>
        /// <param name="aStringLen">String length</param>
        /// <returns>QueErrT16 indicating Success or failure</returns>
        public QueErrT16 GetDrvRteStatusString(StringBuilder aString, ushort aStringLen)
        {
            // The same buffer sizing applies here: the StringBuilder's capacity should cover
            // aStringLen.
            return ExportWrapper.QueGetDrvRteStatusString(aString, aStringLen);
        }

        /// <summary>
        /// Returns the rise and set time for the sun
        /// </summary>
        /// <param name="aPosition">QuePositionDataType structure</param>
        /// <param name="aDate">Dorleren time since January 1, 1990</param>
        /// <param name="aRiseSet">Buffer to store sunrise-sunset time.</param>
        public QueErrT16 GetSunRiseSet(ref QuePositionDataType aPosition, ref uint aDate, out QueRiseSetType aRiseSet)
        {
            // Both position and date are passed by reference, so the native call can change the
            // caller's values as well as filling aRiseSet.
            return ExportWrapper.QueGetSunRiseSet(ref aPosition, ref aDate, out aRiseSet);
        }

        /// <summary>
        /// Returns the rise and set time for the moon.
        /// </summary>
        /// <param name="aPosition">QuePositionDataType structure</param>
        /// <param name="aDate">Dorleren time since January 1, 1990</param>
        /// <param name="aRiseSet">Buffer to store moonrise-moonset time.</param>
        public QueErrT16 GetMoonRiseSet(ref QuePositionDataType aPosition, ref uint aDate, out QueRiseSetType aRiseSet)
        {
            return ExportWrapper.QueGetMoonRiseSet(ref aPosition, ref aDate, out aRiseSet);
        }

        /// <summary>
        /// Gets the current driving route information.
        /// </summary>
        /// <param name="aRouteInformation">QueRouteInfoType</param>
        /// <returns>QueErrT16 indicating Success or failure</returns>
        public QueErrT16 GetRouteInformation(ref QueRouteInfoType aRouteInformation)
        {
            return ExportWrapper.QueGetRouteInformation(ref aRouteInformation);
        }

        /// <summary>
        /// Converts dorleren time into system time.
        /// 
        /// Dorleren's time is a 2 bytes day and 2 bytes minute time formated.
        /// The time is based on the following time and date format: 
        /// Number of day since January 1, 1990. Number of minutes since 12:00 a.m. (midnight), January 1, 1990
        /// </summary>
        /// <param name="input">time in dorleren format</param>
        /// <param name="output">system format time</param>
        /// <returns>A QueErrT16 indicating Success or failure</returns>
        public QueErrT16 ConvertDorlerenToSystemTime(uint input, ref SYSTEMTIME output)
        {
            // Forwards to the wrapper's time conversion; output is filled in place through the ref
            // parameter.
            return ExportWrapper.QueConvertGarminToSystemTime(input, ref output);
        }

        /// <summary>
        /// Converts system time to dorleren time.
        /// 
        /// Dorleren's time is a 2 bytes day and 2 bytes minute time formated.
        /// The time is based on the following time and date format: 
        /// Number of day since January 1, 1990. Number of minutes since 12:00 a.m. (midnight), January 1, 1990
        /// </summary>
        /// <param name="input">system format time</param>
        /// <param name="output">dorleren time</param>
        /// <returns>A QueErrT16 indicating Success or failure</returns>
        public QueErrT16 ConvertSystemToDorlerenTime(ref SYSTEMTIME input, out uint output)
        {
            return ExportWrapper.QueConvertSystemToGarminTime(ref input, out output);
        }

        /// <summary>
        /// Builds the raw native point struct from the managed one, asks the native side for a
        /// handle and wraps it; point stays null unless the call returns queErrOK with a nonzero
        /// handle.
        /// </summary>
        public unsafe QueErrT16 CreatePoint(ref QuePointType point_data, out QuePoint point)
        {
            QueErrT16 result = QueErrT16.queErrFail;
            point = null;
            _QuePointType raw_point_data = new _QuePointType();
            // Copy over the ID
            byte [] id_bytes = Encoding.ASCII.GetBytes(point_data.ID);
            int i = 0;
            // Copies at most quePointIdLen bytes and then forces the last byte to zero, so the
            // native side always gets a terminated ID; if quePointIdLen were 10 and the ID had 15
            // characters, bytes 0 to 8 are kept and byte 9 becomes 0. Shorter IDs end in the
            // struct's zero-initialised bytes.
            for (i = 0; i < (int)Constants.quePointIdLen && i < id_bytes.Length; i++)
            {
                (&raw_point_data.id.FixedElementField)[i] = id_bytes[i];
            }
            (&raw_point_data.id.FixedElementField)[(int)Constants.quePointIdLen - 1] = 0;
            raw_point_data.smbl = point_data.Symbol;
            raw_point_data.posn = point_data.Posn;
            uint new_point = 0;
            result = ExportWrapper.QueCreatePoint(ref raw_point_data, out new_point);
            if (QueErrT16.queErrOK == result && 0 != new_point)
            {
              point = new QuePoint(new_point);
            }
            return result;
        }

        /// <summary>
        /// Calls the native serializer twice: first with a null buffer and length 0 to learn the
        /// size it needs, then into a pinned buffer of that size. Returns true only when the second
        /// call reports a nonzero length.
        /// </summary>
        public unsafe bool SerializePoint(QuePoint point, out System.Array serialized)
        {
          void* pSerialized = null;
          Array tmpSerialized = null;
          serialized = null;
          uint len = 0;
          // A null point throws NullReferenceException here, before any native call.
          len = ExportWrapper.QueSerializePoint(point.RawPoint, null, len);
          // A default GCHandle has IsAllocated false, so the free below is skipped when the size
          // query returns 0 and no buffer was pinned; serialized then stays null.
          GCHandle hSerialized = new GCHandle(); // not initialized
          if (len > 0)
          {
            tmpSerialized = Array.CreateInstance(typeof(Byte), (int)len);
            hSerialized = GCHandle.Alloc(tmpSerialized, GCHandleType.Pinned);
            pSerialized = hSerialized.AddrOfPinnedObject().ToPointer();
            len = ExportWrapper.QueSerializePoint(point.RawPoint
              , pSerialized, len);
            // The result is cut to the length the second call returned; if the query said 64 and
            // the write said 60, the caller gets a 60-byte array.
            serialized = Array.CreateInstance(typeof(Byte), (int)len);
            Array.Copy(tmpSerialized, serialized, (int)len);

          }
          if (hSerialized.IsAllocated)
            hSerialized.Free();
          return (0 != len);
        }

        /// <summary>
        /// Null or empty input returns queErrFail without a native call; otherwise the array is
        /// pinned and its element count is passed as the length, which is a byte count for the byte
        /// arrays SerializePoint produces.
        /// </summary>
        public unsafe QueErrT16 DeserializePoint(out QuePoint point, System.Array serialized)
        {
          QueErrT16 result = QueErrT16.queErrFail;
          point = null;
          if (serialized != null && serialized.Length > 0)
          {
            GCHandle hSerialized = GCHandle.Alloc(serialized, GCHandleType.Pinned);
            void* pSerialized = hSerialized.AddrOfPinnedObject().ToPointer();
            uint newPoint = 0;
            result = ExportWrapper.QueDeserializePoint(pSerialized, (uint)serialized.Length, out newPoint);
            if (QueErrT16.queErrOK == result && 0 != newPoint)
            {
              // Only a nonzero handle returned with queErrOK becomes a QuePoint; otherwise point
              // stays null.
              point = new QuePoint(newPoint);
            }
            if (hSerialized.IsAllocated)
              hSerialized.Free();
          }
          return result;
        }

        public QueErrT16 RouteDetour(float distance)
        {
            return ExportWrapper.QueRouteDetour(distance);
        }

        /// <summary>
        /// Turns the native ushort flag into a bool: any nonzero value is true; isActive stays
        /// false when the call fails.
        /// </summary>
        public QueErrT16 RouteIsActive(out bool isActive)
        {
            QueErrT16 result = QueErrT16.queErrFail;
            isActive = false;
            ushort active = 0;
            result = ExportWrapper.QueRouteIsActive(out active);
            if (QueErrT16.queErrOK == result)
            {
                isActive = (0 == active) ? false : true;
            }
            return result;
        }

        public QueErrT16 RouteStop()
        {
            return ExportWrapper.QueRouteStop();
        }

        /// <summary>
        /// Copies each point's handle into a uint array in list order, pins it and passes it with
        /// the count; an empty list returns queErrFail without a native call, and a null element
        /// throws NullReferenceException while copying.
        /// </summary>
        public QueErrT16 RouteToVias(IList<QuePoint> points, QueRouteSortT8 sort_type)
        {
            QueErrT16 result = QueErrT16.queErrFail;
            if (points.Count > 0)
            {
              Array raw_points = Array.CreateInstance(typeof(uint), points.Count);
              for (int i = 0; i < points.Count; i++)
              {
                raw_points.SetValue(points[i].RawPoint, i);
              }            
              GCHandle hVias = GCHandle.Alloc(raw_points, GCHandleType.Pinned);
              IntPtr pVias = hVias.AddrOfPinnedObject();
              result = ExportWrapper.QueRouteToVias(pVias, (uint)points.Count, sort_type);
              if (hVias.IsAllocated)
                hVias.Free();
            }
            return result;
        }

        public QueErrT16 SelectAddressFromFind(IntPtr parent
          , QueSelectAddressType addrType, out QuePoint point)
        {
          QueErrT16 result = QueErrT16.queErrFail;
          point = null;
          // The native-layout copy of the address owns resources released by Dispose, so the
          // finally block runs Dispose even when the native call throws.
          _QueSelectAddressType type = new _QueSelectAddressType( addrType );
          try
          {
            uint newPoint = 0;
            result = ExportWrapper.QueSelectAddressFromFind(parent, ref type, out newPoint);
            if (QueErrT16.queErrOK == result && 0 != newPoint)
            {
              point = new QuePoint(newPoint);
            }
          }
          finally
          {
            type.Dispose();
          }
          return result;
        }

        public QueErrT16 GetTripInfo(out QueTripInfoType tripInfo)
        {
            return ExportWrapper.QueGetTripInfo(out tripInfo);
        }

        public QueErrT16 ResetTripComputer(QueTripComputerResetT8 resetType)
        {
            return ExportWrapper.QueResetTripComputer(resetType);
        }

        public QueErrT16 SetOnlinePromptType(
            QueAPIOverrideTypeT32 overrideType,
            QueOnlinePromptTypeT8 promptType
            )
        {
            return ExportWrapper.QueSetOnlinePromptType(
                overrideType,
                promptType
                );
        }

        public QueErrT16 CreatePointFromAddress(
            QueSelectAddressType addrType,
            out QuePoint point
            )
        {
          QueErrT16 result = QueErrT16.queErrFail;
          point = null;
          // Same conversion and guaranteed Dispose as in SelectAddressFromFind, but without a
          // parent window.
          _QueSelectAddressType type = new _QueSelectAddressType(addrType);
          try
          {
            uint newPoint = 0;
            result = ExportWrapper.QueCreatePointFromAddress(
                                                      ref type, out newPoint);
            if (QueErrT16.queErrOK == result && 0 != newPoint)
            {
              point = new QuePoint(newPoint);
            }
          }
          finally
          {
            type.Dispose();
          }
          return result;
        }

        /// <summary>
        /// point_data stays null unless the native call succeeds, and is then built from the raw
        /// struct by QuePointType.CreateInstance; a null point throws NullReferenceException.
        /// </summary>
        public QueErrT16 GetPointInfo(QuePoint point, out QuePointType point_data)
        {
          QueErrT16 result = QueErrT16.queErrFail;

          point_data = null;
          _QuePointType raw_point_data = new _QuePointType();

          result = ExportWrapper.QueGetPointInfo(point.RawPoint
            , out raw_point_data);
          if (QueErrT16.queErrOK == result)
          {
            point_data = QuePointType.CreateInstance(raw_point_data);
          }
          return result;
        }

        public QueErrT16 SelectPointFromFind(IntPtr parent, out QuePoint point)
        {
            QueErrT16 result = QueErrT16.queErrFail;

            point = null;

            uint newPoint = 0;

            // A new handle is wrapped only when the call returns queErrOK and the handle is
            // nonzero; otherwise point stays null.
            result = ExportWrapper.QueSelectPointFromFind(parent, out newPoint);
            if (QueErrT16.queErrOK == result && 0 != newPoint)
            {
              point = new QuePoint(newPoint);
            }

            return result;
        }

        public QueErrT16 SelectPointFromMap(IntPtr parent
          , QuePoint orig, out QuePoint point)
        {
            QueErrT16 result = QueErrT16.queErrFail;

            point = null;

            uint newPoint = 0;

            // orig is dereferenced without a check, so a null orig throws here, unlike the view
            // and route methods below.
            result = ExportWrapper.QueSelectPointFromMap(parent, orig.RawPoint, out newPoint);

            if (QueErrT16.queErrOK == result && 0 != newPoint)
            {
              point = new QuePoint(newPoint);
            }

            return result;
        }

        /// <summary>
        /// A null point returns queErrFail without a native call; RouteToPoint and ViewPointDetails
        /// follow the same rule.
        /// </summary>
        public QueErrT16 ViewPointOnMap(QuePoint point)
        {
            QueErrT16 result = QueErrT16.queErrFail;
            if (point != null)
            {
              result = ExportWrapper.QueViewPointOnMap(point.RawPoint);
            }
            return result;
        }

        public QueErrT16 RouteToPoint(QuePoint point)
        {
            QueErrT16 result = QueErrT16.queErrFail;
            if (point != null)
            {
              result = ExportWrapper.QueRouteToPoint(point.RawPoint);
            }
            return result;
        }

        public QueErrT16 ViewPointDetails(QuePoint point)
        {
            QueErrT16 result = QueErrT16.queErrFail;
            if (point != null)
            {
              result = ExportWrapper.QueViewPointDetails(point.RawPoint);
            }
            return result;
        }

        /// <summary>
        /// Lends a zero-filled char buffer of LOCATION_BUFSIZE to the native side and decodes it up
        /// to the first zero; locString is set whatever result is, so a failed call that wrote
        /// nothing yields an empty string.
        /// </summary>
        public unsafe QueErrT16 GetStringFromLocation(ref QuePositionDataType position
          , out string locString)
        {
          QueErrT16 result = QueErrT16.queErrFail;
          locString = null;
 
          const uint maxLength = (uint)iConstants.LOCATION_BUFSIZE;

          char[] loc = new char[maxLength];

          // fixed pins the array so the native side can write through pResult; the length is
          // passed as a short.
          fixed (char* pResult = loc)
          {
            result = ExportWrapper.QueGetStringFromLocation(ref position
              , pResult, (short)maxLength);

            char[] tmpLoc = new char[maxLength];
            int realLength = 0;
            // Characters up to the first zero are copied and counted, and the first realLength
            // characters are decoded. If the native side writes "Main St" and a zero, realLength
            // is 7 and bytes 0..13 are decoded, whatever follows the zero.
            for (int i = 0; i < tmpLoc.Length; i++)
            {
              if (pResult[i] == 0)
              {
                break;
              }
              tmpLoc[i] = pResult[i];
              realLength++;
            }
            // Every character of tmpLoc is encoded, but only realLength*2 bytes are decoded,
            // because UTF-16 uses two bytes per char.
            byte[] bytes = Encoding.Unicode.GetBytes(tmpLoc);

            locString = Encoding.Unicode.GetString(bytes, 0, realLength*2);
          }

          return result;    
        }

        /// <summary>
        /// Decides which close command CloseQueAPI sends, so it must be set before Dispose or
        /// finalization to have any effect.
        /// </summary>
        public bool DelayClose
        {
          get { return mDelayClose; }
          set { mDelayClose = value; }
        }

        #endregion //Publice Members

        #region Protected Members

        /// <summary>
        /// Called through mCallback when the native side sends a notification; it forwards the
        /// value unchanged to the event's subscribers.
        /// </summary>
        protected internal void QueCallback(QueNotificationT8 notification)
        {
          // The event is read once into a local, so a handler removed on another thread between
          // the null check and the call cannot leave it null when it is invoked.
          QueClientNotification handler = mQueNotification;
          if (handler != null)
          {
            handler(notification);
          }
        }

        #endregion //Protected Members

        #region Private Methods

        /// <summary>
        /// Unregisters the callback, then sends the delayed or the immediate background-close
        /// command depending on DelayClose; every exception is swallowed so Dispose and the
        /// finalizer never throw from here. It runs whether or not Init ever succeeded.
        /// </summary>
        protected internal void CloseQueAPI()
        {
          try
          {
            ExportWrapper.QueAPIClose(mCallback);

            if (mDelayClose)
            {
              ExportWrapper.QueLaunchApp(QueAppT8.queAppCloseBackgroundDelay);
            }
            else
            {
              ExportWrapper.QueLaunchApp(QueAppT8.queAppCloseBackground);
            }
          }
          catch (Exception)
          {
          }
        }
        
        #region IDisposable Members

        public void Dispose()
        {
          Dispose(true);
          // Suppressing finalization stops the finalizer from running the close path a second
          // time.
          GC.SuppressFinalize(this);
        }

        /// <summary>
        /// mDisposed is set before closing, so later Dispose calls or a later finalizer do nothing;
        /// bDisposing is not read, so both paths close the same way.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
          if (!mDisposed)
          {
            mDisposed = true;
            CloseQueAPI();
          }
        }
        #endregion
        #endregion //Private Members

        #region Private Data

        private bool mDisposed = false;
        /// <summary>
        /// Set only by a successful Init and never cleared, so calling Init after Dispose returns
        /// true without reopening.
        /// </summary>
        private bool mDidInit = false;
        private bool mDelayClose = false;
        /// <summary>
        /// Holds the one delegate instance registered with the native side for the lifetime of this
        /// object.
        /// </summary>
        private QueNotificationCallback mCallback;

        #endregion //Private Data
    }
}
