#pragma warning disable 1591

namespace DevExpress.Maui.Core {
	
	
	/// <summary>
	///  Resource style declarations.  This is  not intended to be called directly by your code.
	/// </summary>
	public partial class Resource {
		
		public partial class Style {
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
