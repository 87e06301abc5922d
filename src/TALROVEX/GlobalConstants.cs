/*
 * Holds a single compile-time boolean constant, set to true.
 */
namespace TALROVEX
{
	public static class GlobalConstants
	{
		public const bool LOG_TO_ANDROID_PLUGIN = true;
	}
}
