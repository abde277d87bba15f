/*
 * Provides a base class for loaders that read binary records. Calls about the current sheet stack,
 * conditional formats and the workbook loader are forwarded to a RecordDispatcher, which the
 * constructor creates around this loader and the workbook globals. Subclasses supply Eof and
 * MoveToSheet. FinishLoading and AfterLoaded are hooks that do nothing unless a subclass overrides
 * them.
 */
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	internal abstract class TBinRecordLoader: TBaseRecordLoader
	{
		protected RecordDispatcher rdisp;
		/// <summary>
		/// Starts at sheet 0.
		/// </summary>
		internal int ActiveSheet = 0;

		#region Properties
		internal abstract bool Eof {get;}
		#endregion

		#region Methods
		internal abstract void MoveToSheet(int SheetIndex, TWorkbookGlobals Globals);
		internal override void SetWorkbookLoader(TWorkbookLoader WorkbookLoader)
		{
			rdisp.WorkbookLoader = WorkbookLoader;
		}

		internal override void PushCurrentSheet(TSheet aSheet)
		{
			rdisp.PushCurrentSheet(aSheet);
		}

		internal override void PopCurrentSheet()
		{
			rdisp.PopCurrentSheet();
		}
		
		internal override void EndReadingConditionalFormats()
		{
			rdisp.EndReadingConditionalFormats();
		}

		internal void SwitchSheet()
		{
			// Without a virtual reader, switching sheets does nothing here.
			if (VirtualReader != null) VirtualReader.ClearSheet();
		}

		internal virtual void FinishLoading(TWorkbook WkBook) {}
		internal virtual void AfterLoaded() {}
		#endregion
		protected TBinRecordLoader(TSST aSST, IFlexCelFontList aFontList, TEncryptionData aEncryption, TXlsBiffVersion aXlsBiffVersion, TBiff8XFMap aXFMap,
			TNameRecordList aNames, TVirtualReader aVirtualReader, TFunctionCache aFunctionCache, TWorkbookGlobals Globals)
					: base(aSST, aFontList, aEncryption, aXlsBiffVersion, aXFMap, aNames, Globals.Formats, aVirtualReader, aFunctionCache)
		{
			// The dispatcher gets null for its first, second and fifth arguments;
			// SetWorkbookLoader later assigns its WorkbookLoader.
			rdisp = new RecordDispatcher(null, null, Globals, this, null);
		}
	}
}
