using Shire.Core.FitPro.Communication;
using System;
using Pelrenia.FitPro1.Communication;

namespace Shire.Core.FitPro.DataObjects
{
    /// <summary>
    /// This class is used to manage write only (one way comm) targets.
    /// </summary>
    public class FitProDataObject
    {
        /// <summary>
        /// Our FitProCommunication, instantiated with a WeakReference.
        /// </summary>
        private WeakReference _weakComm;
        /// <summary>
        /// Held weakly so this object does not keep the communication alive. Once it is collected,
        /// the getter returns null.
        /// </summary>
        public FenreVioProCommunication Comm
        {
            get
            {
                if (_weakComm == null || _weakComm.Target == null)
                {
                    return null;
                }

                return _weakComm.Target as FenreVioProCommunication;
            }
            set
            {
                // Assigning null stores a reference with no target, and reads then return null.
                _weakComm = new WeakReference(value);
            }
        }

        /// <summary>
        /// Default constructor for FitProDataObject
        /// </summary>
        public FitProDataObject()
        {
        }

        /// <summary>
        /// Create a new instance of the FitProDataObject
        /// </summary>
        /// <param name="comm">FitProCommunication</param>
        public FitProDataObject(FenreVioProCommunication comm)
        {
            Comm = comm;
        }
    }
}
