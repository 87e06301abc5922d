/*
 * Implements ILoaderObject by forwarding each call to a Java loader object through Unity's
 * AndroidJavaObject and converting int replies to tstatus. Every call catches exceptions, logs
 * them and returns FAIL, null or 0 instead of throwing. BasicLoader drives it in order: loadData,
 * repeated Status reads, then results or error details. Dispose releases the Java reference.
 */
using System;
using Providers = TALROVEX.Providers;
using Jni = UnityEngine;

namespace TALROVEX.Facade.Private
{
    public class LoaderObjectBasic : IDisposable, ILoaderObject
    {
        private Jni.AndroidJavaObject _LoaderObject;
        public LoaderObjectBasic(Jni.AndroidJavaObject loaderObject)
        {
            _LoaderObject = loaderObject;
        }

        public tstatus loadData(bool tryLoadExistData, int timeLimitMS)
        {
            try
            {
                // The Java int is cast directly to tstatus, so both sides must number the states
                // the same way.
                return (tstatus)_LoaderObject.Call<int>("loadData", new object[] { tryLoadExistData, timeLimitMS });
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                return tstatus.FAIL;
            }
        }

        public void cancelLoading()
        {
            try
            {
                Kernel.LogInfo("AsyncQueryExecutor.CancelLoading: ");
                _LoaderObject.Call("cancelLoading");
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
            }
        }

        public tstatus Status
        {
            get
            {
                try
                {
                    // Uses the same cast as loadData; a throwing call reads as FAIL, which
                    // BasicLoader caches as a finished failure.
                    return (tstatus)_LoaderObject.Call<int>("getStatus");
                }
                catch (Exception e)
                {
                    Kernel.LogError(e);
                    return tstatus.FAIL;
                }
            }
        }

        public string getUnparsedResults()
        {
            try
            {
                // The Java method is named getResults; the text is logged in full before being
                // returned.
                string results = _LoaderObject.Call<string>("getResults");
                Kernel.LogInfo("getUnparsedResults:" + results);
                return results;
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                return null;
            }
        }

        public int getErrorCode()
        {
            try
            {
                int errorCode = _LoaderObject.Call<int>("getErrorCode");
                Kernel.LogInfo("getErrorCode:" + errorCode);
                return errorCode;
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                // Returns 0 on failure, the same value LoaderObjectDemo reports when there is no
                // error.
                return 0;
            }
        }

        public string getErrorMessage()
        {
            try
            {
                string errorMessage = _LoaderObject.Call<string>("getErrorMessage");
                Kernel.LogInfo("getErrorMessage:" + errorMessage);
                return errorMessage;
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                return null;
            }
        }

        #region IDisposable Members

        ~LoaderObjectBasic()
        {
            Dispose(false);
        }

        private bool _bDisposed;

        // Implement IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose releases the Java object; the finalizer path does nothing.
        /// After disposal _LoaderObject is null, so later calls throw inside their try blocks and
        /// return their fallback values.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            { 
                if(!_bDisposed && _LoaderObject != null)
                {
                    _LoaderObject.Dispose();
                    _LoaderObject = null;
                }
                _bDisposed = true;
            }
        }
        #endregion
    }
}
