using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// The controllers of the company, by site ID. A refresh marks them all Unused, takes back
    /// (GetController) those still configured, and RemoveUnused stops the rest. The factory object
    /// is also the lock callers take around the whole list.
    /// </summary>
    internal class ControllerFactory
    {
        private readonly Dictionary<int, ControllerObject> controllers = new Dictionary<int, ControllerObject>();

        /// <summary>
        /// The controller with this ID, made (Mode New) when there is none; an existing one is
        /// marked Used.
        /// </summary>
        public ControllerObject GetController(int id)
        {
            lock (controllers)
            {
                if (controllers.TryGetValue(id, out var controller))
                {
                    controller.Mode = ControllerObject.CreateModeEnum.Used;
                    return controller;
                }
                controller = new ControllerObject { ID = id, Mode = ControllerObject.CreateModeEnum.New };
                controllers.Add(id, controller);
                return controller;
            }
        }

        /// <summary>
        /// Null when there is no controller with this ID.
        /// </summary>
        public ControllerObject FindController(int id)
        {
            lock (controllers)
            {
                controllers.TryGetValue(id, out var controller);
                return controller;
            }
        }

        /// <summary>
        /// A copy, so callers may go through it while the factory changes.
        /// </summary>
        public List<ControllerObject> GetControllerList()
        {
            lock (controllers)
            {
                return controllers.Values.ToList();
            }
        }

        public void MarkAllAsUnused()
        {
            lock (controllers)
            {
                foreach (var controller in controllers.Values)
                {
                    controller.Mode = ControllerObject.CreateModeEnum.Unused;
                }
            }
        }

        public void RemoveUnused()
        {
            List<ControllerObject> removed;
            lock (controllers)
            {
                removed = controllers.Values.Where(c => c.Mode == ControllerObject.CreateModeEnum.Unused).ToList();
                removed.ForEach(c => controllers.Remove(c.ID));
            }
            removed.ForEach(c => c.Stop().GetAwaiter().GetResult());
        }

        public void RemoveAll()
        {
            List<ControllerObject> removed;
            lock (controllers)
            {
                removed = controllers.Values.ToList();
                controllers.Clear();
            }
            removed.ForEach(c => c.Stop().GetAwaiter().GetResult());
        }
    }
}
