using System.Reflection;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.TouchNetCommon.Models;
using GalleLin.TouchNetCommon.Models.Interfaces;
using Microsoft.Extensions.DependencyInjection;

// The web server's part: load the institution's plug-in from its file, find its ITouchNetPrepareCardholder
// and run it on a cardholder before the TouchNet import.
// usage: dotnet run --project GalleLin.WebServer.TouchNetIntegration/example [plug-in.dll]
var file = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "GalleLin.WebServer.TouchNetIntegration.dll");
var type = Assembly.LoadFrom(file).GetTypes().First(t => typeof(ITouchNetPrepareCardholder).IsAssignableFrom(t) && !t.IsAbstract);
var plugin = (ITouchNetPrepareCardholder)Activator.CreateInstance(type)!;

var cardholder = new Cardholder { FirstName = "Ann", LastName = "Lee" };
var touchNetCardholder = new FullDetailsResponse { Status = "OK" };
// The web server hands its company database too; this example has none.
await plugin.PrepareCardholderForTouchNetImport(1, 1, new ServiceCollection().BuildServiceProvider(), null!, touchNetCardholder, cardholder);
Console.WriteLine($"{type.FullName}: prepared {cardholder.FirstName} {cardholder.LastName} ({touchNetCardholder.Status})");
