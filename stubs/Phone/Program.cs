// Stand-in for the phone, and no more: it starts the text device on a folder (the first argument,
// else ./device) and launches the app's MainLauncher activity; a person then uses the device's console.
using System.IO;
using System.Reflection;
using Android.StandIn;

var device = TextDevice.Start(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "device"));
device.Launch(Assembly.Load("Pelrevik.Authenticator.Droid"));
device.RunConsole(System.Console.In, System.Console.Out);
