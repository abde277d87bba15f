/*
 * Database variance; all of its behaviour is inherited from TDVarStDevToken.
 */
using FlexCel.Core;


namespace FlexCel.Core
{
	internal sealed class TDVarToken: TDVarStDevToken
	{
		internal TDVarToken(Ptg aId, TFunctionParams aFuncData, int aP) : base(aId, aFuncData, aP)
		{
		}
		
	}
}
