/*
 * Declares DialogResult and MessageBoxButtons in this namespace, so code here resolves them ahead
 * of the same-named System.Windows.Forms types.
 */
using System.Windows.Forms;

namespace FlexCel.DocExamples
{
	#region Enums
	enum DialogResult
	{
		OK = 0,
		Yes = 1
	}

	enum MessageBoxButtons
	{
		YesNo = 0,
	}

	#endregion

}
