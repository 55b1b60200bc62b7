// Types named by "using static" / alias directives of this part that no part, package or reference
// defines. Each holds only what the files that name it use: the stored procedure names of the
// Salto methods in MillenniumNetContext.SaltoCardMapAndControllers.cs; the others are used by no member and stay empty.

namespace ServerCommon
{
    internal static class GlobalCommands
    {
    }
}

namespace ServerCommon.Constants.SQLApi
{
    internal static class StoredProceduresNames
    {
        internal const string SaltoCardMap_GetDeleteList = "SaltoCardMap_GetDeleteList";
        internal const string SaltoCardMap_Update = "SaltoCardMap_Update";
        internal const string SaltoControllers_Add = "SaltoControllers_Add";
        internal const string SaltoControllers_Delete = "SaltoControllers_Delete";
    }
}

namespace ServerCommon.Constants.SQLSP
{
    internal static class StoredProceduresNames
    {
    }
}

namespace GalleLin.DataProvider.Filters.MillenniumNet
{
    internal static class DebugItems
    {
    }

    internal static class IgnoreNulls
    {
    }

    internal static class AllMustPropertValuesEqual
    {
    }
}

namespace GalleLin.DataProvider
{
    internal static class Consts
    {
    }
}

namespace GalleLin.DataProvider.Models
{
    internal static class DBConstants
    {
    }
}

namespace GalleLin.Common
{
    internal static class ConstantManager
    {
    }

    internal static class EnumManager
    {
    }

    internal static class Consts
    {
    }
}

namespace GalleLin.Common.Enums
{
    internal static class CardEnums
    {
    }
}

namespace GalleLin.Common.Models
{
    internal class VisitorInfo
    {
    }
}

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    internal class APIMobileCardEventHandler
    {
    }

    internal class APIMobileImageVerificationResult
    {
    }

    internal class DCDCardAccessLevelsMap
    {
    }

    internal class DCDCardDownloadDate
    {
    }

    internal class LinkLogicDCDcard
    {
    }

    internal class LinkLogicDCDcards
    {
    }

    internal class LinkLogicDCDgroup
    {
    }

    internal class LinkLogicDCDgroups
    {
    }

    internal class CardholderSearchResults
    {
    }

    internal class ChartResult
    {
    }

    internal class ExportJobAccessDetailItem
    {
    }

    internal class ExportJobEventDetailItem
    {
    }
}
