// The launcher, standing in for Android: starts the notes server on the address the catalogue names, then the
// activity marked MainLauncher = true, and hands typed lines to the screen until "quit".
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Stubs;
using TelraVex.Models.JsonParserModel;

var catalogue = new StreamReader(typeof(TelraVex.App).Assembly.GetManifestResourceStream("notes.json")).ReadToEnd();
var host = new Uri(JsonConvert.DeserializeObject<JsonModel>(catalogue).Subject.First().Mod.First().url).GetLeftPart(UriPartial.Authority) + "/";
using var server = new NotesServer(Path.Combine(AppContext.BaseDirectory, "notes"), host, TimeSpan.FromSeconds(2));
Console.WriteLine($"Notes server on {host}; downloads land in {Android.OS.Environment.ExternalStorageDirectory}/TelraVex");
Console.WriteLine("Type a row's number, a button's text, an alert's choice, back, offline, online or quit.");
await Phone.Start(typeof(TelraVex.Droid.SplashActivity).Assembly);
for (var line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
{
    await Screen.Type(line);
}
