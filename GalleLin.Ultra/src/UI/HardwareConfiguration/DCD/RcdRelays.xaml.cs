/*
 * A WPF editor panel for one RCD relay, the DCDRcdRelay set as its DataContext. The constructor
 * builds the relay-mode list and the RCD event list, leaving out the two administrator alarm
 * events. It also creates filtered views over modes, devices and time periods, and hides the
 * Execute button when the operator has no rights on the Relay page. When the DataContext changes,
 * the handler detaches the old relay and clears the device and event editor bindings. It then
 * subscribes to the new relay and fetches that controller's events. Next it recomputes which
 * events the selected devices allow, and only at ContextIdle rebinds the editors and restarts the
 * relay's edit session. Afterwards, each change to SelectedDevices or to the mode repeats the same
 * enable/prune pass over the shared device and event items, and Validate checks the form before
 * saving.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
	/// <summary>
	/// Interaction logic for RcdRelays.xaml
	/// </summary>
	public partial class RcdRelays : UserControl, IValidateForm, IUIType
	{
		#region Properties

		/// <summary>
		/// FilterDevices reads this view's Source as an ObservableCollection&lt;DCDRcd&gt;; with
		/// any other source no device passes that filter.
		/// </summary>
		public CollectionViewSource RcdListSource { get; private set; }
		/// <summary>
		/// Refreshed whenever the relay or the selected RCD changes, so any filter on its view is
		/// re-run against the new state.
		/// </summary>
		public CollectionViewSource TimePeriodListSource { get; private set; }

		// Relay Mode
		public CollectionViewSource RcdRelayModeTypeSource { get; private set; }
		/// <summary>
		/// One entry per RcdRelayMode value, paired with its description text; the view over it is
		/// filtered by RelayModeListFilter.
		/// </summary>
		public ObservableCollection<UniversalItem<RcdRelayMode>> RcdRelayModeTypeList { get; private set; }
		/// <summary>
		/// These DCDRcdEvent instances are shared across relays; their IsEnabled flags are
		/// rewritten by ReEnableEventItems each time the relay or its device selection changes.
		/// </summary>
		public ObservableCollection<DCDRcdEvent> RcdEventTypeList { get; private set; }

		// Devices
		public CollectionViewSource DeviceListSourceView { get; private set; }
		/// <summary>
		/// Device items whose IsEnabled flags CheckEnablityItems sets by mode; ReEnableEventItems
		/// joins these against the relay's SelectedDevices IDs.
		/// </summary>
		public ObservableCollection<DCDRcdRelayDevice> DeviceListSource { get; private set; }

		#endregion
		/// <summary>
		/// The relay being edited. It is null before the first load and again after Unloaded, and
		/// the filters and handlers return early while it is null.
		/// </summary>
		private GalleLin.ClientCommon.WebServiceModels.DCD.DCDRcdRelay relay;
		/// <summary>
		/// Assigned only at the end of the constructor, so the rights check before it reads the
		/// constructor parameter instead.
		/// </summary>
		private readonly GlobalData globalData;
		/// <summary>
		/// Found by walking up the visual tree. It is looked up lazily in
		/// Control_DataContextChanged and again on every Loaded.
		/// </summary>
		private ITreeForm parentWindow;
		/// <summary>
		/// Tracks whether Relay_PropertyChanged is attached to relay, so Loaded does not attach it
		/// twice and Unloaded detaches it only once.
		/// </summary>
		bool PropertyChangedSubscribed;

		/// <summary>
		/// The lists and view sources are built before InitializeComponent. The view filters are
		/// attached after it, because they cast the views created from the ObservableCollection
		/// sources to ListCollectionView.
		/// </summary>
		public RcdRelays(GlobalData globalData)
		{
			RcdRelayModeTypeList = new ObservableCollection<UniversalItem<RcdRelayMode>>();
			foreach (RcdRelayMode itemRelayMode in Enum.GetValues<RcdRelayMode>())
			{
				RcdRelayModeTypeList.Add(new UniversalItem<RcdRelayMode>(itemRelayMode, itemRelayMode.GetDescriptionAttribute()));
			}

			RcdEventTypeList = new ObservableCollection<DCDRcdEvent>();
			// Every RcdEventType becomes a selectable event except the two administrator alarm
			// types skipped by the switch below.
			foreach (RcdEventType itemEvent in Enum.GetValues<RcdEventType>())
			{
				switch (itemEvent)
				{
					case RcdEventType.AdministratorAlarmActivation: continue;
					case RcdEventType.AdministratorAlarmDeactivation: continue;
				}

				RcdEventTypeList.Add(new DCDRcdEvent(itemEvent, itemEvent.GetDescriptionAttribute()));
			}

			// Additional decoration to the Main collections
			RcdListSource = new CollectionViewSource();

			// Additional and Filterred collections
			RcdRelayModeTypeSource = new CollectionViewSource();
			// An ObservableCollection source gives a ListCollectionView, which is what the Filter
			// cast after InitializeComponent needs.
			RcdRelayModeTypeSource.Source = RcdRelayModeTypeList;

			TimePeriodListSource = new CollectionViewSource();

			DeviceListSourceView = new CollectionViewSource();
			DeviceListSource = new ObservableCollection<DCDRcdRelayDevice>();
			DeviceListSourceView.Source = DeviceListSource;

			InitializeComponent();

			((ListCollectionView)RcdRelayModeTypeSource.View).Filter = RelayModeListFilter;
			((ListCollectionView)DeviceListSourceView.View).Filter = FilterDevices;

			// A missing rights object, a missing Relay page entry or Rights.None all hide the
			// button; Hidden keeps its layout space.
			var right = globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == Common.UIInterface.Relay);
			if (right == null || right.Right == Rights.None)
			{
				ExecuteBtn.Visibility = Visibility.Hidden;
			}
			else
			{
				ExecuteBtn.Visibility = Visibility.Visible;
			}
			this.globalData = globalData;
		}

		/// <summary>
		/// AssociateController is offered only when both the relay's address and the selected RCD's
		/// address are 0, and in that case it is the only mode offered. For example, relay address
		/// 0 with RCD address 3 hides AssociateController and shows all other modes. With no relay
		/// or no RCD selected, every mode passes.
		/// </summary>
		public bool RelayModeListFilter(object Item)
		{
			var template = RcdList.SelectedItem as DCDRcd;

			if (relay == null || template == null) return true;

			if (((UniversalItem<RcdRelayMode>)Item).ID == RcdRelayMode.AssociateController)
			{
				return relay.Address is 0 && template.Address is 0;
			}
			else
			{
				if (relay.Address is 0 && template.Address is 0)
					return false;
				else return true;
			}
		}

		/// <summary>
		/// Shows only devices whose ControllerID matches the controller of the RCD that the relay
		/// belongs to. The RCD is found by relay.RCDID in RcdListSource's items; if there is no
		/// relay or that RCD is not found, no device passes.
		/// </summary>
		public bool FilterDevices(object Item)
		{
			if (relay == null) return false;

			var rcds = RcdListSource.Source as ObservableCollection<DCDRcd>;
			if (rcds?.FirstOrDefault(x => x.ID == relay.RCDID) is not DCDRcd relayRcd) return false;

			return ((DCDRcdRelayDevice)Item).ControllerID == relayRcd.ControllerID;
		}

		/// <summary>
		/// A time period passes if its ID is below 1, if its InTenants list contains 0, or if it
		/// contains the tenant of the relay's site. That site is the cached DCDSite whose ID equals
		/// the RCD's ControllerID. For example, InTenants "2,5" with a site TenantID of 5 passes.
		/// The relay is read from DataContext, not from the relay field.
		/// </summary>
		public bool FilterBySite(object Item)
		{
			var timePeriod = Item as ClientCommon.WebServiceModels.SystemAdministration.TimePeriod;
			var relay = base.DataContext as ClientCommon.WebServiceModels.DCD.DCDRcdRelay;
			if (timePeriod == null || relay == null) return false;

			var sites = globalData.Cache.Get<ClientCommon.WebServiceModels.DCD.DCDSite>();
			var rcds = globalData.Cache.Get<ClientCommon.WebServiceModels.DCD.DCDRcd>();
			// Without cached sites or RCDs, only periods with an ID below 1 are shown.
			if (relay == null || sites == null || rcds == null)
				return timePeriod.ID < 1;

			var tenants = Converter.StringToArrayOfInt(timePeriod.InTenants);
			var rcd = rcds.FirstOrDefault(x => x.ID == relay.RCDID);
			ClientCommon.WebServiceModels.DCD.DCDSite? site = null;
			if (rcd != null)
				site = sites.FirstOrDefault(x => x.ID == rcd.ControllerID);
			sites = null;
			rcds = null;

			return timePeriod.ID < 1 || tenants.Contains(0) || (site != null && tenants.Contains(site.TenantID));
		}

		public Common.UIInterface UIType => Common.UIInterface.RCDRelay;

		/// <summary>
		/// async void handler that runs in order: it detaches the old relay, then sets up the new
		/// one and finally defers the editor rebinding to the dispatcher.
		/// </summary>
		private async void Control_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (parentWindow == null)
				parentWindow = this.FindParent<ITreeForm>();

			if (e.OldValue is ClientCommon.WebServiceModels.DCD.DCDRcdRelay oldRelay)
			{
				// Detached so edits to a relay no longer shown don't re-run CheckEnablityItems
				// against the shared item lists.
				oldRelay.PropertyChanged -= Relay_PropertyChanged;
				PropertyChangedSubscribed = false;

				// unbind previous
				BindingOperations.ClearBinding(DevicesList, DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
				BindingOperations.ClearBinding(EventsList, DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);

				// Reset to enabled as the default for the next object; the new relay's values
				// below may disable them again.
				this.IsEnabled = true;
				parentWindow?.DeleteButtonEnabler(true);
			}

			if (e.NewValue is ClientCommon.WebServiceModels.DCD.DCDRcdRelay)
			{
				// Stored before the views are refreshed, because all three filters read this field
				// or the DataContext.
				relay = (ClientCommon.WebServiceModels.DCD.DCDRcdRelay)e.NewValue;
				(RcdRelayModeTypeSource.View as ListCollectionView)?.Refresh();
				(DeviceListSourceView.View as ListCollectionView)?.Refresh();
				(TimePeriodListSource.View as ListCollectionView)?.Refresh();

				ClientCommon.WebServiceModels.DCD.DCDRcd? rcd = null;

				relay.PropertyChanged += Relay_PropertyChanged;
				PropertyChangedSubscribed = true;

				// The relay's RCD is looked up in the cache by RCDID to decide whether this relay
				// can be edited or deleted.
				rcd = globalData.Cache.Get<ClientCommon.WebServiceModels.DCD.DCDRcd>()?.FirstOrDefault(x => x.ID == relay.RCDID);
				if (rcd is not null)
				{
					// The panel is disabled only when both the relay and its RCD have address 0.
					// If the RCD is not in the cache, IsEnabled is left as it was.
					this.IsEnabled = relay.Address != 0 || rcd.Address != 0;
				}

				// Delete is allowed only when the RCD is found and the two addresses are not both
				// 0. For example, relay 0 and RCD 2 enables it, while relay 0 and RCD 0 disables
				// it.
				parentWindow?.DeleteButtonEnabler(rcd != null && (relay.Address != 0 || rcd.Address != 0));

				// Events come from the different controller then filtered lists does not work correctly.
				// and we need to ask Events list from anothe controller and merge it to main list
				var relayCache = parentWindow?.RootTreeSelectedItem?.Cache as RcdRelaysCache;
				// Awaited before ReEnableEventItems so the events merged in for the relay's
				// controller are in place when the enabled flags are recomputed.
				if (relayCache is not null)
					await relayCache.GetEventsBySite(parentWindow, relay.ControllerID);

				ReEnableEventItems(relay);

				// Сброс выделения в ListBox происходит не только после создания элемента itemscontrol
				// а еще какое то время, как оказалось это ContainerGenerator.Status - который
				// возвращате статус, что ContainersGenerated, но уже после метода Control_DataContextChanged
				// именно поэтому по сути мы делаем подписку на начало рендера отдельного Item-A,
				// чтобы при смене обекта сразу выставить все корректно
				await Dispatcher.BeginInvoke(
							new Action(() => { RenderComplete(); }), System.Windows.Threading.DispatcherPriority.ContextIdle);
			}
		}

		/// <summary>
		/// Runs at ContextIdle after a relay switch. It recomputes the enabled flags, then binds
		/// the device and event editors to the relay's SelectedDevicesList and SelectedEventsList,
		/// resolved through the DataContext.
		/// </summary>
		private void RenderComplete()
		{
			if (relay is null) return;
			CheckEnablityItems(relay);
			DevicesList.SetBinding(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty, new Binding("SelectedDevicesList"));
			EventsList.SetBinding(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty, new Binding("SelectedEventsList"));

			// Drop changes status after loading data from server
			relay.CancelEdit();
			// CancelEdit followed by BeginEdit closes any open edit session and starts a fresh one
			// from the state left by the steps above.
			relay.BeginEdit();
		}

		/// <summary>
		/// Sets the device and event enabled flags for the relay's mode, and in Operator mode
		/// clears the relay's selections. It always ends with ReEnableEventItems, so events follow
		/// whatever device selection is left.
		/// </summary>
		private void CheckEnablityItems(GalleLin.ClientCommon.WebServiceModels.DCD.DCDRcdRelay relay)
		{
			switch (relay.Mode)
			{
				case RcdRelayMode.LockDevice:
					{
						if (relay.SelectedDevices.Length > 0)
						{
							foreach (var devType in DeviceListSource)
							{
								// Compares each DeviceID with the whole SelectedDevices string, so
								// a device matches only when exactly one ID is selected.
								// Mode_SelectionChanged clears multi-device selections when
								// LockDevice is picked.
								devType.IsEnabled = devType.DeviceID == relay.SelectedDevices;
							}
						}
						else
						{
							foreach (var devType in DeviceListSource)
							{
								devType.IsEnabled = true;
							}
						}
						break;
					}
				case RcdRelayMode.Operator:
					{
						if (!string.IsNullOrWhiteSpace(relay.SelectedDevices))
						{
							// SelectedEvents is cleared first, then SelectedDevices. If the model
							// raises PropertyChanged for SelectedDevices, this assignment
							// re-enters CheckEnablityItems through Relay_PropertyChanged; that
							// second pass finds the string empty and does not assign again.
							relay.SelectedDevices = relay.SelectedEvents = string.Empty;
						}

						// In Operator mode no device can be chosen. With no selected devices,
						// ReEnableEventItems also leaves every event disabled.
						foreach (var devType in DeviceListSource)
						{
							devType.IsEnabled = false;
						}

						foreach (var rcdEvent in RcdEventTypeList)
						{
							rcdEvent.IsEnabled = false;
						}
						break;
					}
				default:
					{
						// Every mode other than LockDevice and Operator allows all devices.
						foreach (var devType in DeviceListSource)
						{
							devType.IsEnabled = true;
						}
						break;
					}
			}

			ReEnableEventItems(relay);
		}

		/// <summary>
		/// Disables every event, then re-enables only those that the relay's selected devices
		/// allow, collecting them in enabledEvents. Finally it prunes the relay's SelectedEvents
		/// down to that set. The guard checks DeviceListSource and relay, not RcdEventTypeList.
		/// </summary>
		private void ReEnableEventItems(GalleLin.ClientCommon.WebServiceModels.DCD.DCDRcdRelay relay)
		{
			if (DeviceListSource == null || relay == null) return;

			foreach (var item in RcdEventTypeList) item.IsEnabled = false;

			// May collect the same event more than once, which the Intersect at the end removes.
			List<RcdEventType> enabledEvents = [];
			// что выбраны в RelayDevices - включить в RelaysEvents.
			foreach (var devItem in DeviceListSource.Join(relay.SelectedDevices.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), d => d.DeviceID, ids => ids, (d, ids) => d))
			{
				switch (devItem.DeviceType)
				{
					case RcdRelayDeviceType.Door:
						{
							// A device of type Door is expected to carry a DCDDoor in Source; the
							// cast throws otherwise.
							DCDDoor door = (DCDDoor)devItem.Source;
							foreach (var id in Converter.StringToArrayOfInt(door.SelectedEvents))
							{
								// Declared per ID, so an ID without an alarm part never reuses the
								// alarm of an earlier ID.
								DCDDoorAlarm? alarm = null;

								DoorEventType doorEvent;
								// IDs below 100 are the door event type itself, with no alarm.
								// Larger IDs put the event type in the last two digits and the
								// alarm ID in the digits before them. For example, 1203 gives the
								// event type from "03" and alarm ID 12.
								if (id < 100)
									doorEvent = Converter.ToEnum<DoorEventType>(id);
								else
								{
									var AlarmID = 0;
									var IDString = id.ToString();
									doorEvent = Converter.ToEnum<DoorEventType>(IDString.Substring(IDString.Length - 2, 2));
									AlarmID = int.Parse(IDString.Substring(0, IDString.Length - 2));

									// The alarm is searched in Alarms or AlarmsSimple depending on
									// IsFullObject. If no alarm has that ID, alarm stays null and
									// only the hardware events below can match.
									if (door.IsFullObject)
										alarm = door.Alarms.FirstOrDefault(x => x.ID == AlarmID);
									else
										alarm = door.AlarmsSimple.FirstOrDefault(x => x.ID == AlarmID);
								}

								//1	0	Открытие двери(DoorOpenedNormally)
								//42	1	Ошибка открытия двери(DoorErrorUnauthorizedOpening)
								//35	2	"Периметр" открыт(Tamper)
								//6	3	Время удержания двери истекло(Timeout)
								//2	0	Закрытие двери(DoorClosingNormally)
								//43	1	Ошибка закрытия двери(DoorErrorBlockClosing)
								//36	2	"Периметр" закрыт(TamperNormal)
								//7	3	Время закрытия двери(DoorClosingTimeout)

								//3	0	Кнопка выхода нажата(ExitButtonIsPressed)
								//44	1	Принуждение к выходу(CoercionToExit)
								//37	2	Кнопка выхода сработала из-за открывания двери изнутри(ExitButtonNormal)
								//8	3	Принудительный выход(CoercionToExitNoDC)

								//4	0	Вход желания(DesireToEnter)
								//45	1	Кнопка запроса на проход нажата(RequestEntryAccessButtonPressed)
								//38	2	Желание входа сработало из - за открывания двери снаружи(RequestEntryAccessButtonNormal)
								//9	3	Вход желания сработал без передачи карты приближения
								//27	0	Запрос на вход(AdmissionRequest)
								//46	1	Кнопка запроса на вход нажата(AdmissionRequestButtonPressed)
								//39	2	Запрос на вход сработал из - за открывания двери снаружи(AdmissionRequestButtonNormal)
								//30	3	Нажата кнопка запроса на вход(AdmissionRequestButtonPressed)
								//25	0	Запрос на выход(ExitRequest)
								//47	1	Кнопка "Запрос на выход" нажата(ExitRequestButtonPressed)
								//40	2	Запрос на выход сработал из - за открывания двери изнутри(ExitRequestButtonNormal)
								//28	3	Нажата кнопка запроса на выход(ExitRequestButtonPressed)
								//26	0	Запрос на смену режима двери(DoorSwitchModeRequest)
								//48	1	Кнопка "Запрос на смену режима двери" нажата(DoorSwitchModeRequestButtonPressed)
								//41	2	Запрос на смену режима двери сработал из-за открывания двери снаружи(DoorSwitchModeRequestButtonNormal)
								//29	3	Нажата кнопка запроса на смену режима двери(DoorSwitchModeRequestButtonPressed)

								//12 5 Выключить(HardwareOff)
								//11 6 Включить(HardwareOn)
								//0 10 Проблема с питанием(PowerSupplyBatteryMalfunction)
								//5 11 Обрыв цепи(HardwareBreakChainDetector)
								//10 12 Кз(HardwareShortCircuitDetector)
								//31	4	Долгое нажатие кнопки выхода(ExitButtonLongPress)
								//13	7	Долгое нажатие кнопки запроса на проход(HoldDownTheRequestEntryButton)
								//15	8	Долгое нажатие кнопки запроса на вход(HoldDownTheAccessButton)
								//14	9	Долгое нажатие кнопки запроса на выход(HoldDownTheExitButton)

								var ev = RcdEventTypeList;
								// Alarm Number 1 to 7 selects the event group, and the door event
								// type (Base, UnauthorizedOpening, Tamper, Timeout) selects the
								// variant within it. For example, Base with Number 2 enables
								// Door1Closed. The hardware, power and long-press events at the
								// end depend only on the event type.
								foreach (var item in ev)
								{
									switch (item.ID)
									{
										case RcdEventType.Door1Opened:
											if (doorEvent is DoorEventType.Base && alarm != null && alarm.Number == 1)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1UnauthorizedOpening:
											if (doorEvent is DoorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 1)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1Tamper:
											if (doorEvent is DoorEventType.Tamper && alarm != null && alarm.Number == 1)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1Timeout:
											if (doorEvent is DoorEventType.Timeout && alarm != null && alarm.Number == 1)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;

										case RcdEventType.Door1Closed:
											if (doorEvent is DoorEventType.Base && alarm != null && alarm.Number == 2)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1BlockClosing:
											if (doorEvent is DoorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 2)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1TamperNormal:
											if (doorEvent is DoorEventType.Tamper && alarm != null && alarm.Number == 2)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1ClosingTimeout:
											if (doorEvent is DoorEventType.Timeout && alarm != null && alarm.Number == 2)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;

										case RcdEventType.Door1ExitButton:
											if (doorEvent is DoorEventType.Base && alarm != null && alarm.Number == 3)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1CoercionExit:
											if (doorEvent is DoorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 3)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1ExitButtonNormal:
											if (doorEvent is DoorEventType.Tamper && alarm != null && alarm.Number == 3)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1NoDCExit:
											if (doorEvent is DoorEventType.Timeout && alarm != null && alarm.Number == 3)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;

										case RcdEventType.Door1Desire:
											if (doorEvent is DoorEventType.Base && alarm != null && alarm.Number == 4)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1Coercion:
											if (doorEvent is DoorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 4)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1DesireNormal:
											if (doorEvent is DoorEventType.Tamper && alarm != null && alarm.Number == 4)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1DesireNoDC:
											if (doorEvent is DoorEventType.Timeout && alarm != null && alarm.Number == 4)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;

										case RcdEventType.Door1AdmissionRequest:
											if (doorEvent is DoorEventType.Base && alarm != null && alarm.Number == 5)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1AdmissionRequestButton:
											if (doorEvent is DoorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 5)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1AdmissionRequestNormal:
											if (doorEvent is DoorEventType.Tamper && alarm != null && alarm.Number == 5)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1AdmissionRequestButton1:
											if (doorEvent is DoorEventType.Timeout && alarm != null && alarm.Number == 5)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;

										//Выход
										case RcdEventType.Door1ExitRequest:
											if (doorEvent is DoorEventType.Base && alarm != null && alarm.Number == 6)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1ExitRequestButton:
											if (doorEvent is DoorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 6)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1ExitRequestNormal:
											if (doorEvent is DoorEventType.Tamper && alarm != null && alarm.Number == 6)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1ExitRequestButton1:
											if (doorEvent is DoorEventType.Timeout && alarm != null && alarm.Number == 6)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;

										//Смена режима работы
										case RcdEventType.Door1SwitchModeRequest:
											if (doorEvent is DoorEventType.Base && alarm != null && alarm.Number == 7)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1SwitchModeRequestButton:
											if (doorEvent is DoorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 7)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1SwitchModeRequestNormal:
											if (doorEvent is DoorEventType.Tamper && alarm != null && alarm.Number == 7)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1SwitchModeRequestButton1:
											if (doorEvent is DoorEventType.Timeout && alarm != null && alarm.Number == 7)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1Off:
											if (doorEvent is DoorEventType.HardwareOff)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1On:
											if (doorEvent is DoorEventType.HardwareOn)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1PowerFailure:
											if (doorEvent is DoorEventType.PowerSupplyBatteryMalfunction)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1TamperButton:
											if (doorEvent is DoorEventType.HardwareBreakChainDetector)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1TamperSensor:
											if (doorEvent is DoorEventType.HardwareShortCircuitDetector)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1ExitButtonAdmin:
											if (doorEvent is DoorEventType.ExitButtonLongPress)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1AccessButtonAdmin:
											if (doorEvent is DoorEventType.HoldDownTheRequestEntryButton)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1DesireButtonAdmin:
											if (doorEvent is DoorEventType.HoldDownTheAccessButton)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Door1RequestButtonAdmin:
											if (doorEvent is DoorEventType.HoldDownTheExitButton)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
									}
								}
							}
							break;
						}
					case RcdRelayDeviceType.Elevator:
						{
							// As with doors, the cast throws if an Elevator device does not carry
							// a DCDElevator.
							DCDElevator elevator = (DCDElevator)devItem.Source;
							// Declared outside the per-ID loop, so an ID below 100 keeps the alarm
							// found for an earlier ID of the same elevator.
							DCDElevatorAlarm? alarm = null;

							foreach (var id in Converter.StringToArrayOfInt(elevator.SelectedEvents))
							{
								ElevatorEventType elevatorEvent;
								// Elevator ids below 100 are the elevator event type itself, with
								// no alarm.
								if (id < 100)
									elevatorEvent = Converter.ToEnum<ElevatorEventType>(id);
								else
								{
									var AlarmID = 0;
									var IDString = id.ToString();
									// Unlike doors, the event type comes from the last digit only,
									// while the alarm ID still drops the last two digits. For
									// example, 1231 gives the event type from "1" and alarm ID 12.
									elevatorEvent = Converter.ToEnum<ElevatorEventType>(IDString.Substring(IDString.Length - 1, 1));
									AlarmID = int.Parse(IDString.Substring(0, IDString.Length - 2));

									if (elevator.IsFullObject)
										alarm = elevator.Alarms.FirstOrDefault(x => x.ID == AlarmID);
									else
										alarm = elevator.AlarmsSimple.FirstOrDefault(x => x.ID == AlarmID);
								}

								//21	2	Аварийное состояние лифта нормализировано(EmergencyElevatorStateisNormalized)
								//22	3	Вызван обслуживающий Лифт режим(InvokedElevatorOperationModeIsInvoked)
								//12	4	Была нажата Экстренная кнопка (Повторное нажатие на кнопку экстренного вывода сбростит режим EEPM(EmergencyButtonIsPressedAgain)
								//11	5	Включить(HardwareOn)
								//0		6	Проблема с питанием(PowerSupplyBatteryMalfunction)
								//5		7	Была нажата кнопка Стоп(Лифт сбрасывает режим отмены, если он был включен)
								//10	8 Был сброшен сигнал обслуживания грузового Лифта	     

								//1 0 Устройство открыто
								//6	1 Ошибка открытия двери(неавторизованное открытие устройства)
								//2 0 Устройство закрыто
								//7 1	Остановочный пункт срабатывает	

								//3 0 Задано положение стола для организации работы клавиатуры(Вызов этого события следует зарегистрировать путем доступа к Лифту)
								//8 1 Ошибка регистрации информации положения стола для организации работы клавиатуры от лифта

								//4 0 Ожидание от лифта информации о положении стола для организации работы клавиатуры(Переход лифта в режим EEPM сформирует событие, если Лифт будет зарегистрирован через клавиатуру доступа)
								//9 1	Ошибка получения информации о положении стола для организации работы клавиатуры от лифта

								foreach (var item in RcdEventTypeList)
								{
									// The first seven events depend only on the elevator event
									// type. The rest pair alarm Number 1 to 4 with Base or
									// UnauthorizedOpening; for example, UnauthorizedOpening with
									// Number 2 enables Elevator2UnauthorizedOpening.
									switch (item.ID)
									{
										case RcdEventType.ElevatorEmergencyNormalization:
											if (elevatorEvent is ElevatorEventType.EmergencyNormalizationStateIsNormalized)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.ElevatorCallProvidingCallMode:
											if (elevatorEvent is ElevatorEventType.InvokedOperationModeIsInvoked)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.ElevatorButtonPressed:
											if (elevatorEvent is ElevatorEventType.EmergencyButtonIsPressedAgain)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.ElevatorOn:
											if (elevatorEvent is ElevatorEventType.HardwareOn)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.ElevatorPowerFailure:
											if (elevatorEvent is ElevatorEventType.PowerSupplyBatteryMalfunction)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.ElevatorButtonStop:
											if (elevatorEvent is ElevatorEventType.ButtonIsPressedStop)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.ElevatorResetting:
											if (elevatorEvent is ElevatorEventType.SignalHasBeenResetServiceFreightElevator)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;

										case RcdEventType.Elevator1Opened:
											if (elevatorEvent is ElevatorEventType.Base && alarm != null && alarm.Number == 1)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Elevator1UnauthorizedOpening:
											if (elevatorEvent is ElevatorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 1)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Elevator2Closed:
											if (elevatorEvent is ElevatorEventType.Base && alarm != null && alarm.Number == 2)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Elevator2UnauthorizedOpening:
											if (elevatorEvent is ElevatorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 2)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Elevator3InstallationKeyboardError:
											if (elevatorEvent is ElevatorEventType.Base && alarm != null && alarm.Number == 3)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Elevator3InstallationKeyboardErrorGet:
											if (elevatorEvent is ElevatorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 3)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Elevator4NoInformationInstallKeys:
											if (elevatorEvent is ElevatorEventType.Base && alarm != null && alarm.Number == 4)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
										case RcdEventType.Elevator4UnauthorizedOpening:
											if (elevatorEvent is ElevatorEventType.UnauthorizedOpening && alarm != null && alarm.Number == 4)
											{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
											break;
									}
								}
							}
							break;
						}
					case RcdRelayDeviceType.Controller:
						{
							// A selected controller always enables No and OutputCNModule, without
							// reading any per-device event list.
							foreach (var item in RcdEventTypeList)
							{
								switch (item.ID)
								{
									case RcdEventType.No:
										{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
										break;
									case RcdEventType.OutputCNModule:
										{ item.IsEnabled = true; enabledEvents.Add(item.ID); }
										break;
								}
							}
							break;
						}
				}
			}

			// Despite its name, this holds the relay's currently selected events parsed from
			// SelectedEvents.
			var unselectedEvents = new List<RcdEventType>();
			// что было выбраны в RelayEvents, проверить есть ли они в Enabled. 
			// Если их нет - удалить
			foreach (var item in relay!.SelectedEvents.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				unselectedEvents.Add(Converter.ToEnum<RcdEventType>(item));
			}

			// Keeps only the selected events that are still enabled, in the order they were
			// selected and without duplicates. String.Join writes each enum value by its member
			// name. For example, if the selection parses to Door1Opened and ElevatorOn and only
			// Door1Opened was enabled, SelectedEvents becomes "Door1Opened".
			relay.SelectedEvents = String.Join(",", unselectedEvents.Intersect(enabledEvents));
		}

		/// <summary>
		/// Only a change to SelectedDevices triggers the recompute. It works on the relay field,
		/// not the sender.
		/// </summary>
		private void Relay_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (relay == null) return;
			if (e.PropertyName != nameof(relay.SelectedDevices)) return;
			CheckEnablityItems(relay);
		}

		/// <summary>
		/// Detaching and clearing relay makes the filters and handlers no-ops while the control is
		/// out of the tree; Loaded or a DataContext change attaches them again.
		/// </summary>
		private void Control_Unloaded(object sender, RoutedEventArgs e)
		{
			if (relay != null)
			{
				if (PropertyChangedSubscribed)
					relay.PropertyChanged -= Relay_PropertyChanged;
				PropertyChangedSubscribed = false;
				relay = null;
			}
		}

		private void Control_Loaded(object sender, RoutedEventArgs e)
		{
			// The result is dereferenced without a null check, so the control must sit inside an
			// ITreeForm.
			parentWindow = this.FindParent<ITreeForm>();
			// Turns off the outer scroll bar while this panel is shown.
			parentWindow.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

			if (DataContext is ClientCommon.WebServiceModels.DCD.DCDRcdRelay _relay)
			{
				relay = _relay;
				// Skips attaching when Control_DataContextChanged already did, so the handler is
				// never attached twice.
				if (!PropertyChangedSubscribed)
					relay.PropertyChanged += Relay_PropertyChanged;
				PropertyChangedSubscribed = true;
			}
		}

		private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
		{
			// Opens the command menu positioned against this control.
			ExecuteBtnContextMenu.PlacementTarget = this;
			ExecuteBtnContextMenu.IsOpen = true;
		}

		private void ExecuteBtnContextMenu_Click(object sender, RoutedEventArgs e)
		{
			// Each menu item's Tag must hold a HardwareCommands value; the cast throws otherwise.
			var cmd = (HardwareCommands)((MenuItem)e.OriginalSource).Tag;
			CommandMessage message = new CommandMessage()
			{
				CommandID = cmd,
				HardwareType = HardwareType.Controller,
				ObjectID = ((ClientCommon.WebServiceModels.DCD.DCDRcdRelay)DataContext).ID,
				ObjectType = ObjectType.RcdRelay
			};
			// The task is not awaited, so the click returns at once and the command's outcome is
			// not observed here.
			Task.Run(() => this.SendCommandAsync(message));
			return;
		}

		/// <summary>
		/// Runs every check even after one fails, so all errors show at once. It returns false if
		/// any check failed.
		/// </summary>
		public bool Validate()
		{
			var result = true;

			var relayName = RelayNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
			// UpdateSource pushes the editor text into the relay so its validation rules run and
			// HasError is set.
			relayName.UpdateSource();
			if (relayName.HasError)
			{
				result = false;
			}

			var relayAddress = AddressBox.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
			relayAddress.UpdateSource();
			if (relayAddress.HasError)
			{
				result = false;
			}

			var Relay = (ClientCommon.WebServiceModels.DCD.DCDRcdRelay)DataContext;
			// An RCDID below 1 means no RCD is chosen, which is reported in a message box.
			if (Relay.RCDID < 1)
			{
				ThemedMessageBox.Show(title: "RCD Relay validation",
								text: $"RCD is required field.",
								System.Windows.MessageBoxButton.OK,
								System.Windows.MessageBoxResult.OK,
								new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error, false)
								{
									Owner = Window.GetWindow(this),
									ShowActivated = true,
									AllowTextSelection = true,
									WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
								});
				result = false;
			}

			// For a relay whose ID is int.MaxValue (the case in which RCD_Changed calls
			// InitNewObject), the tenant is copied from the selected RCD.
			if (RcdList.SelectedItem is ClientCommon.WebServiceModels.DCD.DCDRcd && Relay.ID == int.MaxValue)
			{
				var tenantID = ((ClientCommon.WebServiceModels.DCD.DCDRcd)RcdList.SelectedItem).TenantID;
				Relay.TenantID = tenantID;
			}

			return result;
		}

		/// <summary>
		/// All three filters depend on the selected RCD, so every view is refreshed when it
		/// changes.
		/// </summary>
		private void RCD_Changed(object sender, SelectionChangedEventArgs e)
		{
			if (relay is null) return;

			RcdRelayModeTypeSource.View.Refresh();
			DeviceListSourceView.View.Refresh();
			TimePeriodListSource.View.Refresh();

			if (relay.ID == int.MaxValue)
			{
				// Only a relay whose ID is int.MaxValue is passed to InitNewObject.
				parentWindow?.RootTreeSelectedItem?.InitNewObject?.Invoke(relay);
			}
		}

		/// <summary>
		/// Switching to LockDevice while more than one device is selected clears both devices and
		/// events, because LockDevice matches a single ID. For example, "4,9" is cleared while "4"
		/// is kept. Every mode change then recomputes the enabled flags.
		/// </summary>
		private void Mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (relay is null) return;

			var selectedDevices = relay.SelectedDevices.Split(',', StringSplitOptions.RemoveEmptyEntries);

			if (e.AddedItems.Count > 0 && ((UniversalItem<RcdRelayMode>)e.AddedItems[0]).ID == RcdRelayMode.LockDevice && selectedDevices.Length > 1)
			{
				relay.SelectedDevices = "";
				relay.SelectedEvents = "";
			}

			CheckEnablityItems(relay);
		}
	}
}
