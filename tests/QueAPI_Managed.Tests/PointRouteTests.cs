/*
 * Checks points and routes: creating a point and reading it back, saving it to bytes and loading a
 * copy, picking one from the map, routing to one point or through several, the trip computer and
 * the online prompt setting. The points lie due north of the fix, so MetresNorth alone gives each
 * expected distance, and that distance over the fix's 5 m/s speed gives the arrival time. Make
 * creates each point through CreatePoint and asserts success. A test may dispose a point, after
 * which the session refuses it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Xunit;
using QueAPI_Managed.API;
using QueAPI_Managed.Types;

namespace QueAPI_Managed.Tests
{
    public class PointRouteTests
    {
        // The tests' fix is at 43.4643 -80.5204, moving north-east at 5 m/s; these points lie due north.
        const double FixLat = 43.4643, Lon = -80.5204;
        /// <summary>
        /// Near, Mid and Far lie about 78 m, 1190 m and 2858 m north of the fix.
        /// </summary>
        const double NearLat = 43.4650, MidLat = 43.4750, FarLat = 43.4900;

        static double MetresNorth(double lat)
        {
            // Gives the arc length along a meridian on a sphere of 6,371 km; for MidLat, 0.0107
            // degrees gives about 1190 m.
            return 6371000 * (lat - FixLat) * Math.PI / 180;
        }

        static QuePoint Make(QueAPI que, string id, double lat)
        {
            QuePointType data = new QuePointType();
            data.ID = id;
            data.Symbol = QueSymbolT16.SYM_FLAG;
            // The longitude is always the fix's own, which keeps every point due north of it.
            data.Posn = new QuePositionDataType { lat = Session.Semicircles(lat), lon = Session.Semicircles(Lon), altMSL = 300 };
            Assert.Equal(QueErrT16.queErrOK, que.CreatePoint(ref data, out QuePoint point));
            return point;
        }

        static unsafe string DestName(QueRouteInfoType info)
        {
            return new string(info.destName);
        }

        static unsafe string Heading(QueTripInfoType trip)
        {
            // heading is a fixed char buffer, so the string is read from the address of its first
            // element up to the first NUL.
            return new string(&trip.heading.FixedElementField);
        }

        static uint Minutes(uint queTime)
        {
            // Packed times keep days in the high 16 bits and the minute of the day in the low 16
            // bits. This turns one into minutes since 1990: for example, day 2 at 00:30 gives
            // 2·1440 + 30 = 2910.
            return (queTime >> 16) * 1440 + (queTime & 0xFFFF);
        }

        [Fact]
        public void PointIsKeptWithItsIdCutTo24AndRefusedOnceClosed()
        {
            using (QueAPI que = Session.Open())
            {
                // The 32-character id comes back cut to its first 24 characters, trailing space
                // included.
                QuePoint point = Make(que, "A point whose id is far too long", MidLat);
                Assert.Equal(QueErrT16.queErrOK, que.GetPointInfo(point, out QuePointType info));
                Assert.Equal("A point whose id is far ", info.ID);
                Assert.Equal(QueSymbolT16.SYM_FLAG, info.Symbol);
                Assert.Equal(Session.Semicircles(MidLat), info.Posn.lat);

                // After Dispose, the same object is refused with queErrBadArg, and info is set to
                // null.
                point.Dispose();
                Assert.Equal(QueErrT16.queErrBadArg, que.GetPointInfo(point, out info));
                Assert.Null(info);
            }
        }

        [Fact]
        public void SerializedPointComesBackAndDamagedBufferIsRefused()
        {
            using (QueAPI que = Session.Open())
            {
                QuePoint point = Make(que, "Saved", FarLat);
                // SerializePoint reports success as a bool and hands back the bytes as an Array.
                Assert.True(que.SerializePoint(point, out Array bytes));

                Assert.Equal(QueErrT16.queErrOK, que.DeserializePoint(out QuePoint copy, bytes));
                // The copy is a separate point with its own handle but with the same id and
                // position.
                Assert.NotEqual(point.RawPoint, copy.RawPoint);
                que.GetPointInfo(copy, out QuePointType info);
                Assert.Equal("Saved", info.ID);
                Assert.Equal(Session.Semicircles(FarLat), info.Posn.lat);

                // Zeroing the first byte is enough for the load to reject the buffer with
                // queErrBadArg and set the copy to null.
                bytes.SetValue((byte)0, 0);
                Assert.Equal(QueErrT16.queErrBadArg, que.DeserializePoint(out copy, bytes));
                Assert.Null(copy);
            }
        }

        [Fact]
        public void SelectFromMapTakesTheSpotAndViewShowsIt()
        {
            using (QueAPI que = Session.Open())
            {
                QuePoint orig = Make(que, "Start", NearLat);
                // The choice falls on orig's spot, but the result is a new point, not orig itself.
                Assert.Equal(QueErrT16.queErrOK, que.SelectPointFromMap(IntPtr.Zero, orig, out QuePoint chosen));
                Assert.NotEqual(orig.RawPoint, chosen.RawPoint);
                que.GetPointInfo(chosen, out QuePointType info);
                Assert.Equal("Start", info.ID);
                Assert.Equal(Session.Semicircles(NearLat), info.Posn.lat);

                Assert.Equal(QueErrT16.queErrOK, que.ViewPointOnMap(chosen));
                Assert.Equal(QueErrT16.queErrOK, que.ViewPointDetails(chosen));
            }
        }

        [Fact]
        public void RouteToPointIsReportedUntilStopped()
        {
            using (QueAPI que = Session.Open())
            {
                List<QueNotificationT8> notes = new List<QueNotificationT8>();
                que.mQueNotification += notes.Add;
                QuePoint mid = Make(que, "Mid", MidLat);
                // A detour needs an active route; with none, the call returns queErrCmndUnavail.
                Assert.Equal(QueErrT16.queErrCmndUnavail, que.RouteDetour(5));

                Assert.Equal(QueErrT16.queErrOK, que.RouteToPoint(mid));
                mid.Dispose(); // the route keeps its own copy
                que.RouteIsActive(out bool active);
                Assert.True(active);
                QueRouteInfoType info = new QueRouteInfoType();
                Assert.Equal(QueErrT16.queErrOK, que.GetRouteInformation(ref info));
                Assert.Equal(QueRouteStatusT8.queRouteStatusActive, info.routeStatus);
                // The distance to the destination matches the straight northward distance to the
                // metre, about 1190 m for Mid.
                Assert.Equal(MetresNorth(MidLat), info.distanceToDest, 0);
                Assert.Equal("Mid", DestName(info));
                // Arrival is now plus the distance over 5 m/s, about 238 s, counted in minutes
                // since 1990. The one-minute slack covers a minute boundary crossed between the
                // two readings.
                uint expected = (uint)((DateTime.UtcNow.AddSeconds(MetresNorth(MidLat) / 5) - new DateTime(1990, 1, 1)).TotalMinutes);
                Assert.InRange((int)(Minutes(info.timeOfArrival) - expected), -1, 1);

                StringBuilder status = new StringBuilder(40);
                // While a route is active, the status line gives the distance in km to one
                // decimal, followed by the destination name.
                Assert.Equal(QueErrT16.queErrOK, que.GetDrvRteStatusString(status, 40));
                Assert.Equal("1.2 km to Mid", status.ToString());
                // A detour of 0 is refused, while 5 is accepted now that a route is active.
                Assert.Equal(QueErrT16.queErrBadArg, que.RouteDetour(0));
                Assert.Equal(QueErrT16.queErrOK, que.RouteDetour(5));

                Assert.Equal(QueErrT16.queErrOK, que.RouteStop());
                que.RouteIsActive(out active);
                Assert.False(active);
                Assert.Equal(QueErrT16.queErrOK, que.GetRouteInformation(ref info));
                Assert.Equal(QueRouteStatusT8.queRouteStatusNone, info.routeStatus);
                // Once the route stops, it reports no status and an invalid arrival time.
                Assert.Equal((uint)UConstants.queTimeInvalid, info.timeOfArrival);
                que.GetDrvRteStatusString(status, 40);
                // Without a route, the status line shows speed and direction instead: 5 m/s × 3.6
                // = 18 km/h, heading NE.
                Assert.Equal("18 km/h NE", status.ToString());
                // The three successful calls, start, detour and stop, each raise one navigation
                // event; the refused detours raise none.
                Assert.Equal(new[] { QueNotificationT8.queNavigationEvent, QueNotificationT8.queNavigationEvent,
                                     QueNotificationT8.queNavigationEvent }, notes);
            }
        }

        [Fact]
        public void RouteToViasFollowsTheSortRule()
        {
            using (QueAPI que = Session.Open())
            {
                // The points are listed out of order (Far, Near, Mid), so each sort rule shows in
                // which point becomes the first turn and which becomes the destination.
                List<QuePoint> vias = new List<QuePoint> { Make(que, "Far", FarLat), Make(que, "Near", NearLat), Make(que, "Mid", MidLat) };
                QueRouteInfoType info = new QueRouteInfoType();

                // queRouteSortAll orders every point by distance, so Near is the first turn at
                // about 78 m and Far is the destination at about 2858 m.
                Assert.Equal(QueErrT16.queErrOK, que.RouteToVias(vias, QueRouteSortT8.queRouteSortAll));
                que.GetRouteInformation(ref info);
                Assert.Equal("Far", DestName(info));
                Assert.Equal(MetresNorth(NearLat), info.distanceToTurn, 0);
                Assert.Equal(MetresNorth(FarLat), info.distanceToDest, 0);

                // This rule keeps Far first and Mid last and sorts only the points between them,
                // so the first turn is Far at about 2858 m and Mid is the destination.
                Assert.Equal(QueErrT16.queErrOK, que.RouteToVias(vias, QueRouteSortT8.queRouteSortIgnoreStartAndDest));
                que.GetRouteInformation(ref info);
                Assert.Equal("Mid", DestName(info));
                Assert.Equal(MetresNorth(FarLat), info.distanceToTurn, 0);

                // Here lies on the fix. Unsorted, it is the last point, so the destination is
                // reached at once and the status is Arrived.
                vias.Add(Make(que, "Here", FixLat));
                Assert.Equal(QueErrT16.queErrOK, que.RouteToVias(vias, QueRouteSortT8.queRouteSortNone));
                que.GetRouteInformation(ref info);
                Assert.Equal(QueRouteStatusT8.queRouteStatusArrived, info.routeStatus);

                // Without a fix, the route information cannot be worked out and the call returns
                // queErrNoData.
                que.GPSSetMode(GPSModeT8.gpsModeOff);
                Assert.Equal(QueErrT16.queErrNoData, que.GetRouteInformation(ref info));
            }
        }

        [Fact]
        public void QueAPIRefusesEmptyArgumentsItself()
        {
            using (QueAPI que = Session.Open())
            {
                // An empty list, a null point and an empty buffer each give queErrFail, while the
                // bad values in the other tests give queErrBadArg. The out point is still set to
                // null.
                Assert.Equal(QueErrT16.queErrFail, que.RouteToVias(new List<QuePoint>(), QueRouteSortT8.queRouteSortNone));
                Assert.Equal(QueErrT16.queErrFail, que.RouteToPoint(null));
                Assert.Equal(QueErrT16.queErrFail, que.ViewPointOnMap(null));
                Assert.Equal(QueErrT16.queErrFail, que.DeserializePoint(out QuePoint point, new byte[0]));
                Assert.Null(point);
            }
        }

        [Fact]
        public void TripComputerGrowsAndResetClearsOnlyItsPart()
        {
            using (QueAPI que = Session.Open())
            {
                // Sleeping just over a second lets the trip computer count at least one second at
                // 5 m/s.
                Thread.Sleep(1100);
                Assert.Equal(QueErrT16.queErrOK, que.GetTripInfo(out QueTripInfoType trip));
                Assert.InRange(trip.totalTime, 1u, 2u);
                Assert.Equal(trip.totalTime, trip.driveTime);
                Assert.Equal(0u, trip.stopTime);
                // At 5 m/s for 1.1 to 2 seconds, the distance grows by between 5.5 and 10.
                Assert.InRange(trip.trip, 5.5f, 10f);
                Assert.Equal(trip.trip, trip.odo);
                Assert.Equal(5f, trip.curSpeed);
                Assert.Equal(5f, trip.maxSpeed);
                // With no stops, the driving average equals the constant 5 m/s speed.
                Assert.Equal(5f, trip.drivingAvgSpeed, 2);
                Assert.Equal("NE", Heading(trip));

                // queResetTrip zeroes the trip time and distance but leaves the odometer, which
                // still holds the earlier distance; the small trip range allows for the time spent
                // between the two reads.
                Assert.Equal(QueErrT16.queErrOK, que.ResetTripComputer(QueTripComputerResetT8.queResetTrip));
                que.GetTripInfo(out trip);
                Assert.Equal(0u, trip.totalTime);
                Assert.InRange(trip.trip, 0f, 0.5f);
                Assert.InRange(trip.odo, 5.5f, 10f);

                // Both 0 and 8 are refused as reset kinds with queErrBadArg.
                Assert.Equal(QueErrT16.queErrBadArg, que.ResetTripComputer(0));
                Assert.Equal(QueErrT16.queErrBadArg, que.ResetTripComputer((QueTripComputerResetT8)8));
            }
        }

        [Fact]
        public void OnlinePromptTypeTakesOnlyKnownValues()
        {
            using (QueAPI que = Session.Open())
            {
                // A known pair is accepted. A prompt type of 4, or an override type of 2, makes
                // the call return queErrBadArg.
                Assert.Equal(QueErrT16.queErrOK, que.SetOnlinePromptType(QueAPIOverrideTypeT32.queOverrideRouteTo, QueOnlinePromptTypeT8.queAsk));
                Assert.Equal(QueErrT16.queErrBadArg, que.SetOnlinePromptType(QueAPIOverrideTypeT32.queOverrideAllMask, (QueOnlinePromptTypeT8)4));
                Assert.Equal(QueErrT16.queErrBadArg, que.SetOnlinePromptType((QueAPIOverrideTypeT32)2, QueOnlinePromptTypeT8.queAsk));
            }
        }
    }
}
