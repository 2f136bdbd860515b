using Autodesk.AutoCAD.DatabaseServices;

namespace acObjectExtensions.acObjectExtensions
{
	/// <summary>
	/// Description of LineWeigth.
	/// </summary>
	internal class LineWeigth
	{
		/// <summary>
		/// Has no members.
		/// </summary>
		public LineWeigth()
		{
		}
	}
}
