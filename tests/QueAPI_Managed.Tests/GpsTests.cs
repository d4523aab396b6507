/*
 * Checks a session's GPS readings against the tests' world: position, velocity, status, time, the
 * combined PVT, the satellite list, mode changes with their notification, and the raw
 * carrier-phase and per-satellite data. Expected values come from the world line and from the
 * clock, so checks against the clock allow two seconds either way. The last test uses a QueAPI
 * that was never initialised, to show that list outputs are empty lists, not null, when a call
 * fails with queErrNotOpen.
 */
using System;
using System.Collections.Generic;
using Xunit;
using QueAPI_Managed.API;
using QueAPI_Managed.Types;

namespace QueAPI_Managed.Tests
{
    public class GpsTests
    {
        // The tests' world: gps 43.4643 -80.5204 330 3 4 0 5.2 4.1 6.3
        const double Lat = 43.4643, Lon = -80.5204;
        /// <summary>
        /// This is the start of GPSGetTime's seconds count and of the day count in the raw position
        /// data, both in UTC.
        /// </summary>
        static readonly DateTime Epoch1990 = new DateTime(1990, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void FixReadingsAgreeWithTheWorld()
        {
            using (QueAPI que = Session.Open())
            {
                // Lat and Lon go through the same rounding to semicircles, so the values match
                // exactly.
                Assert.Equal(QueErrT16.queErrOK, que.GPSGetPosition(out GPSPositionDataType position));
                Assert.Equal(Session.Semicircles(Lat), position.lat);
                Assert.Equal(Session.Semicircles(Lon), position.lon);
                Assert.Equal(330f, position.altMSL);

                Assert.Equal(QueErrT16.queErrOK, que.GPSGetVelocity(out GPSVelocityDataType velocity));
                // The world's velocity parts 3 and 4 give a speed of sqrt(3² + 4²) = 5 and a track
                // of atan2(3, 4) ≈ 0.6435 radians, checked to five decimal places.
                Assert.Equal(5f, velocity.speed);
                Assert.Equal(Math.Atan2(3, 4), velocity.track, 5);

                Assert.Equal(QueErrT16.queErrOK, que.GPSGetStatus(out GPSStatusDataType status));
                Assert.Equal(GPSModeT8.gpsModeNormal, status.mode);
                Assert.Equal(GPSFixT8.gpsFix3D, status.fix);
                Assert.Equal(4.1f, status.eph);

                Assert.Equal(QueErrT16.queErrOK, que.GPSGetTime(out GPSTimeDataType time));
                // The device time is compared with the test's own clock within two seconds either
                // way, because the two are read at slightly different moments.
                Assert.InRange(time.seconds - (DateTime.UtcNow - Epoch1990).TotalSeconds, -2, 2);

                Assert.Equal(QueErrT16.queErrOK, que.GPSGetPVT(out GPSPVTDataType pvt));
                // The PVT must carry the same three parts the separate calls returned, and struct
                // equality compares every field.
                Assert.Equal(position, pvt.position);
                Assert.Equal(velocity, pvt.velocity);
                Assert.Equal(status, pvt.status);
            }
        }

        [Fact]
        public void SatellitesComeInFileOrderThenInvalidSlots()
        {
            using (QueAPI que = Session.Open())
            {
                Assert.Equal(QueErrT16.queErrOK, que.GPSGetSatellites(out IList<GPSSatDataType> sats));
                // The list has exactly GPSGetMaxSatellites entries: the world's satellites first,
                // in their given order, and the remaining slots marked invalid.
                Assert.Equal(que.GPSGetMaxSatellites(), sats.Count);
                Assert.Equal(new byte[] { 5, 12, 17 }, new[] { sats[0].svid, sats[1].svid, sats[2].svid });
                // Satellite 12's snr of 3800 appears in the raw data below as snr_dbhz 38.
                Assert.Equal(3800, sats[1].snr);
                Assert.Equal(250f, sats[2].azimuth);
                Assert.Equal(15f, sats[2].elevation);
                Assert.Equal(9, sats[2].status);
                // From the fourth slot on, the svid is gpsInvalidSVID cast to a byte.
                Assert.Equal((byte)Constants.gpsInvalidSVID, sats[3].svid);
            }
        }

        [Fact]
        public void SetModeNotifiesAndModeOffTakesTheFixAway()
        {
            using (QueAPI que = Session.Open())
            {
                List<QueNotificationT8> notes = new List<QueNotificationT8>();
                // Notifications arrive through the mQueNotification event, and the list records
                // them in order.
                que.mQueNotification += notes.Add;
                Assert.Equal(QueErrT16.queErrOK, que.GPSSetMode(GPSModeT8.gpsModeOff));
                // The successful mode change raises exactly one queModeChange.
                Assert.Equal(new[] { QueNotificationT8.queModeChange }, notes);

                // With the GPS off, each reading that needs a fix returns queErrNoData. Status
                // still answers and reports the off mode with an unusable fix.
                Assert.Equal(QueErrT16.queErrNoData, que.GPSGetPosition(out _));
                Assert.Equal(QueErrT16.queErrNoData, que.GPSGetPVT(out _));
                Assert.Equal(QueErrT16.queErrNoData, que.GPSGetCPOPositionData(out _));
                Assert.Equal(QueErrT16.queErrOK, que.GPSGetStatus(out GPSStatusDataType status));
                Assert.Equal(GPSModeT8.gpsModeOff, status.mode);
                Assert.Equal(GPSFixT8.gpsFixUnusable, status.fix);

                // gpsModeCount is refused with queErrBadArg, and no notification follows, so the
                // list still holds one entry.
                Assert.Equal(QueErrT16.queErrBadArg, que.GPSSetMode(GPSModeT8.gpsModeCount));
                Assert.Single(notes);
            }
        }

        [Fact]
        public void RawDataAgreesWithTheWorldAndTheClock()
        {
            using (QueAPI que = Session.Open())
            {
                // GPS time counts from 6 January 1980 and runs ahead of UTC by the leap seconds,
                // 18 here, which is the leap_scnds value checked below. The seconds into the week
                // are that count modulo 604800, the number of seconds in a week.
                double gpsSeconds = (DateTime.UtcNow - new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds + 18;
                double tow = gpsSeconds % 604800;

                Assert.Equal(QueErrT16.queErrOK, que.GPSGetCPOPositionData(out GPSCarrierPhaseOutputPositionDataType cpo));
                // The raw position gives latitude and longitude in radians as doubles, compared to
                // nine decimal places.
                Assert.Equal(Lat * Math.PI / 180, cpo.lat, 9);
                Assert.Equal(Lon * Math.PI / 180, cpo.lon, 9);
                Assert.InRange(cpo.tow - tow, -2, 2);
                Assert.Equal(330f, cpo.msl);
                // The north value is 4, the second velocity part of the world line.
                Assert.Equal(4f, cpo.north);
                // pelmefen_days is the whole number of days since the start of 1990 in UTC; the
                // cast drops the fraction.
                Assert.Equal((uint)(DateTime.UtcNow - Epoch1990).TotalDays, cpo.pelmefen_days);
                Assert.Equal((ushort)GPSFixT8.gpsFix3D, cpo.fix);
                Assert.Equal(18, cpo.leap_scnds);

                Assert.Equal(QueErrT16.queErrOK, que.GPSGetSatelliteInstRecordData(
                    out double rcvrTow, out ushort rcvrWeek, out IList<GPSSatelliteInstRecordDataType> inst));
                Assert.InRange(rcvrTow - tow, -2, 2);
                // The week number is the whole number of weeks since the GPS epoch.
                Assert.Equal((ushort)(gpsSeconds / 604800), rcvrWeek);
                // Satellite 12 at 30 degrees: the range from a 6,371 km Earth to a 26,560 km orbit.
                double sin = Math.Sin(Math.PI / 6), cos = Math.Cos(Math.PI / 6);
                // The law of cosines, solved for range: with Earth radius R, orbit radius r and
                // elevation e, range = sqrt(r² − R²cos²e) − R·sin e. At e = 30° this gives about
                // 22,795 km.
                double range = Math.Sqrt(26560e3 * 26560e3 - 6371e3 * cos * 6371e3 * cos) - 6371e3 * sin;
                // The range divided by 0.190294 is a cycle count. The whole part goes to cycles,
                // and the fraction goes to phse in 2048ths of a cycle.
                double cycles = range / 0.190294;
                Assert.Equal(12, inst[1].svid);
                Assert.Equal(38, inst[1].snr_dbhz);
                Assert.Equal(range, inst[1].pr, 3);
                Assert.Equal((uint)Math.Floor(cycles), inst[1].cycles);
                Assert.Equal((ushort)((cycles - Math.Floor(cycles)) * 2048), inst[1].phse);
                // Slot 2 holds satellite 17 and is valid; slot 3 is the first empty slot and is
                // not.
                Assert.True(inst[2].valid);
                Assert.False(inst[3].valid);

                // Satellites 5 and 17 have satEph in their status, 12 has not.
                Assert.Equal(QueErrT16.queErrOK, que.GPSGetSatelliteEphInstData(
                    out IList<GPSSatelliteEphInstDataType> eph, out byte validSats));
                // validSats counts only the filled entries, and those appear in list order.
                Assert.Equal(2, validSats);
                Assert.Equal(new byte[] { 5, 17 }, new[] { eph[0].svid, eph[1].svid });
                // Each entry's epoch is again measured in seconds into the GPS week.
                Assert.InRange(eph[1].epoch - tow, -2, 2);
            }
        }

        [Fact]
        public void FailedCallsLeaveTheSatelliteListsEmpty()
        {
            // Init is not called, so there is no open session and each call returns queErrNotOpen.
            using (QueAPI que = new QueAPI())
            {
                Assert.Equal(QueErrT16.queErrNotOpen, que.GPSGetSatellites(out IList<GPSSatDataType> sats));
                // The out list is empty rather than null, so it can be enumerated even after this
                // failure.
                Assert.Empty(sats);
                Assert.Equal(QueErrT16.queErrNotOpen, que.GPSGetSatelliteInstRecordData(
                    out _, out _, out IList<GPSSatelliteInstRecordDataType> inst));
                Assert.Empty(inst);
                Assert.Equal(QueErrT16.queErrNotOpen, que.GPSGetSatelliteEphInstData(
                    out IList<GPSSatelliteEphInstDataType> eph, out _));
                Assert.Empty(eph);
            }
        }
    }
}
