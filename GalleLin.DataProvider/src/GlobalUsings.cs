// Microsoft.EntityFrameworkCore 10 has a class EFExtensions of its own; this alias makes the name
// mean this part's EFExtensions in every file here that imports both namespaces.
global using EFExtensions = GalleLin.DataProvider.Extensions.EFExtensions;
// LoadStoredProc, WithSqlParam, ExecuteStoredProc... for the few files here that do not import the
// namespace themselves.
global using GalleLin.DataProvider.Extensions;
// ToJson (GalleLin.Common.ObjectExtensions) for the few files here that do not import GalleLin.Common.
global using static GalleLin.Common.ObjectExtensions;
// MobileLockOne.ConfigurationOption, as MillenniumNetContext.LanlatoConfiguration.cs writes Common.Lanlato.ConfigurationOption.
global using MobileLockOne = GalleLin.Common.MobileLockOne;
// nameof(Millennium.CardsView_Create)... in MillenniumNetContext.CardsView.cs.
global using Millennium = GalleLin.DataProvider.MillenniumNetContext;
// IUltraDbCommand, and EFExtensions' nested SprocResults, for the few files that do not import them.
global using GalleLin.DataProvider.Interfaces;
global using static GalleLin.DataProvider.Extensions.EFExtensions;
