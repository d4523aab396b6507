using System;
using Xunit;
using QueAPI_Managed.API;

// The stand-in holds one session per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QueAPI_Managed.Tests
{
    static class Session
    {
        /// <summary>A QueAPI whose session is open on the tests' world.</summary>
        public static QueAPI Open()
        {
            QueAPI que = new QueAPI();
            que.Init();
            return que;
        }

        public static int Semicircles(double degrees)
        {
            return (int)Math.Round(degrees * 2147483648.0 / 180.0);
        }
    }
}
