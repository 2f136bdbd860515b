using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsSystem;


namespace AcObjectExtensions
{
	/// <summary>
	/// Class Extensions für den Autodesk.AutoCAD.DatabaseServices.MText
	/// </summary>
	internal static class _MText
	{
		/// <summary>
		/// gibt den Textinhalt ohne Formatierungen zurück
		/// </summary>
		/// <param name="_mText"></param>
		/// <returns></returns>
		internal static string dtGetTextSting(this MText _mText, bool _IncludeLineBreak)
		{
			string qRet = "";
			// Text gives the contents without formatting codes.
			string qText = _mText.Text.Replace("\r", "");
			string[] qTextArr = qText.Split('\n');
			bool qIsFirstRun = true;
			foreach (var item in qTextArr) {
				// Backslashes are doubled so they show literally when the text is set again, and
				// lines are joined with the \P paragraph code only when line breaks are asked for.
				qRet += ((qIsFirstRun) ? "" : ((_IncludeLineBreak) ? "\\P" : "")) + item.Replace(@"\", @"\\");
				qIsFirstRun = false;
			}
			return qRet;
		}

		
		/// <summary>
		/// entfernt die Format-Anweisungen am MText
		/// </summary>
		/// <param name="_mText"></param>
		/// <param name="_IncludeBackground">entfernt auc den Hintergrund</param>
		internal static void dtRemoveFormats(this MText _mText, bool _IncludeBackground)
		{
			_mText.Contents = _mText.dtGetTextSting(true);
			if (_IncludeBackground)
				_mText.dtRemoveBackground();
		}

		/// <summary>
		/// entfernt den Hintergrund
		/// </summary>
		/// <param name="_mText"></param>
		internal static void dtRemoveBackground(this MText _mText)
		{
			_mText.BackgroundFill = false;
		}
	}
}
