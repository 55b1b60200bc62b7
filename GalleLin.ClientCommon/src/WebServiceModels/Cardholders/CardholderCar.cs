/*
 * Declares an empty model type in the cardholder models namespace.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

public class CardholderCar
{
}
