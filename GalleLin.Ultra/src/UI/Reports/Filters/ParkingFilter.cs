/*
 * Parking combo-box filter whose Load fetches no data; it only preselects a supplied value and
 * returns an already completed task.
 */
using System.Threading.Tasks;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public class ParkingFilter : ComboBoxFilter
    {
        public override string PropertyFilterName => "Parking";

        public override string FilterName => "Parking";

        public override Task Load(int? defaultValue = null)
        {
            // A null default leaves the selection unchanged.
            if (defaultValue.HasValue)
            {
                ValuesList.SelectedValue = defaultValue.Value;
            }

            return Task.CompletedTask;
        }
    }
}
