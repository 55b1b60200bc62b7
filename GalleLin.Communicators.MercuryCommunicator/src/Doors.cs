/*
 * Loads a controller's doors from the database once, when constructed, as a list of Door objects,
 * and then serves lookups by ID from that list. The second constructor keeps only doors whose
 * in-reader or out-reader is the given reader. A lookup by an unknown ID gives null, and IsExist
 * reports that as false.
 */
using System.Collections.Generic;

using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class Doors
    {
        private readonly Controller _controller;
        private List<Door> _list = new();

        public int ControllerID
        {
            get { return _controller.ID; }
        }

        public IEnumerable<Door> Fields
        {
            get { return _list; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public Door this[int id]
        {
            get
            {
                // A linear search that returns the first door with this ID, or null when there is
                // none.
                return _list.Find(reader =>
                {
                    if (reader.ID == id) return true;
                    return false;
                });
            }
        }

        public Doors(Controller controller)
        {
            _controller = controller;

            // The list is read only here, so doors added to the database later are not seen by
            // this instance.
            var doors = _controller.SqlConn.MercuryDoors_GetList(null, _controller.ID, null);
            foreach (var item in doors)
            {
                _list.Add(new Door(_controller, item.ID));
            }
        }

        public Doors(Controller controller, int readerID)
        {
            _controller = controller;

            var doors = _controller.SqlConn.MercuryDoors_GetList(null, _controller.ID, null);
            foreach (var item in doors)
            {
                // A door is kept when the reader is on either its in side or its out side.
                if (item.InReaderID != readerID && item.OutReaderID != readerID) continue;
                _list.Add(new Door(_controller, item.ID));
            }
        }

        public bool IsExist(int id)
        {
            return this[id] != null;
        }
    }
}
