/*
 * Decodes a Base64 text into '$'-separated fields and stores them in public fields. Fields past
 * index 11 are read only when the format version is high enough. After `LoadDollarRecord` has run,
 * the kept source text lets `InjectDollarSuffix` rewrite the fourth field. The `Read...Number`
 * methods pull the numbers out of a field shaped like "abs12asp7". The part before "asp", with
 * "abs" removed, gives 12, and the part after "asp" gives 7.
 */
using System.Collections.Generic;

public class RecordParser {
	public string RecordId = "";
	public string Title = ""; 
	public string Subtitle = ""; 
	
	public List<string> Lines = new List<string>();
	public List<string> Tags = new List<string>();
	
	public string Body = ""; 
	public string Footer = ""; 
	public string Caption = ""; 
	public string Code = ""; 
	public string Detail = "";	
	public string Extra = ""; 
	public string Link = "";
	 
	public int TagCount; 
	public int ItemCount; 
	public int FormatVersion; 
	
	public int LastItemIndex; 
	
	public HorizontalAlignment StartAlign = HorizontalAlignment.center; 
	public HorizontalAlignment EndAlign = HorizontalAlignment.center;
	
	public VerticalPosition LeftPivot = VerticalPosition.center; 
	public VerticalPosition RightPivot = VerticalPosition.center;
	
	public ActionRecord Options; 
	
	/// <summary>
	/// Set by `LoadDollarRecord`, then read and replaced by `InjectDollarSuffix`; until a load it
	/// stays empty.
	/// </summary>
	private string encodedSource = "";
	
	/// <summary>
	/// If "asp" is missing, `IndexOf` gives -1 and `Substring` throws, so the result is 0; an empty
	/// `Code` gives -1.
	/// </summary>
	public int ReadCodePrefixNumber() {
		if (Code == null || Code.Length == 0) {
			return -1; 
		}
		try {
			return int.Parse(Code.Substring(0, Code.IndexOf("asp")).Replace("abs", ""));
		} catch {
			return 0; 
		}
	}
	
	public bool LoadDollarRecord(string encoded) {
		try {
			encodedSource = encoded;
			
			// Indexes 4, 7 and 9 are never read. With fewer than 12 parts an index throws and the
			// method returns false, but fields assigned before that point keep their new values.
			List<string> parts = AppUtilities.SplitLinesTrimmed(AppUtilities.DecodeBase64Text(encoded), '$');
			RecordId = parts[0];
			Title = parts[1];
			Lines = AppUtilities.SplitLinesTrimmed(parts[2], ',');
			// A leading "x" or "null" entry marks an empty list and is dropped.
			if (Lines.Count > 0 && (Lines[0].Equals("x") || Lines[0].Equals("null"))) {
				Lines.RemoveAt(0);
			}
			Body = parts[3];
			Footer = parts[5];
			Caption = parts[6];
			Code = parts[8];
			ItemCount = int.Parse(parts[10]);
			FormatVersion = int.Parse(parts[11]);
			
			if (FormatVersion >= 2) {
				Tags = AppUtilities.SplitLinesTrimmed(parts[12], ',');
				if (Tags.Count > 0 && (Tags[0].Equals("x") || Tags[0].Equals("null"))) {
					Tags.RemoveAt(0);
				}
				TagCount = int.Parse(parts[13]);
			}						
			if (FormatVersion >= 3) {
				StartAlign = (HorizontalAlignment) int.Parse(parts[14]);
				EndAlign = (HorizontalAlignment) int.Parse(parts[15]);
			}
			if (FormatVersion >= 4) {
				Link = parts[16];
			}				
			if (FormatVersion >= 5) {
				LeftPivot = (VerticalPosition) int.Parse(parts[17]);
				RightPivot = (VerticalPosition) int.Parse(parts[18]);
			}
			if (FormatVersion >= 6) {
				Detail = parts[19];
				Extra = parts[20];
			}
			if (FormatVersion >= 7) {
				Subtitle = parts[21];
			}
			
			// With `ItemCount` 0 this becomes -1.
			LastItemIndex = ItemCount - 1;
			
			if (Title == null || Title.Length == 0 || Title.Equals("x") || Title.Equals("null")) {
				Title = "";
			}
			// This must follow the `Title` cleanup, so a missing subtitle copies the
			// already-normalized title, possibly "".
			if (Subtitle == null || Subtitle.Length == 0 || Subtitle.Equals("x") || Subtitle.Equals("null")) {
				Subtitle = Title;
			}
			if (Body == null || Body.Length == 0 || Body.Equals("x") || Body.Equals("null")) {
				Body = "";
			}
			if (Footer == null || Footer.Length == 0 || Footer.Equals("x") || Footer.Equals("null")) {
				Footer = "";
			}
			if (Caption == null || Caption.Length == 0 || Caption.Equals("x") || Caption.Equals("null")) {
				Caption = "";
			}
			if (Detail == null || Detail.Length == 0 || Detail.Equals("x") || Detail.Equals("null")) {
				Detail = "";
			}
			if (Code == null || Code.Length == 0 || Code.Equals("x") || Code.Equals("null")) {
				Code = "";
			}
			if (Link == null || Link.Length == 0 || Link.Equals("x") || Link.Equals("null")) {
				Link = "";
			}
			if (Extra == null || Extra.Length == 0 || Extra.Equals("x") || Extra.Equals("null")) {
				Extra = "";
			}			
		} catch (System.Exception exception) {
			AppUtilities.LogExceptionWithPrefix(exception);
			return false;
		}
		return true;
	}
	
	public int ReadCodeAspNumber() {
		if (Code == null || Code.Length == 0) {
			return -1; 
		}
		try {
			return int.Parse(Code.Substring(Code.IndexOf("asp")).Replace("asp", "")); 
		} catch {
			return 0; 
		}
	}
	
	/// <summary>
	/// Replaces the fourth '$' field of the decoded source with `value`. For "a$b$c$old$e" and
	/// value "NEW", copying stops after the third '$'. At 'o' the method appends "NEW$" and sets
	/// the counter to -1. It then skips up to the next '$', where the counter becomes 4 and copying
	/// resumes, giving "a$b$c$NEW$e". An empty field, as in "a$b$c$$e", gives the same result. On
	/// an exception the previous encoded text is returned unchanged.
	/// </summary>
	public string InjectDollarSuffix(string value) {
		try {
			string ModifiedString = "";
			string decoded = AppUtilities.DecodeBase64Text(encodedSource);
			int separatorCount = 0;
			for (int i = 0; i < decoded.Length; i++) {
				if (separatorCount == 3) {
					ModifiedString = ModifiedString + value + "$";
					separatorCount = -1;
				} else if (separatorCount >= 0) {
					ModifiedString += decoded[i].ToString();
				}
				if (decoded[i] == '$') {
					if (separatorCount >= 0) {
						separatorCount += 1;
					} else {
						separatorCount = 4;
					}
				}
			}
			encodedSource = AppUtilities.EncodeBase64Text(ModifiedString);
		} catch (System.Exception exception) {
			AppUtilities.LogExceptionWithPrefix(exception);
		}
		return encodedSource;
	}
	
	/// <summary>
	/// Reads `Footer`, not `Title`, and has no empty check. An empty or null `Footer` therefore
	/// gives 0 instead of -1.
	/// </summary>
	public int ReadTitleAspNumber() {
		try {
			return int.Parse(Footer.Substring(0, Footer.IndexOf("asp")).Replace("abs", ""));
		} catch {
			return 0; 
		}
	}
	
	public int ReadExtraAbsNumber() {
		if (Extra == null || Extra.Length == 0) {
			return -1; 
		}
		try {
			return int.Parse(Extra.Substring(0, Extra.IndexOf("asp")).Replace("abs", "")); 
		} catch {
			return 0; 
		}
	}
	
	/// <summary>
	/// Takes the `Footer` text from "asp" onward, so "abs12asp7" gives 7. A missing "asp" or a null
	/// `Footer` gives 0.
	/// </summary>
	public int ReadTitleAspSuffixNumber() {
		try {
			return int.Parse(Footer.Substring(Footer.IndexOf("asp")).Replace("asp", "")); 
		} catch {
			return 0; 
		}
	}
	
	public int ReadLinkAspNumber() {
		if (Link == null || Link.Length == 0) {
			return -1; 
		}
		try {
			return int.Parse(Link.Substring(Link.IndexOf("asp")).Replace("asp", "")); 
		} catch {
			return 0; 
		}
	}
	
	public int ReadExtraAspNumber() {
		if (Extra == null || Extra.Length == 0) {
			return -1; 
		}
		try {
			return int.Parse(Extra.Substring(Extra.IndexOf("asp")).Replace("asp", "")); 
		} catch {
			return 0; 
		}
	}
	
	/// <summary>
	/// A `Link` of "abs3asp9" yields 3; `ReadLinkAspNumber` on the same text yields 9.
	/// </summary>
	public int ReadLinkAbsNumber() {
		if (Link == null || Link.Length == 0) {
			return -1; 
		}
		try {
			return int.Parse(Link.Substring(0, Link.IndexOf("asp")).Replace("abs", ""));
		} catch {
			return 0; 
		}
	}

}
