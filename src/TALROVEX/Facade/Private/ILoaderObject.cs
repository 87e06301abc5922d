/*
 * Loaders report progress through tstatus and return raw unparsed text plus an error code and
 * message.
 */
using System.Xml.Serialization;


namespace TALROVEX.Facade.Private
{
	public interface ILoaderObject
	{
		tstatus loadData(bool tryLoadExistData, int timeLimitMS);
		void cancelLoading();

		tstatus Status{ get; }

		string getUnparsedResults();
		int getErrorCode();
		string getErrorMessage();
	}
}
