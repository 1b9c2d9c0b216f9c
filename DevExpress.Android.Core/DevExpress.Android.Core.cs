// The .NET types that __TypeRegistrations maps com/devexpress/dxcore to; nothing calls a member of them.
namespace DevExpress.Android.Core {
	public class BuildConfig {
	}

	public class DXNativeView {
	}
}
