/*
 * Defines a cardholder search that takes the same dependencies as the base search, passes them all
 * through unchanged, and differs only by marking itself as a custom search type.
 */
using System.Runtime.CompilerServices;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders;

public class CustomCardholderSearch : CardholdersSearch
{
    public CustomCardholderSearch(
        GlobalData globalData,
        CardholderControl cardholderControl,
        IServiceProvider serviceProvider,
        ISystemFreezeDateHelper systemFreezeDateHelper,
        AppSettings settings) : base(globalData,
        cardholderControl,
        serviceProvider,
        systemFreezeDateHelper,
        settings)
    {
        // Set in the constructor body, so it takes effect only after the base constructor has
        // finished.
        IsCustomSearchType = true;
    }
}
