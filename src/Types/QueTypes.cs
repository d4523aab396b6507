/*
 * Converts Que API data between managed objects and native layouts. QuePointType.CreateInstance
 * builds a managed point from a native _QuePointType: it copies the symbol and position, and
 * decodes the fixed-size id buffer as ASCII up to its first zero byte. _QueSelectAddressType turns
 * each non-null string of a QueSelectAddressType into a pinned UTF-16 buffer and stores that
 * buffer's address, so native calls receive zero-terminated wide strings. The pins must stay in
 * place while native code reads the pointers, so the caller disposes the struct only after the
 * call returns.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace QueAPI_Managed.Types
{
    //*************** Select address from find supporting structures *****************/

    /// <summary>
    /// This struct is used to store user input for
    /// QueSelectAddressFromFind function and the users output
    /// </summary>
    public class QueSelectAddressType
    {
        /// <summary>
        /// Any of these may be null; the native struct then carries IntPtr.Zero for that field.
        /// </summary>
        public string streetAddress, city, state, country, postalCode;
    }

    //*************** QuePointType uses it **********************/

    public class QuePointType
    {
        private string id;
        private QueSymbolT16 smbl;
        private QuePositionDataType posn;

        /// <summary>
        /// Creates an instance of the QuePointType
        /// </summary>
        /// <param name="type">An instance of the hidden class used internally</param>
        /// <returns></returns>
        internal static unsafe QuePointType CreateInstance(_QuePointType type)
        {
            QuePointType retVal = new QuePointType();
            
            retVal.smbl = type.smbl;
            retVal.posn = type.posn;

            // The loop never reads past this length, so an id that fills every byte with no zero
            // is taken whole.
            byte[] result = new byte[(int)Constants.quePointIdLen];
            int length = 0;
            // This points at the first element of the fixed buffer inside the by-value copy, which
            // lets the loop index the buffer bytes directly.
            byte* pId = &(type.id.FixedElementField);
            for (int i = 0; i < result.Length; i++)
            {
                // The id ends at its first zero byte; whatever follows it is not part of the id.
                // For example "ABC" then a zero and any other bytes gives length 3 and "ABC".
                if (pId[i] == '\0')
                {
                    break;
                }
                result[i] = pId[i];
                length++;
            }
            // Encoding.ASCII turns any byte above 127 into '?'.
            retVal.id = Encoding.ASCII.GetString(result, 0, length);
            return retVal;
        }
        /// <summary>
        /// Point identifier.
        /// </summary>
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Point symbol. 
        /// </summary>
        public QueSymbolT16 Symbol
        {
            get { return smbl; }
            set { smbl = value; }
        }
        /// <summary>
        /// Point position.
        /// </summary>
        public QuePositionDataType Posn
        {
            get { return posn; }
            set { posn = value; }
        }
    }

    /// <summary>
    /// This struct is used to pass user input data to
    /// QueSelectAddressFromFind function and to retrieve users
    /// output data.
    /// </summary>
    internal struct _QueSelectAddressType : IDisposable
    {
        /// <summary>
        /// These pointers are declared first, so they lead the struct's sequential layout.
        /// IntPtr.Zero stands for an absent string.
        /// </summary>
        public IntPtr streetAddress, city, state, country, postalCode;

        private bool mDisposed;
        /// <summary>
        /// A default GCHandle reports IsAllocated as false, which lets Dispose skip the fields that
        /// were never pinned.
        /// </summary>
        public GCHandle hstreetAddress, hcity, hstate, hcountry, hpostalCode;

        internal _QueSelectAddressType(QueSelectAddressType type)
        {
            // A struct constructor must assign every field before it returns, so each field is set
            // here even when its input is null.
            mDisposed = false;
            streetAddress = IntPtr.Zero;
            city = IntPtr.Zero;
            state = IntPtr.Zero;
            country = IntPtr.Zero;
            postalCode = IntPtr.Zero;

            hstreetAddress = default(GCHandle);
            hcity = default(GCHandle);
            hstate = default(GCHandle);
            hcountry = default(GCHandle);
            hpostalCode = default(GCHandle);
            
            if (type.streetAddress != null)
            {
                // UTF-16 little-endian uses two bytes per character. For example "Main" gives 8
                // bytes in a 10-byte array, and the two trailing zero bytes form the wide-string
                // terminator. The same steps repeat for each field below.
                UnicodeEncoding en = new UnicodeEncoding();
                byte[] data = en.GetBytes(type.streetAddress);
                Array arr = Array.CreateInstance(typeof(byte), data.Length + 2);
                Array.Copy(data, arr, data.Length);
                // Pinning stops the garbage collector from moving the array, so the address taken
                // next stays valid until the handle is freed.
                hstreetAddress = GCHandle.Alloc(arr, GCHandleType.Pinned);
                streetAddress = hstreetAddress.AddrOfPinnedObject();
            }
            if (type.city != null)
            {
                UnicodeEncoding en = new UnicodeEncoding();
                byte[] data = en.GetBytes(type.city);
                Array arr = Array.CreateInstance(typeof(byte), data.Length + 2);
                Array.Copy(data, arr, data.Length);
                hcity = GCHandle.Alloc(arr, GCHandleType.Pinned);
                city = hcity.AddrOfPinnedObject();
            }
            if (type.state != null)
            {
                UnicodeEncoding en = new UnicodeEncoding();
                byte[] data = en.GetBytes(type.state);
                Array arr = Array.CreateInstance(typeof(byte), data.Length + 2);
                Array.Copy(data, arr, data.Length);
                hstate = GCHandle.Alloc(arr, GCHandleType.Pinned);
                state = hstate.AddrOfPinnedObject();
            }
            if (type.country != null)
            {
                UnicodeEncoding en = new UnicodeEncoding();
                byte[] data = en.GetBytes(type.country);
                Array arr = Array.CreateInstance(typeof(byte), data.Length + 2);
                Array.Copy(data, arr, data.Length);
                hcountry = GCHandle.Alloc(arr, GCHandleType.Pinned);
                country = hcountry.AddrOfPinnedObject();
            }
            if (type.postalCode != null)
            {
                UnicodeEncoding en = new UnicodeEncoding();
                byte[] data = en.GetBytes(type.postalCode);
                Array arr = Array.CreateInstance(typeof(byte), data.Length + 2);
                Array.Copy(data, arr, data.Length);
                hpostalCode = GCHandle.Alloc(arr, GCHandleType.Pinned);
                postalCode = hpostalCode.AddrOfPinnedObject();
            }
        }

        /// <summary>
        /// Frees every pin this instance holds; call it only after the native function has finished
        /// with the pointers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool bDisposing)
        {
            // The flag makes a repeated Dispose on the same instance do nothing, because freeing a
            // GCHandle a second time throws InvalidOperationException.
            if (!mDisposed)
            {
                mDisposed = true;
                // Each handle is freed only if the constructor allocated it; handles for null
                // strings stay at their default and are skipped.
                if (hstreetAddress.IsAllocated)
                {
                    hstreetAddress.Free();
                }
                if (hcity.IsAllocated)
                {
                    hcity.Free();
                }
                if (hstate.IsAllocated)
                {
                    hstate.Free();
                }
                if (hcountry.IsAllocated)
                {
                    hcountry.Free();
                }
                if (hpostalCode.IsAllocated)
                {
                    hpostalCode.Free();
                }
            }
        }

    }

}
