/*
 * Base for loaders that poll an ILoaderObject and cache the outcome. The constructor starts
 * loading at once. Each read of Status asks the loader for its state until it finishes, then hands
 * the raw results to the subclass's load_data_from_loader or records the error code, disposes the
 * loader and drops it. After that, Status answers from the cached fields, and CancelRefreshing has
 * no effect.
 */
using TALROVEX.Facade.Private;

namespace TALROVEX.Facade.Private
{
    public abstract class BasicLoader
    {
        private ILoaderObject _Loader;
        /// <summary>
        /// Starts as LOADING and is returned as the answer only after _Loader has been cleared.
        /// </summary>
        private tstatus _ResultStatus = tstatus.LOADING;
        private string _ResultErrorMessage;
        private tlast_error_codes? _ResultErrorCode;

        protected BasicLoader(ILoaderObject loaderObject, bool useExistDataIfPossible)
        {
            _Loader = loaderObject;
            // A zero time limit is passed and the returned status is ignored; progress is read
            // later through Status.
            _Loader.loadData(useExistDataIfPossible, 0);
        }

        public tstatus Status
        {
            get
            {
                lock (this)
                {
                    // A custom error message set through set_last_error forces FAIL on every later
                    // read, whatever the cached status.
                    if (_ResultErrorMessage != null)
                        return tstatus.FAIL;

                    if (_Loader == null)
                        return _ResultStatus;

                    switch (_Loader.Status)
                    {
                        case tstatus.OK:
                            Kernel.LogInfo("Status.2");
                            // Кэшируем
                            try
                            {
                                // A null result string counts as a failure with
                                // ERROR_DATA_NOT_FOUND, and the subclass is not called.
                                string unparsedResults = _Loader.getUnparsedResults();
                                if (unparsedResults == null)
                                {
                                    _ResultErrorCode = tlast_error_codes.ERROR_DATA_NOT_FOUND;
                                    _ResultStatus = tstatus.FAIL;
                                }
                                else
                                {
                                    _ResultStatus = load_data_from_loader(unparsedResults);
                                }
                            }
                            catch (System.Exception e)
                            {
                                Kernel.LogError(e);
                                _ResultStatus = tstatus.FAIL;
                            }
                            finally
                            {
                                // The finally block disposes and drops the loader on every path,
                                // including a parse exception, so the outcome is computed once and
                                // then cached.
                                if (_Loader is System.IDisposable) ((System.IDisposable)_Loader).Dispose();
                                _Loader = null;
                            }
                            return _ResultStatus;
                        case tstatus.LOADING:
                            // While loading, nothing is cached and the loader is asked again on
                            // the next read.
                            return tstatus.LOADING;
                        case tstatus.FAIL:
                            Kernel.LogInfo("Status.4:" + _Loader.getErrorCode());
                            // Кэшируем
                            _ResultStatus = tstatus.FAIL;
                            // The Java error code is stored as the enum. When it is
                            // INTERNAL_ERROR_CUSTOM_ERROR_MESSAGE, the loader's message is fetched
                            // and set_last_error replaces the code with
                            // ERROR_CUSTOM_STRING_MESSAGE.
                            _ResultErrorCode = (tlast_error_codes)_Loader.getErrorCode();
                            if(tlast_error_codes.INTERNAL_ERROR_CUSTOM_ERROR_MESSAGE == _ResultErrorCode)
                                set_last_error(_Loader.getErrorMessage());
                            if (_Loader is System.IDisposable) ((System.IDisposable)_Loader).Dispose();
                            _Loader = null;
                            return _ResultStatus;
                        default:
                            Kernel.LogInfo("Status.5");
                            // Any other status value is reported as FAIL without caching or
                            // disposing the loader, so the next read asks again.
                            return tstatus.FAIL;
                    }
                } // lock
            }
        }

        public void CancelRefreshing()
        {
            // Does nothing once the loader has been dropped, so cancelling after completion has no
            // effect.
            lock (this)
            {
                if (_Loader != null)
                    _Loader.cancelLoading();
            }
        }

        public string ResultErrorMessage
        {
            get
            {
                // Read without the lock; null unless set_last_error has been called.
                return _ResultErrorMessage;
            }
        }

        public tlast_error_codes ResultErrorCode
        {
            get
            {
                // The code is resolved lazily. While still loading it asks the live loader but
                // does not return NO_ERRORS early, and once the loader is gone without an error it
                // reports NO_ERRORS.
                // Locked as Status is, so the loader cannot be dropped between the check and the call.
                lock (this)
                {
                    if (_ResultErrorCode == null)
                    {
                        if (_ResultErrorMessage != null)
                        {
                            _ResultErrorCode = tlast_error_codes.ERROR_CUSTOM_STRING_MESSAGE;
                        }
                        else
                        {
                            if (_Loader == null)
                                return tlast_error_codes.NO_ERRORS;

                            _ResultErrorCode = (tlast_error_codes)_Loader.getErrorCode();
                        }
                    }
                    return _ResultErrorCode ?? tlast_error_codes.NO_ERRORS;
                }
            }
        }

        /// <summary>
        /// Called from load_data_from_loader, which runs inside the lock held by Status.
        /// </summary>
        protected void set_last_error(string lastError)
        {
            _ResultErrorCode = tlast_error_codes.ERROR_CUSTOM_STRING_MESSAGE;
            _ResultErrorMessage = lastError;
        }

        protected abstract tstatus load_data_from_loader(string results);
    }
}
