/*
 * Checks the address lookups of a session opened on the tests' world. These cover filling a
 * partial address with the match nearest the fix, formatting that match as one string, turning an
 * address into a point, and the find dialogs that pick a match or cancel. Each test opens its own
 * session through Session.Open and disposes it at the end of its using block. Info reads a point's
 * details back and stops the test unless that read returns queErrOK.
 */
using System;
using System.Text;
using Xunit;
using QueAPI_Managed.API;
using QueAPI_Managed.Types;

namespace QueAPI_Managed.Tests
{
    // The tests' world has three addresses in Ontario, Canada, two of them in Waterloo, and the one
    // nearest the fix (Erb St) last; of its two places, the nearer comes second.
    public class AddressTests
    {
        /// <summary>
        /// Copies text into a fixed char field of an address struct one character at a time and
        /// writes no terminator. The struct must be freshly zeroed so the field ends right after
        /// the text, and the text must fit the field.
        /// </summary>
        static unsafe void Put(char* field, string text)
        {
            for (int i = 0; i < text.Length; i++)
                field[i] = text[i];
        }

        /// <summary>
        /// Returns the point's details only after asserting that the lookup succeeded, so a test
        /// never goes on with an unset info.
        /// </summary>
        static QuePointType Info(QueAPI que, QuePoint point)
        {
            Assert.Equal(QueErrT16.queErrOK, que.GetPointInfo(point, out QuePointType info));
            return info;
        }

        [Fact]
        public unsafe void NearestAddressFillsTheMatchNearestTheFix()
        {
            using (QueAPI que = Session.Open())
            {
                // A new struct starts zeroed, so city holds just the prefix "water" and country
                // just "CAN". The assertions below show that the call overwrites the fields with
                // the full Waterloo match.
                QueAddressType address = new QueAddressType();
                Put(address.city, "water");
                Put(address.country, "CAN");
                // The struct is filled in place through ref. Of the Waterloo matches, the nearer
                // one, 55 Erb St W, is the one returned.
                Assert.Equal(QueErrT16.queErrOK, que.GetNearestAddress(ref address));
                Assert.Equal("55 Erb St W", new string(address.streetAddress));
                Assert.Equal("Waterloo", new string(address.city));
                Assert.Equal("N2L 1T1", new string(address.postalCode));

                // A street with no match in the world makes the call return queErrNoData instead
                // of filling the struct partly.
                QueAddressType nowhere = new QueAddressType();
                Put(nowhere.streetAddress, "Queen");
                Assert.Equal(QueErrT16.queErrNoData, que.GetNearestAddress(ref nowhere));
            }
        }

        [Fact]
        public void AddressStringIsTheNearestAddressCutToTheLength()
        {
            using (QueAPI que = Session.Open())
            {
                // The capacity of 100 is only the buffer size; the length passed with each call is
                // what limits the text.
                StringBuilder text = new StringBuilder(100);
                Assert.Equal(QueErrT16.queErrOK, que.GetAddressString(text, 100));
                Assert.Equal("55 Erb St W, Waterloo, ON N2L 1T1, Canada", text.ToString());
                // A limit of 10 returns the nine characters "55 Erb St", which is the start of the
                // full line.
                Assert.Equal(QueErrT16.queErrOK, que.GetAddressString(text, 10));
                Assert.Equal("55 Erb St", text.ToString());

                // Turning the GPS off removes the fix, and with no fix there is no nearest
                // address, so the same call then returns queErrNoData.
                que.GPSSetMode(GPSModeT8.gpsModeOff);
                Assert.Equal(QueErrT16.queErrNoData, que.GetAddressString(text, 100));
            }
        }

        [Fact]
        public void PointFromAddressStandsAtTheNearestMatch()
        {
            using (QueAPI que = Session.Open())
            {
                // The lower-case "on" and "canada" still match, so state and country compare
                // without regard to case. With no street or city given, every address qualifies
                // and the one nearest the fix is chosen.
                QueSelectAddressType address = new QueSelectAddressType { state = "on", country = "canada" };
                Assert.Equal(QueErrT16.queErrOK, que.CreatePointFromAddress(address, out QuePoint point));
                QuePointType info = Info(que, point);
                Assert.Equal("55 Erb St W", info.ID);
                Assert.Equal(QueSymbolT16.SYM_HOUSE, info.Symbol);
                // Positions compare as whole semicircles, so the expected values go through the
                // same rounding in Session.Semicircles.
                Assert.Equal(Session.Semicircles(43.4650), info.Posn.lat);
                Assert.Equal(Session.Semicircles(-80.5210), info.Posn.lon);
            }
        }

        [Fact]
        public void SelectAddressFromFindPicksTheMatchOrCancels()
        {
            using (QueAPI que = Session.Open())
            {
                // The street "2" selects 200 King St W in Kitchener, so the street text matches as
                // a prefix.
                QueSelectAddressType address = new QueSelectAddressType { streetAddress = "2", city = "Kitchener" };
                Assert.Equal(QueErrT16.queErrOK, que.SelectAddressFromFind(IntPtr.Zero, address, out QuePoint point));
                Assert.Equal("200 King St W", Info(que, point).ID);

                // Only the street changes, so the city stays Kitchener. Nothing matches "Queen",
                // the dialog returns queErrCancel and the out point is null.
                address.streetAddress = "Queen";
                Assert.Equal(QueErrT16.queErrCancel, que.SelectAddressFromFind(IntPtr.Zero, address, out point));
                Assert.Null(point);
            }
        }

        [Fact]
        public void SelectPointFromFindPicksThePlaceNearestTheFix()
        {
            using (QueAPI que = Session.Open())
            {
                // With no search text the find picks a place, not an address: the park nearest the
                // fix.
                Assert.Equal(QueErrT16.queErrOK, que.SelectPointFromFind(IntPtr.Zero, out QuePoint point));
                QuePointType info = Info(que, point);
                Assert.Equal("Uptown Park", info.ID);
                Assert.Equal(QueSymbolT16.SYM_PARK, info.Symbol);
                Assert.Equal(Session.Semicircles(43.4660), info.Posn.lat);
            }
        }

        [Fact]
        public void StringFromLocationIsDegreesMinutesSeconds()
        {
            using (QueAPI que = Session.Open())
            {
                // The position is built from degrees, minutes and seconds: 43 + 30/60 + 3.4/3600 ≈
                // 43.500944 north, and -(80 + 32/60 + 43.4/3600) ≈ -80.545389, where the minus
                // sign means west.
                QuePositionDataType position = new QuePositionDataType
                {
                    lat = Session.Semicircles(43 + 30 / 60.0 + 3.4 / 3600),
                    lon = Session.Semicircles(-(80 + 32 / 60.0 + 43.4 / 3600))
                };
                // The text gives whole degrees, whole minutes and seconds to one decimal, with N
                // or W taken from the sign. The 3.4 and 43.4 seconds survive the trip through
                // semicircles.
                Assert.Equal(QueErrT16.queErrOK, que.GetStringFromLocation(ref position, out string text));
                Assert.Equal("43 30 3.4N 80 32 43.4W", text);
            }
        }
    }
}
