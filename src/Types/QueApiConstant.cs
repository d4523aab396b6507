/*
 * Declares values shared with native code: uint sentinel constants, a sequentially laid out point
 * record with an inline fixed-size id, and a buffer size constant.
 */
namespace QueAPI_Managed.Types
{
    using System.Runtime.InteropServices;
    
    
    public enum UConstants : uint
    {
        
        queInvalidPointHandle = 0,
        
        /// <summary>
        /// Only the top bit of 32 is set; INV_DATE_TIME and queTimeInvalid share 0xFFFFFFFF, so
        /// they compare equal.
        /// </summary>
        INVLD_SEMI = 0x80000000,

        INV_DATE_TIME = 0xFFFFFFFF,
                
        queTimeInvalid = 0xffffffff
    }
    
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    internal struct _QuePointType
    {
        
        public IdBuffer id;
        
        public QueSymbolT16 smbl;
        
        public QuePositionDataType posn;
        
        /// <summary>
        /// Size reserves quePointIdLen (25) bytes inline for the id; FixedElementField names only
        /// the first byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size=(int)Constants.quePointIdLen)]
        public struct IdBuffer
        {
            public byte FixedElementField;
        }
    }
    
    internal enum iConstants
    {
        
        LOCATION_BUFSIZE = 200,
    }
}
