namespace EvtaDor.Commun
{
	public class CommunConsts
	{
		/// <summary>
		/// Result of a communication call.
		/// </summary>
		public enum EnDone { None, Ok, Stop, NotSupporetd, Exception, OsErr, AppErr, ErrTimtOut }
	}
}
