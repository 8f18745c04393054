/*
 * Declares the callback signatures used to report auth success and failure.
 */
namespace ALRITRA
{
	public class TPWxDelegate
	{
		public delegate void WAuthSuccess(string code);

		public delegate void WAuthFailure(string message);
	}
}
