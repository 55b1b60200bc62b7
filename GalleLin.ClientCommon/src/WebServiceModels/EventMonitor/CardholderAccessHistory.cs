/*
 * Declares an empty class that carries no data or behavior.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.EventMonitor;

public class CardholderAccessHistory
{
}
