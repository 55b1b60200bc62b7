/*
 * Checks whether IEditButtons should be enabled for a TreeFormElement, and returns nothing.
 */
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Interfaces
{
    public interface ISystemFreezeDateHelper
    {
        void CheckButtonEnable(IEditButtons buttons, TreeFormElement treeElement);
    }
}
