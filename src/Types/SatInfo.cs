/*
 * Mirrors the Win32 SYSTEMTIME layout of eight ushorts and defines per-satellite status bits.
 */
namespace QueAPI_Managed.Types
{
    using System.Runtime.InteropServices;
    
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct SYSTEMTIME
    {
        
        public ushort wYear;
        
        public ushort wMonth;
        
        public ushort wDayOfWeek;
        
        public ushort wDay;
        
        public ushort wHour;
        
        public ushort wMinute;
        
        public ushort wSecond;
        
        public ushort wMilliseconds;
    }
    
    /// <summary>
    /// Bits are distinct; test one with (status &amp; (int)SatStatusMask.gpsSatUsedMask) != 0.
    /// </summary>
    public enum SatStatusMask : int
    {
        gpsSatEphMask = 1,
        gpsSatDifMask = 2,
        gpsSatUsedMask = 4,
        gpsSatRisingMask = 8,
    }
}
