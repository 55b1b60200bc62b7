/*
 * Holds one cards view configuration as a set of properties, each backed by a private field and
 * written through the inherited Set helper, so every assignment takes the same path. None of the
 * list fields has an initializer, so each list is null until it is assigned and readers must allow
 * for that. The option properties and BaseObject are typed as object, so they accept any value.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// A cards view configuration.
/// </summary>
public class CardsViewConfig : BaseHardwareClass
{
    private string viewName;
    public string ViewName
    {
        get { return viewName; }
        set { Set(ref viewName, value); }
    }


    /// <summary>
    /// Set runs only when a new list is assigned to the property. Adding to or removing from the
    /// current list changes it in place without calling the setter.
    /// </summary>
    private System.Collections.Generic.List<int> accessGroups;
    public System.Collections.Generic.List<int> AccessGroups
    {
        get { return accessGroups; }
        set { Set(ref accessGroups, value); }
    }

    private System.Collections.Generic.List<string> accessLevels;
    public System.Collections.Generic.List<string> AccessLevels
    {
        get { return accessLevels; }
        set { Set(ref accessLevels, value); }
    }

    /// <summary>
    /// The compiler checks nothing about what is stored here, so a consumer must cast or inspect
    /// the value itself.
    /// </summary>
    private object bIO3Options;
    public object BIO3Options
    {
        get { return bIO3Options; }
        set { Set(ref bIO3Options, value); }
    }

    private object bMP3Options;
    public object BMP3Options
    {
        get { return bMP3Options; }
        set { Set(ref bMP3Options, value); }
    }

    private object baseObject;
    public object BaseObject
    {
        get { return baseObject; }
        set { Set(ref baseObject, value); }
    }

    private System.Collections.Generic.List<string> cardNumbers;
    public System.Collections.Generic.List<string> CardNumbers
    {
        get { return cardNumbers; }
        set { Set(ref cardNumbers, value); }
    }

    /// <summary>
    /// Stored like the other properties. Nothing in this class sets it when another property
    /// changes.
    /// </summary>
    private bool isAltered;
    public bool IsAltered
    {
        get { return isAltered; }
        set { Set(ref isAltered, value); }
    }

    private System.Collections.Generic.List<int> objectIDs;
    public System.Collections.Generic.List<int> ObjectIDs
    {
        get { return objectIDs; }
        set { Set(ref objectIDs, value); }
    }

    private System.Collections.Generic.List<int> statuses;
    public System.Collections.Generic.List<int> Statuses
    {
        get { return statuses; }
        set { Set(ref statuses, value); }
    }

    private string subPath;
    public string SubPath
    {
        get { return subPath; }
        set { Set(ref subPath, value); }
    }

    private string translatedName;
    public string TranslatedName
    {
        get { return translatedName; }
        set { Set(ref translatedName, value); }
    }

    private object wO3Options;
    public object WO3Options
    {
        get { return wO3Options; }
        set { Set(ref wO3Options, value); }
    }
}
