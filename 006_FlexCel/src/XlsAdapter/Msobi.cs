namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Every image code is below 0x800, so the Client bit never overlaps them.
	/// </summary>
	enum Msobi
	{
		UNKNOWN = 0x0000,
		WMF =  0x0216, //(534)  Metafile is a Windows Metafile
		EMF =  0x03D4,	//(980)  Metafile is an Enhanced Metafile
		PICT = 0x0542,	//(1346) Metafile is saved in PICT format
		PNG =  0x06E0,	//(1760) PNG image
		JFIF = 0x046A,	//(1130) JFIF or EXIF JPEG image
		DIB =  0x07A8,	//(1960) DIB
		Client = 0x800
	}

}
