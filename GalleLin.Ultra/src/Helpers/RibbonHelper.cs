/*
 * Builds the application's ribbon from the XML resource Data/RibbonData.xml, turning RibbonTab,
 * RibbonGroup and button elements into DevExpress ribbon pages, groups and bar items.
 * PrepareRibbonBar walks the XML and filters each level by hardware licence, optional licence
 * features, multi-customer mode and the operator's page rights. Each surviving button element goes
 * to one of four private factory methods, chosen by element name. The factories share a help-topic
 * dictionary, created fresh for each build, and the radio factory also uses a group-name list kept
 * on the instance. ReInitRibbonbar clears and rebuilds the ribbon through PrepareRibbonBar, then
 * reselects the previously selected tab by caption.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Converters;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// RibbonHelper
    /// </summary>
    public class RibbonHelper : IRibbonHelper
    {
        /// <summary>
        /// The global data
        /// </summary>
        private readonly GlobalData globalData;
        /// <summary>
        /// The resource helper
        /// </summary>
        private readonly IResourceHelper resourceHelper;
        /// <summary>
        /// The ribbon group index
        /// </summary>
        private List<string> RibbonGroupIndex = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonHelper"/> class.
        /// </summary>
        /// <param name="globalData">The global data.</param>
        /// <param name="resourceHelper">The resource helper.</param>
        public RibbonHelper(GlobalData globalData, IResourceHelper resourceHelper)
        {
            // Supplies the licence, the operator rights, the multi-customer flag and the
            // alarm-sound flag read while the ribbon is built.
            this.globalData = globalData;
            // Used both to read the ribbon XML and to load every glyph image, by a path made of a
            // size folder plus the element's ImageSource.
            this.resourceHelper = resourceHelper;
        }

        /// <summary>
        /// Get ribbon button
        /// </summary>
        /// <param name="xmlRibbonButtonElement">xml ribbon element</param>
        /// <param name="HelpTopicIdHelper">help</param>
        /// <param name="IsReportsTab">check if tab is for reports</param>
        /// <returns>ribbon bar item</returns>
        private IBarItem GetRibbonButton(XmlElement xmlRibbonButtonElement, Dictionary<System.Windows.Input.ICommand, string> HelpTopicIdHelper, bool IsReportsTab)
        {
            // create ribbon button
            BarButtonItem btn = new BarButtonItem()
            {
                CommandParameter = xmlRibbonButtonElement.GetAttribute("CommandParameter"),
            };

            // hide element if reports tab has no access
            if (IsReportsTab && this.globalData?.OperatorRights?.AllowedReports?.Any(x => x.CategoryID == Converter.ToInt32(btn.CommandParameter, 0)) == false)
            {
                // The button is hidden only when AllowedReports exists and has no entry whose
                // CategoryID equals the CommandParameter read as an integer, with 0 as the
                // fallback argument. If operator rights or AllowedReports is null, the comparison
                // yields null rather than false, so the button is kept. Example: CommandParameter
                // "7" with allowed categories 3 and 5 returns null here.
                return null;
            }

            // else set others
            btn.Content = xmlRibbonButtonElement.GetAttribute("Label");
            // XmlElement.GetAttribute returns an empty string for a missing attribute, so absent
            // Label or ToolTip values give empty text rather than null.
            btn.ToolTip = xmlRibbonButtonElement.GetAttribute("ToolTip");
            // The same ImageSource value is looked up twice, once under the large folder for
            // LargeGlyph and once under the small folder for Glyph.
            btn.LargeGlyph = resourceHelper.GetImageFromResource(@"large/" + xmlRibbonButtonElement.GetAttribute("ImageSource"));
            btn.Glyph = resourceHelper.GetImageFromResource(@"small/" + xmlRibbonButtonElement.GetAttribute("ImageSource"));
            // The Command attribute is a key into the application resources; a missing key or a
            // resource that is not an ICommand leaves Command null, and the help mapping below is
            // then skipped.
            btn.Command = System.Windows.Application.Current.Resources[xmlRibbonButtonElement.GetAttribute("Command")] as System.Windows.Input.ICommand;
            // Tag keeps the raw command key so other code can identify the button by its command
            // name even when no command was resolved.
            btn.Tag = xmlRibbonButtonElement.GetAttribute("Command");
            btn.SetHelpTopicId(xmlRibbonButtonElement.GetAttribute("HelpTopicId"));
            // The GUID in "N" format is 32 hex digits; the "b" prefix makes the name start with a
            // letter even when the hex string starts with a digit. A new GUID is made on every
            // call, so names differ between rebuilds.
            btn.Name = string.Format("b{0}", System.Guid.NewGuid().ToString("N"));

            // add to help if specified
            if (btn.Command != null && !HelpTopicIdHelper.ContainsKey(btn.Command))
            {
                // Only the first help topic seen for a command is kept; the ContainsKey check
                // stops Dictionary.Add from throwing when several buttons share one command.
                HelpTopicIdHelper.Add(btn.Command, btn.GetHelpTopicId());
            }

            // if is small
            if (!string.IsNullOrEmpty(xmlRibbonButtonElement.GetAttribute("Small")))
            {
                // Any non-empty Small value, including "false", switches the item to the small
                // style with text.
                btn.RibbonStyle = RibbonItemStyles.SmallWithText;
            }

            // The returned item is added by PrepareRibbonBar to the current group's Items.
            return btn;
        }

        /// <summary>
        /// Get ribbon radio button
        /// </summary>
        /// <param name="xmlRibbonButtonElement">xml ribbon element</param>
        /// <param name="HelpTopicIdHelper">help</param>
        /// <returns>ribbon bar item</returns>
        private BarCheckItem GetRibbonRadioButton(XmlElement xmlRibbonButtonElement, Dictionary<System.Windows.Input.ICommand, string> HelpTopicIdHelper)
        {
            // create ribbon button
            BarCheckItem btn = new BarCheckItem()
            {
                Content = xmlRibbonButtonElement.GetAttribute("Label"),
                ToolTip = xmlRibbonButtonElement.GetAttribute("ToolTip"),
                LargeGlyph = resourceHelper.GetImageFromResource("large/" + xmlRibbonButtonElement.GetAttribute("ImageSource")),
                Glyph = resourceHelper.GetImageFromResource("small/" + xmlRibbonButtonElement.GetAttribute("ImageSource")),
                Command = System.Windows.Application.Current.Resources[xmlRibbonButtonElement.GetAttribute("Command")] as System.Windows.Input.ICommand,
                Tag = xmlRibbonButtonElement.GetAttribute("Command"),
                IsChecked = xmlRibbonButtonElement.GetAttribute("IsChecked") == "True",
            };

            // group name
            string GroupName = xmlRibbonButtonElement.GetAttribute("GroupName");
            // add to index if not present
            if (!RibbonGroupIndex.Contains(GroupName))
            {
                // RibbonGroupIndex is an instance field that is never cleared, so a group name
                // keeps the same position across ribbon rebuilds. A button without GroupName uses
                // the empty string, which gets its own position like any other name.
                RibbonGroupIndex.Add(GroupName);
            }

            // group index
            btn.GroupIndex = RibbonGroupIndex.IndexOf(GroupName) + 1;

            // set others
            btn.Name = string.Format("b{0}", System.Guid.NewGuid().ToString("N"));
            // IsChecked is set above only for the exact, case-sensitive text "True"; "true" or any
            // other value leaves the item unchecked.
            btn.SetHelpTopicId(xmlRibbonButtonElement.GetAttribute("HelpTopicId"));

            // add to help if specified
            if (btn.Command != null && !HelpTopicIdHelper.ContainsKey(btn.Command))
            {
                // Same first-wins rule as in GetRibbonButton: the first button resolved for a
                // command decides its help topic.
                HelpTopicIdHelper.Add(btn.Command, btn.GetHelpTopicId());
            }

            // if is small
            if (!string.IsNullOrEmpty(xmlRibbonButtonElement.GetAttribute("Small")))
            {
                // As with the other factories, any non-empty Small value selects the small style.
                btn.RibbonStyle = RibbonItemStyles.SmallWithText;
            }

            // Radio items end up in mutually exclusive sets by GroupIndex. Example: group names
            // "View", "Mode", "View" in that order give indexes 1, 2, 1, because IndexOf is
            // zero-based and one is added.
            return btn;
        }

        /// <summary>
        /// Get ribbon toggle button
        /// </summary>
        /// <param name="xmlRibbonButtonElement">xml ribbon element</param>
        /// <param name="HelpTopicIdHelper">help</param>
        /// <returns>ribbon bar item</returns>
        private BarCheckItem GetRibbonToggleButton(XmlElement xmlRibbonButtonElement, Dictionary<System.Windows.Input.ICommand, string> HelpTopicIdHelper)
        {
            // create ribbon button
            BarCheckItem btn = new BarCheckItem()
            {
                Content = xmlRibbonButtonElement.GetAttribute("Label"),
                ToolTip = xmlRibbonButtonElement.GetAttribute("ToolTip"),
                Glyph = resourceHelper.GetImageFromResource("large/" + xmlRibbonButtonElement.GetAttribute("ImageSource")),
                Command = System.Windows.Application.Current.Resources[xmlRibbonButtonElement.GetAttribute("Command")] as System.Windows.Input.ICommand,
                Tag = xmlRibbonButtonElement.GetAttribute("Command"),
                IsChecked = xmlRibbonButtonElement.GetAttribute("IsChecked") == "True",
            };

            // set others
            btn.Name = string.Format("b{0}", System.Guid.NewGuid().ToString("N"));
            // Unlike the radio factory, no GroupIndex is set, so toggle items check and uncheck on
            // their own. Only Glyph is assigned, loaded from the large image folder.
            btn.SetHelpTopicId(xmlRibbonButtonElement.GetAttribute("HelpTopicId"));

            // add to help if specified
            if (btn.Command != null && !HelpTopicIdHelper.ContainsKey(btn.Command))
            {
                // The help mapping again uses the resolved command as key, so a toggle whose
                // Command key is missing gets no entry.
                HelpTopicIdHelper.Add(btn.Command, btn.GetHelpTopicId());
            }

            // if is small
            if (!string.IsNullOrEmpty(xmlRibbonButtonElement.GetAttribute("Small")))
            {
                // Any non-empty Small value selects the small style with text.
                btn.RibbonStyle = RibbonItemStyles.SmallWithText;
            }

            // PrepareRibbonBar may overwrite IsChecked afterwards for the split-screen toggle, and
            // may keep a reference to the toggle that uses the LoadEvents command.
            return btn;
        }

        /// <summary>
        /// Get ribbon menu button
        /// </summary>
        /// <param name="xmlRibbonButtonElement">xml ribbon element</param>
        /// <param name="page">The page</param>
        /// <param name="right">The right</param>
        /// <returns>ribbon bar item</returns>
        private BarSplitButtonItem GetRibbonMenuButton(XmlElement xmlRibbonButtonElement, UIInterface page, UserRight right)
        {
            // create ribbon button
            BarSplitButtonItem btn = new BarSplitButtonItem()
            {
                Content = xmlRibbonButtonElement.GetAttribute("Label"),
                ToolTip = xmlRibbonButtonElement.GetAttribute("ToolTip"),
                LargeGlyph = resourceHelper.GetImageFromResource("large/" + xmlRibbonButtonElement.GetAttribute("ImageSource")),
                Glyph = resourceHelper.GetImageFromResource("small/" + xmlRibbonButtonElement.GetAttribute("ImageSource")),
                Tag = xmlRibbonButtonElement.GetAttribute("Command"),
                Name = string.Format("b{0}", System.Guid.NewGuid().ToString("N")),
                ActAsDropDown = true,
            };

            // if is small
            if (!string.IsNullOrEmpty(xmlRibbonButtonElement.GetAttribute("Small")))
            {
                // The style is set before the page check, but has no effect when the method goes
                // on to return null.
                btn.RibbonStyle = RibbonItemStyles.SmallWithText;
            }

            // option when required
            if (page == UIInterface.AlarmsView)
            {
                // if access level unknown or insufficient
                if (right == null || right.Right == Rights.Deny || right.Right == Rights.View)
                {
                    // The menu is offered only when an operator right for the page exists and is
                    // above View; a missing right, Deny or View all hide the button.
                    return null;
                }

                // else create menu      
                PopupMenu PopupMenu = new PopupMenu();

                // add popup
                btn.PopupControl = PopupMenu;

                // create items and binding
                PopupMenu.SetBinding(PopupMenu.ItemLinksSourceProperty, new System.Windows.Data.Binding("ThreatLevelsSource.View") { ElementName = "RibbonWindow" });
                // The popup's items come from a binding to ThreatLevelsSource.View on the element
                // named RibbonWindow, so the menu lists whatever that collection view currently
                // holds, each item rendered with the ThreadLevelSwitch template resource.
                PopupMenu.ItemTemplate = System.Windows.Application.Current.Resources["ThreadLevelSwitch"] as DataTemplate;

                // This style is applied to every BarCheckItem created inside the split button,
                // because it is stored below under the type key; each item's data context is one
                // threat level object.
                Style itemStyle = new Style(typeof(BarCheckItem));
                // Content and ToolTip are bound OneTime to Name, so later renames of a threat
                // level are not shown until the ribbon is rebuilt.
                itemStyle.Setters.Add(new Setter(BarCheckItem.ContentProperty, new System.Windows.Data.Binding("Name") { Mode = System.Windows.Data.BindingMode.OneTime }));
                itemStyle.Setters.Add(new Setter(BarCheckItem.ToolTipProperty, new System.Windows.Data.Binding("Name") { Mode = System.Windows.Data.BindingMode.OneTime }));
                // IsChecked is computed once from the item's ID through ThreatLevelEnumConverter,
                // which receives globalData.
                itemStyle.Setters.Add(new Setter(BarCheckItem.IsCheckedProperty, new System.Windows.Data.Binding("ID") { Mode = System.Windows.Data.BindingMode.OneTime, Converter = new ThreatLevelEnumConverter(this.globalData) }));
                // The ID is also passed as the command parameter, so the shared command learns
                // which threat level was chosen.
                itemStyle.Setters.Add(new Setter(BarCheckItem.CommandParameterProperty, new System.Windows.Data.Binding("ID")));
                // Every item gets the same command, resolved from application resources by the
                // element's Command attribute.
                itemStyle.Setters.Add(new Setter(BarCheckItem.CommandProperty, System.Windows.Application.Current.Resources[xmlRibbonButtonElement.GetAttribute("Command")]));
                itemStyle.Setters.Add(new Setter(BarCheckItem.TagProperty, xmlRibbonButtonElement.GetAttribute("Command")));
                itemStyle.Setters.Add(new Setter(BarCheckItem.PaddingProperty, new Thickness(5, 0, 0, 0)));
                // One large constant GroupIndex puts all threat-level items into a single group,
                // so checking one unchecks the others.
                itemStyle.Setters.Add(new Setter(BarCheckItem.GroupIndexProperty, 9999999));

                // Storing the style under typeof(BarCheckItem) in the button's resources makes it
                // the implicit style for check items generated below this button.
                btn.Resources[typeof(BarCheckItem)] = itemStyle;
            }
            else
            {
                // Any page other than AlarmsView, including 0 when the element has no UiID, yields
                // no menu button.
                return null;
            }

            // The caller skips the element when null is returned, so only a fully set-up split
            // button reaches the ribbon.
            return btn;
        }

        /// <summary>
        /// Prepare ribbon right
        /// </summary>
        /// <param name="mainWindow">main window</param>
        public void PrepareRibbonBar(IMainWindow mainWindow)
        {
            // prepare data
            Dictionary<System.Windows.Input.ICommand, string> HelpTopicIdHelper = new Dictionary<System.Windows.Input.ICommand, string>();
            // These locals collect the special groups and buttons found during the walk and are
            // copied onto the main window at the end; each stays null if its XML element is absent
            // or filtered out.
            RibbonPageGroup EventsRibbonGroup = null;
            RibbonPageGroup AlarmsRibbonGroup = null;

            BarCheckItem EventViewButton = null;
            BarCheckItem AlarmViewButton = null;
            BarCheckItem AlarmsSplitViewButton = null;
            BarCheckItem EnableDisableReceiveEventsButton = null;

            // check if need to add reports ribbongroup
            bool IsReportsTab = false;
            // Read once before the walk and used for the MCM filter on every button.
            bool MultiCustomerMode = globalData.MultiCustomerMode;
            // The whole ribbon layout, including order and captions, comes from this embedded XML
            // resource.
            XmlDocument RibbonDataNode = this.resourceHelper.ReadResourceXml(@"Data/RibbonData.xml");
            // Only top-level nodes named RibbonTab are processed; comments and other elements are
            // skipped.
            foreach (XmlNode innernode in RibbonDataNode.DocumentElement.ChildNodes)
            {
                // if innernode is xmlelement or if it is not the end of the document
                if (innernode.NodeType != XmlNodeType.Comment && innernode.Name == "RibbonTab")
                {
                    XmlElement tabElement = (XmlElement)innernode;
                    string HardwareType = tabElement.GetAttribute("HardwareType");
                    // 0 means no hardware requirement; a non-empty HardwareType attribute is
                    // converted to a LicenseFeature value.
                    LicenseFeature HardwareVendor = 0;
                    if (HardwareType.Length > 0)
                    {
                        HardwareVendor = Converter.ToEnum<LicenseFeature>(HardwareType);
                    }

                    // A tab whose hardware feature is not licensed is dropped with all its groups.
                    if (HardwareVendor != 0 && !globalData.License.IsHardwareEnabled(HardwareVendor))
                    {
                        //if no license of hardware types , then not add any RibbonTab item
                        continue;
                    }

                    // add tabs
                    RibbonPage tabPage = new RibbonPage
                    {
                        Tag = Converter.ToEnum<RibbonTabs>(tabElement.GetAttribute("Tag")),
                        Caption = tabElement.GetAttribute("Header"),
                    };

                    // enumerate groups
                    foreach (XmlNode grpnode in tabElement.ChildNodes)
                    {
                        // Inside a tab only RibbonGroup elements are handled; other child nodes
                        // are ignored.
                        if (grpnode.NodeType != XmlNodeType.Comment && grpnode.Name == "RibbonGroup")
                        {
                            // if RibbonGroup
                            XmlElement xmlRibbonGroupElement = (XmlElement)grpnode;
                            HardwareType = xmlRibbonGroupElement.GetAttribute("HardwareType");
                            // HardwareType and HardwareVendor are reused for each level, so they
                            // are reset here to avoid carrying the tab's requirement into the
                            // group.
                            HardwareVendor = 0;
                            if (HardwareType.Length > 0)
                            {
                                HardwareVendor = Converter.ToEnum<LicenseFeature>(HardwareType);
                            }

                            // Same licence rule as for tabs, applied per group.
                            if (HardwareVendor != 0 && !globalData.License.IsHardwareEnabled(HardwareVendor))
                            {
                                //if no license of hardware types , then not add this "RibbonGroup" item
                                continue;
                            }

                            // A new group is built per XML group and is added to the tab only if
                            // at least one item survives the filters below.
                            RibbonPageGroup buf = new RibbonPageGroup { Caption = xmlRibbonGroupElement.GetAttribute("Header") };

                            // set reports tab flag
                            IsReportsTab = "Reports".Equals(buf.Caption);

                            // hide schedule reports
                            if ("Schedule Reports".Equals(buf.Caption) && this.globalData?.OperatorRights?.AllowedReports?.Any() != true)
                            {
                                // "Reports" here matches the group caption, not the tab caption,
                                // and the flag is reset for every group. The Schedule Reports
                                // group is dropped when AllowedReports is null or empty, since the
                                // test is "!= true".
                                continue;
                            }

                            // if groups, set
                            if (xmlRibbonGroupElement.GetAttribute("IsEventsGroup") == "true")
                            {
                                // The group is remembered before its buttons are filtered, so it
                                // can be handed to the main window even if it ends up empty and is
                                // never added to a tab. A later group with the same flag replaces
                                // it.
                                EventsRibbonGroup = buf;
                            }

                            if (xmlRibbonGroupElement.GetAttribute("IsAlarmsGroup") == "true")
                            {
                                AlarmsRibbonGroup = buf;
                            }

                            // enumerate buttons
                            foreach (XmlNode subnode in xmlRibbonGroupElement.ChildNodes)
                            {
                                // Comments are skipped; every other child node is cast to
                                // XmlElement, so the XML must not hold other node kinds inside a
                                // group.
                                if (subnode.NodeType != XmlNodeType.Comment)
                                {
                                    // if button
                                    XmlElement xmlRibbonButtonElement = (XmlElement)subnode;
                                    // first check MCM property
                                    var MCMValue = xmlRibbonButtonElement.GetAttribute("MCM");
                                    // In multi-customer mode a button with MCM="false" is skipped;
                                    // outside that mode a button with MCM="true" is skipped. A
                                    // missing or other MCM value passes in both modes, and the
                                    // comparison ignores case.
                                    if (MCMValue == null ||
                                        ((!MultiCustomerMode || !"false".Equals(MCMValue,StringComparison.CurrentCultureIgnoreCase)) &&
                                        (MultiCustomerMode || !"true".Equals(MCMValue,StringComparison.CurrentCultureIgnoreCase))))
                                    {
                                        // UiID links the button to a page whose operator right
                                        // decides whether the button is shown; without it page
                                        // stays 0 and right stays null.
                                        string sUiID = xmlRibbonButtonElement.GetAttribute("UiID");
                                        UserRight right = null;
                                        UIInterface page = 0;
                                        if (!string.IsNullOrEmpty(sUiID))
                                        {
                                            if (sUiID == "CustomCardholdersSearch")
                                            {
                                                // This UiID value is mapped to a page by hand
                                                // instead of by enum conversion.
                                                page = UIInterface.SanCardholderAdvancedSearchControl;
                                            }
                                            else
                                            {
                                                page = Converter.ToEnum<UIInterface>(sUiID);
                                            }

                                            // The right is looked up by page in the operator's
                                            // rights list; any null along the chain leaves right
                                            // null.
                                            right = globalData?.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == page);
                                            if (page == UIInterface.ScheduleReportsView)
                                            {
                                                // For schedule report buttons the right comes from
                                                // the report category in CommandParameter, with -1
                                                // as the fallback argument, rather than from the
                                                // operator's page rights.
                                                int cat = Converter.ToInt32(xmlRibbonButtonElement.GetAttribute("CommandParameter"), -1);
                                                if (right == null)
                                                {
                                                    right = new UserRight() { Page = UIInterface.ScheduleReportsView };
                                                }

                                                // FullControl when the category is in
                                                // AllowedReports, otherwise View. Example:
                                                // CommandParameter "4" with allowed categories 2 and
                                                // 4 gives FullControl.
                                                right.Right = globalData?.OperatorRights?.AllowedReports?.Any(x => x.CategoryID == cat) == true ? Rights.FullControl : Rights.View;
                                            }
                                        }

                                        // A View-only right hides the button, except for schedule
                                        // reports, whose View right still lets the button be
                                        // built.
                                        if ((right != null && right.Page != UIInterface.ScheduleReportsView && right.Right == Rights.View))
                                        {
                                            // A hidden button still registers its command's help
                                            // topic, so help stays available for that command from
                                            // elsewhere.
                                            System.Windows.Input.ICommand command = System.Windows.Application.Current.Resources[xmlRibbonButtonElement.GetAttribute("Command")] as System.Windows.Input.ICommand;

                                            if (command != null && !HelpTopicIdHelper.ContainsKey(command))
                                            {
                                                HelpTopicIdHelper.Add(command, xmlRibbonButtonElement.GetAttribute("HelpTopicId"));
                                            }
                                        }
                                        else
                                        {

                                            // Reached when there is no right, a right above View,
                                            // or any schedule reports right; the per-button
                                            // hardware and feature checks follow.
                                            HardwareType = xmlRibbonButtonElement.GetAttribute("HardwareType");
                                            HardwareVendor = 0;
                                            if (HardwareType.Length > 0)
                                            {
                                                HardwareVendor = Converter.ToEnum<LicenseFeature>(HardwareType);
                                            }

                                            // Unlike the tab and group checks, a null licence here
                                            // counts as not enabled and hides the button.
                                            if (HardwareVendor != 0 && !(globalData?.License?.IsHardwareEnabled(HardwareVendor) ?? false))
                                            {
                                                //if no license of hardware types , then not add this button item
                                                continue;
                                            }

                                            //check OptionalFeature vendor

                                            string OptionalFeature = xmlRibbonButtonElement.GetAttribute("OptionalFeature");
                                            // OptionalFeature is a comma-separated list; empty
                                            // entries are dropped by the split.
                                            if (OptionalFeature.Length > 0)
                                            {
                                                string[] sOptionalFeatures = OptionalFeature.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                                List<OptionalFeatures> lstRequiredOptionalFeatures = new List<OptionalFeatures>();
                                                foreach (string sf in sOptionalFeatures)
                                                {
                                                    lstRequiredOptionalFeatures.Add(Converter.ToEnum<OptionalFeatures>(sf));
                                                }
                                                if (lstRequiredOptionalFeatures.Count > 0)
                                                {
                                                    // The button is hidden only when the licence's
                                                    // feature list exists and none of the listed
                                                    // features is present and enabled. Example: "A,B"
                                                    // stays visible if either A or B is enabled; a null
                                                    // feature list keeps it visible.
                                                    if (globalData?.License?.OptionalFeatures?.Any(x => lstRequiredOptionalFeatures.Contains(x.Feature) && x.IsEnabled) == false)
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }

                                            // get element
                                            IBarItem buf2 = null;
                                            // The element name picks the factory: RibbonButton,
                                            // RibbonRadioButton, RibbonToggleButton or
                                            // RibbonMenuButton.
                                            if (subnode.Name == "RibbonButton")
                                            {
                                                // IsReportsTab is passed so report buttons can be
                                                // hidden per category inside GetRibbonButton.
                                                buf2 = GetRibbonButton(xmlRibbonButtonElement, HelpTopicIdHelper, IsReportsTab);

                                                // continue if found nothing (like for Reports tab)
                                                if (buf2 == null)
                                                {
                                                    continue;
                                                }
                                            }
                                            else if (subnode.Name == "RibbonRadioButton")
                                            {
                                                buf2 = GetRibbonRadioButton(xmlRibbonButtonElement, HelpTopicIdHelper);

                                                if (buf2 == null)
                                                {
                                                    continue;
                                                }

                                                // set to global variable
                                                if (xmlRibbonButtonElement.GetAttribute("Command") == "EventsView")
                                                {
                                                    // The radio buttons for the EventsView and
                                                    // AlarmsView commands are kept so the main window
                                                    // can later reach them directly.
                                                    EventViewButton = (BarCheckItem)buf2;
                                                }
                                                else if (xmlRibbonButtonElement.GetAttribute("Command") == "AlarmsView")
                                                {
                                                    AlarmViewButton = (BarCheckItem)buf2;
                                                }
                                            }
                                            else if (subnode.Name == "RibbonToggleButton")
                                            {
                                                buf2 = GetRibbonToggleButton(xmlRibbonButtonElement, HelpTopicIdHelper);

                                                if (buf2 == null)
                                                {
                                                    continue;
                                                }
                                                // set to global variable
                                                BarCheckItem barButton = ((BarCheckItem)buf2);
                                                if (barButton.Tag.Equals("SplitScreen"))
                                                {
                                                    // The split-screen toggle's checked state comes from
                                                    // the stored AlarmsPaneVisible setting, overriding
                                                    // any IsChecked value from the XML. AppSettings is
                                                    // taken from the application's service provider.
                                                    AppSettings appSettings = ((App)Application.Current).serviceProvider.GetRequiredService<AppSettings>();
                                                    AlarmsSplitViewButton = barButton;
                                                    barButton.IsChecked = appSettings.AlarmsPaneVisible == Visibility.Visible;
                                                }
                                                else
                                                {
                                                    // The toggle whose command equals the LoadEvents
                                                    // resource is kept as the button that turns event
                                                    // receiving on and off.
                                                    if (barButton.Command != null && barButton.Command.Equals(Application.Current.Resources["LoadEvents"]))
                                                    {
                                                        EnableDisableReceiveEventsButton = barButton;
                                                    }
                                                }
                                            }
                                            else if (subnode.Name == "RibbonMenuButton")
                                            {
                                                // page and right from the UiID lookup above decide
                                                // whether GetRibbonMenuButton returns a button at
                                                // all.
                                                buf2 = GetRibbonMenuButton(xmlRibbonButtonElement, page, right);

                                                if (buf2 == null)
                                                {
                                                    continue;
                                                }

                                            }

                                            // Items are added in XML order, so the XML controls
                                            // the order of buttons within a group.
                                            buf.Items.Add(buf2);
                                        }
                                    }
                                }
                            }

                            // finish RibbonGroup
                            if (buf.Items.Count > 0)
                            {
                                // Empty groups are left out, so a group whose buttons were all
                                // filtered away does not appear.
                                tabPage.Groups.Add(buf);
                            }
                        }
                    }

                    // finish tab
                    if (tabPage.Groups.Count > 0)
                    {
                        // A tab appears only when at least one of its groups survived, and tabs
                        // keep their XML order.
                        mainWindow.RibbonControl.Items.Add(tabPage);
                    }
                }
            }

            // set "Disable Alarm Sound" toggle button
            BarCheckItem DisableAlarmSoundBarButton = null;
            // The first BarCheckItem in the alarms group, radio or toggle, is treated as the
            // alarm-sound switch, so its position in the XML matters.
            if (AlarmsRibbonGroup != null)
            {
                foreach (IBarItem item in AlarmsRibbonGroup.Items)
                {
                    if (item is BarCheckItem)
                    {
                        DisableAlarmSoundBarButton = (BarCheckItem)item;
                        break;
                    }
                }
            }

            if (DisableAlarmSoundBarButton != null)
            {
                // The checked state and images are set from globalData.DisableAlarmSound,
                // replacing the state and images taken from the XML.
                DisableAlarmSoundBarButton.IsChecked = globalData.DisableAlarmSound;

                if (globalData.DisableAlarmSound)
                {
                    DisableAlarmSoundBarButton.LargeGlyph = resourceHelper.GetImageFromResource(@"small/DisabledSound.png");
                    DisableAlarmSoundBarButton.Glyph = resourceHelper.GetImageFromResource(@"large/DisabledSound.png");
                }
                else
                {
                    DisableAlarmSoundBarButton.LargeGlyph = resourceHelper.GetImageFromResource(@"small/Sound.png");
                    DisableAlarmSoundBarButton.Glyph = resourceHelper.GetImageFromResource(@"large/Sound.png");
                }
            }

            // set global variable
            if (mainWindow != null)
            {
                // The dictionary and the found items are handed to the main window, replacing
                // whatever an earlier build stored there.
                mainWindow.HelpTopicIdHelper = HelpTopicIdHelper;
                mainWindow.EventsRibbonGroup = EventsRibbonGroup;
                mainWindow.AlarmsRibbonGroup = AlarmsRibbonGroup;
                mainWindow.EventViewButton = EventViewButton;
                mainWindow.AlarmViewButton = AlarmViewButton;
                mainWindow.AlarmsSplitViewButton = AlarmsSplitViewButton;
                mainWindow.EnableDisableReceiveEventsButton = EnableDisableReceiveEventsButton;
            }
        }

        /// <summary>
        /// ReInit Ribbon bar
        /// </summary>
        /// <param name="mainWindow">main window</param>
        public void ReInitRibbonbar(IMainWindow mainWindow)
        {
            // The caption of the current tab is saved as a string before the ribbon is cleared; it
            // is empty when no tab is selected.
            string lastSelectedPage = mainWindow.RibbonControl.SelectedPage?.Caption?.ToString() ?? string.Empty;

            // Items are cleared first because PrepareRibbonBar only adds tabs, so a rebuild
            // without this would duplicate every tab.
            mainWindow.RibbonControl.Items.Clear();
            PrepareRibbonBar(mainWindow);

            // Set back last selected tabs
            foreach (RibbonPage page in mainWindow.RibbonControl.Items.OfType<RibbonPage>())
            {
                // Tabs are matched by caption text; string.Equals with an object argument is true
                // only when Caption is a string with the same value. If no tab matches, selection
                // is left to the ribbon.
                if (lastSelectedPage.Equals(page.Caption))
                {
                    mainWindow.RibbonControl.SelectedPage = page;
                    break;
                }
            }
        }
    }
}
