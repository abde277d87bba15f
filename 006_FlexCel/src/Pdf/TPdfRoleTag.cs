/*
 * Writes one role map entry "/name/map" per AddRole call into a dictionary that the caller has
 * already opened.
 */
using FlexCel.Core;

namespace FlexCel.Pdf
{
	internal class TPdfRoleTag: IPdfRoleTag
	{
		[Borrower]private readonly TPdfStream DataStream;
		public TPdfRoleTag(TPdfStream aDataStream)
		{
			DataStream = aDataStream;
		}
		#region IPdfRoleTag Members

		public void AddRole(string name, string map)
		{
			TPdfBaseRecord.WriteLine(DataStream, "/" + name + "/" + map);

		}

		#endregion
	}
}
