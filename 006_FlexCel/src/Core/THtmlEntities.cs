/*
 * Converts between HTML entity names and Unicode code points, and encodes plain text as HTML.
 * Three lookup tables are built once by static initializers: a name-to-code table, a code-to-name
 * table derived from it, and a small table holding only the five XML entities. TryNameToCode tries
 * the named table first and then the numeric forms "#NNN" and "#xHHH" through two private parsers.
 * EncodeAsHtml walks the input one character at a time. It rewrites line breaks for the chosen
 * enter style, turns runs of spaces into non-breaking forms and replaces characters that have an
 * entity name.
 */
#pragma warning disable 1591

using System;
using System.Text;

namespace FlexCel.Core
{
	/// <summary>
	/// Routines to handle Entities on HTML.
	/// </summary>
    public static class THtmlEntities
    {
 		#region Tables
		/// <summary>
		/// Keys are entity names with their exact case, so "Agrave" (192) and "agrave" (224) are
		/// separate entries. Values are Unicode code points.
		/// </summary>
		private static readonly StringIntHashtable FNameToCode = CreateNameToCode();
		private static StringIntHashtable CreateNameToCode()
		{
			StringIntHashtable HtmlTags = new StringIntHashtable();
			HtmlTags.Add("nbsp",160); 
			HtmlTags.Add("iexcl",161); 
			HtmlTags.Add("cent",162); 
			HtmlTags.Add("pound",163); 
			HtmlTags.Add("curren",164); 
			HtmlTags.Add("yen",165); 
			HtmlTags.Add("brvbar",166); 
			HtmlTags.Add("sect",167); 
			HtmlTags.Add("uml",168); 
			HtmlTags.Add("copy",169); 
			HtmlTags.Add("ordf",170); 
			HtmlTags.Add("laquo",171); 
			HtmlTags.Add("not",172); 
			HtmlTags.Add("shy",173); 
			HtmlTags.Add("reg",174); 
			HtmlTags.Add("macr",175); 
			HtmlTags.Add("deg",176); 
			HtmlTags.Add("plusmn",177); 
			HtmlTags.Add("sup2",178); 
			HtmlTags.Add("sup3",179); 
			HtmlTags.Add("acute",180); 
			HtmlTags.Add("micro",181); 
			HtmlTags.Add("para",182); 
			HtmlTags.Add("middot",183); 
			HtmlTags.Add("cedil",184); 
			HtmlTags.Add("sup1",185); 
			HtmlTags.Add("ordm",186); 
			HtmlTags.Add("raquo",187); 
			HtmlTags.Add("frac14",188); 
			HtmlTags.Add("frac12",189); 
			HtmlTags.Add("frac34",190); 
			HtmlTags.Add("iquest",191); 
			HtmlTags.Add("Agrave",192); 
			HtmlTags.Add("Aacute",193); 
			HtmlTags.Add("Acirc",194); 
			HtmlTags.Add("Atilde",195); 
			HtmlTags.Add("Auml",196); 
			HtmlTags.Add("Aring",197); 
			HtmlTags.Add("AElig",198); 
			HtmlTags.Add("Ccedil",199); 
			HtmlTags.Add("Egrave",200); 
			HtmlTags.Add("Eacute",201); 
			HtmlTags.Add("Ecirc",202); 
			HtmlTags.Add("Euml",203); 
			HtmlTags.Add("Igrave",204); 
			HtmlTags.Add("Iacute",205); 
			HtmlTags.Add("Icirc",206); 
			HtmlTags.Add("Iuml",207); 
			HtmlTags.Add("ETH",208); 
			HtmlTags.Add("Ntilde",209); 
			HtmlTags.Add("Ograve",210); 
			HtmlTags.Add("Oacute",211); 
			HtmlTags.Add("Ocirc",212); 
			HtmlTags.Add("Otilde",213); 
			HtmlTags.Add("Ouml",214); 
			HtmlTags.Add("times",215); 
			HtmlTags.Add("Oslash",216); 
			HtmlTags.Add("Ugrave",217); 
			HtmlTags.Add("Uacute",218); 
			HtmlTags.Add("Ucirc",219); 
			HtmlTags.Add("Uuml",220); 
			HtmlTags.Add("Yacute",221); 
			HtmlTags.Add("THORN",222); 
			HtmlTags.Add("szlig",223); 
			HtmlTags.Add("agrave",224); 
			HtmlTags.Add("aacute",225); 
			HtmlTags.Add("acirc",226); 
			HtmlTags.Add("atilde",227); 
			HtmlTags.Add("auml",228); 
			HtmlTags.Add("aring",229); 
			HtmlTags.Add("aelig",230); 
			HtmlTags.Add("ccedil",231); 
			HtmlTags.Add("egrave",232); 
			HtmlTags.Add("eacute",233); 
			HtmlTags.Add("ecirc",234); 
			HtmlTags.Add("euml",235); 
			HtmlTags.Add("igrave",236); 
			HtmlTags.Add("iacute",237); 
			HtmlTags.Add("icirc",238); 
			HtmlTags.Add("iuml",239); 
			HtmlTags.Add("eth",240); 
			HtmlTags.Add("ntilde",241); 
			HtmlTags.Add("ograve",242); 
			HtmlTags.Add("oacute",243); 
			HtmlTags.Add("ocirc",244); 
			HtmlTags.Add("otilde",245); 
			HtmlTags.Add("ouml",246); 
			HtmlTags.Add("divide",247); 
			HtmlTags.Add("oslash",248); 
			HtmlTags.Add("ugrave",249); 
			HtmlTags.Add("uacute",250); 
			HtmlTags.Add("ucirc",251); 
			HtmlTags.Add("uuml",252); 
			HtmlTags.Add("yacute",253); 
			HtmlTags.Add("thorn",254); 
			HtmlTags.Add("yuml",255); 
			HtmlTags.Add("fnof",402); 
			HtmlTags.Add("Alpha",913); 
			HtmlTags.Add("Beta",914); 
			HtmlTags.Add("Gamma",915); 
			HtmlTags.Add("Delta",916); 
			HtmlTags.Add("Epsilon",917); 
			HtmlTags.Add("Zeta",918); 
			HtmlTags.Add("Eta",919); 
			HtmlTags.Add("Theta",920); 
			HtmlTags.Add("Iota",921); 
			HtmlTags.Add("Kappa",922); 
			HtmlTags.Add("Lambda",923); 
			HtmlTags.Add("Mu",924); 
			HtmlTags.Add("Nu",925); 
			HtmlTags.Add("Xi",926); 
			HtmlTags.Add("Omicron",927); 
			HtmlTags.Add("Pi",928); 
			HtmlTags.Add("Rho",929); 
			HtmlTags.Add("Sigma",931); 
			HtmlTags.Add("Tau",932); 
			HtmlTags.Add("Upsilon",933); 
			HtmlTags.Add("Phi",934); 
			HtmlTags.Add("Chi",935); 
			HtmlTags.Add("Psi",936); 
			HtmlTags.Add("Omega",937); 
			HtmlTags.Add("alpha",945); 
			HtmlTags.Add("beta",946); 
			HtmlTags.Add("gamma",947); 
			HtmlTags.Add("delta",948); 
			HtmlTags.Add("epsilon",949); 
			HtmlTags.Add("zeta",950); 
			HtmlTags.Add("eta",951); 
			HtmlTags.Add("theta",952); 
			HtmlTags.Add("iota",953); 
			HtmlTags.Add("kappa",954); 
			HtmlTags.Add("lambda",955); 
			HtmlTags.Add("mu",956); 
			HtmlTags.Add("nu",957); 
			HtmlTags.Add("xi",958); 
			HtmlTags.Add("omicron",959); 
			HtmlTags.Add("pi",960); 
			HtmlTags.Add("rho",961); 
			HtmlTags.Add("sigmaf",962); 
			HtmlTags.Add("sigma",963); 
			HtmlTags.Add("tau",964); 
			HtmlTags.Add("upsilon",965); 
			HtmlTags.Add("phi",966); 
			HtmlTags.Add("chi",967); 
			HtmlTags.Add("psi",968); 
			HtmlTags.Add("omega",969); 
			HtmlTags.Add("thetasym",977); 
			HtmlTags.Add("upsih",978); 
			HtmlTags.Add("piv",982); 
			HtmlTags.Add("bull",8226); 
			HtmlTags.Add("hellip",8230); 
			HtmlTags.Add("prime",8242); 
			HtmlTags.Add("Prime",8243); 
			HtmlTags.Add("oline",8254); 
			HtmlTags.Add("frasl",8260); 
			HtmlTags.Add("weierp",8472); 
			HtmlTags.Add("image",8465); 
			HtmlTags.Add("real",8476); 
			HtmlTags.Add("trade",8482); 
			HtmlTags.Add("alefsym",8501); 
			HtmlTags.Add("larr",8592); 
			HtmlTags.Add("uarr",8593); 
			HtmlTags.Add("rarr",8594); 
			HtmlTags.Add("darr",8595); 
			HtmlTags.Add("harr",8596); 
			HtmlTags.Add("crarr",8629); 
			HtmlTags.Add("lArr",8656); 
			HtmlTags.Add("uArr",8657); 
			HtmlTags.Add("rArr",8658); 
			HtmlTags.Add("dArr",8659); 
			HtmlTags.Add("hArr",8660); 
			HtmlTags.Add("forall",8704); 
			HtmlTags.Add("part",8706); 
			HtmlTags.Add("exist",8707); 
			HtmlTags.Add("empty",8709); 
			HtmlTags.Add("nabla",8711); 
			HtmlTags.Add("isin",8712); 
			HtmlTags.Add("notin",8713); 
			HtmlTags.Add("ni",8715); 
			HtmlTags.Add("prod",8719); 
			HtmlTags.Add("sum",8721); 
			HtmlTags.Add("minus",8722); 
			HtmlTags.Add("lowast",8727); 
			HtmlTags.Add("radic",8730); 
			HtmlTags.Add("prop",8733); 
			HtmlTags.Add("infin",8734); 
			HtmlTags.Add("ang",8736); 
			HtmlTags.Add("and",8743); 
			HtmlTags.Add("or",8744); 
			HtmlTags.Add("cap",8745); 
			HtmlTags.Add("cup",8746); 
			HtmlTags.Add("int",8747); 
			HtmlTags.Add("there4",8756); 
			HtmlTags.Add("sim",8764); 
			HtmlTags.Add("cong",8773); 
			HtmlTags.Add("asymp",8776); 
			HtmlTags.Add("ne",8800); 
			HtmlTags.Add("equiv",8801); 
			HtmlTags.Add("le",8804); 
			HtmlTags.Add("ge",8805); 
			HtmlTags.Add("sub",8834); 
			HtmlTags.Add("sup",8835); 
			HtmlTags.Add("nsub",8836); 
			HtmlTags.Add("sube",8838); 
			HtmlTags.Add("supe",8839); 
			HtmlTags.Add("oplus",8853); 
			HtmlTags.Add("otimes",8855); 
			HtmlTags.Add("perp",8869); 
			HtmlTags.Add("sdot",8901); 
			HtmlTags.Add("lceil",8968); 
			HtmlTags.Add("rceil",8969); 
			HtmlTags.Add("lfloor",8970); 
			HtmlTags.Add("rfloor",8971); 
			HtmlTags.Add("lang",9001); 
			HtmlTags.Add("rang",9002); 
			HtmlTags.Add("loz",9674); 
			HtmlTags.Add("spades",9824); 
			HtmlTags.Add("clubs",9827); 
			HtmlTags.Add("hearts",9829); 
			HtmlTags.Add("diams",9830); 
			// These four markup characters are escaped by EncodeAsHtml under every style except
			// Legacy2003Xml, because FCodeToName is derived from this table. The apostrophe (39)
			// is not here, so only the XML table escapes it.
			HtmlTags.Add("quot",34); 
			HtmlTags.Add("amp",38); 
			HtmlTags.Add("lt",60); 
			HtmlTags.Add("gt",62); 
			HtmlTags.Add("OElig",338); 
			HtmlTags.Add("oelig",339); 
			HtmlTags.Add("Scaron",352); 
			HtmlTags.Add("scaron",353); 
			HtmlTags.Add("Yuml",376); 
			HtmlTags.Add("circ",710); 
			HtmlTags.Add("tilde",732); 
			HtmlTags.Add("ensp",8194); 
			HtmlTags.Add("emsp",8195); 
			HtmlTags.Add("thinsp",8201); 
			HtmlTags.Add("zwnj",8204); 
			HtmlTags.Add("zwj",8205); 
			HtmlTags.Add("lrm",8206); 
			HtmlTags.Add("rlm",8207); 
			HtmlTags.Add("ndash",8211); 
			HtmlTags.Add("mdash",8212); 
			HtmlTags.Add("lsquo",8216); 
			HtmlTags.Add("rsquo",8217); 
			HtmlTags.Add("sbquo",8218); 
			HtmlTags.Add("ldquo",8220); 
			HtmlTags.Add("rdquo",8221); 
			HtmlTags.Add("bdquo",8222); 
			HtmlTags.Add("dagger",8224); 
			HtmlTags.Add("Dagger",8225); 
			HtmlTags.Add("permil",8240); 
			HtmlTags.Add("lsaquo",8249); 
			HtmlTags.Add("rsaquo",8250); 
			HtmlTags.Add("euro",8364);

			return HtmlTags;
		}

		/// <summary>
		/// Must stay declared after FNameToCode. Static field initializers run in textual order,
		/// and CreateCodeToName reads FNameToCode.
		/// </summary>
		private static readonly IntStringHashtable FCodeToName = CreateCodeToName();
		private static IntStringHashtable CreateCodeToName()
		{
			IntStringHashtable HtmlTags = new IntStringHashtable();

			// Swaps each pair of the name table; for example "copy"→169 becomes 169→"copy".
			foreach (string Key in FNameToCode.Keys)
			{
				HtmlTags.Add(FNameToCode[Key], Key);
			}

			return HtmlTags;
		}

		/// <summary>
		/// Used only for TEnterStyle.Legacy2003Xml. Under that style, accented and symbol
		/// characters are not turned into entities and pass through as they are.
		/// </summary>
		private static readonly IntStringHashtable FCodeToNameXML = CreateCodeToNameXML();
		private static IntStringHashtable CreateCodeToNameXML()
		{
			IntStringHashtable HtmlTags = new IntStringHashtable();
        	HtmlTags.Add(34, "quot");	
			HtmlTags.Add(38, "amp");	
			HtmlTags.Add(39, "apos");	
			HtmlTags.Add(60, "lt");		
			HtmlTags.Add(62, "gt");		

			return HtmlTags;
		}

 		#endregion 

		/// <summary>
		/// Tries to convert a string containing an encoded entity into the corresponding Unicode character.
		/// </summary>
		/// <param name="EntityName">Entity Name to Decode. It can be just the name of the entity or
		/// it can be any text, if EntityName doesn't represent a valid entity name it will return false.
		/// Valid entity names are for example: quot, lt, #32, #x2AF0.</param>
		/// <param name="Code">If the name is a valid entity name, it will set this parameter to the character the entity represents.</param>
		/// <returns>True if the Entity name was a valid entity name, of false if it wasn't.</returns>
		public static bool TryNameToCode(string EntityName, out int Code)
		{
			// A named entity wins before any numeric parsing; for example "amp" gives 38.
			if (FNameToCode.TryGetValue(EntityName, out Code))
				return true;

			// A numeric form needs '#' plus at least one more character, so "#" alone is rejected
			// here.
			if (EntityName == null || EntityName.Length < 2) return false;
			int N0 = EntityName[0];
			int N1 = EntityName[1];
			if (N0 != '#') return false;
			// "#x2AF0" and "#X2AF0" take the hex path and give 10992. Anything else starting with
			// '#', such as "#32", is parsed as decimal.
			if (N1 == 'x' || N1 == 'X') return TryHexToCode(EntityName, out Code);
			return TryDecToCode(EntityName, out Code);
		}

		/// <summary>
		/// Returns the maximum length of a html entity name.
		/// </summary>
		public static int MaxNameLength
		{
			// A fixed constant, not computed from the tables. It is larger than the longest
			// numeric form the parsers accept, which is 11 characters for decimal.
			get {return 13;}
		}

		private static bool TryHexToCode(string EntityName, out int Code)
		{
			// Allows 1 to 5 hex digits after "#x", so the largest accepted value is 0xFFFFF
			// (1048575). "#x" with no digits has length 2 and fails.
			if (EntityName.Length < 3 || EntityName.Length > 7) 
			{
				Code = 0;
				return false;
			}

			long c = 0;
			int Shift = 0;
			// Digits are read from right to left, and each one is shifted 4 bits further. For
			// "#x1F": F adds 15<<0, then 1 adds 1<<4, giving 31.
			for (int i = EntityName.Length - 1; i >= 2; i--)
			{
				long cc = 0;
				if (EntityName[i] >= '0' && EntityName[i] <= '9')
				{
					cc = EntityName[i] - '0';
				}
				else if (EntityName[i] >= 'a' && EntityName[i] <= 'f')
				{
					cc = 10 + EntityName[i] - 'a';
				}
				else if (EntityName[i] >= 'A' && EntityName[i] <= 'F')
				{
					cc = 10 + EntityName[i] - 'A';
				}
				else 
				{
					// Any character that is not a hex digit rejects the whole entity, e.g. "#x1G".
					Code = 0;
					return false;
				}
				c += (cc << Shift);
				Shift += 4;
			}
			if (c < 0 || c > int.MaxValue) 
			{
				Code = 0;
				return false;
			}
			Code = (int) c;
			return true;
		}

		private static bool TryDecToCode(string EntityName, out int Code)
		{
			// Up to 10 digits can follow '#'. That can exceed int range, so digits are accumulated
			// in a long and checked afterwards.
			if (EntityName.Length > 11)  //2^32 = 10 chars wide, then 1 # and 1 more , for safety.
			{
				Code = 0;
				return false;
			}

			long c = 0;
			long Factor = 1;
			// The loop stops at index 1 so the leading '#' is skipped. For "#123": 3*1 + 2*10 +
			// 1*100 = 123. A sign such as "#-5" fails because '-' is not a digit.
			for (int i = EntityName.Length - 1; i >= 1; i--)
			{
				long cc = 0;
				if (EntityName[i] >= '0' && EntityName[i] <= '9')
				{
					cc = EntityName[i] - '0';
				}
				else 
				{
					Code = 0;
					return false;
				}
				c += cc * Factor;
				Factor *= 10;
			}

			// For example, "#3000000000" parses to 3,000,000,000, which is above int.MaxValue
			// (2147483647), so it is rejected.
			if (c < 0 || c > int.MaxValue) 
			{
				Code = 0;
				return false;
			}

			Code = (int) c;
			return true;
		}

		#region .Net Framework Class Library
		/// <summary>
		/// Formats a string literal for HTML using. 
		/// </summary>
		/// <param name="originalString">String to convert</param>
		/// <param name="htmlVersion">Versions of HTML to accomodate for.</param> 
		/// <param name="encoding"> Encoding that will convert any non-ASCII characters in the string to their HTML-encoded equivalent.</param>
		/// <returns>The HTML-encoded value of originalText. If originalText is Nothing, the method returns String.Empty ("").</returns>
		public static string EncodeAsHtml(string originalString, THtmlVersion htmlVersion, Encoding encoding)
		{
			// Same as the four-argument overload with line feeds written as br tags.
			return EncodeAsHtml(originalString, htmlVersion, encoding, TEnterStyle.Br);
		}

		/// <summary>
		/// Formats a string literal for HTML using a specific encoding. Enters will be converted to br,
		/// tabs to non breaking spaces, etc.
		/// </summary>
		/// <param name="originalString">String to convert</param>
		/// <param name="htmlVersion">Versions of HTML to accomodate for.</param> 
		/// <param name="encoding"> Encoding that will convert any non-ASCII characters in the string to their HTML-encoded equivalent.</param>
		/// <param name="EnterStyle">Style of enter (Cr, Lf, etc.) to use on output.</param>
		/// <returns>The HTML-encoded value of originalText. If originalText is Nothing, the method returns String.Empty ("").</returns>
		public static string EncodeAsHtml(string originalString, THtmlVersion htmlVersion, Encoding encoding, TEnterStyle EnterStyle)
		{
			// Picks which characters become entities. With the full table, 'é' (233) becomes
			// "&eacute;". With the XML table it stays as 'é', while "'" becomes "&apos;".
			IntStringHashtable CodeToName = (EnterStyle == TEnterStyle.Legacy2003Xml)? FCodeToNameXML: FCodeToName; 

			// A null input returns an empty string before any other work.
			if (originalString == null) return string.Empty;
			// XHTML10 gives "<br />" for line breaks; every other version gives "<br>".
			string EndOfHtmlTag = EndOfTag(htmlVersion);
			StringBuilder sb = new StringBuilder(originalString.Length);
			bool PrevWasNonBreakingSpace = false;

			for (int i = 0; i < originalString.Length; i++ )
			{
				// Carriage returns are dropped by the next branch, so "\r\n" produces a single
				// break.
				if (originalString[i] == '\n')
				{
					// IgnoreBreaksButKeepSpaces writes nothing for a line feed. The switch has no
					// default, so any other style value also writes nothing.
					switch (EnterStyle)
					{
						case TEnterStyle.Br: sb.Append("<br" + EndOfHtmlTag);
							break;
						case TEnterStyle.Legacy2003Xml: sb.Append("<br />");
							break;
						case TEnterStyle.Char10: sb.Append("\n");
							break;
						case TEnterStyle.Ignore: sb.Append(' ');
							break;
						case TEnterStyle.IgnoreBreaksButKeepSpaces:
							break;
					}
				}
				else if (originalString[i] == '\r')
					continue; 
				else if (originalString[i] == ' ' && i != 0 && i != originalString.Length -1 && originalString[i-1] == ' ')
				{
					// Reached only for a space that follows another space and is not the last
					// character. The first space of a run falls through to the plain branch below
					// and stays a normal space. Under Br, "a   b" becomes "a &nbsp;&nbsp;b".
					switch (EnterStyle)
					{
						case TEnterStyle.Br:
						case TEnterStyle.IgnoreBreaksButKeepSpaces:
							sb.Append("&nbsp;");
											
							break;
						case TEnterStyle.Legacy2003Xml:
							// The span opens at the second space of a run. For "a   b": index 1 is
							// a plain space, index 2 opens the span and keeps it open, and index 3
							// closes it before 'b'. The result is "a <SPAN
							// style='mso-spacerun:yes'>  </SPAN>b".
							if (!PrevWasNonBreakingSpace)
							{
								sb.Append("<SPAN style='mso-spacerun:yes'>");
								PrevWasNonBreakingSpace = true;
							}
							sb.Append(' ');
							// At the end of a run, or before the last character, the span is
							// closed and the flag is reset.
							if (i >= originalString.Length - 2 || originalString[i+1] != ' ')
							{
								sb.Append("</SPAN>");
								PrevWasNonBreakingSpace = false;
							}
							
							break;
						// Covers Char10 and Ignore, which keep doubled spaces as plain spaces.
						default:
							sb.Append(' ');
							break;
					}
					
				}
				else
				{
					string EntityName;
					// The char is looked up by its UTF-16 code. All table keys are below the
					// surrogate range, so characters outside the BMP are copied as their two
					// surrogates.
					if (CodeToName.TryGetValue(originalString[i], out EntityName))
					{
						sb.Append("&" + EntityName + ";");
					}
					else
					{
						sb.Append(originalString[i]);
					}
				}
			}

			return sb.ToString();
		}
	
		
		/// <summary>
		/// Supplies the closing text for the br tag that EncodeAsHtml writes under TEnterStyle.Br.
		/// </summary>
		internal static string EndOfTag(THtmlVersion htmlVersion)
		{
			return htmlVersion == THtmlVersion.XHTML10 ? " />" : ">";
		}
		#endregion


    }
}
