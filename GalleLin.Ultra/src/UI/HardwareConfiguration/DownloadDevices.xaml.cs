/*
 * A dialog where the user ticks hardware items; on OK it either passes the selection to a callback
 * set by the caller or sends one Download or DownloadReset command carrying every chosen ID.
 * Callers fill it through SetItemsSource and SetHeaderText, and may set the callback with
 * SetOKAction, before showing it.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Microsoft.Extensions.DependencyInjection;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.Common;

namespace GalleLin.Ultra.UI.HardwareConfiguration
{
	public partial class DownloadDevices : ThemedWindow
	{
		/// <summary>
		/// When set, replaces the built-in download command entirely.
		/// </summary>
		private Func<IList, Task> action;

		public ObjectType Hardware { get; set; }

		public bool ResetCommand { get; set; }
		public CollectionViewSource checkBoxesSource { get; }

		public DownloadDevices()
		{
			// Created before InitializeComponent, so the property already holds a source when the
			// window's markup is loaded.
			checkBoxesSource = new CollectionViewSource();
			InitializeComponent();
		}

		public void SetItemsSource(IEnumerable ItemsSource, int SelectedID)
		{
			checkBoxesSource.Source = ItemsSource;
			((ListCollectionView)checkBoxesSource.View).CustomSort = new ByNameSorter();

			// Only a positive ID preselects an item; 0 or less leaves nothing checked.
			if (SelectedID > 0)
			{
				checkList.EditValue = new List<int>() { SelectedID };
			}
		}

		public void SetHeaderText(string Text)
		{
			HeaderText.Text = Text;
		}

		public void SetOKAction(Func<IList, Task> action)
		{
			this.action = action;
		}

		private void CloseButton_Clicked(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private async void OKButton_Clicked(object sender, RoutedEventArgs e)
		{
			IEnumerable<int> IDs;

			// EditValue is a List<int> when preselected by SetItemsSource and is also accepted as
			// a List<object> of boxed ints; any other value, including null, returns without
			// closing the window.
			if (checkList.EditValue is List<int>)
			{
				IDs = (List<int>)(checkList.EditValue);
			}
			else if (checkList.EditValue is List<object>)
			{
				IDs = ((List<object>)(checkList.EditValue)).Cast<int>();
			}
			else
			{
				return;
			}

			// An empty selection closes the window without sending anything.
			if (IDs.Count() == 0)
			{
				Close();
				return;
			}

			if (action != null)
			{
				// The callback receives the selected items themselves, not the ID list built
				// above.
				await action.Invoke(checkList.SelectedItems);
			}
			else
			{
				CommandMessageMultiply DownloadCommand = new CommandMessageMultiply();
				DownloadCommand.ObjectType = Hardware;

				if (!ResetCommand)
				{
					DownloadCommand.CommandID = HardwareCommands.Download;
				}
				else
				{
					DownloadCommand.CommandID = HardwareCommands.DownloadReset;
				}
				DownloadCommand.HardwareType = Hardware.ObjectType2HardwareType();
				DownloadCommand.IDs = IDs.ToArray();

				try
				{
					// Errors are shown against this window, and the window closes afterwards
					// either way.
					await (((App)Application.Current).serviceProvider.GetService<IOperatorCommands>()?.SendMultiplyOperatorCommand(DownloadCommand)!);
				}
				catch (Exception ex)
				{
					HttpExceptionParcer.RequestErrorParce(this, ex);
				}
			}

			Close();
		}
	}

	public class EnableTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter,
							System.Globalization.CultureInfo culture)
		{
			// Only a boxed int above zero gives true: 5 gives true, while 0, null or a string give
			// false.
			if (value is int && ((int)value > 0))
			{
				return true;
			}

			return false;
		}

		public object ConvertBack(object value, Type targetType, object parameter,
							  System.Globalization.CultureInfo culture)
		{
			// The converter works one way only.
			throw new NotSupportedException();
		}
	}
}
