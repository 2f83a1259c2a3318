/*
 * Android application class, created by the runtime from a native handle, that builds the app
 * through MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;

namespace RestaurantMAUI
{
	[Application]
	public class MainApplication : MauiApplication
	{
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
			: base(handle, ownership)
		{
		}

		protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
	}
}
