/*
 * Builds the context menu shown for an event-monitor message by filling a DevExpress bar item
 * collection in place. Build clears the collection and adds built-in actions chosen by the
 * message's object type. Unless the message comes from a historical log, it then appends the
 * operator commands from the shared GlobalData whose object type matches. Every button is bound to
 * the same application-resource command and differs only in its ContextOperatorCommandParameter.
 * When anything was added, a History entry closes the menu and Build returns true; otherwise the
 * menu stays empty and false is returned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using DevExpress.Xpf.Bars;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels;

namespace GalleLin.Ultra.Services
{
    public class EventMonitorContentMenuBuilder : IEventMonitorContentMenuBuilder
    {
        private readonly GlobalData globalData;
        private readonly IServiceProvider serviceProvider;

        public EventMonitorContentMenuBuilder(GlobalData globalData, IServiceProvider serviceProvider)
        {
            this.globalData = globalData;
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Example: a Peripheral message with category DummyVoltageOff, EventID 1, not historical,
        /// and two matching operator commands yields Open record, Open car, separator, the two
        /// commands, separator, History, and returns true.
        /// </summary>
        public bool Build(CommonBarItemCollection menuItems, ClientCommon.WebServiceModels.EventMonitor.EventMessage message, bool IsHistoricalLog = false)
        {
            // Clearing first keeps items from a previously shown message out of the new menu.
            menuItems.Clear();
            var result = false;
            // Set when built-in actions were added, so that a single separator goes between them
            // and the first operator command.
            var IsActMenu = false;

            // Object types not listed here get no built-in action; they can still get operator
            // commands and History.
            switch (message.ObjectType)
            {
                case ObjectType.Undefined:
                case ObjectType.FindDevice:
                case ObjectType.CAN1_CID:
                case ObjectType.CAN2_CID:
                case ObjectType.CAN3_CID:
                case ObjectType.CAN4_CID:
                case ObjectType.CAN5_CID:
                case ObjectType.CarSystem:
                case ObjectType.Sensor:
                case ObjectType.A_Signal:
                case ObjectType.IO_Signal:
                case ObjectType.Display:
                case ObjectType.DDSTD:
                    {
                        // The command is looked up by resource key; the as-cast gives a null
                        // Command if that resource is not an ICommand.
                        var button = new BarButtonItem
                        {
                            Command = Application.Current.Resources["SendContextOperatorCommand"] as System.Windows.Input.ICommand,
                            CommandParameter = new ContextOperatorCommandParameter
                            {
                                ObjectID = message.InstanceID,
                                ObjectTypeID = message.ObjectType,
                                Action = ContextOperatorCommandParameter.CustomAction.OpenRecord,
                            },
                            Content = "Open record",
                        };
                        menuItems.Add(button);
                        IsActMenu = true;
                        result = true;
                        break;
                    }
                case ObjectType.Peripheral:
                    {
                        var button = new BarButtonItem
                        {
                            Command = Application.Current.Resources["SendContextOperatorCommand"] as System.Windows.Input.ICommand,
                            CommandParameter = new ContextOperatorCommandParameter
                            {
                                ObjectID = message.InstanceID,
                                ObjectTypeID = message.ObjectType,
                                Action = ContextOperatorCommandParameter.CustomAction.OpenRecord,
                            },
                            Content = "Open record",
                        };
                        menuItems.Add(button);
                        // Open car is added only for the DummyVoltageOff or DataBaseError category
                        // with EventID 1, and it passes the message's AdditionalInfo along to the
                        // command.
                        if ((message.EventCategoryID == EventStateIDs.DummyVoltageOff && message.EventID == 1) || (message.EventCategoryID == EventStateIDs.DataBaseError && message.EventID == 1))
                        {
                            button = new BarButtonItem
                            {
                                Command = Application.Current.Resources["SendContextOperatorCommand"] as System.Windows.Input.ICommand,
                                CommandParameter = new ContextOperatorCommandParameter
                                {
                                    ObjectID = message.InstanceID,
                                    ObjectTypeID = message.ObjectType,
                                    Action = ContextOperatorCommandParameter.CustomAction.FindCar,
                                    AdditionalData = message.AdditionalInfo,                                    
                                },
                                Content = "Open car",
                            };
                            menuItems.Add(button);
                        }
                        IsActMenu = true;
                        result = true;
                        break;
                    }
            }

            // Historical log entries get only the built-in actions and History, not the live
            // operator commands.
            if (!IsHistoricalLog)
            {
                // A null command list is treated as empty, so no operator commands are added.
                foreach (var command in globalData.OperatorCommands ?? new List<OperatorCommand>())
                {
                    if (command.ObjectType == message.ObjectType)
                    {
                        // The flag is cleared after the first separator, so later matching
                        // commands are added without further separators.
                        if (IsActMenu)
                        {
                            menuItems.Add(new DevExpress.Xpf.Bars.BarItemLinkSeparator());
                            IsActMenu = false;
                        }
                        var button = new BarButtonItem
                        {
                            Command = Application.Current.Resources["SendContextOperatorCommand"] as System.Windows.Input.ICommand,
                            CommandParameter = new ContextOperatorCommandParameter
                            {
                                Command = command,
                                ObjectID = message.InstanceID,
                                ObjectTypeID = message.ObjectType,
                            },
                            Content = command.CommandName,
                        };
                        menuItems.Add(button);
                        result = true;
                    }
                }
            }
            // History is offered only when some other item was added, so an unmatched historical
            // message gets an empty menu.
            if (result)
            {
                if (menuItems.Count > 0)
                    menuItems.Add(new DevExpress.Xpf.Bars.BarItemLinkSeparator());
                var button = new BarButtonItem
                {
                    Command = Application.Current.Resources["SendContextOperatorCommand"] as System.Windows.Input.ICommand,
                    CommandParameter = new ContextOperatorCommandParameter
                    {
                        ObjectID = message.InstanceID,
                        ObjectTypeID = message.ObjectType,
                        Action = ContextOperatorCommandParameter.CustomAction.OpenReport,
                    },
                    Content = "History",
                };
                menuItems.Add(button);
            }
            // True tells the caller the menu has items worth showing.
            return result;
        }
    }
}
