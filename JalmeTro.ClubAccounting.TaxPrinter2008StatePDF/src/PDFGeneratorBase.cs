// The drawing and resource helpers of the state PDF generators, shared by every tax year. Each
// year's PDFGenerator derives from this class; the file is compiled into the 2008 library and
// linked into the 2007, 2011 and 2012 ones, so each library reads the templates, location tables
// and font embedded in itself, under its own namespace.
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using com.lowagie.text;
using com.lowagie.text.pdf;

namespace JalmeTro.ClubAccounting
{
	public class PDFGeneratorBase
	{
		/// <summary>
		/// Each field of the loaded table is stored twice, as name + "_x" and name + "_y", each a
		/// boxed float. LoadLocations fills the table and LocationX and LocationY read it.
		/// </summary>
		protected Hashtable locations = new Hashtable();

		/// <summary>
		/// A file named after the state at the root of drive C, when it exists, takes the place of
		/// the embedded table. Otherwise the resource name is built from the runtime type's
		/// namespace, so a derived class in namespace N loading "ca" reads N.IRSForms.CA.ca.tlv.
		/// </summary>
		protected void LoadLocations(string state) {
			StreamReader locFile = null;
			string LocationsFileName = "C:\\" + state + ".tlv";
			if (File.Exists(LocationsFileName)) 
				locFile = File.OpenText(LocationsFileName);
			else
				locFile = new StreamReader(GetType().Assembly.GetManifestResourceStream(GetType().Namespace + ".IRSForms." + state.ToUpper() + "." + state + ".tlv"));		
			string curLine = null;
			string[] entry, coord;
			float x, y;

			curLine = null;
			// Clearing first means the table holds only the state just loaded, never keys left
			// from an earlier call.
			locations.Clear();
			while ((curLine = locFile.ReadLine()) != null) {
				// Spaces are removed first, and each line then reads name=x,y: "f1_1 = 120.5, 700"
				// gives f1_1_x 120.5 and f1_1_y 700. Lines without "=" or a comma are skipped,
				// parts past the second are ignored, and a repeated name keeps its last values.
				curLine = curLine.Replace(" ", "");
				entry = curLine.Split('=');
				if (entry.Length >= 2) {
					coord = entry[1].Split(',');
					if (coord.Length >= 2) {
						x = 0;
						y = 0;
						// The numbers are parsed with the current culture's format; a line where
						// either number fails to parse adds nothing.
						if (float.TryParse(coord[0], out x) && float.TryParse(coord[1], out y)) {
							locations[entry[0] + "_x"] = x;
							locations[entry[0] + "_y"] = y;
						}
					}
				}
			}
			locFile.Close();
		}
		/// <summary>
		/// A name the table lacks yields 0, so its text lands at the page's lower-left corner
		/// rather than raising an error.
		/// </summary>
		protected float LocationX(string field) {
			if (locations.ContainsKey(field + "_x"))
				return (float)locations[field + "_x"];
			return 0;
		}
		protected float LocationY(string field) {
			if (locations.ContainsKey(field + "_y"))
				return (float)locations[field + "_y"];
			return 0;
		}

		/// <summary>
		/// The tick starts at (x, y), runs to (x + 1, y - 5) and then up to (x + 10, y + 5),
		/// stroked 1 point wide; being a path, it is drawn outside a text block.
		/// </summary>
		protected void setCheckbox(PdfContentByte cb, float x, float y) {
			cb.setLineWidth(1);
			cb.moveTo(x, y);
			cb.lineTo(x + 1, y - 5);
			cb.lineTo(x + 10, y + 5);
			cb.stroke();
			cb.closePathFillStroke();
		}

		/// <summary>
		/// A horizontal bar 12 points long and 5 points thick, starting at (x, y).
		/// </summary>
		public static void setOval(PdfContentByte cb, float x, float y) {
			cb.setLineWidth(5);
			cb.moveTo(x, y);
			cb.lineTo(x + 12, y);
			cb.stroke();
			cb.closePathFillStroke();
		}

		public void setCross(PdfContentByte cb, float x, float y) {
			setCross(cb, x, y, false);
		}

		/// <summary>
		/// Both diagonals of a box from (x, y): 6 wide by 10 high at 1 point, or 5 by 5 at half a
		/// point when small.
		/// </summary>
		public void setCross(PdfContentByte cb, float x, float y, bool small) {
			cb.setLineWidth(small ? 0.5f : 1);
			cb.moveTo(x, y);
			cb.lineTo(x + (small ? 5 : 6), y + (small ? 5 : 10));
			cb.stroke();
			cb.closePathFillStroke();
			cb.moveTo(x, y + (small ? 5 : 10));
			cb.lineTo(x + (small ? 5 : 6), y);
			cb.stroke();
			cb.closePathFillStroke();
		}

		/// <summary>
		/// Prints the letter in whatever font is current and ignores small, so unlike the other
		/// marks it must be called inside a text block after a font is set.
		/// </summary>
		public void setCrossNY(PdfContentByte cb, float x, float y, bool small) {
			cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "X", x, y, 0);
		}

		/// <summary>
		/// The value counts cents: it is parsed with group separators allowed, divided by 100 and
		/// rounded to whole units with Math.Round's round-to-even default. "12345" gives "123" and
		/// "250" gives "2". Text that does not parse counts as 0, which gives "0", or "" when
		/// returnZeroes is false.
		/// </summary>
		protected string chopCents(string value, bool returnZeroes) {
			string s = ""; double val = 0;
			double.TryParse(value, NumberStyles.Number, null, out val);
			val = val / 100;
			s = Math.Round(val, 0).ToString("0");
			if (!returnZeroes && s == "0")
				s = "";
			return s;
		}

		/// <summary>
		/// The resource is read into memory and each byte is reinterpreted as signed for the
		/// PdfReader constructor, so 200 becomes -56.
		/// </summary>
		protected sbyte[] GetSByteFromResource(string resource_name) {
			Stream s = GetType().Assembly.GetManifestResourceStream(GetType().Namespace + "." + resource_name);
			byte[] b = new byte[s.Length];
			s.Read(b, 0, b.Length);
			sbyte[] bs = new sbyte[b.Length];
			for (int i = 0; i < b.Length; i++)
				bs[i] = (sbyte) b[i];
			return bs;
		}

		protected byte[] GetByteFromResource(string resource_name) {
			Stream s = GetType().Assembly.GetManifestResourceStream(GetType().Namespace + "." + resource_name);
			byte[] b = new byte[s.Length];
			s.Read(b, 0, b.Length);
			return b;
		}

		/// <summary>
		/// A bare "." becomes empty. Any text without ")" gets one trailing space, so a
		/// right-aligned plain amount ends one character left of where a parenthesised one closes.
		/// </summary>
		protected string notEmpty(string value) {
			string s = (value == ".") ? "" : value;
			if (s.IndexOf(")") < 0)
				s += " ";
			return s;
		}

		protected string getExtendedString(string value, int numOfSpaces) {
			return getExtendedString(value, numOfSpaces, false);
		}

		/// <summary>
		/// Each character gets numOfSpaces spaces after it, or before it when alignToRight: "12"
		/// with 3 gives "1   2   ", or "   1   2" aligned right. An empty value gives "".
		/// </summary>
		protected string getExtendedString(string value, int numOfSpaces, bool alignToRight) {
			string curLine = "";
			char c;
			int i, j;
			foreach (char ch in value) {
				c = ch;
				if (alignToRight) {
					for (i = 0; i < numOfSpaces; i++)
						curLine += " ";
				}
				curLine = curLine + c;
				if (!alignToRight) {
					for (j = 0; j < numOfSpaces; j++)
						curLine += " ";
				}
			}
			return curLine;
		}

		/// <summary>
		/// Must run inside a text block. It leaves 45-point Courier as the current font, so callers
		/// set their own font afterwards.
		/// </summary>
		protected void ShowDraftText(ref PdfContentByte cb) {
			BaseFont courier = BaseFont.createFont("Courier", "Cp1252", false);
			cb.setFontAndSize(courier, 45);
			cb.showTextAligned(Element.ALIGN_LEFT, "D R A F T", 200, 400, 30);
			cb.showTextAligned(Element.ALIGN_LEFT, "Do not file", 210, 340, 30);
		}

		/// <summary>
		/// Writes text at a field of the location table, shift points below it.
		/// </summary>
		protected void oneField(ref PdfContentByte cb, string text, string key, BaseFont font, float size, int align) {
			oneField(ref cb, text, key, font, size, align, 0);
		}

		/// <summary>
		/// shift moves the text down by that many points from the table's place; align is one of
		/// the PdfContentByte alignment constants.
		/// </summary>
		protected void oneField(ref PdfContentByte cb, string text, string key, BaseFont font, float size, int align, int shift) {
			cb.setFontAndSize(font, size);
			cb.showTextAligned(align, text, LocationX(key), LocationY(key) - shift, 0);
		}

		protected void setCheckbox(PdfContentByte cb, string key) {
			setCheckbox(cb, key, 0);
		}

		protected void setCheckbox(PdfContentByte cb, string key, int shift) {
			setCheckbox(cb, LocationX(key), LocationY(key) - shift);
		}
	}
}
