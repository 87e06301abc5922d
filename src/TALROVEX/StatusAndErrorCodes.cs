namespace TALROVEX
{
	public enum tlast_error_codes
	{
		NO_ERRORS = 0,
		//# Common errors
		ERROR_UNKNOWN = 65534,
		ERROR_NOT_LOADING = 65547,
		ERROR_ALREADY_LOADING = 65548,
		ERROR_CANCELED = 65549,
		//# Network loader errors
		ERROR_TIMEOUT = 65500,
		ERROR_DATA_NOT_FOUND = 65499,
		ERROR_NO_INTERNET_CONNECTION = 65498,
		//# Getting data errors - reasons
		ERROR_FIND_CURRENT_COORDINATES = 65496,
		ERROR_PROVIDERS_NOT_AVAILABLE = 65495,
		//# General error control
		ERROR_CUSTOM_STRING_MESSAGE = 999,
		INTERNAL_ERROR_CUSTOM_ERROR_MESSAGE = 65497}

	public enum tstatus
	{
		LOADING = 1,
		OK = 2,
		FAIL = 3}
}
