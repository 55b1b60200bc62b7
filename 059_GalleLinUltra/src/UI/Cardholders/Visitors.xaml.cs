using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The visitors document: the visitor cardholders, loaded once; OpenObject selects the visitor
    /// of the ID it is given.
    /// </summary>
    public partial class Visitors : UserControl, IUIType, IOpenObject
    {
        private readonly ICardholders cardholders;
        private Task loading;

        public UIInterface UIType => UIInterface.Visitors;

        public ObservableCollection<CardholderBase> VisitorsSource { get; } = new();

        public Visitors(ICardholders cardholders)
        {
            this.cardholders = cardholders;
            InitializeComponent();
        }

        private Task Load() => loading ??= LoadVisitors();

        private async Task LoadVisitors()
        {
            try
            {
                foreach (var visitor in await cardholders.ShortByLetter_GetList(CardholderFistLetter.All, CardholderType.Visitor))
                {
                    VisitorsSource.Add(visitor);
                }
            }
            catch (Exception ex)
            {
                this.RequestErrorParce(ex);
            }
        }

        private async void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            await Load();
        }

        public async Task OpenObject(ObjectToOpen openObject)
        {
            await Load();
            var visitor = VisitorsSource.FirstOrDefault(x => x.ID == openObject.ID);
            if (visitor != null)
            {
                VisitorsList.SelectedItem = visitor;
                VisitorsList.ScrollIntoView(visitor);
            }
        }
    }
}
