/*
 * Declares a progress-reporting contract for beginning, setting a range, checking for abort, and
 * ending.
 */
namespace Agilent.BRARENIA.SPT.Widgets
{
	public interface IProgressCallback
	{
		void Begin (int minimum, int maximum);
		void Begin ();
		void SetRange (int minimum, int maximum);
		bool IsAborting { get; }
		void End ();
    }
}
