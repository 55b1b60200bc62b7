/*
 * Names the ribbon tabs; Home, value 0, is the default.
 */
namespace GalleLin.ClientCommon
{
  public enum RibbonTabs
  {
    Home,
    Hardware,
    SystemAdministration,
    Settings,
    Diagnostics,
    DatabaseFunctions,
    HistoricalLog,
    Maps,
    Reports,
    ExternalSystems,
  }
}
