/*
 * Names system components, with Display text on the first ten; values are implicit, from System 0
 * through ExTasks 12, so inserting a member renumbers all later ones.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    public enum ComponentCategories
    {
        [Display(Name = "Millennium Ultra Version")]
        System,
        [Display(Name = "Database Version")]
        Database,
        [Display(Name = "Web site version")]
        WebServer,
        [Display(Name = "Scheduler version")]
        Scheduler,
        [Display(Name = "Routing Manager version")]
        RoutingManager,
        [Display(Name = "Controller Manager version")]
        ControllerManager,
        [Display(Name = "Communicator")]
        Communicators,
        [Display(Name = "ExTask Manager version")]
        ExTaskManager,
        [Display(Name = "External Task")]
        ExTask,
        [Display(Name = "Desktop Client Version")]
        DesktopClient,
        C2K,
        DeviceSDKs,
        ExTasks,
        /// <summary>
        /// SERVICE is an alias for ExTaskManager's value 7, so ToString on 7 may give either name.
        /// </summary>
        SERVICE = ExTaskManager,
    }
}
