/*
 * Holds trip computer reset options and a native-layout record of speeds, distances and times with
 * an inline heading.
 */
namespace QueAPI_Managed.Types
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Members are distinct bits, so options combine with |, e.g. queResetTrip | queResetOdo = 5.
    /// </summary>
    public enum QueTripComputerResetT8 : byte
    {
        
        queResetTrip = 1,
        
        queResetMaxSpeed = 2,
        
        queResetOdo = 4,
    }
    
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct QueTripInfoType
    {
        
        public HeadingBuffer heading;
        
        public float curSpeed;
        
        public float odo;
        
        public float trip;
        
        public float overallAvgSpeed;
        
        public float drivingAvgSpeed;
        
        public float maxSpeed;
        
        public uint totalTime;
        
        public uint stopTime;
        
        public uint driveTime;
        
        /// <summary>
        /// 18 bytes of two-byte chars reserves 9 UTF-16 units inline; FixedElementField names only
        /// the first.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size=18, CharSet=CharSet.Unicode)]
        public struct HeadingBuffer
        {
            public char FixedElementField;
        }
    }
}
