/*
 * The Android activity MAUI runs in; it adds nothing to MauiAppCompatActivity.
 */
namespace Melvetec.RealTime.MobilePunch;

public class MainActivity : MauiAppCompatActivity
{
}
