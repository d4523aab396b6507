using System;
using System.Linq;
using QueAPI_Managed.Wrapper;

namespace QueAPI_Managed.Types
{
    /// <summary>Provides a wrapper around a point</summary>
    public class QuePoint : IDisposable
    {
        #region Constructor

        public QuePoint()
        {
        }
        /// <summary>
        /// The instance takes ownership of the handle and closes it when disposed.
        /// </summary>
        internal QuePoint(UInt32 point)
        {
            mPoint = point;
        }

        ~QuePoint()
        {
            // This function will be called by the
            // Garbage Collector, making it safe to close
            // down the point when we no longer need it
            Dispose(false);
        }

        #endregion

        #region Properties
        /// <summary>The underlying API's point</summary>
        public UInt32 RawPoint { get { return mPoint; } }
        #endregion

        #region Dispose
        public void Dispose()
        {
            // Implementation of IDisposable.Dispose from the Dispose pattern
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDisposing)
        {
            // Dispose is called on a disposable class in two cases:
            //  - A call to `Dispose()`
            //      In this case, the point must be closed
            //  - The instance is being collected by the Garbage Collector, at which point
            //    the point should be closed.
            //  The flag mDisposed is used to ensure that the point
            //  is only closed once

            if ( ! mDisposed)
            {
                // The flag is set before closing, so if QueClosePoint throws, the close is not
                // retried.
                mDisposed = true;

                // A zero handle means no native point, as from the public constructor, so nothing
                // is closed.
                if (mPoint != 0)
                {
                    ExportWrapper.QueClosePoint(mPoint);
                    // Clearing the handle makes RawPoint return zero after disposal instead of a
                    // closed handle.
                    mPoint = 0;
                }
            }
        }
        #endregion

        #region Member Variables
        private bool mDisposed = false;
        private UInt32 mPoint = 0;
        #endregion
    }
}
