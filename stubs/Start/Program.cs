// The start program of the Android host stand-in: launches the app on the phone and is its screen
// and touch, one command a line from standard input.
using AndroidHost;
using Melvetec.RealTime.MobilePunch;

Phone.Launch<MainApplication, MainActivity>().Run(Console.In, Console.Out);
