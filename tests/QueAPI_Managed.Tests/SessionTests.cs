/*
 * Checks the session's life cycle. Only one QueAPI may hold an open session at a time: Init on a
 * second one throws ApplicationException, and once the first is disposed a new one can open again.
 * The second test shows LaunchApp succeeding without Init and refusing queAppInvalid with
 * queErrBadArg.
 */
using System;
using Xunit;
using QueAPI_Managed.API;
using QueAPI_Managed.Types;

namespace QueAPI_Managed.Tests
{
    public class SessionTests
    {
        [Fact]
        public void InitOpensOneSessionAndDisposeClosesIt()
        {
            QueAPI first = new QueAPI();
            Assert.True(first.Init());
            Assert.Equal(0x00A5, first.GetAPIVersion());
            using (QueAPI second = new QueAPI())
            {
                Assert.Throws<ApplicationException>(() => second.Init());
            }
            first.Dispose();
            using (QueAPI third = new QueAPI())
            {
                Assert.True(third.Init());
            }
        }

        [Fact]
        public void LaunchAppShowsPagesAndRefusesInvalidApp()
        {
            using (QueAPI que = new QueAPI())
            {
                Assert.Equal(QueErrT16.queErrOK, que.LaunchApp(QueAppT8.queAppMap));
                Assert.Equal(QueErrT16.queErrBadArg, que.LaunchApp(QueAppT8.queAppInvalid));
            }
        }
    }
}
