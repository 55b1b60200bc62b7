/*
 * Maps access-control object types to filter categories and back, and builds the ordered list of
 * categories a license allows. GetFilterCategory sends each ObjectType to one FilterCategory.
 * GetObjectsByFilterCategory expands a category into its ObjectTypes. GetFilterList makes one
 * FilterCategoryItem per category, with a representative ObjectType as ID and text from
 * GetDescriptionAttribute. No state is shared, and each list is built fresh, so calls may come in
 * any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Common {
    public static class FilterCategoryHelper {
        /// <summary>
        /// This is not the inverse of GetObjectsByFilterCategory: System, CCTVCamera and AuditEvent
        /// are listed there but fall to AllEvents here. Keep both switches in step when adding an
        /// ObjectType.
        /// </summary>
        public static FilterCategory GetFilterCategory(this ObjectType objectType) {
            // Vendor types of the same role share one category; for example, SaltoDoor and
            // MercuryDoor both give Door. DCDRcdRelay gives Output while DCDRcd gives RCD, so
            // relays and the RCD device filter apart.
            switch (objectType) {
                case ObjectType.AssaAbloyController:
                case ObjectType.VingCardController:
                case ObjectType.SaltoController:
                case ObjectType.MercuryController:
                case ObjectType.DCDSite:
                case ObjectType.AllegionController:
                case ObjectType.AtmaSite:
                    // GetFilterList uses DCDSite as the Controller entry's ID, and this case maps
                    // that ID back to Controller.
                    return FilterCategory.Controller;

                case ObjectType.AssaAbloyDoor:
                case ObjectType.VingCardDoor:
                case ObjectType.SaltoDoor:
                case ObjectType.MercuryDoor:
                case ObjectType.DCDDoor:
                case ObjectType.AllegionDoor:
                    return FilterCategory.Door;

                case ObjectType.AssaAbloyReader:
                case ObjectType.MercuryReader:
                    return FilterCategory.Reader;

                case ObjectType.DCDElevator:
                case ObjectType.MercuryElevator:
                    return FilterCategory.Elevator;

                case ObjectType.DCDFloor:
                case ObjectType.MercuryFloor:
                    return FilterCategory.Floor;

                case ObjectType.DCDRcdRelay:
                case ObjectType.MercuryOutput:
                    return FilterCategory.Output;

                // Door and elevator alarms count as inputs, not as doors or elevators.
                case ObjectType.MercuryInput:
                case ObjectType.DCDDoorAlarm:
                case ObjectType.DCDElevatorAlarm:
                    return FilterCategory.Input;

                case ObjectType.DCDRcd:
                    return FilterCategory.RCD;

                // ElevatorCar stays apart from Elevator, so DCDElevator and DCDElevatorCar never
                // share a category.
                case ObjectType.DCDElevatorCar:
                    return FilterCategory.ElevatorCar;

                case ObjectType.Cardholder:
                    return FilterCategory.Cardholder;

                case ObjectType.Operator:
                    return FilterCategory.Operator;

                // Any type without a case, Undefined included, maps to AllEvents.
                default:
                    return FilterCategory.AllEvents;
            }
        }

        /// <summary>
        /// Returns a new list on each call; a category without a case gives an empty list.
        /// </summary>
        public static List<ObjectType> GetObjectsByFilterCategory(FilterCategory category) {
            // Each case fills this list, and the return below hands back whatever was added.
            var result = new List<ObjectType>();
            switch (category) {

                case FilterCategory.AllEvents: {
                        // Built from the enum, so new ObjectType members join AllEvents
                        // automatically; only Undefined is left out.
                        foreach (ObjectType item in Enum.GetValues(typeof(ObjectType))) {
                            // Enum.GetValues returns the defined values sorted by underlying
                            // value, so this list follows that order, not the order of the switch
                            // cases.
                            if (item != ObjectType.Undefined) {
                                result.Add(item);
                            }
                        }
                        break;
                    }

                // From Controller through Operator, each list holds exactly the types that
                // GetFilterCategory maps to that category, though in another order. For example,
                // Controller has the same seven types in both.
                case FilterCategory.Controller: {
                        result.Add(ObjectType.DCDSite);
                        result.Add(ObjectType.AssaAbloyController);
                        result.Add(ObjectType.AllegionController);
                        result.Add(ObjectType.MercuryController);
                        result.Add(ObjectType.VingCardController);
                        result.Add(ObjectType.SaltoController);
                        result.Add(ObjectType.AtmaSite);
                        break;
                    }

                case FilterCategory.Door: {
                        result.Add(ObjectType.DCDDoor);
                        result.Add(ObjectType.AssaAbloyDoor);
                        result.Add(ObjectType.AllegionDoor);
                        result.Add(ObjectType.MercuryDoor);
                        result.Add(ObjectType.VingCardDoor);
                        result.Add(ObjectType.SaltoDoor);
                        break;
                    }

                case FilterCategory.Reader: {
                        result.Add(ObjectType.AssaAbloyReader);
                        result.Add(ObjectType.MercuryReader);
                        break;
                    }

                case FilterCategory.Elevator: {
                        result.Add(ObjectType.DCDElevator);
                        result.Add(ObjectType.MercuryElevator);
                        break;
                    }

                case FilterCategory.Floor: {
                        result.Add(ObjectType.DCDFloor);
                        result.Add(ObjectType.MercuryFloor);
                        break;
                    }

                case FilterCategory.Output: {
                        result.Add(ObjectType.DCDRcdRelay);
                        result.Add(ObjectType.MercuryOutput);
                        break;
                    }

                case FilterCategory.Input: {
                        result.Add(ObjectType.DCDDoorAlarm);
                        result.Add(ObjectType.DCDElevatorAlarm);
                        result.Add(ObjectType.MercuryInput);
                        break;
                    }

                case FilterCategory.RCD: {
                        result.Add(ObjectType.DCDRcd);
                        break;
                    }

                case FilterCategory.ElevatorCar: {
                        result.Add(ObjectType.DCDElevatorCar);
                        break;
                    }

                case FilterCategory.Cardholder: {
                        result.Add(ObjectType.Cardholder);
                        break;
                    }

                case FilterCategory.Operator: {
                        result.Add(ObjectType.Operator);
                        break;
                    }

                // CCTV cameras are grouped under System.
                case FilterCategory.System: {
                        // Both types added here give AllEvents in GetFilterCategory, so System
                        // can't be reached by mapping a type forward.
                        result.Add(ObjectType.System);
                        result.Add(ObjectType.CCTVCamera);
                        break;
                    }

                case FilterCategory.AuditEvent: {
                        result.Add(ObjectType.AuditEvent);
                        break;
                    }

            }
            return result;
        }

        /// <summary>
        /// Entries come in a fixed order, each with one representative ObjectType as its ID.
        /// Controller, Door, Cardholder, Operator, System and AuditEvent are always present, while
        /// Reader and Floor never are. For example, with DCD absent or at level 0 the list has 7
        /// entries, and with DCD above 0 it has 12.
        /// </summary>
        public static List<FilterCategoryItem> GetFilterList(License license) {
            // Entries are appended in display order, and the DCD and CCTV checks only decide
            // whether an entry is added or which ID it carries. They never move an entry.
            var result = new List<FilterCategoryItem>();

            // AllEvents uses Undefined as its ID and has an empty label.
            result.Add(new FilterCategoryItem {
                ID = ObjectType.Undefined,
                Name = (FilterCategory.AllEvents).GetDescriptionAttribute(),
                Label = "",
                FilterCategory = FilterCategory.AllEvents,
            });

            // Controller carries DCDSite as its ID even when DCD is not licensed. The ID stands
            // for the category, not for what is installed.
            result.Add(new FilterCategoryItem {
                ID = ObjectType.DCDSite,
                Name = (FilterCategory.Controller).GetDescriptionAttribute(),
                Label = (FilterCategory.Controller).GetDescriptionAttribute(),
                FilterCategory = FilterCategory.Controller,
            });

            // As with Controller, DCDDoor is the ID whatever the license allows.
            result.Add(new FilterCategoryItem {
                ID = ObjectType.DCDDoor,
                Name = (FilterCategory.Door).GetDescriptionAttribute(),
                Label = (FilterCategory.Door).GetDescriptionAttribute(),
                FilterCategory = FilterCategory.Door,
            });

            // The five DCD-only categories need a DCD feature level above 0, and a missing key
            // counts as unlicensed. A null license throws here.
            if (license.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.DCD && x.Value > 0)) {
                // Without DCD above 0, a Mercury-only site gets no Elevator entry, even though
                // GetObjectsByFilterCategory(Elevator) includes MercuryElevator.
                result.Add(new FilterCategoryItem {
                    ID = ObjectType.DCDElevator,
                    Name = (FilterCategory.Elevator).GetDescriptionAttribute(),
                    Label = (FilterCategory.Elevator).GetDescriptionAttribute(),
                    FilterCategory = FilterCategory.Elevator,
                });
            }

            // The same test runs three times, which splits the five DCD entries into groups while
            // keeping the order Elevator, Input, Output, RCD, ElevatorCar. Any is true as soon as
            // one DCD pair exceeds 0.
            if (license.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.DCD && x.Value > 0)) {
                // Input uses DCDDoorAlarm as its ID; GetFilterCategory maps it back to Input, in
                // line with the alarm rule in that switch.
                result.Add(new FilterCategoryItem {
                    ID = ObjectType.DCDDoorAlarm,
                    Name = (FilterCategory.Input).GetDescriptionAttribute(),
                    Label = (FilterCategory.Input).GetDescriptionAttribute(),
                    FilterCategory = FilterCategory.Input,
                });

                // Output is represented by the relay type, which GetFilterCategory maps back to
                // Output.
                result.Add(new FilterCategoryItem {
                    ID = ObjectType.DCDRcdRelay,
                    Name = (FilterCategory.Output).GetDescriptionAttribute(),
                    Label = (FilterCategory.Output).GetDescriptionAttribute(),
                    FilterCategory = FilterCategory.Output,
                });
            }

            if (license.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.DCD && x.Value > 0)) {
                // RCD and ElevatorCar each have a single DCD type, so the ID is that type.
                result.Add(new FilterCategoryItem {
                    ID = ObjectType.DCDRcd,
                    Name = (FilterCategory.RCD).GetDescriptionAttribute(),
                    Label = (FilterCategory.RCD).GetDescriptionAttribute(),
                    FilterCategory = FilterCategory.RCD,
                });

                // ElevatorCar is the last DCD entry, placed before Cardholder.
                result.Add(new FilterCategoryItem {
                    ID = ObjectType.DCDElevatorCar,
                    Name = (FilterCategory.ElevatorCar).GetDescriptionAttribute(),
                    Label = (FilterCategory.ElevatorCar).GetDescriptionAttribute(),
                    FilterCategory = FilterCategory.ElevatorCar,
                });
            }

            // Cardholder and Operator follow the DCD block in every case, and their IDs map back
            // to their own categories.
            result.Add(new FilterCategoryItem {
                ID = ObjectType.Cardholder,
                Name = (FilterCategory.Cardholder).GetDescriptionAttribute(),
                Label = (FilterCategory.Cardholder).GetDescriptionAttribute(),
                FilterCategory = FilterCategory.Cardholder,
            });

            result.Add(new FilterCategoryItem {
                ID = ObjectType.Operator,
                Name = (FilterCategory.Operator).GetDescriptionAttribute(),
                Label = (FilterCategory.Operator).GetDescriptionAttribute(),
                FilterCategory = FilterCategory.Operator,
            });

            // With CCTV licensed, the System entry uses the camera type, and its label joins both
            // descriptions with "/". Otherwise it uses System with an empty label.
            if (license.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.CCTV && x.Value > 0)) {
                // GetFilterCategory(CCTVCamera) returns AllEvents, so mapping this item's ID back
                // does not recover System. Only this Name falls back to "" when the description is
                // null. In the Label, C# concatenation treats a null description as empty, which
                // would give text such as "System/".
                result.Add(new FilterCategoryItem {
                    ID = ObjectType.CCTVCamera,
                    Name = (FilterCategory.System).GetDescriptionAttribute() ?? "",
                    Label = (FilterCategory.System).GetDescriptionAttribute() + "/" + (ObjectType.CCTVCamera).GetDescriptionAttribute(),
                    FilterCategory = FilterCategory.System,
                });
            } else {
                // Here System is the ID, and GetFilterCategory maps it to AllEvents, not System.
                result.Add(new FilterCategoryItem {
                    ID = ObjectType.System,
                    Name = (FilterCategory.System).GetDescriptionAttribute(),
                    Label = "",
                    FilterCategory = FilterCategory.System,
                });
            }

            // AuditEvent always comes last, with an empty label like AllEvents. Its ID also maps
            // to AllEvents in GetFilterCategory.
            result.Add(new FilterCategoryItem {
                ID = ObjectType.AuditEvent,
                Name = (FilterCategory.AuditEvent).GetDescriptionAttribute(),
                Label = "",
                FilterCategory = FilterCategory.AuditEvent,
            });

            // The caller owns the returned list; a new one is built on every call.
            return result;
        }
    }

    /// <summary>
    /// Holds one row of GetFilterList. Within one list, IDs are distinct and so are categories, so
    /// either can serve as a key.
    /// </summary>
    public class FilterCategoryItem {
        /// <summary>
        /// This is the representative type chosen in GetFilterList. Undefined marks AllEvents, and
        /// CCTVCamera or System marks System depending on the CCTV license.
        /// </summary>
        public ObjectType ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Empty for AllEvents, AuditEvent and unlicensed System; otherwise it is the description,
        /// or "System/" plus the camera description when CCTV is licensed.
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// GetFilterList sets this to the category whose description fills Name, so it stays
        /// correct even when mapping ID back gives another category.
        /// </summary>
        public FilterCategory FilterCategory { get; set; }
    }
}
