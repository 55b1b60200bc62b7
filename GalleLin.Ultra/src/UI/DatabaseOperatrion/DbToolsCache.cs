/*
 * Builds the tree form's list of database tools from the DbToolsType enum. Each value becomes an
 * item whose ID is the enum number and whose Name is its Description text.
 */
using System.ComponentModel;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.DatabaseOperatrion;

public class DbToolsCache : CacheBase
{
    public enum DbToolsType
    {
        [Description("Delete inactive cards")]
        InActiveCardsDelete = 0,
    }

    public DbToolsCache(GlobalData globalData) : base(globalData)
    {
    }

    internal Task GetItemsSource(ITreeForm form)
    {
        // Nothing is loaded unless DbTools is the content currently shown in the form.
        if (form.ContentHolder.Content is not DbTools)
        {
            return Task.CompletedTask;
        }

        List<BaseHardwareClass> items = new List<BaseHardwareClass>();
        // With the single value declared, the list holds one item: ID 0, named "Delete inactive
        // cards".
        foreach (DbToolsType value in Enum.GetValues(typeof(DbToolsType)).Cast<DbToolsType>())
        {
            items.Add(new BaseHardwareClass { ID = (int)value, Name = AttributeHelper.GetDescriptionAttribute(value) });
        }

        // The completely-set flag is false while the source is replaced and re-sorted, and becomes
        // true again once both are done.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = items;
        form.RefreshItemSorting();
        form.ItemsSortedSourceSorceCompletelySet = true;

        return Task.CompletedTask;
    }
}
