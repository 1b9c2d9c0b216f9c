#pragma warning disable 1591

namespace Melvetec.RealTime.MobilePunch {
	
	
	/// <summary>
	///  Fake resource class to support the XAML Android resource extension.
	///  Generated automatically - NEVER CHANGE THIS FILE
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.1.99.45")]
	public partial class Resource {
		
		public partial class Color {
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
	}
}
#pragma warning restore 1591
