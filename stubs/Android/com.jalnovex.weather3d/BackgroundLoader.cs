// Stand-in for the common part of the app's Java loaders (com.jalnovex.weather3d.WeatherLoader, LocationsLoader): a query run on a background task, status and error codes as TALROVEX.tstatus / tlast_error_codes.
using System;
using System.Threading.Tasks;

namespace com.jalnovex.weather3d
{
    public abstract class BackgroundLoader
    {
        // TALROVEX.tstatus
        public const int LOADING = 1;
        public const int OK = 2;
        public const int FAIL = 3;

        // TALROVEX.tlast_error_codes
        public const int NO_ERRORS = 0;
        public const int ERROR_NOT_LOADING = 65547;
        public const int ERROR_CANCELED = 65549;
        public const int ERROR_DATA_NOT_FOUND = 65499;
        public const int ERROR_NO_INTERNET_CONNECTION = 65498;
        public const int ERROR_FIND_CURRENT_COORDINATES = 65496;

        /// <summary>How long (engine time, seconds) a load stays LOADING, so that refresh and cancel can be seen.</summary>
        public const float LoadingSeconds = 0.3f;

        /// <summary>A query's answer: results text, or an error code.</summary>
        protected class Answer
        {
            public string Results;
            public int ErrorCode;

            public Answer(string results, int errorCode)
            {
                Results = results;
                ErrorCode = errorCode;
            }
        }

        private readonly object _Lock = new object();
        private int _Status = FAIL;
        private int _ErrorCode = ERROR_NOT_LOADING;
        private string _Results;
        private Task<Answer> _Task;
        private float _StartTime;

        /// <summary>
        /// Runs on the caller's thread when the load starts (reads the phone's state) and gives the work
        /// for the background task, or an error answer at once (error code not 0).
        /// </summary>
        protected abstract Func<Answer> Start(out Answer failure);

        public int loadData(bool tryLoadExistData, int timeLimitMS)
        {
            lock (_Lock)
            {
                if (_Status == LOADING)
                {
                    return _Status;
                }
                Answer failure = new Answer(null, ERROR_NO_INTERNET_CONNECTION);
                Func<Answer> work = PluginFacade.GetSetting(PluginFacade.DEVICE_NETWORK) == "0" ? null : Start(out failure);
                _Task = work != null ? Task.Run(work) : Task.FromResult(failure);
                _Status = LOADING;
                _ErrorCode = NO_ERRORS;
                _Results = null;
                _StartTime = UnityEngine.Time.time;
                return _Status;
            }
        }

        public void cancelLoading()
        {
            lock (_Lock)
            {
                if (_Status == LOADING)
                {
                    _Task = null;
                    _Status = FAIL;
                    _ErrorCode = ERROR_CANCELED;
                }
            }
        }

        public int getStatus()
        {
            lock (_Lock)
            {
                if (_Status == LOADING)
                {
                    float elapsed = UnityEngine.Time.time - _StartTime;
                    if (elapsed >= 0 && elapsed < LoadingSeconds)
                    {
                        return LOADING;
                    }
                    Answer answer;
                    try
                    {
                        answer = _Task.Result;
                    }
                    catch (AggregateException)
                    {
                        answer = new Answer(null, ERROR_DATA_NOT_FOUND);
                    }
                    _Task = null;
                    _Results = answer.ErrorCode == NO_ERRORS ? answer.Results : null;
                    _ErrorCode = answer.ErrorCode;
                    _Status = answer.ErrorCode == NO_ERRORS ? OK : FAIL;
                }
                return _Status;
            }
        }

        public string getResults()
        {
            lock (_Lock)
            {
                return _Status == OK ? _Results : null;
            }
        }

        public int getErrorCode()
        {
            lock (_Lock)
            {
                return _Status == LOADING ? NO_ERRORS : _ErrorCode;
            }
        }

        public string getErrorMessage()
        {
            switch (getErrorCode())
            {
                case ERROR_NOT_LOADING: return "Not loading";
                case ERROR_CANCELED: return "Canceled";
                case ERROR_DATA_NOT_FOUND: return "Data not found";
                case ERROR_FIND_CURRENT_COORDINATES: return "Can't find current coordinates";
                case ERROR_NO_INTERNET_CONNECTION: return "No Internet connection";
                default: return null;
            }
        }
    }
}
