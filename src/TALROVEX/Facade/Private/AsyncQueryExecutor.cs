/*
 * Wraps an ILoaderObject so that its calls never throw: each failure is logged and turned into
 * FAIL, null or 0. Callers start loading, poll Status, then read the results or error details.
 * Finally they call Dispose, which disposes the wrapped loader when it is IDisposable.
 */
using System;
using UnityEngine;

namespace TALROVEX.Facade.Private
{
    public class AsyncQueryExecutor : IDisposable
    {
        private ILoaderObject _LoaderObject;
        public AsyncQueryExecutor(ILoaderObject loaderObject)
        {
            _LoaderObject = loaderObject;
        }

        public tstatus loadData(bool tryLoadExistData, int timeLimitMS)
        {
            try
            {
                return _LoaderObject.loadData(tryLoadExistData, timeLimitMS);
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
                _LoaderObject.cancelLoading();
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
                    return _LoaderObject.Status;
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
                // The results are logged in full before being returned.
                string results = _LoaderObject.getUnparsedResults();
                Kernel.LogInfo("getUnparsedResults:" + results);
                return results;
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// 0 comes back both when the loader reports 0 and when the call throws, so the two cannot
        /// be told apart here.
        /// </summary>
        public int getErrorCode()
        {
            try
            {
                int errorCode = _LoaderObject.getErrorCode();
                Kernel.LogInfo("getErrorCode:" + errorCode);
                return errorCode;
            }
            catch (Exception e)
            {
                Kernel.LogError(e);
                return 0;
            }
        }

        public string getErrorMessage()
        {
            try
            {
                string errorMessage = _LoaderObject.getErrorMessage();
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

        /// <summary>
        /// The finalizer calls Dispose(false), which does nothing, so the wrapped loader is
        /// released only by an explicit Dispose.
        /// </summary>
        ~AsyncQueryExecutor()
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
        /// The loader reference is cleared only when it was IDisposable. After that, every method
        /// hits a null reference, which its catch turns into the fallback value; for example,
        /// Status then returns FAIL. A second Dispose does nothing, because _bDisposed is already
        /// set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!_bDisposed)
                {
                    IDisposable disposable = _LoaderObject as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                        _LoaderObject = null;
                    }
                }
                _bDisposed = true;
            }
        }
        #endregion
    }
}
