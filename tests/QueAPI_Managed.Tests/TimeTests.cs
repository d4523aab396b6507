/*
 * Checks the conversions between SYSTEMTIME and the packed time format, and the sun and moon rise
 * and set times. QueTime builds expected packed values by hand, and AssertNear compares two packed
 * times within a number of minutes. London at midsummer 2025 is the place and day for the sky
 * checks.
 */
using System;
using Xunit;
using QueAPI_Managed.API;
using QueAPI_Managed.Types;

namespace QueAPI_Managed.Tests
{
    public class TimeTests
    {
        static readonly QuePositionDataType London = new QuePositionDataType
        {
            lat = Session.Semicircles(51.5074), lon = Session.Semicircles(-0.1278)
        };

        // The time format: days since 1 January 1990 in the high 16 bits, minutes since midnight in the low.
        static uint QueTime(int year, int month, int day, int hour, int minute)
        {
            // For example, 21 June 2025 is 12,955 days after 1 January 1990, so 14:37 packs as
            // 12955 << 16 | 877.
            return (uint)(new DateTime(year, month, day) - new DateTime(1990, 1, 1)).Days << 16 | (uint)(hour * 60 + minute);
        }

        [Fact]
        public void ConversionRoundTripKeepsDateTimeAndDayOfWeek()
        {
            using (QueAPI que = Session.Open())
            {
                SYSTEMTIME time = new SYSTEMTIME { wYear = 2025, wMonth = 6, wDay = 21, wHour = 14, wMinute = 37, wSecond = 45, wMilliseconds = 500 };
                // Seconds and milliseconds are dropped, so 14:37:45.500 becomes minute 877 of the
                // day.
                Assert.Equal(QueErrT16.queErrOK, que.ConvertSystemToDorlerenTime(ref time, out uint queTime));
                Assert.Equal(QueTime(2025, 6, 21, 14, 37), queTime);

                SYSTEMTIME back = new SYSTEMTIME();
                Assert.Equal(QueErrT16.queErrOK, que.ConvertDorlerenToSystemTime(queTime, ref back));
                // The way back fills in the day of the week, Saturday for this date, and leaves
                // seconds and milliseconds at zero.
                Assert.Equal(new SYSTEMTIME { wYear = 2025, wMonth = 6, wDay = 21, wDayOfWeek = (ushort)DayOfWeek.Saturday, wHour = 14, wMinute = 37 }, back);
            }
        }

        [Fact]
        public void ConversionRefusesTimesOutsideTheFormat()
        {
            using (QueAPI que = Session.Open())
            {
                SYSTEMTIME time = new SYSTEMTIME();
                // queTimeInvalid is refused, and so is a low half of 1440, one minute past the
                // last minute of the day.
                Assert.Equal(QueErrT16.queErrBadArg, que.ConvertDorlerenToSystemTime((uint)UConstants.queTimeInvalid, ref time));
                Assert.Equal(QueErrT16.queErrBadArg, que.ConvertDorlerenToSystemTime(QueTime(2025, 6, 21, 0, 0) + 1440, ref time));
                // The format starts on 1 January 1990, so the day before is refused. The 16-bit
                // day count runs out about 179 years later, so 2170 is refused too.
                time = new SYSTEMTIME { wYear = 1989, wMonth = 12, wDay = 31 };
                Assert.Equal(QueErrT16.queErrBadArg, que.ConvertSystemToDorlerenTime(ref time, out _));
                time = new SYSTEMTIME { wYear = 2170, wMonth = 1, wDay = 1 };
                Assert.Equal(QueErrT16.queErrBadArg, que.ConvertSystemToDorlerenTime(ref time, out _));
            }
        }

        static void AssertNear(uint expected, uint actual, int minutes)
        {
            // The days must match exactly, and only the minute of the day may differ, so two times
            // on either side of midnight never count as near.
            Assert.Equal(expected >> 16, actual >> 16);
            Assert.InRange((int)(actual & 0xFFFF) - (int)(expected & 0xFFFF), -minutes, minutes);
        }

        [Fact]
        public void SunRisesAndSetsInLondonAtMidsummer()
        {
            using (QueAPI que = Session.Open())
            {
                QuePositionDataType position = London;
                uint noon = QueTime(2025, 6, 21, 12, 0);
                // noon is passed by ref. The sunrise is expected near 03:43 and the sunset near
                // 20:21, each within three minutes, and isDay is 1 because noon falls between
                // them.
                Assert.Equal(QueErrT16.queErrOK, que.GetSunRiseSet(ref position, ref noon, out QueRiseSetType sun));
                AssertNear(QueTime(2025, 6, 21, 3, 43), sun.rise, 3);
                AssertNear(QueTime(2025, 6, 21, 20, 21), sun.set, 3);
                Assert.Equal(1, sun.isDay);
            }
        }

        [Fact]
        public void MoonRisesAndSetsInLondonWithIsDayAgreeing()
        {
            using (QueAPI que = Session.Open())
            {
                // On 21 June 2025 the moon rose about 00:35 and set about 15:54 UTC in London.
                QuePositionDataType position = London;
                uint noon = QueTime(2025, 6, 21, 12, 0), evening = QueTime(2025, 6, 21, 20, 0);
                Assert.Equal(QueErrT16.queErrOK, que.GetMoonRiseSet(ref position, ref noon, out QueRiseSetType moon));
                AssertNear(QueTime(2025, 6, 21, 0, 35), moon.rise, 6);
                AssertNear(QueTime(2025, 6, 21, 15, 54), moon.set, 6);
                // isDay is 1 at noon, when the moon is up. At 20:00, after it has set, the same
                // call gives 0.
                Assert.Equal(1, moon.isDay);
                Assert.Equal(QueErrT16.queErrOK, que.GetMoonRiseSet(ref position, ref evening, out moon));
                Assert.Equal(0, moon.isDay);
            }
        }
    }
}
